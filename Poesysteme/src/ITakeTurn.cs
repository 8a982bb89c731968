using Microsoft.Xna.Framework;

namespace Poesysteme
{
	/// <summary>
	/// Interface permettant de souligner que l'objet peut prendre des tours.
	/// </summary>
	public interface ITakeTurn
	{
		/// <summary>
		/// Méthode permettant à l'objet de réaliser une action à chaque tour.
		/// </summary>
		/// <param name="gameTime">L'état du temps du jeu.</param>
		void TakeTurn(GameTime gameTime);
	}
}
