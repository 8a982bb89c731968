/*
 * Draws a border around the Phoeme's text. Nine textures are loaded once. Each Draw then
 * recomputes four corner positions and five stretched rectangles from the Phoeme's ScreenCenter
 * and TextSize, and submits all nine pieces to the shared game.SpriteBatch. Draw calls neither
 * Begin nor End, so the batch must already be begun when this component draws. CalcCorners is the
 * only method that writes the corner and rectangle fields, and Draw reads them straight after
 * calling it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Poesysteme
{
    /// <summary>
    /// Nine-slice frame around the Phoeme text: 64-pixel corner tiles, edges stretched to the text
    /// size, and a centre filling the text area.
    /// </summary>
    public class Frame : DrawableGameComponent
    {
        private PoesystemeGame game;
        private Phoeme phoeme;
        private Texture2D topLeft;
        private Texture2D topRight;
        private Texture2D bottomLeft;
        private Texture2D bottomRight;
        private Texture2D left;
        private Texture2D right;
        private Texture2D top;
        private Texture2D bottom;
        private Texture2D center;
        private Vector2 topLeftCorner;
        private Vector2 topRightCorner;
        private Vector2 bottomLeftCorner;
        private Vector2 bottomRightCorner;
        private Rectangle topRect;
        private Rectangle bottomRect;
        private Rectangle leftRect;
        private Rectangle rightRect;
        private Rectangle centerRect;
        private Vector2 tileSize = new Vector2(64, 64);
        /// <summary>
        /// Serves as the source rectangle for the five stretched pieces, taking the top-left 64x64
        /// region of each texture. CalcCorners also uses its width and height as the border
        /// thickness.
        /// </summary>
        private Rectangle tileRect = new Rectangle(0, 0, 64, 64);

        public Frame(PoesystemeGame game, Phoeme content)
            : base(game)
        {
            this.game = game;
            this.phoeme = content;
            // XNA draws components in ascending DrawOrder, so at 9000 the frame is submitted after
            // components with a lower order.
            this.DrawOrder = 9000;
        }

        /// <summary>
        /// All nine textures are loaded whatever value loadAllContent has.
        /// </summary>
        protected override void LoadGraphicsContent(bool loadAllContent)
        {
            this.topLeft = game.Content.Load<Texture2D>("Content\\CadrePhoeme\\cadreTL");
            this.topRight = game.Content.Load<Texture2D>("Content\\CadrePhoeme\\cadreTR");
            this.bottomLeft = game.Content.Load<Texture2D>("Content\\CadrePhoeme\\cadreBL");
            this.bottomRight = game.Content.Load<Texture2D>("Content\\CadrePhoeme\\cadreBR");
            this.left = game.Content.Load<Texture2D>("Content\\CadrePhoeme\\cadreL");
            this.right = game.Content.Load<Texture2D>("Content\\CadrePhoeme\\cadreR");
            this.top = game.Content.Load<Texture2D>("Content\\CadrePhoeme\\cadreT");
            this.bottom = game.Content.Load<Texture2D>("Content\\CadrePhoeme\\cadreB");
            this.center = game.Content.Load<Texture2D>("Content\\CadrePhoeme\\cadreC");
        }

        private void CalcCorners()
        {
            Vector2 center = phoeme.ScreenCenter;
            Vector2 size = this.phoeme.TextSize;

            // Corners sit one 64-pixel tile outside the text box on each side, e.g. text 200x40
            // centred at (400,300) puts the top-left tile at (236,216).
            topLeftCorner = new Vector2(center.X - (size.X / 2f) - tileRect.Width, center.Y - (size.Y / 2f) - tileRect.Height);
            topRightCorner = new Vector2(center.X + (size.X / 2f), center.Y - (size.Y / 2f) - tileRect.Height);
            bottomLeftCorner = new Vector2(center.X - (size.X / 2f) - tileRect.Width, center.Y + (size.Y / 2f));
            bottomRightCorner = new Vector2(center.X + (size.X / 2f), center.Y + (size.Y / 2f));

            // With text 200x40 centred at (400,300) this gives top (300,216,200,64), right
            // (500,280,64,40), bottom (300,320,200,64), left (236,280,64,40) and centre
            // (300,280,200,40). The int casts truncate, so a fractional centre or an odd text size
            // can leave these a pixel off the float corner positions.
            topRect = new Rectangle((int)(topLeftCorner.X + tileRect.Width), (int)(topLeftCorner.Y),
                                        (int)size.X, tileRect.Height);
            rightRect = new Rectangle((int)(topRightCorner.X), (int)(topRightCorner.Y + tileRect.Height),
                                        tileRect.Width, (int)size.Y);
            bottomRect = new Rectangle((int)(bottomLeftCorner.X + tileRect.Width), (int)bottomLeftCorner.Y,
                                        (int)size.X, tileRect.Height);
            leftRect = new Rectangle((int)topLeftCorner.X, (int)(topLeftCorner.Y + tileRect.Height),
                                        tileRect.Width, (int)size.Y);
            centerRect = new Rectangle((int)(topLeftCorner.X + tileRect.Width), (int)(topLeftCorner.Y + tileRect.Height),
                                        (int)size.X, (int)size.Y);
        }

        public override void Draw(GameTime gameTime)
        {
            // Recomputed each frame so the frame follows changes in text size and screen centre.
            this.CalcCorners();
            // Each edge is stretched along one axis only: top and bottom to the text width, left
            // and right to the text height.
            game.SpriteBatch.Draw(center, centerRect, tileRect, Color.White);
            game.SpriteBatch.Draw(top, topRect, tileRect, Color.White);
            game.SpriteBatch.Draw(bottom, bottomRect, tileRect, Color.White);
            game.SpriteBatch.Draw(right, rightRect, tileRect, Color.White);
            game.SpriteBatch.Draw(left, leftRect, tileRect, Color.White);

            // Corners are drawn after the edges and centre so they overlap any seams.
            game.SpriteBatch.Draw(topLeft, topLeftCorner, Color.White);
            // The corners use the position overload, so each is drawn at its texture's full size
            // rather than cut to tileRect. CalcCorners places them as if that size were 64x64.
            game.SpriteBatch.Draw(topRight, topRightCorner, Color.White);
            game.SpriteBatch.Draw(bottomRight, bottomRightCorner, Color.White);
            game.SpriteBatch.Draw(bottomLeft, bottomLeftCorner, Color.White);
        }
    }
}
