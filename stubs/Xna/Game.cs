// Stand-in for XNA Game Studio 2.0 (Microsoft.Xna.Framework), which can't be had here: the game loop
// in one WinForms window, drawn with System.Drawing. Only what the project and Enjmin.Core call.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework
{
    public class Game : IDisposable
    {
        private readonly GameComponentCollection components;
        private readonly Stopwatch clock = new Stopwatch();
        private TimeSpan lastFrame;
        private Form window;
        private bool exiting;
        internal GraphicsDeviceManager graphicsManager;
        internal bool initialized;

        public Game()
        {
            components = new GameComponentCollection(this);
        }

        public GameComponentCollection Components { get { return components; } }

        public bool IsMouseVisible { get; set; }

        /// <summary>
        /// Opens the window at the back buffer's size (borderless and screen-sized when full screen),
        /// initializes, then updates and draws each frame until Exit or the window closes.
        /// </summary>
        public void Run()
        {
            GraphicsDevice device = graphicsManager.CreateDevice();
            window = new Form();
            window.Text = GetType().Assembly.GetName().Name;
            window.ClientSize = new System.Drawing.Size(device.backBuffer.Width, device.backBuffer.Height);
            if (graphicsManager.IsFullScreen)
            {
                window.FormBorderStyle = FormBorderStyle.None;
                window.Bounds = Screen.PrimaryScreen.Bounds;
            }
            window.FormClosed += delegate { exiting = true; };
            WindowInput.Listen(window);
            device.window = window;
            window.Show();

            Initialize();
            while (!exiting)
            {
                Application.DoEvents();
                if (exiting)
                {
                    break;
                }
                Tick();
                using (System.Drawing.Graphics screen = window.CreateGraphics())
                {
                    screen.DrawImageUnscaled(device.backBuffer, 0, 0);
                }
            }
            window.Close();
        }

        /// <summary>
        /// Initializes on the first call, then runs one Update and Draw, with no window.
        /// </summary>
        public void RunOneFrame()
        {
            if (!initialized)
            {
                graphicsManager.CreateDevice();
                Initialize();
            }
            Tick();
        }

        public void Exit()
        {
            exiting = true;
        }

        public void Dispose()
        {
            if (window != null)
            {
                window.Dispose();
            }
        }

        /// <summary>
        /// Unlike XNA, whose default fixed step runs Update every 1/60 s, each frame here starts as
        /// soon as the last one ends and is timed by the stopwatch, with the same span serving as
        /// both real and game time.
        /// </summary>
        private void Tick()
        {
            clock.Start();
            TimeSpan now = clock.Elapsed;
            GameTime gameTime = new GameTime(now, now - lastFrame, now, now - lastFrame);
            lastFrame = now;
            Update(gameTime);
            Draw(gameTime);
        }

        protected virtual void Initialize()
        {
            initialized = true;
            foreach (GameComponent component in components.ToArray())
            {
                component.Initialize();
            }
            LoadGraphicsContent(true);
        }

        protected virtual void LoadGraphicsContent(bool loadAllContent)
        {
        }

        protected virtual void Update(GameTime gameTime)
        {
            // Every component updates, in the order it was added; XNA orders them by UpdateOrder
            // and skips any that are not Enabled.
            foreach (GameComponent component in components.ToArray())
            {
                component.Update(gameTime);
            }
        }

        protected virtual void Draw(GameTime gameTime)
        {
            // OrderBy is stable: equal DrawOrders keep the order the components were added in.
            foreach (DrawableGameComponent component in components.ToArray().OfType<DrawableGameComponent>().OrderBy(c => c.DrawOrder))
            {
                component.Draw(gameTime);
            }
        }
    }

    public class GameComponentCollection
    {
        private readonly Game game;
        private readonly List<GameComponent> components = new List<GameComponent>();

        internal GameComponentCollection(Game game)
        {
            this.game = game;
        }

        /// <summary>
        /// A component added once the game has initialized is initialized at once.
        /// </summary>
        public void Add(GameComponent component)
        {
            components.Add(component);
            if (game.initialized)
            {
                component.Initialize();
            }
        }

        public bool Remove(GameComponent component)
        {
            return components.Remove(component);
        }

        internal GameComponent[] ToArray()
        {
            return components.ToArray();
        }
    }

    public class GameComponent
    {
        internal readonly Game owner;

        public GameComponent(Game game)
        {
            owner = game;
        }

        public virtual void Initialize()
        {
        }

        public virtual void Update(GameTime gameTime)
        {
        }
    }

    public class DrawableGameComponent : GameComponent
    {
        public DrawableGameComponent(Game game)
            : base(game)
        {
        }

        public int DrawOrder { get; set; }

        public GraphicsDevice GraphicsDevice { get { return owner.graphicsManager.GraphicsDevice; } }

        public override void Initialize()
        {
            base.Initialize();
            LoadGraphicsContent(true);
        }

        protected virtual void LoadGraphicsContent(bool loadAllContent)
        {
        }

        public virtual void Draw(GameTime gameTime)
        {
        }
    }

    public class GameTime
    {
        private readonly TimeSpan totalGameTime;
        private readonly TimeSpan elapsedGameTime;

        /// <summary>
        /// The two real-time arguments are dropped, whereas XNA's GameTime keeps them as
        /// TotalRealTime and ElapsedRealTime.
        /// </summary>
        public GameTime(TimeSpan totalRealTime, TimeSpan elapsedRealTime, TimeSpan totalGameTime, TimeSpan elapsedGameTime)
        {
            this.totalGameTime = totalGameTime;
            this.elapsedGameTime = elapsedGameTime;
        }

        public TimeSpan TotalGameTime { get { return totalGameTime; } }

        public TimeSpan ElapsedGameTime { get { return elapsedGameTime; } }
    }

    public class GraphicsDeviceManager
    {
        private GraphicsDevice device;

        public GraphicsDeviceManager(Game game)
        {
            game.graphicsManager = this;
            PreferredBackBufferWidth = 800;
            PreferredBackBufferHeight = 600;
        }

        public int PreferredBackBufferWidth { get; set; }

        public int PreferredBackBufferHeight { get; set; }

        public bool IsFullScreen { get; set; }

        /// <summary>
        /// Kept but never read: this device has no multisampling.
        /// </summary>
        public bool PreferMultiSampling { get; set; }

        public GraphicsDevice GraphicsDevice { get { return device; } }

        internal GraphicsDevice CreateDevice()
        {
            if (device == null)
            {
                device = new GraphicsDevice(PreferredBackBufferWidth, PreferredBackBufferHeight);
            }
            return device;
        }
    }
}
