/*
 * Collects keystrokes from the game's Ebi KeyDown event into a string and draws it each frame
 * between « and » through the camera. Typing and Enter are handled in the event handler alone, not
 * in Update. Other code reads the typed result through Text.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Enjmin.Core.Input;

namespace Poesysteme
{
    /// <summary>
    /// Player input line. Builds lowercase text from letter, period and backspace keys and raises
    /// Enter on Return without clearing the text.
    /// </summary>
    public class TextBox : DrawableGameComponent
    {
        private PoesystemeGame game;
        private SpriteFont spriteFont;
        private Point position;
        private string text = string.Empty;

        public event EventHandler Enter;

        public TextBox(PoesystemeGame game, SpriteFont spriteFont, Point position)
            : base(game)
        {
            this.game = game;
            this.spriteFont = spriteFont;
            this.position = position;
            // Drawn above the words (100) but below the frame (9000).
            this.DrawOrder = 2000;
            // The handler checks neither Enabled nor Visible, so keys are collected whenever the
            // event fires.
            game.Ebi.KeyDown += new KeyDownHandler(Ebi_KeyDown);
        }

        private void Ebi_KeyDown(object sender, KeyEventArgs e)
        {
      
            // Shift is never checked, and digits, space and other keys match no branch, so they
            // are ignored.
            if (e.Key == Keys.A || e.Key == Keys.B || e.Key == Keys.C || e.Key == Keys.D || e.Key == Keys.E || e.Key == Keys.F || e.Key == Keys.G
                || e.Key == Keys.H || e.Key == Keys.I || e.Key == Keys.J || e.Key == Keys.K || e.Key == Keys.L || e.Key == Keys.M || e.Key == Keys.N
                || e.Key == Keys.O || e.Key == Keys.P || e.Key == Keys.Q || e.Key == Keys.R || e.Key == Keys.S || e.Key == Keys.T || e.Key == Keys.U
                || e.Key == Keys.V || e.Key == Keys.W || e.Key == Keys.X || e.Key == Keys.Y || e.Key == Keys.Z)
            {
                // Keys.A to Keys.Z render as "A" to "Z", so lowercasing gives the letter itself.
                text += e.Key.ToString().ToLower();
            }
            else if (e.Key == Keys.Back && text.Length > 0)
            {
                // Backspace on empty text fails this test and matches no later branch, so it does
                // nothing.
                text = text.Remove(text.Length - 1);
            }
            else if (e.Key == Keys.OemPeriod)
            {
                text += ".";
            }
            else if (e.Key == Keys.Enter)
            {
                // With no subscriber Enter is null, and invoking it would throw.
                if (this.Enter != null)
                {
                    this.Enter(this, EventArgs.Empty);
                }
            }
        }

        public override void Draw(GameTime gameTime)
        {
            // Drawn at the camera's current scale, at the fixed Point given to the constructor.
            game.Camera.DrawWord(spriteFont, position, ("« " + text + " »"), game.Camera.Scale);
        }

        public string Text { get { return text; } }
    }
}
