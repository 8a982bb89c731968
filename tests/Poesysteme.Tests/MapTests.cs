/*
 * Drives the map as a player would through Play's helpers, with simulated mouse moves, clicks, key
 * presses and frames, then reads the cell under a point, pixels of the last frame, cell types and
 * selection flags. A right-click on a cell opens a five-button radial menu, and ClickMenuButton
 * picks a button by its index into buttonNames: typing a word, planting a tree, or painting grass,
 * obstacles or emptiness over the cells the mouse passes. While typing or painting, a right-click
 * gives no cell, and during painting it drops the painted area.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Poesysteme.Tests
{
    /// <summary>
    /// What the player does on the map with the mouse and the keyboard.
    /// </summary>
    public class MapTests
    {
        /// <summary>
        /// Index order of the menu buttons as ClickMenuButton and MenuButtonCentre use it: 0 Word,
        /// 1 Tree, 2 Grass, 3 Obstacle, 4 Delete; each button's texture name is its entry followed
        /// by Normal.
        /// </summary>
        private static readonly string[] buttonNames = { "Word", "Tree", "Grass", "Obstacle", "Delete" };

        [Fact]
        public void TheViewScrollsAtTheWindowEdgesAndTheWheelZooms()
        {
            using (PoesystemeGame game = Play.StartMap())
            {
                Cell before = Play.RightClick(game, 400, 300);
                Play.RightClick(game, 400, 300);
                // The same point still picks the same cell after two more right-clicks, so the
                // view has not moved yet.
                Assert.Same(before, Play.RightClick(game, 400, 300));
                Play.RightClick(game, 400, 300);

                // Held five pixels from the left edge for ten frames, the mouse scrolls the view
                // left, so the cell now under the centre lies further left.
                Play.MoveMouse(5, 300);
                Play.Frames(game, 10);
                Cell after = Play.RightClick(game, 400, 300);
                Assert.True(after.Position.X < before.Position.X);

                // Each 120 is one wheel notch: one notch sets the scale to 0.56, twenty more stop
                // at 1.0, and forty back stop at 0.2, so the scale is kept within 0.2 to 1.0.
                Mouse.state.scrollWheelValue += 120;
                game.RunOneFrame();
                Assert.Equal(0.56f, game.Camera.Scale, 3);
                Mouse.state.scrollWheelValue += 120 * 20;
                game.RunOneFrame();
                Assert.Equal(1.0f, game.Camera.Scale);
                Mouse.state.scrollWheelValue -= 120 * 40;
                game.RunOneFrame();
                Assert.Equal(0.2f, game.Camera.Scale);
            }
        }

        [Fact]
        public void ARightClickOnTheMapSelectsTheCellUnderTheMouseAndOpensTheFiveButtonsAroundIt()
        {
            using (PoesystemeGame game = Play.StartMap())
            {
                Cell selection = Play.RightClick(game, 400, 300);

                // Each of the five button centres must show its button's Normal texture colour.
                Assert.True(selection.IsSelected);
                for (int i = 0; i < 5; i++)
                {
                    Assert.Equal(Play.Colour(game, "Content\\Buttons\\" + buttonNames[i] + "Normal"), Play.Pixel(game, Play.MenuButtonCentre(400, 300, i)));
                }
            }
        }

        [Fact]
        public void TheRadialMenuStaysShutOffTheMapAndWhileAWordIsTypedOrAnAreaPainted()
        {
            using (PoesystemeGame game = Play.StartMap())
            {
                // Far above the map: nothing under the mouse.
                Play.MoveMouse(400, 5);
                // Two hundred frames at the top edge scroll the map away from the centre, and as
                // many at the bottom edge bring it back under it.
                Play.Frames(game, 200);
                Assert.Null(Play.RightClick(game, 400, 300));
                Assert.False(MenuShown(game, 400, 300));
                Play.MoveMouse(400, 595);
                Play.Frames(game, 200);

                // With Grass painting chosen, a right-click gives no cell and shows no menu.
                Play.RightClick(game, 400, 300);
                Play.ClickMenuButton(game, 400, 300, 2);
                Assert.Null(Play.RightClick(game, 400, 300));
                Assert.False(MenuShown(game, 400, 300));

                // The previous right-click dropped the painting, so this one picks the cell again.
                // With Word typing chosen, a right-click elsewhere is ignored, and Enter still
                // puts a word on the cell though nothing was typed.
                Cell cell = Play.RightClick(game, 400, 300);
                Play.ClickMenuButton(game, 400, 300, 0);
                Assert.Null(Play.RightClick(game, 300, 300));
                Assert.False(MenuShown(game, 300, 300));
                Play.Press(game, Keys.Enter);
                Assert.NotNull(cell.Word);
            }
        }

        [Fact]
        public void TheWordButtonTypesAWordOntoTheCellAndTheViewScrollsToIt()
        {
            using (PoesystemeGame game = Play.StartMap())
            {
                Cell cell = Play.RightClick(game, 500, 400);
                Play.ClickMenuButton(game, 500, 400, 0);
                // The dot splits genes and is left out of the text, as is the space, which does
                // not pause the game while a word is typed.
                foreach (Keys key in new Keys[] { Keys.B, Keys.A, Keys.OemPeriod, Keys.N, Keys.A, Keys.Space })
                {
                    Play.Press(game, key);
                }
                Assert.False(game.IsPaused);
                Play.Press(game, Keys.Enter);

                Assert.Same(cell, cell.Word.Cell);
                Assert.Equal("bana", cell.Word.WordText);
                Assert.Equal(2, cell.Word.GeneCount);
                // Centred on the cell's lower corner, so the cell's middle is half a scaled tile
                // height above the screen's centre.
                DisplayMode screen = game.Camera.GraphicsDevice.DisplayMode;
                Assert.Same(cell, Play.RightClick(game, screen.Width / 2, screen.Height / 2 - 64));
            }
        }

        [Fact]
        public void TypingTakesLettersAndDotsAndBackspaceRubsOut()
        {
            using (PoesystemeGame game = Play.StartMap())
            {
                Cell cell = Play.RightClick(game, 400, 300);
                Play.ClickMenuButton(game, 400, 300, 0);
                // Backspace on an empty box does nothing; the last one rubs out the x, leaving
                // lu.ne, so the text is lune with two genes.
                foreach (Keys key in new Keys[] { Keys.Back, Keys.L, Keys.U, Keys.OemPeriod, Keys.N, Keys.E, Keys.X, Keys.Back })
                {
                    Play.Press(game, key);
                }
                Play.Press(game, Keys.Enter);

                Assert.Equal("lune", cell.Word.WordText);
                Assert.Equal(2, cell.Word.GeneCount);
            }
        }

        [Fact]
        public void AWordWithoutDotsIsSplitAtItsVowels()
        {
            using (PoesystemeGame game = Play.StartMap())
            {
                // The vowel split is random, so it is checked twenty times: papillon keeps its
                // text each time and gives one to three genes, while crwth, with no vowel, is one
                // gene.
                for (int i = 0; i < 20; i++)
                {
                    Word word = new Word(game, game.Grid.Cells[5, 5], "papillon", TimeSpan.Zero);
                    Assert.Equal("papillon", word.WordText);
                    Assert.InRange(word.GeneCount, 1, 3);
                }
                Assert.Equal(1, new Word(game, game.Grid.Cells[5, 5], "crwth", TimeSpan.Zero).GeneCount);
            }
        }

        [Fact]
        public void TheTreeButtonPlantsATreeOnTheSelectedCell()
        {
            using (PoesystemeGame game = Play.StartMap())
            {
                Cell cell = Play.RightClick(game, 400, 300);
                Play.ClickMenuButton(game, 400, 300, 1);

                Assert.Equal(CellType.Tree, cell.Type);
            }
        }

        [Fact]
        public void TheGrassButtonPaintsTheCellsTheMousePassesOverOnALeftClick()
        {
            using (PoesystemeGame game = Play.StartMap())
            {
                Play.RightClick(game, 400, 300);
                Play.ClickMenuButton(game, 400, 300, 2);
                // The mouse crosses 200 pixels in 50-pixel steps, one frame each, marking the
                // cells it passes as selected; the left click then paints them all and clears the
                // selection.
                for (int x = 300; x <= 500; x += 50)
                {
                    Play.MoveMouse(x, 350);
                    game.RunOneFrame();
                }
                List<Cell> painted = SelectedCells(game);
                Play.Click(game, 500, 350);

                Assert.True(painted.Count >= 3);
                Assert.All(painted, cell => Assert.Equal(CellType.Grass, cell.Type));
                Assert.Empty(SelectedCells(game));
            }
        }

        [Fact]
        public void PaintingObstaclesAndEmptinessOrDroppingItWithARightClick()
        {
            using (PoesystemeGame game = Play.StartMap())
            {
                Cell[,] cells = game.Grid.Cells;
                Play.RightClick(game, 400, 300);
                Play.ClickMenuButton(game, 400, 300, 2);
                List<Cell> painted = SelectedCells(game);
                // Types are recorded before the right-click, so the drop can be shown to change
                // none of them.
                List<CellType> types = painted.ConvertAll(cell => cell.Type);
                Play.RightClick(game, 400, 300);
                Assert.Empty(SelectedCells(game));
                Assert.Equal(types, painted.ConvertAll(cell => cell.Type));

                // An obstacle beside the left edge: its neighbours are an obstacle on the left
                // only, and the edge cell's are obstacles up, right and down.
                cells[1, 5].SetType(CellType.Obstacle);
                game.RunOneFrame();
                // Content.Load returns the same instance for the same name, so Assert.Same tells
                // which texture the cell drew with; the four digits follow left, up, right, down.
                Assert.Same(game.Content.Load<Texture2D>("Content\\Obstacles\\Obstacle1000"), Texture(cells[1, 5]));
                Assert.Same(game.Content.Load<Texture2D>("Content\\Obstacles\\Obstacle0111"), Texture(cells[0, 5]));

                Play.RightClick(game, 400, 300);
                Play.ClickMenuButton(game, 400, 300, 3);
                painted = SelectedCells(game);
                // Clicking at the same point without moving paints what the selection already
                // holds.
                Play.Click(game, 400, 300);
                Assert.All(painted, cell => Assert.Equal(CellType.Obstacle, cell.Type));

                Play.RightClick(game, 400, 300);
                Play.ClickMenuButton(game, 400, 300, 4);
                painted = SelectedCells(game);
                Play.Click(game, 400, 300);
                // Delete paints the cells back to Nothing; the area is checked non-empty so that
                // the All check is not vacuous.
                Assert.NotEmpty(painted);
                Assert.All(painted, cell => Assert.Equal(CellType.Nothing, cell.Type));
            }
        }

        private static bool MenuShown(PoesystemeGame game, int x, int y)
        {
            // The menu counts as shown when button 0's centre has the Word button's Normal colour.
            return Play.Pixel(game, Play.MenuButtonCentre(x, y, 0)) == Play.Colour(game, "Content\\Buttons\\WordNormal");
        }

        private static List<Cell> SelectedCells(PoesystemeGame game)
        {
            List<Cell> selected = new List<Cell>();
            // A foreach over a two-dimensional array visits every cell, row by row.
            foreach (Cell cell in game.Grid.Cells)
            {
                if (cell.IsSelected)
                {
                    selected.Add(cell);
                }
            }
            return selected;
        }

        private static Texture2D Texture(Cell cell)
        {
            // Reads the private currentTexture field by reflection; GetField gives null if that
            // field is renamed, and GetValue on null then throws NullReferenceException.
            return (Texture2D)typeof(Cell).GetField("currentTexture", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(cell);
        }
    }
}
