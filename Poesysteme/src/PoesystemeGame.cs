using System.Collections.Generic;

using Enjmin.Core;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using System;

namespace Poesysteme
{
	/// <summary>
	/// Classe de base du jeu.
	/// </summary>
	public class PoesystemeGame : EnjminGame
	{
		#region Const

		/// <summary>
		/// Taille de l'image.
		/// </summary>
		public const uint ImageSize = 512;

		#endregion

		#region Attributs

		#region General

		#region IsPaused

		/// <summary>
		/// Détermine si le jeu est en pause.
		/// </summary>
		private bool isPaused;

		#endregion

		#region Grid

		/// <summary>
		/// Grille où l'action a lieu.
		/// </summary>
		private Grid grid;

		#endregion

		#region Camera

		/// <summary>
		/// Caméra.
		/// </summary>
		private Camera camera;

		#endregion

		#region Fonts

		/// <summary>
		/// Police de caractères utilisée.
		/// </summary>
		private SpriteFont wordsFont;

		/// <summary>
		/// Police de caractères utilisée 2.
		/// </summary>
		private SpriteFont wingdingsFont;

		#endregion

		#region Settings

		private Settings settings;

		#endregion

		#region Audio

		/// <summary>
		/// Moteur audio.
		/// </summary>
		private AudioEngine audioEngine;

		/// <summary>
		/// Banque de sons des voyelles.
		/// </summary>
		private WaveBank waveBank;

		/// <summary>
		/// Banque de sons des voyelles en 3D.
		/// </summary>
		private SoundBank soundBank;

		#endregion

		#region Menu

		private Menu menu;

		#endregion

		#endregion

		#region StateMachine

		private StateMachine.StateMachine fsm;

		#endregion

		#endregion

		#region Random

		private Random random = new Random();

		#endregion

		#region Constructor

		public PoesystemeGame()
			: base()
		{
			// Settings are loaded before anything else because Syllable, Cell and Grid read them.
			settings = new Settings("Content\\Settings.xml");
			ResolutionForm resForm = new ResolutionForm();
			// Blocks until the resolution dialog closes; the back buffer must be sized before Run
			// creates the device.
			resForm.ShowDialog();

			// Resolution must be of the form "WIDTHxHEIGHT"; a missing or non-numeric part throws
			// here and ends the game through Program's catch.
			string[] widthHeight = resForm.Resolution.Split('x');
			graphics.PreferredBackBufferWidth = int.Parse(widthHeight[0]);
			graphics.PreferredBackBufferHeight = int.Parse(widthHeight[1]);
			graphics.IsFullScreen = resForm.IsFullscreen;
			resForm.Dispose();
			graphics.PreferMultiSampling = true;
			//menu creation
			menu = new Menu(this);
			menu.Closed += new EventHandler(menu_Closed);
			this.Components.Add(menu);

			IsMouseVisible = true;

			backgroundColor = Color.White;
		}
		#endregion

		/// <summary>
		/// The grid and camera exist only after the menu closes, so Grid and Camera return null
		/// until then.
		/// </summary>
		void menu_Closed(object sender, EventArgs e)
		{
				Components.Remove(menu);
				menu.Closed -= menu_Closed;
				menu = null;

				// A 20×20 grid; cells are built when the grid's graphics content loads.
				grid = new Grid(this, 20);
				Components.Add(grid);

				camera = new Camera(this);
				Components.Add(camera);
		}

		#region Methods

		/// <summary>
		/// Méthode d'initialisation du jeu.
		/// Au lieu du constructeur, permet de rajouter très facilement des fonctionnalités qui sont indépendantes du jeu et doivent être initialisées avant.
		/// </summary>
		protected override void Initialize()
		{
			// Audio is created before base.Initialize so that components initialised there can
			// already play sounds.
			audioEngine = new AudioEngine("Content\\Audio\\poesysteme.xgs");
			waveBank = new WaveBank(audioEngine, "Content\\Audio\\Waves Lettres.xwb");
			soundBank = new SoundBank(audioEngine, "Content\\Audio\\Sons Lettres.xsb");

			base.Initialize();
		}

		/// <summary>
		/// Méthode de chargement du matériel graphique utilisé par le jeu.
		/// </summary>
		/// <param name="loadAllContent">Détermine s'il faut recharger tout le matériel ou non.</param>
		protected override void LoadGraphicsContent(bool loadAllContent)
		{
			base.LoadGraphicsContent(loadAllContent);

			if (loadAllContent)
			{
				wordsFont = content.Load<SpriteFont>("Content\\Fonts\\WordsFont");
				wingdingsFont = content.Load<SpriteFont>("Content\\Fonts\\Wingdings");
			}
		}

		/// <summary>
		/// Méthode de mise à jour.
		/// </summary>
		/// <param name="gameTime"></param>
		protected override void Update(GameTime gameTime)
		{
			if (Keyboard.GetState().IsKeyDown(Keys.Escape))
			{
				this.Exit();
			}

			// The audio engine must be updated every frame for cues to keep playing, paused or
			// not.
			audioEngine.Update();

			base.Update(gameTime);
		}

		#endregion

		#region Properties

		public Random Random
		{
			get
			{
				return random;
			}
		}

		/// <summary>
		/// Grille où l'action a lieu.
		/// </summary>
		public Grid Grid
		{
			get
			{
				return grid;
			}
		}

		/// <summary>
		/// Caméra.
		/// </summary>
		public Camera Camera
		{
			get
			{
				return camera;
			}
		}

		/// <summary>
		/// Police de caractères utilisée.
		/// </summary>
		public SpriteFont WordsFont
		{
			get
			{
				return wordsFont;
			}
		}

		/// <summary>
		/// Police de caractères utilisée 2.
		/// </summary>
		public SpriteFont WingdingsFont
		{
			get
			{
				return wingdingsFont;
			}
		}

		public Settings Settings
		{
			get
			{
				return settings;
			}
		}

		/// <summary>
		/// Banque de sons des voyelles en 3D.
		/// </summary>
		public SoundBank SoundBank
		{
			get
			{
				return soundBank;
			}
		}

		/// <summary>
		/// Détermine si le jeu est en pause.
		/// </summary>
		public bool IsPaused
		{
			get
			{
				return isPaused;
			}
			set
			{
				isPaused = value;
			}
		}

		#endregion
	}
}
