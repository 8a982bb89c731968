/*
 * Creates and runs the game, ignores any exception it throws, and always disposes it if it was
 * created.
 */
using System;

namespace Poesysteme
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			PoesystemeGame game = null;

			try
			{
				game = new PoesystemeGame();

				game.Run();
			}
			catch (Exception)
			{
				// Just let the game die
			}
			finally
			{
				if (game != null)
					game.Dispose();
			}
		}
	}
}
