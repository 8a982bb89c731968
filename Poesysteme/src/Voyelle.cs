namespace Poesysteme
{
	/// <summary>
	/// Enumération de toutes les voyelles.
	/// </summary>
    public enum Voyelle
    {
        /// <summary>
        /// Order defines the underlying values 0 to 4.
        /// </summary>
        A, E, I, O, U
    }
}
