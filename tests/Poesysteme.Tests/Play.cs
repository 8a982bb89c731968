using System.Windows.Forms;
using Keys = Microsoft.Xna.Framework.Input.Keys;
using Enjmin.Core;
using Microsoft.Xna.Framework.Input;

using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Poesysteme.Tests
{
    /// <summary>
    /// Starts the game as Program does and plays it through the stand-in's keyboard and mouse.
    /// </summary>
    static class Play
    {
        /// <summary>
        /// Answers the resolution dialog as a player would, with its OK, and steps one frame: the
        /// main menu shows.
        /// </summary>
        public static PoesystemeGame StartGame()
        {
            Keyboard.pressedKeys.Clear();
            Mouse.state = new MouseState();
            MoveMouse(400, 300);
            Timer timer = new Timer();
            timer.Interval = 50;
            timer.Tick += delegate
            {
                foreach (Form form in Application.OpenForms)
                {
                    if (form is ResolutionForm)
                    {
                        timer.Stop();
                        ((IButtonControl)form.AcceptButton).PerformClick();
                        return;
                    }
                }
            };
            timer.Start();
            PoesystemeGame game = new PoesystemeGame();
            timer.Dispose();
            game.RunOneFrame();
            return game;
        }

        /// <summary>
        /// The main menu closed with Enter: the map is laid out.
        /// </summary>
        public static PoesystemeGame StartMap()
        {
            PoesystemeGame game = StartGame();
            Press(game, Keys.Enter);
            return game;
        }

        public static void Press(PoesystemeGame game, Keys key)
        {
            Keyboard.pressedKeys.Add(key);
            game.RunOneFrame();
            Keyboard.pressedKeys.Remove(key);
            game.RunOneFrame();
        }

        public static void MoveMouse(int x, int y)
        {
            Mouse.state.x = x;
            Mouse.state.y = y;
        }
    }
}
