// Replaces the outside Enjmin.Core library (the school's shared game library, not shipped): the
// game base class, written from what its callers use.
using Enjmin.Core.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Enjmin.Core
{
    /// <summary>
    /// Creates the graphics, the content and the key events; Draw clears the screen and wraps the
    /// components' drawing in one SpriteBatch Begin and End.
    /// </summary>
    public class EnjminGame : Game
    {
        protected GraphicsDeviceManager graphics;
        protected ContentManager content;
        protected Color backgroundColor;
        private SpriteBatch spriteBatch;
        private EventBasedInput ebi;

        public EnjminGame()
        {
            graphics = new GraphicsDeviceManager(this);
            content = new ContentManager(null);
            ebi = new EventBasedInput(this);
            Components.Add(ebi);
        }

        protected override void LoadGraphicsContent(bool loadAllContent)
        {
            base.LoadGraphicsContent(loadAllContent);
            if (loadAllContent)
            {
                spriteBatch = new SpriteBatch(graphics.GraphicsDevice);
            }
        }

        protected override void Draw(GameTime gameTime)
        {
            graphics.GraphicsDevice.Clear(backgroundColor);
            spriteBatch.Begin();
            base.Draw(gameTime);
            spriteBatch.End();
        }

        public ContentManager Content { get { return content; } }

        public SpriteBatch SpriteBatch { get { return spriteBatch; } }

        public EventBasedInput Ebi { get { return ebi; } }
    }
}
