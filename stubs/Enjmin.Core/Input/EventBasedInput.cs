// Replaces the outside Enjmin.Core library (the school's shared game library, not shipped): key
// events raised from XNA's polled keyboard.
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Enjmin.Core.Input
{
    public delegate void KeyDownHandler(object sender, KeyEventArgs e);

    public class KeyEventArgs : EventArgs
    {
        private readonly Keys key;

        public KeyEventArgs(Keys key)
        {
            this.key = key;
        }

        public Keys Key { get { return key; } }
    }

    /// <summary>
    /// Compares the keyboard with the last frame's and raises KeyDown once for each key that went
    /// down.
    /// </summary>
    public class EventBasedInput : GameComponent
    {
        private KeyboardState lastState = Keyboard.GetState();

        public event KeyDownHandler KeyDown;

        public EventBasedInput(Game game)
            : base(game)
        {
        }

        public override void Update(GameTime gameTime)
        {
            KeyboardState state = Keyboard.GetState();
            foreach (Keys key in Enum.GetValues(typeof(Keys)))
            {
                if (state.IsKeyDown(key) && !lastState.IsKeyDown(key) && KeyDown != null)
                {
                    KeyDown(this, new KeyEventArgs(key));
                }
            }
            lastState = state;
        }
    }
}
