/*
 * Shows a title screen picked to match the back buffer's aspect ratio, with the key hints drawn
 * over it. When Enter is pressed it raises Closed, which the game uses to replace the menu with
 * the grid and camera. It subscribes to the Ebi KeyDown event in its constructor and detaches
 * itself before raising Closed.
 */
using System;
using Enjmin.Core;

using Enjmin.Core.Input;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Poesysteme
{
	public class Menu : DrawableGameComponent
	{

		private PoesystemeGame game;
		private Texture2D screen;
		private SpriteFont spriteFont;

		public event EventHandler Closed;

		public Menu(PoesystemeGame game)
			: base(game)
		{
			this.game = game;
			this.game.Ebi.KeyDown += Ebi_KeyDown;
		}

		public void Ebi_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Microsoft.Xna.Framework.Input.Keys.Enter)
			{
				// Detaching first means Closed is raised at most once per menu, even if Enter is
				// pressed again before the component is removed.
				this.game.Ebi.KeyDown -= Ebi_KeyDown;
				if (Closed != null)
				{
					Closed(this, EventArgs.Empty);
				}
			}
		}

		protected override void LoadGraphicsContent(bool loadAllContent)
		{
			PresentationParameters pp = base.GraphicsDevice.PresentationParameters;
			float ratio = (float)pp.BackBufferWidth / pp.BackBufferHeight;
			// Keeps the nearest of three aspect ratios; e.g. 1280x1024 gives 1.25, at distances
			// 0.083, 0.528 and 0.35, so the 4:3 image loads.
			float diff4By3 = Math.Abs(1.3333334f - ratio);
			float diff16By9 = Math.Abs(1.7777778f - ratio);
			float diff16By10 = Math.Abs(1.6f - ratio);

			//chargement de l'image en fonction de sa résolution

			if (diff4By3 < diff16By9 && diff4By3 < diff16By10)
			{
				screen = game.Content.Load<Texture2D>("Content\\MainMenu4-3");
			}
			else
			{
				// The comparisons are strict, so a ratio exactly as far from 16:9 as from 16:10
				// falls through to the 16:10 image.
				if (diff16By9 < diff4By3 && diff16By9 < diff16By10)
				{
					screen = game.Content.Load<Texture2D>("Content\\MainMenu16-9");
				}
				else
				{
					screen = game.Content.Load<Texture2D>("Content\\MainMenu16-10");
				}
			}

			spriteFont = game.Content.Load<SpriteFont>("Content\\Fonts\\Arial");
		}

		public override void Draw(GameTime gameTime)
		{
			// The image and both text positions scale with the display mode's size; the text
			// blocks start at 10% and 60% of the width, 40% down.
			Rectangle destination = new Rectangle(0, 0, base.GraphicsDevice.DisplayMode.Width, base.GraphicsDevice.DisplayMode.Height);
			game.SpriteBatch.Draw(screen, destination, Color.White);

			//codage en dur de la position et taille des texts je sais :|

			Vector2 pos = new Vector2(base.GraphicsDevice.DisplayMode.Width * .1f, base.GraphicsDevice.DisplayMode.Height * .4f);
			Vector2 pos2 = new Vector2(base.GraphicsDevice.DisplayMode.Width * .6f, base.GraphicsDevice.DisplayMode.Height * .4f);

			game.SpriteBatch.DrawString(spriteFont, "[Enter] starts the game\n\n\n[Esc] quits", pos, Color.Black);
			game.SpriteBatch.DrawString(spriteFont, "[Right Click] calls the menu\n[Left Click] selects\n\n[Space] generates a poem", pos2, Color.White);
		}
	}
}
