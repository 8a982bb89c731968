// Replaces the outside Enjmin.Core library (the school's shared game library, not shipped): a menu
// of buttons that opens around the mouse on a right click.
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Enjmin.Core
{
    public delegate void ActivatedHandler(CancelEventArgs e);

    public class CancelEventArgs : EventArgs
    {
        public bool IsCancelled { get; set; }
    }

    /// <summary>
    /// A right-button press raises Activated and, unless it is cancelled, opens the menu at the
    /// mouse with its buttons evenly on a circle. A button's release, or a press off the buttons,
    /// closes it and raises Deactivated.
    /// </summary>
    public class RadialMenu : DrawableGameComponent
    {
        private Button[] buttons;
        private int radius;
        private bool isOpen;
        private bool buttonReleased;
        private MouseState lastMouse = Mouse.GetState();

        public event ActivatedHandler Activated;
        public event EventHandler Deactivated;

        public RadialMenu(EnjminGame game, Button[] buttons, int radius)
            : base(game)
        {
            this.buttons = buttons;
            this.radius = radius;
            // Above the map and the words, below the text box.
            this.DrawOrder = 1000;
            // Subscribed after the buttons' owners, so their handlers run first.
            foreach (Button button in buttons)
            {
                button.Released += delegate { buttonReleased = true; };
            }
        }

        public override void Initialize()
        {
            foreach (Button button in buttons)
            {
                button.Initialize();
            }
            base.Initialize();
        }

        public override void Update(GameTime gameTime)
        {
            MouseState mouse = Mouse.GetState();
            bool leftPress = mouse.LeftButton == ButtonState.Pressed && lastMouse.LeftButton == ButtonState.Released;
            bool rightPress = mouse.RightButton == ButtonState.Pressed && lastMouse.RightButton == ButtonState.Released;
            lastMouse = mouse;

            if (isOpen)
            {
                buttonReleased = false;
                foreach (Button button in buttons)
                {
                    button.Update(gameTime);
                }
                if (buttonReleased || ((leftPress || rightPress) && Array.TrueForAll(buttons, b => !b.IsUnder(mouse))))
                {
                    isOpen = false;
                    if (Deactivated != null)
                    {
                        Deactivated(this, EventArgs.Empty);
                    }
                }
            }
            else if (rightPress)
            {
                CancelEventArgs e = new CancelEventArgs();
                if (Activated != null)
                {
                    Activated(e);
                }
                if (!e.IsCancelled)
                {
                    isOpen = true;
                    for (int i = 0; i < buttons.Length; i++)
                    {
                        double angle = 2 * Math.PI * i / buttons.Length - Math.PI / 2;
                        buttons[i].MoveTo(mouse.X + (int)(radius * Math.Cos(angle)), mouse.Y + (int)(radius * Math.Sin(angle)));
                    }
                }
            }
        }

        public override void Draw(GameTime gameTime)
        {
            if (isOpen)
            {
                foreach (Button button in buttons)
                {
                    button.Draw(gameTime);
                }
            }
        }
    }
}
