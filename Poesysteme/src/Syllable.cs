using Microsoft.Xna.Framework;

namespace Poesysteme
{
	public class Syllable
	{
		#region Attributes

		private PoesystemeGame game;
		private Word word;

		/// <summary>
		/// Contenu de la syllable.
		/// </summary>
		private string body;

		/// <summary>
		/// Force de la syllable.
		/// </summary>
		private double strength;

		/// <summary>
		/// Première voyelle de la syllable.
		/// </summary>
		private Voyelle firstVoyelle;

		/// <summary>
		/// Détermine si la syllable contient ou non un son.
		/// </summary>
		private bool hasSound = true;

		#endregion

		#region Constructeur

		/// <summary>
		/// Constructeur des syllables.
		/// </summary>
		/// <param name="game">le jeu dans lequel la syllable se créé.</param>
		/// <param name="word">le mot auquel la syllable appartient.</param>
		/// <param name="body">le contenu de la syllable.</param>
		public Syllable(PoesystemeGame game, Word word, string body)
		{
			this.game = game;
			this.word = word;
			this.body = body;
			strength = game.Random.NextDouble();

			// Recherche de la première voyelle de la syllable.
			// Si elle n'en contient pas, la syllable est dite muette.
			foreach (char c in body)
			{
				switch (c)
				{
					case 'a':
						firstVoyelle = Voyelle.A;
						return;
					case 'e':
						firstVoyelle = Voyelle.E;
						return;
					case 'i':
						firstVoyelle = Voyelle.I;
						return;
					// 'y' is treated as the same vowel as 'i'. Only lower-case letters are
					// matched, so upper-case or accented vowels leave the syllable silent.
					case 'y':
						firstVoyelle = Voyelle.I;
						return;
					case 'o':
						firstVoyelle = Voyelle.O;
						return;
					case 'u':
						firstVoyelle = Voyelle.U;
						return;
				}
			}

			// Si pas de voyelles, pas de son.
			hasSound = false;
		}

		/// <summary>
		/// Same vowel scan as the other constructor, but the strength is supplied rather than drawn
		/// at random in [0, 1).
		/// </summary>
		public Syllable(PoesystemeGame game, Word word, string body, double strength)
		{
			this.game = game;
			this.word = word;
			this.body = body;
			this.strength = strength;

			// Recherche de la première voyelle de la syllable.
			// Si elle n'en contient pas, la syllable est dite muette.
			foreach (char c in body)
			{
				switch (c)
				{
					case 'a':
						firstVoyelle = Voyelle.A;
						return;
					case 'e':
						firstVoyelle = Voyelle.E;
						return;
					case 'i':
						firstVoyelle = Voyelle.I;
						return;
					case 'y':
						firstVoyelle = Voyelle.I;
						return;
					case 'o':
						firstVoyelle = Voyelle.O;
						return;
					case 'u':
						firstVoyelle = Voyelle.U;
						return;
				}
			}

			// Si pas de voyelles, pas de son.
			hasSound = false;
		}
		#endregion

		#region Methodes

		/// <summary>
		/// Joue le son de la premiere voyelle de la syllable.
		/// </summary>
		public void PlaySound()
		{
			if (hasSound)
			{
				// Sound keys take the form "<vowel in lower case>_<octave>", for example "a_"
				// followed by the word's octave for that vowel; they must match cue names in the
				// sound bank.
				string soundKey = firstVoyelle.ToString().ToLower() + "_" + word.GetOctave(firstVoyelle);
				game.Camera.PlaySound(soundKey, word.Cell.Position);
			}
		}

		/// <summary>
		/// Augmente la force de la syllable.
		/// </summary>
		public void IncreaseStrength()
		{
			// Strength has no upper or lower bound; repeated calls can push it above 1 or below 0.
			strength += game.Settings.StrengthVariance;
		}

		/// <summary>
		/// Diminue la force de la syllable.
		/// </summary>
		public void DecreaseStrength()
		{
			strength -= game.Settings.StrengthVariance;
		}

		#endregion

		#region Propriétés

		public string Body
		{
			get
			{
				return body;
			}
		}

		public double Strength
		{
			get
			{
				return strength;
			}
		}

		#endregion
	}
}
