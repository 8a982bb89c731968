/*
 * Builds a poem from the words on the grid, measures it and saves it to a timestamped .rtf file
 * under the Poems folder, all inside the constructor. It also creates a Frame for the poem and
 * adds it as a component. Each frame, the text is drawn centred on the viewport at 0.7 scale. The
 * game's Grid and WordsFont must already exist before one is constructed.
 */
using Enjmin.Core;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using System.IO;
using System;

namespace Poesysteme
{
	public class Phoeme : DrawableGameComponent
	{
		#region Const

		private const string FILE_EXT = ".rtf";
		private const string FILE_DIR = @".\Poems\";

		#endregion

		#region Attributes

		public Frame frame;

		private PoesystemeGame game;

		private string text;
		private Vector2 textSize;
		DateTime now;

		#endregion

		#region Constructor

		public Phoeme(PoesystemeGame game)
			: base(game)
		{
			this.game = game;
			// Cells use X+Y as their DrawOrder, at most 38 on the 20-wide grid, so 10000 draws the
			// poem over them.
			this.DrawOrder = 10000;

			text = this.game.Grid.CreatePhoeme();
			textSize = this.game.WordsFont.MeasureString(text);

			frame = new Frame(game,this);
			game.Components.Add(frame);
			WriteToFile(text);
		}
		#endregion

		public void WriteToFile(string text)
		{
			now = DateTime.Now;
			// Keeps the first 11 characters, or the whole text when shorter; the line breaks of
			// short verses become '_' like the spaces.
			string name = text.Substring(0, Math.Min(11, text.Length));
			name = name.Replace(" ","_").Replace("\n","_");
			if (!Directory.Exists(FILE_DIR))
			{
				Directory.CreateDirectory(FILE_DIR);
			}
			// The date and time down to the millisecond tell apart two poems that start the same.
			string correctedPath = FILE_DIR + name + now.ToString("yyyyMMddHHmmssfff") + FILE_EXT;
			// File.CreateText replaces any file that already has the same path.
			using (StreamWriter sw = File.CreateText(correctedPath))
			{
				sw.WriteLine(text);
				sw.Close();
			}
		}

		public override void Draw(GameTime gameTime)
		{
			// Half the measured size is used as the origin, so scaling happens around the text's
			// centre and keeps it centred on ScreenCenter.
			game.SpriteBatch.DrawString(game.WordsFont, text, ScreenCenter, Color.Black, 0f, textSize / 2f, 0.7f, SpriteEffects.None, 0);
		}

		#region Properties

		public string Text
		{
			get
			{
				return text;
			}
		}

		public Vector2 TextSize
		{
			get
			{
				return textSize;
			}
		}

		public Vector2 ScreenCenter
		{
			get
			{
				Viewport viewport = this.GraphicsDevice.Viewport;
				return new Vector2(viewport.Width / 2f, viewport.Height / 2f);
			}
		}

		#endregion
	}
}
