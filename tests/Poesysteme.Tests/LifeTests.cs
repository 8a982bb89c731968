/*
 * Tests the words' life by starting a map through Play.StartMap, putting words straight onto grid
 * cells with a chosen mood and energy, and driving Grid.Update by hand with built GameTime values
 * instead of the game loop. Step and Turn feed elapsed game time to the grid, while At feeds total
 * game time to a single word's Update. Each test then reads energy, mood, cells, console cues,
 * back-buffer pixels or poem files. Tests share files on disk: poems are found in the Poems folder
 * by write time and deleted, and Content/Settings.xml is rewritten and then restored.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Poesysteme.Tests
{
    /// <summary>
    /// The words' life on the map, their sound and the poem. Words stand in the map's upper corner,
    /// away from the trees in its middle, unless they must be seen.
    /// </summary>
    public class LifeTests
    {
        /// <summary>
        /// The energies here fall by two per turn for this neutral word, 50 to 48 to 46, and a word
        /// placed with 1 dies on the first turn.
        /// </summary>
        [Fact]
        public void EveryTwoSecondsOfUnpausedTimeTheWordsTakeATurnAndTheDeadLeaveTheMap()
        {
            using (PoesystemeGame game = Play.StartMap())
            {
                Word word = Place(game, 3, 3, "ba.na", WordState.Neutral, 50);
                Word dying = Place(game, 6, 3, "ba.na", WordState.Neutral, 1);
                // 1.9 seconds is short of the two-second period, so no turn has run and the energy
                // is still the placed 50.
                Step(game, 1.9);
                Assert.Equal(50, word.Energy);

                // The grid keeps the time it gathered: 1.9 plus 0.2 is 2.1, past two seconds, so
                // one turn runs. The dead word is expected to stay in its cell until the following
                // turn clears it.
                Step(game, 0.2);
                Assert.Equal(48, word.Energy);
                Assert.True(dying.IsDead);
                Assert.Same(dying, game.Grid.Cells[6, 3].Word);

                Turn(game);
                Assert.Equal(46, word.Energy);
                Assert.Null(game.Grid.Cells[6, 3].Word);

                // While paused, ten seconds, five periods' worth, pass with no turn and no energy
                // lost.
                game.IsPaused = true;
                Step(game, 5);
                Step(game, 5);
                Assert.Equal(46, word.Energy);

                // Disposed, the grid takes off the game the words still waiting for their first turn too.
                Word queued = Place(game, 8, 3, "ba", WordState.Neutral, 50);
                game.Grid.Dispose();
                // Remove returns false because, after the grid's disposal, neither word is still
                // among the game's components.
                Assert.False(game.Components.Remove(word));
                Assert.False(game.Components.Remove(queued));
            }
        }

        [Fact]
        public void AMoodChangesAtTheThresholdsAndUsesTheTurn()
        {
            using (PoesystemeGame game = Play.StartMap())
            {
                // Expected changes, one turn each: neutral at 71 turns happy, happy at 51 turns
                // neutral, neutral at 31 turns angry, angry at 51 turns neutral, and a word at 0
                // dies.
                Word toHappy = Place(game, 2, 2, "ba", WordState.Neutral, 71);
                Word toNeutral = Place(game, 2, 5, "ba", WordState.Happy, 51);
                Word toAngry = Place(game, 5, 2, "ba", WordState.Neutral, 31);
                Word calmed = Place(game, 5, 5, "ba", WordState.Angry, 51);
                Word starved = Place(game, 3, 7, "ba", WordState.Neutral, 0);
                Turn(game);

                Assert.Equal(WordState.Happy, toHappy.State);
                Assert.Equal(WordState.Neutral, toNeutral.State);
                Assert.Equal(WordState.Angry, toAngry.State);
                Assert.Equal(WordState.Neutral, calmed.State);
                // Changing mood takes the whole turn, so none of the four has left its cell.
                Assert.Same(game.Grid.Cells[2, 2], toHappy.Cell);
                Assert.Same(game.Grid.Cells[2, 5], toNeutral.Cell);
                Assert.Same(game.Grid.Cells[5, 2], toAngry.Cell);
                Assert.Same(game.Grid.Cells[5, 5], calmed.Cell);
                Assert.True(starved.IsDead);
                // The starved word's energy stays at 0 after the turn rather than going below it.
                Assert.Equal(0, starved.Energy);
            }
        }

        [Fact]
        public void AHappyWordBreedsWithAHappyOrNeutralNeighbourElseWanders()
        {
            using (PoesystemeGame game = Play.StartMap())
            {
                Cell[,] cells = game.Grid.Cells;
                // The father stands right of the mother. The wanderer, happy but with no word
                // beside it, has obstacles left and right and a tree above, so only the cell below
                // is free.
                Word mother = Place(game, 3, 3, "ba", WordState.Happy, 90);
                Word father = Place(game, 4, 3, "ko", WordState.Neutral, 60);
                Word wanderer = Place(game, 3, 7, "lu", WordState.Happy, 90);
                cells[2, 7].SetType(CellType.Obstacle);
                cells[3, 6].SetType(CellType.Tree);
                cells[4, 7].SetType(CellType.Obstacle);
                Turn(game);

                // Left, up, right, down: the first free neighbour of the mother takes the child.
                Word child = cells[2, 3].Word;
                Assert.True(mother.IsLoving);
                // Breeding costs each parent 30 on top of 1 for the turn: 90 - 1 - 30 = 59 for the
                // mother and 60 - 30 - 1 = 29 for the father.
                Assert.Equal(90 - 1 - 30, mother.Energy);
                Assert.Equal(60 - 30 - 1, father.Energy);
                // Each parent has one gene, so the child has one or two, drawn only from ba and
                // ko.
                Assert.InRange(child.GeneCount, 1, 2);
                Assert.Matches("^(ba|ko)+$", child.WordText);
                // The wanderer took its one free neighbour, the cell below.
                Assert.Same(cells[3, 8], wanderer.Cell);
                // Born during the turn, the child takes its first turn at the next.
                Assert.Equal(50, child.Energy);
            }
        }

        [Fact]
        public void ANeutralWordEatsItsGrassOrWalksOntoTheFirstFreeGrassBesideIt()
        {
            using (PoesystemeGame game = Play.StartMap())
            {
                Cell[,] cells = game.Grid.Cells;
                // The eater stands on grass, so it gains grassEnergy, 5, after the turn's 1,
                // reaching 54, and the grass under it is gone.
                cells[2, 2].SetType(CellType.Grass);
                Word eater = Place(game, 2, 2, "ba", WordState.Neutral, 50);
                // The walker has grass both right and below; right comes before down in the left,
                // up, right, down order, so it ends on [3,6].
                cells[3, 6].SetType(CellType.Grass);
                cells[2, 7].SetType(CellType.Grass);
                Word walker = Place(game, 2, 6, "ba", WordState.Neutral, 50);
                // The stuck word's left neighbour is grass but holds the happy blocker, and up,
                // right and down are obstacles, so it stays put; the blocker's grass is still
                // there after the turn.
                cells[5, 2].SetType(CellType.Grass);
                Word blocker = Place(game, 5, 2, "ba", WordState.Happy, 60);
                Word stuck = Place(game, 6, 2, "ba", WordState.Neutral, 50);
                cells[6, 1].SetType(CellType.Obstacle);
                cells[7, 2].SetType(CellType.Obstacle);
                cells[6, 3].SetType(CellType.Obstacle);
                Turn(game);

                Assert.Equal(50 - 1 + 5, eater.Energy);
                Assert.Equal(CellType.Nothing, cells[2, 2].Type);
                Assert.Same(cells[3, 6], walker.Cell);
                Assert.Same(cells[6, 2], stuck.Cell);
                Assert.Equal(CellType.Grass, cells[5, 2].Type);
            }
        }

        [Fact]
        public void AnAngryWordAttacksALivingNeighbourElseDoesAsANeutralWord()
        {
            using (PoesystemeGame game = Play.StartMap())
            {
                Cell[,] cells = game.Grid.Cells;
                // With no energy the victim's power is nought, so the attacker, rolling eight
                // times, wins.
                Word attacker = Place(game, 2, 2, "ba.ba.ba.ba.ba.ba.ba.ba", WordState.Angry, 45);
                Word victim = Place(game, 3, 2, "ko", WordState.Neutral, 0);
                cells[2, 6].SetType(CellType.Grass);
                Word alone = Place(game, 2, 6, "ba", WordState.Angry, 40);
                Turn(game);

                Assert.True(attacker.IsAttacking);
                Assert.True(victim.IsDead);
                Assert.Null(cells[3, 2].Word);
                // The kill pays 30 after an attack cost of 8, as many as the attacker's genes: 45
                // - 8 + 30 = 67.
                Assert.Equal(45 - 8 + 30, attacker.Energy);
                // The gene count stays 8 while the text gains ko, so a gene of the victim replaces
                // one of the attacker's.
                Assert.Equal(8, attacker.GeneCount);
                Assert.Contains("ko", attacker.WordText);
                // With no living neighbour, the lone angry word eats its grass as a neutral one
                // would: 40 - 1 + 5 = 44.
                Assert.Equal(40 - 1 + 5, alone.Energy);
            }
        }

        [Fact]
        public void ATreeSowsGrassByChanceOnEmptyNeighboursLeftUneatenLongEnough()
        {
            using (PoesystemeGame game = Play.StartMap())
            {
                Cell[,] cells = game.Grid.Cells;
                cells[3, 3].SetType(CellType.Tree);
                // With RandomPourcentageGrassSpawn at 1, three turns still leave the tree's corner
                // neighbour [2,2] empty.
                game.Settings.RandomPourcentageGrassSpawn = 1;
                Turn(game);
                Turn(game);
                Turn(game);
                Assert.Equal(CellType.Nothing, cells[2, 2].Type);

                game.Settings.RandomPourcentageGrassSpawn = 0;
                // Eaten just before the fourth turn, [4,4] stays empty on it while [2,2] and [3,4]
                // grow grass; [3,5], two cells below the tree, is not a neighbour and stays empty.
                cells[4, 4].Eat();
                Turn(game);
                Assert.Equal(CellType.Grass, cells[2, 2].Type);
                Assert.Equal(CellType.Grass, cells[3, 4].Type);
                Assert.Equal(CellType.Nothing, cells[4, 4].Type);
                Assert.Equal(CellType.Nothing, cells[3, 5].Type);
                // Two turns after it was eaten, the corner cell [4,4] has grass too, so corner
                // cells count as the tree's neighbours.
                Turn(game);
                Turn(game);
                Assert.Equal(CellType.Grass, cells[4, 4].Type);
            }
        }

        [Fact]
        public void AWordShowsItsTextAndTheIconOfItsTurn()
        {
            using (PoesystemeGame game = Play.StartMap())
            {
                Cell middle = Play.RightClick(game, 400, 300);
                Play.RightClick(game, 400, 300);
                Point index = IndexOf(game, middle);
                // Before any word is placed no black pixel is on screen, so black later comes from
                // a drawn word's text.
                Assert.False(Shows(game, System.Drawing.Color.Black));

                // A happy word with a neutral neighbour on its right breeds, so the Love icon
                // shows and the Fight icon does not.
                Place(game, index.X, index.Y, "ba", WordState.Happy, 90);
                Place(game, index.X + 1, index.Y, "ko", WordState.Neutral, 60);
                Turn(game);
                // Turn only updates the grid, so a frame is run to draw into the back buffer
                // before its pixels are read.
                game.RunOneFrame();
                Assert.True(Shows(game, System.Drawing.Color.Black));
                Assert.True(Shows(game, Play.Colour(game, "Content\\Actions\\Love")));
                Assert.False(Shows(game, Play.Colour(game, "Content\\Actions\\Fight")));

                // The angry word stands above the happy one, so on the next turn it attacks and
                // the Fight icon appears.
                Place(game, index.X, index.Y - 1, "lu", WordState.Angry, 40);
                Turn(game);
                game.RunOneFrame();
                Assert.True(Shows(game, Play.Colour(game, "Content\\Actions\\Fight")));
            }
        }

        [Fact]
        public void AWordSingsASyllableAtCreationThenTheNextEveryThreeSecondsWhileOnScreen()
        {
            using (PoesystemeGame game = Play.StartMap())
            {
                // Sound cues are read from console output as lines of the form "cue name", so
                // Console.Out is swapped for a StringWriter and restored in finally even if an
                // update throws.
                TextWriter console = Console.Out;
                StringWriter output = new StringWriter();
                Console.SetOut(output);
                try
                {
                    // Created at time zero, the word is given total game times 1 to 18 seconds,
                    // six three-second periods.
                    Word word = new Word(game, game.Grid.Cells[10, 10], "ba.no", TimeSpan.Zero);
                    for (int second = 1; second <= 18; second++)
                    {
                        word.Update(At(second));
                    }
                    // The corner cell [1,1] is checked to be off screen, so the second word's
                    // update at three seconds tests the while-on-screen rule.
                    Assert.False(game.Camera.CellOnScreen(game.Grid.Cells[1, 1].Position));
                    new Word(game, game.Grid.Cells[1, 1], "ba", TimeSpan.Zero).Update(At(3));
                }
                finally
                {
                    Console.SetOut(console);
                }

                // The cues alternate the vowels a and o of ba.no and rise from base to oct1 to
                // oct2 after each pass through the word; the list holds seven cues in all for both
                // words.
                string[] cues = { "a_base", "o_base", "a_oct1", "o_oct1", "a_oct2", "o_oct2", "a_base" };
                Assert.Equal("cue " + string.Join(Environment.NewLine + "cue ", cues) + Environment.NewLine, output.ToString());
            }
        }

        [Fact]
        public void SpacePausesAndShowsThePoemOfTheMapsWordsAndSavesIt()
        {
            using (PoesystemeGame game = Play.StartMap())
            {
                // With no word on the map the poem's verses are empty, and its file is named after them.
                DateTime start = DateTime.Now.AddSeconds(-1);
                // Space toggles pause: this press pauses and writes the poem, and the next press
                // resumes.
                Play.Press(game, Keys.Space);
                Assert.True(game.IsPaused);
                // The name begins with the poem's first 11 characters, spaces and newlines shown
                // as underscores: 12 empty verses give 11 underscores.
                FileInfo empty = Array.Find(new DirectoryInfo("Poems").GetFiles("___________*.rtf"), file => file.LastWriteTime >= start);
                Assert.Equal(new string('\n', 12) + Environment.NewLine, File.ReadAllText(empty.FullName));
                empty.Delete();
                Play.Press(game, Keys.Space);

                // A poem of 11 characters or fewer is named after its whole text.
                game.Settings.DesiredPhoemVerses = 3;
                Play.Press(game, Keys.Space);
                Assert.True(game.IsPaused);
                FileInfo three = Array.Find(new DirectoryInfo("Poems").GetFiles("___2*.rtf"), file => file.LastWriteTime >= start);
                Assert.Equal("\n\n\n" + Environment.NewLine, File.ReadAllText(three.FullName));
                three.Delete();
                Play.Press(game, Keys.Space);

                // With one word on the map, ba.na reads as bana and fills every slot, four per
                // verse and three verses; the first 11 characters, bana bana b, name the file.
                Word word = Place(game, 3, 3, "ba.na", WordState.Neutral, 50);
                System.Drawing.Color frame = Play.Colour(game, "Content\\CadrePhoeme\\cadreL");
                Play.Press(game, Keys.Space);

                Assert.True(game.IsPaused);
                Assert.True(FrameAround(game, frame));
                FileInfo[] poems = new DirectoryInfo("Poems").GetFiles("bana_bana_b*.rtf");
                FileInfo poem = Array.Find(poems, file => file.LastWriteTime >= start);
                string verses = string.Concat(System.Linq.Enumerable.Repeat("bana bana bana bana \n", 3));
                Assert.Equal(verses + Environment.NewLine, File.ReadAllText(poem.FullName));
                poem.Delete();
                // This turn runs while the poem is shown and the game paused, so the energy stays
                // 50; after resuming, a turn takes it to 48.
                Turn(game);
                Assert.Equal(50, word.Energy);

                Play.Press(game, Keys.Space);
                Assert.False(game.IsPaused);
                Assert.False(Shows(game, frame));
                Turn(game);
                Assert.Equal(48, word.Energy);
            }
        }

        [Fact]
        public void SettingsComeFromTheContentFolderAndSaveAsTheyRead()
        {
            // The settings file is edited in place and put back in finally, so later runs see the
            // original file.
            string path = "Content/Settings.xml";
            string original = File.ReadAllText(path);
            try
            {
                // maxEnergy becomes 80 and the grassEnergy element is removed, so GrassEnergy must
                // fall back to 5.
                File.WriteAllText(path, original.Replace("<maxEnergy>100</maxEnergy>", "<maxEnergy>80</maxEnergy>").Replace("<grassEnergy>5</grassEnergy>", ""));
                using (PoesystemeGame game = Play.StartMap())
                {
                    Assert.Equal(80, game.Settings.MaxEnergy);
                    Assert.Equal(5, game.Settings.GrassEnergy);
                    // A placed energy of 40 stays as set, and a fresh Word, with maxEnergy read as
                    // 80, starts at 40.
                    Assert.Equal(40, Place(game, 3, 3, "ba", WordState.Neutral, 40).Energy);
                    Assert.Equal(40, new Word(game, game.Grid.Cells[5, 5], "ba", TimeSpan.Zero).Energy);

                    // Saving, reading back and saving again must give identical text, so what Save
                    // writes is exactly what the Settings constructor reads.
                    game.Settings.Save("saved.xml");
                    new Settings("saved.xml").Save("saved again.xml");
                    Assert.Equal(File.ReadAllText("saved.xml"), File.ReadAllText("saved again.xml"));
                    Assert.Contains("<maxEnergy>80</maxEnergy>", File.ReadAllText("saved.xml"));
                }
            }
            finally
            {
                File.WriteAllText(path, original);
            }
        }

        /// <summary>
        /// Puts a word on the map as the text box does, in the given mood and with the given
        /// energy.
        /// </summary>
        private static Word Place(PoesystemeGame game, int i, int j, string text, WordState state, int energy)
        {
            // State and the energy field are set after construction, overriding what the
            // constructor chose, and AddWord then hands the word to the grid, which keeps it
            // waiting for its first turn.
            Word word = new Word(game, game.Grid.Cells[i, j], text, TimeSpan.Zero);
            word.State = state;
            word.energy = energy;
            game.Grid.AddWord(word);
            return word;
        }

        /// <summary>
        /// Lets that much game time pass on the grid.
        /// </summary>
        private static void Step(PoesystemeGame game, double seconds)
        {
            // The GameTime arguments are total real, elapsed real, total game and elapsed game
            // time, and only elapsed game time is set. A second update with no elapsed time
            // follows, so the grid runs once more without time passing.
            game.Grid.Update(new GameTime(TimeSpan.Zero, TimeSpan.Zero, TimeSpan.Zero, TimeSpan.FromSeconds(seconds)));
            game.Grid.Update(new GameTime(TimeSpan.Zero, TimeSpan.Zero, TimeSpan.Zero, TimeSpan.Zero));
        }

        /// <summary>
        /// Exactly one turn, whatever time the grid had gathered towards it.
        /// </summary>
        private static void Turn(PoesystemeGame game)
        {
            // 2.1 seconds is one two-second period plus 0.1.
            Step(game, 2.1);
        }

        private static GameTime At(int second)
        {
            // Only total game time is set, which is what a Word's own Update is given in the
            // singing test.
            return new GameTime(TimeSpan.Zero, TimeSpan.Zero, TimeSpan.FromSeconds(second), TimeSpan.Zero);
        }

        private static Point IndexOf(PoesystemeGame game, Cell cell)
        {
            // Scans a 20 by 20 range comparing with ==; a cell not found there throws.
            for (int i = 0; i < 20; i++)
            {
                for (int j = 0; j < 20; j++)
                {
                    if (game.Grid.Cells[i, j] == cell)
                    {
                        return new Point(i, j);
                    }
                }
            }
            throw new ArgumentException("not on the grid");
        }

        /// <summary>
        /// Whether that colour crosses both the middle row and the middle column of the last frame,
        /// as the edges of a frame around the middle do.
        /// </summary>
        private static bool FrameAround(PoesystemeGame game, System.Drawing.Color colour)
        {
            System.Drawing.Bitmap frame = game.Camera.GraphicsDevice.backBuffer;
            bool onRow = false;
            bool onColumn = false;
            // Only the single middle row and the single middle column are read, and colours must
            // match exactly in ARGB.
            for (int x = 0; x < frame.Width; x++)
            {
                onRow |= frame.GetPixel(x, frame.Height / 2).ToArgb() == colour.ToArgb();
            }
            for (int y = 0; y < frame.Height; y++)
            {
                onColumn |= frame.GetPixel(frame.Width / 2, y).ToArgb() == colour.ToArgb();
            }
            return onRow && onColumn;
        }

        /// <summary>
        /// Whether the last frame shows that colour anywhere.
        /// </summary>
        private static bool Shows(PoesystemeGame game, System.Drawing.Color colour)
        {
            System.Drawing.Bitmap frame = game.Camera.GraphicsDevice.backBuffer;
            // Every second pixel in each direction is read, a quarter of the frame, so a colour
            // lying only on odd rows or odd columns would be missed.
            for (int x = 0; x < frame.Width; x += 2)
            {
                for (int y = 0; y < frame.Height; y += 2)
                {
                    if (frame.GetPixel(x, y).ToArgb() == colour.ToArgb())
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
