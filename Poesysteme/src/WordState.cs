namespace Poesysteme
{
	/// <summary>
	/// Enumération des différents états d'un mot.
	/// </summary>
    public enum WordState
    {
        /// <summary>
        /// Order defines the underlying values 0 to 2.
        /// </summary>
        Happy, Neutral, Angry
    }
}
