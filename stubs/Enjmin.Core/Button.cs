// Replaces the outside Enjmin.Core library (the school's shared game library, not shipped): a
// button with a texture for each of its states.
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Enjmin.Core
{
    /// <summary>
    /// Shows the mouse-over texture while hovered and the click texture while pressed on; raises
    /// Released when the left button, pressed on it, is let go over it.
    /// </summary>
    public class Button : DrawableGameComponent
    {
        private EnjminGame game;
        private Rectangle bounds;
        private string normalName;
        private string mouseOverName;
        private string clickName;
        private Texture2D normal;
        private Texture2D mouseOver;
        private Texture2D click;
        private bool isPressed;
        private bool wasLeftDown;

        public event EventHandler Released;

        public Button(EnjminGame game, Rectangle bounds, string normal, string mouseOver, string click)
            : base(game)
        {
            this.game = game;
            this.bounds = bounds;
            this.normalName = normal;
            this.mouseOverName = mouseOver;
            this.clickName = click;
        }

        protected override void LoadGraphicsContent(bool loadAllContent)
        {
            normal = game.Content.Load<Texture2D>(normalName);
            mouseOver = game.Content.Load<Texture2D>(mouseOverName);
            click = game.Content.Load<Texture2D>(clickName);
        }

        public override void Update(GameTime gameTime)
        {
            MouseState mouse = Mouse.GetState();
            bool leftDown = mouse.LeftButton == ButtonState.Pressed;
            if (leftDown && !wasLeftDown && IsUnder(mouse))
            {
                isPressed = true;
            }
            else if (!leftDown && isPressed)
            {
                isPressed = false;
                if (IsUnder(mouse) && Released != null)
                {
                    Released(this, EventArgs.Empty);
                }
            }
            wasLeftDown = leftDown;
        }

        public override void Draw(GameTime gameTime)
        {
            Texture2D texture = !IsUnder(Mouse.GetState()) ? normal : isPressed ? click : mouseOver;
            game.SpriteBatch.Draw(texture, bounds, Color.White);
        }

        internal bool IsUnder(MouseState mouse)
        {
            return mouse.X >= bounds.X && mouse.X < bounds.X + bounds.Width && mouse.Y >= bounds.Y && mouse.Y < bounds.Y + bounds.Height;
        }

        /// <summary>
        /// Centres the button on the given point.
        /// </summary>
        internal void MoveTo(int x, int y)
        {
            bounds.X = x - bounds.Width / 2;
            bounds.Y = y - bounds.Height / 2;
        }
    }
}
