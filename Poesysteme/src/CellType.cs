namespace Poesysteme
{
	/// <summary>
	/// Enumération des types de cases.
	/// </summary>
    public enum CellType
	{
		/// <summary>
		/// Vide.
		/// </summary>
        Nothing,
		/// <summary>
		/// De l'herbe.
		/// </summary>
        Grass,
		/// <summary>
		/// Un arbre.
		/// </summary>
        Tree,
		/// <summary>
		/// Un obstacle.
		/// </summary>
        Obstacle
    }
}
