using System;
using System.Windows.Forms;
using Enjmin.Core;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;
using ButtonState = Microsoft.Xna.Framework.Input.ButtonState;
using Keys = Microsoft.Xna.Framework.Input.Keys;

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

        public static void Frames(PoesystemeGame game, int count)
        {
            for (int i = 0; i < count; i++)
            {
                game.RunOneFrame();
            }
        }

        /// <summary>
        /// Moves the mouse there, then presses and lets go the left button, a frame each.
        /// </summary>
        public static void Click(PoesystemeGame game, int x, int y)
        {
            MoveMouse(x, y);
            game.RunOneFrame();
            Mouse.state.leftButton = ButtonState.Pressed;
            game.RunOneFrame();
            Mouse.state.leftButton = ButtonState.Released;
            game.RunOneFrame();
        }

        /// <summary>
        /// Right click; returns the grid's selection while the button is down.
        /// </summary>
        public static Cell RightClick(PoesystemeGame game, int x, int y)
        {
            MoveMouse(x, y);
            game.RunOneFrame();
            Mouse.state.rightButton = ButtonState.Pressed;
            game.RunOneFrame();
            Cell selection = game.Grid.Selection;
            Mouse.state.rightButton = ButtonState.Released;
            game.RunOneFrame();
            return selection;
        }

        /// <summary>
        /// Clicks the radial menu's button number index (0 Word, 1 Tree, 2 Grass, 3 Obstacle,
        /// 4 Delete), the menu being open around (x, y).
        /// </summary>
        public static void ClickMenuButton(PoesystemeGame game, int x, int y, int index)
        {
            Point centre = MenuButtonCentre(x, y, index);
            Click(game, centre.X, centre.Y);
        }

        /// <summary>
        /// The five buttons lie evenly on a circle of radius 60 around the mouse, the first on top.
        /// </summary>
        public static Point MenuButtonCentre(int x, int y, int index)
        {
            double angle = 2 * Math.PI * index / 5 - Math.PI / 2;
            return new Point(x + (int)(60 * Math.Cos(angle)), y + (int)(60 * Math.Sin(angle)));
        }

        /// <summary>
        /// The colour shown at a pixel of the window after the last frame.
        /// </summary>
        public static System.Drawing.Color Pixel(PoesystemeGame game, Point point)
        {
            return game.Camera.GraphicsDevice.backBuffer.GetPixel(point.X, point.Y);
        }

        public static System.Drawing.Color Colour(PoesystemeGame game, string texture)
        {
            return game.Content.Load<Texture2D>(texture).bitmap.GetPixel(32, 32);
        }
    }
}
