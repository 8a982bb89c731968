/*
 * Checks that pressing Enter on the main menu lays out a 20 by 20 grid walled by obstacles, with
 * one to three trees in its central block, and creates a camera.
 */
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Poesysteme.Tests
{
    public class StartTests
    {
        [Fact]
        public void EnterOnTheMainMenuLaysOutTheMap()
        {
            using (PoesystemeGame game = Play.StartGame())
            {
                // No grid exists while the main menu shows, so the layout must come from the Enter
                // press.
                Assert.Null(game.Grid);
                Play.Press(game, Keys.Enter);

                Cell[,] cells = game.Grid.Cells;
                Assert.Equal(20, cells.GetLength(0));
                Assert.Equal(20, cells.GetLength(1));
                for (int i = 0; i < 20; i++)
                {
                    // Row 0, column 0, row 19 and column 19 together make the border; corners are
                    // checked twice, which does no harm.
                    foreach (Cell edge in new Cell[] { cells[i, 0], cells[0, i], cells[i, 19], cells[19, i] })
                    {
                        Assert.Equal(CellType.Obstacle, edge.Type);
                    }
                }
                int trees = 0;
                for (int i = 0; i < 20; i++)
                {
                    for (int j = 0; j < 20; j++)
                    {
                        if (cells[i, j].Type == CellType.Tree)
                        {
                            trees++;
                            // Indices 8 to 11 on both axes are the central 4 by 4 block of the 20
                            // by 20 grid.
                            Assert.InRange(i, 8, 11);
                            Assert.InRange(j, 8, 11);
                        }
                    }
                }
                Assert.InRange(trees, 1, 3);
                Assert.NotNull(game.Camera);
            }
        }
    }
}
