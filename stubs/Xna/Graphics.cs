// Stand-in for XNA Game Studio 2.0's Microsoft.Xna.Framework.Graphics: the back buffer is a
// System.Drawing bitmap, and SpriteBatch draws onto it in call order. Only what the project and
// Enjmin.Core call; rotation, effects and layer depth are not used by them and are ignored.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Microsoft.Xna.Framework.Graphics
{
    public class GraphicsDevice
    {
        private readonly PresentationParameters presentationParameters = new PresentationParameters();
        internal readonly Bitmap backBuffer;
        internal readonly System.Drawing.Graphics surface;
        internal Form window;

        internal GraphicsDevice(int width, int height)
        {
            presentationParameters.BackBufferWidth = width;
            presentationParameters.BackBufferHeight = height;
            backBuffer = new Bitmap(width, height);
            surface = System.Drawing.Graphics.FromImage(backBuffer);
            surface.InterpolationMode = InterpolationMode.NearestNeighbor;
            surface.PixelOffsetMode = PixelOffsetMode.Half;
        }

        public PresentationParameters PresentationParameters { get { return presentationParameters; } }

        /// <summary>
        /// The screen's size.
        /// </summary>
        public DisplayMode DisplayMode
        {
            get
            {
                System.Drawing.Rectangle screen = Screen.PrimaryScreen.Bounds;
                return new DisplayMode(screen.Width, screen.Height);
            }
        }

        /// <summary>
        /// The window's client area, or the back buffer when there is no window.
        /// </summary>
        public Viewport Viewport
        {
            get
            {
                Size size = window != null ? window.ClientSize : backBuffer.Size;
                return new Viewport(size.Width, size.Height);
            }
        }

        public void Clear(Color color)
        {
            surface.Clear(color.ToDrawing());
        }
    }

    public class PresentationParameters
    {
        public int BackBufferWidth { get; set; }

        public int BackBufferHeight { get; set; }
    }

    public class DisplayMode
    {
        private readonly int width;
        private readonly int height;

        internal DisplayMode(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public int Width { get { return width; } }

        public int Height { get { return height; } }
    }

    public struct Viewport
    {
        private readonly int width;
        private readonly int height;

        internal Viewport(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public int Width { get { return width; } }

        public int Height { get { return height; } }
    }

    public enum SpriteEffects
    {
        None
    }

    public class Texture2D
    {
        internal readonly Bitmap bitmap;
        private Bitmap scaled;

        internal Texture2D(Bitmap bitmap)
        {
            this.bitmap = bitmap;
        }

        /// <summary>
        /// The whole texture at that size, kept until another size is asked: scaling on every draw
        /// is too slow with System.Drawing.
        /// </summary>
        internal Bitmap ScaledTo(int width, int height)
        {
            if (scaled == null || scaled.Width != width || scaled.Height != height)
            {
                scaled = new Bitmap(Math.Max(width, 1), Math.Max(height, 1));
                using (System.Drawing.Graphics surface = System.Drawing.Graphics.FromImage(scaled))
                {
                    surface.DrawImage(bitmap, 0, 0, width, height);
                }
            }
            return scaled;
        }
    }

    public class SpriteFont
    {
        private static readonly System.Drawing.Graphics measurer = System.Drawing.Graphics.FromImage(new Bitmap(1, 1));
        internal readonly Font font;

        internal SpriteFont(Font font)
        {
            this.font = font;
        }

        /// <summary>
        /// Width of the longest line and height of all lines.
        /// </summary>
        public Vector2 MeasureString(string text)
        {
            SizeF size = measurer.MeasureString(text, font);
            return new Vector2(size.Width, size.Height);
        }
    }

    public class SpriteBatch
    {
        private readonly GraphicsDevice device;

        public SpriteBatch(GraphicsDevice graphicsDevice)
        {
            device = graphicsDevice;
        }

        /// <summary>
        /// Empty, as is End: each Draw below paints onto the back buffer at once, whereas XNA
        /// queues sprites until End and throws when Draw is called outside Begin and End.
        /// </summary>
        public void Begin()
        {
        }

        public void End()
        {
        }

        public void Draw(Texture2D texture, Vector2 position, Color color)
        {
            Draw(texture, position, null, color, 0, Vector2.Zero, 1, SpriteEffects.None, 0);
        }

        public void Draw(Texture2D texture, Rectangle destinationRectangle, Color color)
        {
            Draw(texture, destinationRectangle, null, color);
        }

        /// <summary>
        /// The color is not applied here or in the other Draw forms; XNA multiplies each texel by
        /// it, so tints and fades show only there.
        /// </summary>
        public void Draw(Texture2D texture, Rectangle destinationRectangle, Rectangle? sourceRectangle, Color color)
        {
            Rectangle source = sourceRectangle ?? new Rectangle(0, 0, texture.bitmap.Width, texture.bitmap.Height);
            DrawStretched(texture.bitmap, destinationRectangle.X, destinationRectangle.Y, destinationRectangle.Width, destinationRectangle.Height, source);
        }

        public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color, float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            Bitmap whole = texture.bitmap;
            if (sourceRectangle == null)
            {
                whole = texture.ScaledTo((int)Math.Ceiling(whole.Width * scale), (int)Math.Ceiling(whole.Height * scale));
                device.surface.DrawImageUnscaled(whole, (int)Math.Round(position.X - origin.X * scale), (int)Math.Round(position.Y - origin.Y * scale));
                return;
            }
            Rectangle source = sourceRectangle.Value;
            DrawStretched(whole, position.X - origin.X * scale, position.Y - origin.Y * scale, source.Width * scale, source.Height * scale, source);
        }

        /// <summary>
        /// Given by three corners: libgdiplus leaves the rectangle forms unscaled when only one side
        /// changes size. An empty rectangle draws nothing, as in XNA (libgdiplus would abort).
        /// </summary>
        private void DrawStretched(Bitmap bitmap, float x, float y, float width, float height, Rectangle source)
        {
            if (width == 0 || height == 0)
            {
                return;
            }
            PointF[] corners = { new PointF(x, y), new PointF(x + width, y), new PointF(x, y + height) };
            device.surface.DrawImage(bitmap, corners, new RectangleF(source.X, source.Y, source.Width, source.Height), GraphicsUnit.Pixel);
        }

        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color)
        {
            DrawString(spriteFont, text, position, color, 0, Vector2.Zero, 1, SpriteEffects.None, 0);
        }

        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color, float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            System.Drawing.Graphics surface = device.surface;
            surface.TranslateTransform(position.X, position.Y);
            surface.ScaleTransform(scale, scale);
            using (SolidBrush brush = new SolidBrush(color.ToDrawing()))
            {
                surface.DrawString(text, spriteFont.font, brush, -origin.X, -origin.Y);
            }
            surface.ResetTransform();
        }
    }
}
