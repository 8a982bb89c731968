// Stand-in for XNA Game Studio 2.0's Microsoft.Xna.Framework.Input: the keyboard and mouse state
// live here, fed by the game's window.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Microsoft.Xna.Framework.Input
{
    /// <summary>
    /// XNA's values, which are also the window's key codes.
    /// </summary>
    public enum Keys
    {
        /// <summary>
        /// Only these keys are named; XNA's Keys names every key, and a window key code outside
        /// this list still casts in here as an unnamed value.
        /// </summary>
        Back = 8,
        Enter = 13,
        Escape = 27,
        Space = 32,
        A = 65, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        OemPeriod = 190
    }

    public enum ButtonState
    {
        Released,
        Pressed
    }

    public struct KeyboardState
    {
        private readonly Keys[] pressedKeys;

        internal KeyboardState(Keys[] pressedKeys)
        {
            this.pressedKeys = pressedKeys;
        }

        public bool IsKeyDown(Keys key)
        {
            return pressedKeys != null && Array.IndexOf(pressedKeys, key) >= 0;
        }
    }

    public static class Keyboard
    {
        internal static readonly List<Keys> pressedKeys = new List<Keys>();

        public static KeyboardState GetState()
        {
            return new KeyboardState(pressedKeys.ToArray());
        }
    }

    public struct MouseState
    {
        internal int x;
        internal int y;
        internal int scrollWheelValue;
        internal ButtonState leftButton;
        internal ButtonState rightButton;

        public int X { get { return x; } }

        public int Y { get { return y; } }

        /// <summary>
        /// Adds 120 for each notch the wheel turns away from the user.
        /// </summary>
        public int ScrollWheelValue { get { return scrollWheelValue; } }

        public ButtonState LeftButton { get { return leftButton; } }

        public ButtonState RightButton { get { return rightButton; } }
    }

    public static class Mouse
    {
        /// <summary>
        /// Changes only through the window's events; XNA reads the device on each GetState.
        /// </summary>
        internal static MouseState state;

        public static MouseState GetState()
        {
            return state;
        }
    }

    /// <summary>
    /// Feeds Keyboard and Mouse from the window's events, in client-area pixels.
    /// </summary>
    internal static class WindowInput
    {
        internal static void Listen(Form window)
        {
            window.KeyDown += delegate(object sender, KeyEventArgs e)
            {
                if (!Keyboard.pressedKeys.Contains((Keys)e.KeyCode))
                {
                    Keyboard.pressedKeys.Add((Keys)e.KeyCode);
                }
            };
            window.KeyUp += delegate(object sender, KeyEventArgs e) { Keyboard.pressedKeys.Remove((Keys)e.KeyCode); };
            window.MouseMove += delegate(object sender, MouseEventArgs e)
            {
                Mouse.state.x = e.X;
                Mouse.state.y = e.Y;
            };
            window.MouseDown += delegate(object sender, MouseEventArgs e) { SetButton(e.Button, ButtonState.Pressed); };
            window.MouseUp += delegate(object sender, MouseEventArgs e) { SetButton(e.Button, ButtonState.Released); };
            window.MouseWheel += delegate(object sender, MouseEventArgs e) { Mouse.state.scrollWheelValue += e.Delta; };
        }

        private static void SetButton(MouseButtons button, ButtonState state)
        {
            if (button == MouseButtons.Left)
            {
                Mouse.state.leftButton = state;
            }
            else if (button == MouseButtons.Right)
            {
                Mouse.state.rightButton = state;
            }
        }
    }
}
