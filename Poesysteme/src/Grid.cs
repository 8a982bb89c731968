using System;
using System.Collections.Generic;

using Enjmin.Core;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace Poesysteme
{
	/// <summary>
	/// Grille où l'action se déroule.
	/// </summary>
	public class Grid : DrawableGameComponent, IDisposable
	{
		#region Attributs

		/// <summary>
		/// Longueur / largeur de la grille.
		/// </summary>
		private uint size;

		/// <summary>
		/// Classe de base du jeu, permet de conserver une référence sur celle-ci.
		/// </summary>
		private PoesystemeGame game;

		/// <summary>
		/// Liste de toutes les cellules.
		/// </summary>
		private Cell[,] cells;

		/// <summary>
		/// Cellule actuellement sélectionnée.
		/// </summary>
		private Cell selection;

		#region Temps
		/// <summary>
		/// Durée de chaque frame.
		/// </summary>
		private TimeSpan turnTime = new TimeSpan(0, 0, 2);

		/// <summary>
		/// Durée écoulée depuis la dernière frame.
		/// </summary>
		private TimeSpan elapsedTime = new TimeSpan(0, 0, 0);

		#endregion

		#region Words

		private List<Word> words = new List<Word>();
		private List<Word> wordsToAdd = new List<Word>();

		#endregion

		#endregion

		#region Constructeur

		/// <summary>
		/// Constructeur de la grille.
		/// </summary>
		/// <param name="game">Référence du jeu courant.</param>
		/// <param name="size">Taille de la grille, doit être une puissance de 2 supérieure ou égale à 32.</param>
		public Grid(PoesystemeGame game, uint size)
			: base(game)
		{
			this.game = game;
			this.size = size;
			cells = new Cell[size, size];
		}
		#endregion

		#region Méthodes

		public void Dispose()
		{ 
			foreach(Cell cell in cells)
			{
				game.Components.Remove(cell);
			}

			foreach (Word word in words)
			{
				game.Components.Remove(word);
			}

			foreach (Word word in wordsToAdd)
			{
				game.Components.Remove(word);
			}
		}


		/// <summary>
		/// Compose un phoème à partir des mots présents sur la grille.
		/// </summary>
		/// <returns>Le texte du phoème.</returns>
		public string CreatePhoeme()
		{
			//Listes de mots sur la map actuelle
			List<Word> wordsCopy = new List<Word>();
			//Texte qui va être retourné
			String text = String.Empty;
			//Parcours de chaque cellule
			foreach (Cell cell in cells)
			{
				//Si la cellule à un mot
				if (cell.Word != null)
				{
					//On ajoute le mot à la liste
					wordsCopy.Add(cell.Word);
				}
			}
			//Parcours des versets désirés pour le phoéme
			for (int v = 0; v < game.Settings.DesiredPhoemVerses; v++)
			{
				//On sauvegarde le nombre d'essai possible
				int tryCounter = game.Settings.MaxFittingWordTries;
				//On sauvegarde le nombre de syllabes désiréespar verset
				int desiredSyllables = game.Settings.DesiredSyllablesPerVerse;
				//Tant que la taille du verset n'est pas atteinte
				//On teste si le nombre d'essais suivant le prendre le dernier mot
				//Sans mot sur la grille, le verset reste vide
				while (wordsCopy.Count > 0 && desiredSyllables >= 0 && tryCounter != 0)
				{
					//Selection d'un mot aléatoire à chaque essais
					Word word = wordsCopy[game.Random.Next(wordsCopy.Count)];
					//Si le nombre de syllabes du mot correspond à ce qu'il reste pour la taille du verset
					if (word.GeneCount <= desiredSyllables)
					{
						//On l'ajoute
						text += word.WordText + " ";
						//On calcule le reste de la taille du verset à remplir
						desiredSyllables -= word.GeneCount;
					}
					else
					{
						//Si le mot ne correspond pas, on tente au maximum le nombre d'essais possible
						tryCounter--;
					}
				}
				//Fin du verset, on passe à la ligne
				text += "\n";
			}
			//On retourne le phoeme !
			return text;
		}

		/// <summary>
		/// Vérifie que la position donnée est valide, c'est à dire qu'elle appartient bien à la grille.
		/// </summary>
		/// <param name="position">La position du point dont on veut vérifier la validité.</param>
		/// <returns>true si la position est valide, false sinon.</returns>
		private bool IsValidPosition(Point position)
		{
			// size is unsigned, so X and Y are compared after conversion; the >= 0 tests stop
			// negative indices from reaching the array.
			return position.X >= 0 && position.X < size && position.Y >= 0 && position.Y < size;
		}

		#region Update/Draw/Load

		/// <summary>
		/// Chargement de tout le matériel graphique géré par la grille.
		/// </summary>
		/// <param name="loadAllContent"></param>
		protected override void LoadGraphicsContent(bool loadAllContent)
		{
			// Les cellules ne sont créées qu'au premier chargement, pas à la réinitialisation du périphérique.
			if (!loadAllContent)
			{
				return;
			}

			// Création des cellules de la grille.
			for (int i = 0; i < size; i++)
			{
				for (int j = 0; j < size; j++)
				{
					cells[i, j] = new Cell(game, new Point(i, j));
					game.Components.Add(cells[i, j]);
				}
			}

			// Mise en place des bords de la carte en tant qu'obstacle.
			for (int i = 0; i < size; i++)
			{
				cells[i, 0].SetType(CellType.Obstacle);
				cells[0, i].SetType(CellType.Obstacle);

				cells[i, size - 1].SetType(CellType.Obstacle);
				cells[size - 1, i].SetType(CellType.Obstacle);
			}

			// Mise en place de données aléatoire dans la grille.
			int trees = game.Random.Next(3) + 1;

			for (int i = 0; i < trees; i++)
			{
				Point position = new Point(game.Random.Next(-2, 2) + (int)(size / 2), game.Random.Next(-2, 2) + (int)(size / 2));
				cells[position.X, position.Y].SetType(CellType.Tree);
			}
		}

		/// <summary>
		/// Met à jour la position de la sélection sur la grille.
		/// </summary>
		/// <param name="cell">La nouvelle cellule sélectionnée.</param>
		public void ChangeSelection(Cell cell)
		{
			if (selection != null)
			{
				selection.IsSelected = false;
			}
			selection = cell;

			if (selection != null)
			{
				selection.IsSelected = true;
			}
		}

		/// <summary>
		/// Retourne les cellules aux positions données valides.
		/// </summary>
		/// <param name="positions">Les positions que l'on souhaite récupérer.</param>
		/// <returns>Les cellules correspondants aux positions données valides.</returns>
		public Cell[] GetCells(Point[] positions)
		{
			List<Cell> cellList = new List<Cell>();

			foreach (Point position in positions)
			{
				if (IsValidPosition(position))
				{
					cellList.Add(cells[position.X, position.Y]);
				}
			}

			return cellList.ToArray();
		}

		/// <summary>
		/// Retourne les cellules au position données ainsi que les potentiels valeurs nulles.
		/// </summary>
		/// <param name="positions">Les positions que l'on souhaite récupérer.</param>
		/// <returns>Les cellules correspondant aux positions données, null pour les positions invalides.</returns>
		public Cell[] GetAllCells(Point[] positions)
		{
			Cell[] cellList = new Cell[positions.Length];

			for (int i = 0; i < positions.Length; ++i)
			{
				cellList[i] = IsValidPosition(positions[i]) ? cells[positions[i].X, positions[i].Y] : null;
			}

			return cellList;
		}


		public void AddWord(Word word)
		{
			// New words are queued rather than added to words directly, so a word created during a
			// turn never changes the list being iterated over.
			wordsToAdd.Add(word);
			game.Components.Add(word);
			// The cell keeps a back-reference to the word; this makes the cell non-traversable and
			// makes the word visible to CreatePhoeme.
			word.Cell.Word = word;
		}

		private void RemoveWord(Word word)
		{
			words.Remove(word);
			game.Components.Remove(word);
			word.Cell.Word = null;
		}

		public override void Update(GameTime gameTime)
		{
			// At most one turn runs per frame. Subtracting turnTime instead of resetting keeps
			// leftover time, so a turn of 2 s after 2.1 s leaves 0.1 s toward the next turn.
			if (elapsedTime > turnTime && !game.IsPaused)
			{
				foreach (Word word in wordsToAdd)
				{
					words.Add(word);
				}
				wordsToAdd.Clear();

				List<Word> wordsToRemove = new List<Word>();

				foreach (Word word in words)
				{
					if (word.IsDead)
					{
						wordsToRemove.Add(word);
					}
					else
					{
						word.TakeTurn(gameTime);
					}
				}

				foreach (Word word in wordsToRemove)
				{
					RemoveWord(word);
				}

				// Cells take their turn after the words, so grass regrows only after the words
				// have eaten.
				foreach (Cell cell in cells)
				{
					cell.TakeTurn(gameTime);
				}

				elapsedTime -= turnTime;
			}
			else
			{
				if (!game.IsPaused)
				{
					elapsedTime += gameTime.ElapsedGameTime;
				}
			}
		}

		#endregion

		#endregion

		#region Propriétés

		/// <summary>
		/// Longeur / Largeur de la grille.
		/// </summary>
		public uint Size
		{
			get
			{
				return size;
			}
		}

		/// <summary>
		/// Toutes les cellules de la grille.
		/// </summary>
		public Cell[,] Cells
		{
			get
			{
				return cells;
			}
		}

		/// <summary>
		/// Indique la position actuellement sélectionnée sur la grille.
		/// </summary>
		public Cell Selection
		{
			get
			{
				return selection;
			}
		}

		#endregion
	}
}
