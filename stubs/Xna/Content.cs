// Stand-in for XNA Game Studio 2.0's ContentManager (Microsoft.Xna.Framework.Content): assets are
// read from files beside the game instead of compiled .xnb files.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Content
{
    public class ContentManager
    {
        private readonly Dictionary<string, object> loadedAssets = new Dictionary<string, object>();

        /// <summary>
        /// The stand-in needs no services.
        /// </summary>
        public ContentManager(IServiceProvider serviceProvider)
        {
        }

        /// <summary>
        /// Loads NAME.png as a Texture2D, or the font description NAME.spritefont as a SpriteFont,
        /// NAME being relative to the working folder; throws when the file is missing. A loaded
        /// asset is kept and handed out again.
        /// </summary>
        public T Load<T>(string assetName)
        {
            object asset;
            if (!loadedAssets.TryGetValue(assetName, out asset))
            {
                string path = assetName.Replace('\\', '/');
                if (typeof(T) == typeof(SpriteFont))
                {
                    XDocument description = XDocument.Load(path + ".spritefont");
                    asset = new SpriteFont(new Font((string)description.Descendants("FontName").First(), (float)description.Descendants("Size").First()));
                }
                else
                {
                    using (Stream file = File.OpenRead(path + ".png"))
                    using (Image image = Image.FromStream(file))
                    {
                        asset = new Texture2D(new Bitmap(image));
                    }
                }
                loadedAssets[assetName] = asset;
            }
            return (T)asset;
        }
    }
}
