namespace Poesysteme
{
	/// <summary>
	/// Les graines de syllables sont utilisées pour calculer les syllables d'un mot en partant simultanément de deux points.
	/// </summary>
	public class SyllableSeed
	{
		/// <summary>
		/// La position actuelle de la graine dans la chaine de gènes désirée.
		/// </summary>
		public int position;

		/// <summary>
		/// La position maximale de la graine à gauche.
		/// </summary>
		public int left;

		/// <summary>
		/// La position maximale de la graine à droite.
		/// </summary>
		public int right;

		/// <summary>
		/// Constructeur des graines de syllables.
		/// </summary>
		/// <param name="index">Position de création de la grane de syllabe.</param>
		public SyllableSeed(int index)
		{
			// A seed starts as a single point, and left and right widen from there.
			position = index;
			left = index;
			right = index;
		}
	}
}
