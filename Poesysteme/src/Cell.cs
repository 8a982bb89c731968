using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Poesysteme
{
	public class Cell : DrawableGameComponent, ITakeTurn
	{
		#region Attributs

		/// <summary>
		/// Classe de base du jeu, permet de conserver une référence sur celle-ci.
		/// </summary>
		private PoesystemeGame game;

		/// <summary>
		/// Index de la case dans la grille.
		/// </summary>
		private Point index;

		/// <summary>
		/// Position de la case sur l'image.
		/// </summary>
		private Point position;

		/// <summary>
		/// Détermine si la case est sélectionnée ou non.
		/// </summary>
		private bool isSelected;

		/// <summary>
		/// Type de la case.
		/// </summary>
		private CellType type;

		/// <summary>
		/// Image actuelle de la case.
		/// </summary>
		private Texture2D currentTexture;

		/// <summary>
		/// Image de sélection de la case.
		/// </summary>
		private Texture2D selectTexture;

		/// <summary>
		/// Référence sur un mot qui serait incarné par cette case.
		/// </summary>
		private Word word;

		/// <summary>
		/// Compte le nombre de tours passés depuis que la case a été mangée.
		/// </summary>
		private uint turnsSinceEaten = 0;

		/// <summary>
		/// Indique si la case est traversable ou non..
		/// </summary>
		private bool isTraversable = true;

		/// <summary>
		/// Couleur grise.
		/// </summary>
		private Color selectGray = new Color(new Vector4(0.5f, 0.5f, 0.5f, 0.5f));

		#endregion

		#region Constructeur

		/// <summary>
		/// Constructeur de la case.
		/// </summary>
		/// <param name="game">Le jeu dans lequel la cellule se crée.</param>
		/// <param name="index">L'index de la cellule sur la grille.</param>
		public Cell(PoesystemeGame game, Point index)
			: base(game)
		{
			this.game = game;
			this.index = index;
			// Cells with a larger X+Y sit lower on the isometric image and are drawn later, so
			// they overlap the cells behind them.
			this.DrawOrder = index.X + index.Y;

			// Calcul de la position sur l'image en fonction de l'index de la case sur sur la grille.
			int halfMap = (int)((this.game.Grid.Size - 1) * PoesystemeGame.ImageSize / 2f);
			position = new Point((int)(halfMap + (PoesystemeGame.ImageSize / 2f) * (index.X - index.Y)), (int)((PoesystemeGame.ImageSize / 4f) * (index.X + index.Y)));
			selectTexture = this.game.Content.Load<Texture2D>("Content\\Select");
		}
		#endregion
		#region Texture / Type

		/// <summary>
		/// Définit la texture d'herbe sur la case.
		/// </summary>
		private void SetGrass()
		{
			// Next(1, 11) picks grass textures Food1 to Food10; Next(1, 10) below picks Tree1 to
			// Tree9.
			currentTexture = game.Content.Load<Texture2D>("Content\\Food\\Food" + game.Random.Next(1, 11));
		}

		/// <summary>
		/// Définit la texture d'arbre sur la case.
		/// </summary>
		private void SetTree()
		{
			currentTexture = game.Content.Load<Texture2D>("Content\\Trees\\Tree" + game.Random.Next(1, 10));
		}

		/// <summary>
		/// Définit la texture de vide sur la case.
		/// </summary>
		private void SetNothing()
		{
			currentTexture = game.Content.Load<Texture2D>("Content\\Nothing");
		}

		/// <summary>
		/// Définit l'obstacle à calculer uniquement au premier Update afin de savoir ses voisins zet de combiner les textures pour des cas limites.
		/// </summary>
		private void SetObstacle()
		{
			type = CellType.Obstacle;
		}

		/// <summary>
		/// Chargement du matériel graphique géré par la cellule.
		/// </summary>
		/// <param name="loadAllContent"></param>
		protected override void LoadGraphicsContent(bool loadAllContent)
		{
			SetNothing();
		}

		public override void Update(GameTime gameTime)
		{
			// Obstacle textures are chosen during Update rather than in SetObstacle, because the
			// neighbouring cells must all exist and have their types set first.
			if (type == CellType.Obstacle)
			{
				// Calcul des voisins pour afficher le nouvel obstacle, ça serait cool de généraliser.
				Cell[] neighbours = game.Grid.GetAllCells(GetNeighbouringPositions());
				String textureName = "Content\\Obstacles\\Obstacle";

				// Le numéro que l'on obtient après avoir parcouru nos voisins correspond à la texture de l'obstacle requise.
				foreach (Cell cell in neighbours)
				{
					// Neighbours are taken in the order left, up, right, down, giving names such
					// as "Obstacle1010"; 16 such textures are needed. Off-grid neighbours count as
					// "0".
					textureName += cell != null ? (cell.Type == CellType.Obstacle ? "1" : "0") : "0"; // Null si le voisin n'existe pas => case aussi de l'herbe.
				}

				currentTexture = game.Content.Load<Texture2D>(textureName);
			}
		}
		#endregion

		#region Méthodes

		/// <summary>
		/// Méthode de dessin de la cellule.
		/// </summary>
		/// <param name="gameTime"></param>
		public override void Draw(GameTime gameTime)
		{
			game.Camera.DrawCell(currentTexture, position, Color.White);

			if (isSelected)
			{
				game.Camera.DrawCell(selectTexture, position, Color.White);
			}
		}

		/// <summary>
		/// Définit le type de la case afin de charger la bonne texture et en histoire de savoir si un mot peut aller sur la case ou pas.
		/// </summary>
		/// <param name="type">Type de la case.</param>
		public void SetType(CellType type)
		{
			// Setting the same type again does nothing, so the texture already chosen is kept.
			if (this.type != type)
			{
				this.type = type;

				switch (type)
				{
					case CellType.Nothing:
						SetNothing();
						break;

					case CellType.Grass:
						SetGrass();
						break;

					case CellType.Tree:
						SetTree();
						break;

					case CellType.Obstacle:
						SetObstacle();
						break;
				}
			}
		}

		/// <summary>
		/// Retourne les positions des quatre voisins directs de la case.
		/// </summary>
		/// <returns></returns>
		public Point[] GetNeighbouringPositions()
		{
			return new Point[] {  new Point(index.X - 1, index.Y),
							   new Point(index.X, index.Y - 1),
							   new Point(index.X + 1, index.Y),
							   new Point(index.X, index.Y + 1) };
		}

		/// <summary>
		/// Retourne les positions des huit cases entourant la case.
		/// </summary>
		/// <returns></returns>
		public Point[] GetSurroundingPositions()
		{
			return new Point[] {  new Point(index.X - 1, index.Y - 1),
							   new Point(index.X, index.Y - 1),
							   new Point(index.X + 1, index.Y - 1),
							   new Point(index.X + 1, index.Y),
							   new Point(index.X + 1, index.Y + 1),
							   new Point(index.X, index.Y + 1),
							   new Point(index.X - 1, index.Y + 1),
							   new Point(index.X - 1, index.Y) };
		}

		/// <summary>
		/// Méthode à appeler à chaque update.
		/// </summary>
		/// <param name="gameTime"></param>
		public void TakeTurn(GameTime gameTime)
		{
			this.turnsSinceEaten += 1;

			if (type != CellType.Tree)
			{
				return;
			}

			Cell[] neighbors = game.Grid.GetCells(GetSurroundingPositions());

			foreach (Cell cell in neighbors)
			{
				// Only empty cells that have gone unused for longer than the minimum can sprout.
				// Despite its name, RandomPourcentageGrassSpawn is the chance of not sprouting,
				// since sprouting requires a draw above it.
				if (cell.Type == CellType.Nothing && cell.turnsSinceEaten > game.Settings.MinimumTurnGrassSpawn)
				{
					if (game.Random.NextDouble() > game.Settings.RandomPourcentageGrassSpawn)
					{
						cell.SetType(CellType.Grass);
					}
				}
			}
		}
		public void Eat()
		{
			SetType(CellType.Nothing);
			// Resetting the counter delays regrowth by MinimumTurnGrassSpawn turns.
			turnsSinceEaten = 0;
		}
		#endregion

		#region Propriétés

		/// <summary>
		/// Détermine si la cellule est selectionnée ou non.
		/// </summary>
		public bool IsSelected
		{
			get
			{
				return isSelected;
			}
			set
			{
				isSelected = value;
			}
		}

		/// <summary>
		/// Type de la case.
		/// </summary>
		public CellType Type
		{
			get
			{
				return type;
			}
		}

		/// <summary>
		/// Position de la case sur l'image.
		/// </summary>
		public Point Position
		{
			get
			{
				return position;
			}
		}

		public bool IsTraversable
		{
			get
			{
				// The stored flag alone is not enough: a cell that holds a word, a tree or an
				// obstacle is never traversable.
				return isTraversable && this.word == null && (type == CellType.Nothing || type == CellType.Grass);
			}
			set
			{
				isTraversable = value;
			}
		}

		public Word Word
		{
			get { return word; }
			set { word = value; }
		}
		#endregion
	}
}
