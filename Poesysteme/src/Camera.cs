/*
 * Keeps the view over the cell grid as a center point in unscaled world coordinates plus a zoom
 * factor. GetScaledScreenTop turns these into the top-left corner that every draw, hit test and
 * visibility check subtracts. Update pans the view when the mouse nears a window edge, glides it
 * toward a target while a word is typed, and applies wheel zoom. A radial menu opened over the
 * cell nearest the mouse drives editing: one entry types a word, one plants a tree, and three
 * start a paint mode applied on left click. Space toggles a paused state that shows a Phoeme
 * component.
 */
using System;
using System.Collections.Generic;
using Enjmin.Core;
using Enjmin.Core.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Poesysteme
{
    public class Camera: DrawableGameComponent
    {
        #region Fields

        /// <summary>
        /// Serves both as the pan step per update, in unscaled world units, and as the pixel width
        /// of the window border that triggers edge scrolling.
        /// </summary>
        private const int scrollSpeed = 20;
        private PoesystemeGame game;
        private MouseState lastMouseState;
        /// <summary>
        /// Center of the view in unscaled world coordinates; zoom multiplies it, so the same world
        /// point stays centered at any zoom.
        /// </summary>
        private Point screenCenter;
        /// <summary>
        /// Target the view glides toward; Point.Zero means no target, so a target of exactly (0,0)
        /// cannot be requested.
        /// </summary>
        private Point newScreenCenter = Point.Zero;
        /// <summary>
        /// Cell that was selected when the radial menu last closed; textBox_Enter attaches the
        /// typed word to it because the grid selection has been cleared by then.
        /// </summary>
        private Cell lastCell;
        /// <summary>
        /// While true, radialMenuActivated cancels, Space does not toggle pause, and the view
        /// glides toward newScreenCenter.
        /// </summary>
        private bool isWritingText;
        /// <summary>
        /// Zoom factor, kept within [0.2, 1.0] by Update.
        /// </summary>
        private float scale = 0.5f;
        /// <summary>
        /// Latest GameTime seen by Update, read by textBox_Enter to stamp the new word.
        /// </summary>
        private GameTime gameTime;
        /// <summary>
        /// Phoeme component shown while paused; removed together with its frame on unpause.
        /// </summary>
        private Phoeme phoeme;
        /// <summary>
        /// While true, Update gathers hovered cells each frame and radialMenuActivated cancels.
        /// </summary>
        private bool isSelecting;
        /// <summary>
        /// Cells gathered in paint mode; the hovered cell is added on every update, so the list can
        /// hold the same cell many times.
        /// </summary>
        private List<Cell> selectedCells = new List<Cell>();
        /// <summary>
        /// Type applied to the gathered cells on left click; the delete entry uses Nothing.
        /// </summary>
        private CellType currentSelectionType;

        #endregion

        #region Constructor

        public Camera(PoesystemeGame game)
            : base(game)
        {
            this.game = game;
            // Seeds the wheel baseline so the first Update sees only the change since
            // construction, not the wheel's running total.
            lastMouseState = Mouse.GetState();
            
            // Each button gets normal, hover and click textures, and a Released handler that acts
            // on the cell the menu opened over.
            Button[] buttons = new Button[5];
            buttons[0] = new Button(game, new Rectangle(0, 0, 64, 64), "Content\\Buttons\\WordNormal", "Content\\Buttons\\WordMouseOver", "Content\\Buttons\\WordClick");
            buttons[0].Released += WordButtonReleased;
            buttons[1] = new Button(game, new Rectangle(0, 0, 64, 64), "Content\\Buttons\\TreeNormal", "Content\\Buttons\\TreeMouseOver", "Content\\Buttons\\TreeClick");
            buttons[1].Released += TreeButtonReleased;
            buttons[2] = new Button(game, new Rectangle(0, 0, 64, 64), "Content\\Buttons\\GrassNormal", "Content\\Buttons\\GrassMouseOver", "Content\\Buttons\\GrassClick");
            buttons[2].Released += GrassButtonReleased;
            buttons[3] = new Button(game, new Rectangle(0, 0, 64, 64), "Content\\Buttons\\ObstacleNormal", "Content\\Buttons\\ObstacleMouseOver", "Content\\Buttons\\ObstacleClick");
            buttons[3].Released += ObstacleButtonReleased;
            buttons[4] = new Button(game, new Rectangle(0, 0, 64, 64), "Content\\Buttons\\DeleteNormal", "Content\\Buttons\\DeleteMouseOver", "Content\\Buttons\\DeleteClick");
            buttons[4].Released += DeleteButtonReleased;

            RadialMenu menu = new RadialMenu(game, buttons, 60);
            // Activated can cancel opening through its event args; Deactivated saves and clears
            // the selection.
            menu.Activated += radialMenuActivated;
            menu.Deactivated += radialMenuDeactivated;
            game.Components.Add(menu);

            // Key presses feed the pause toggle in SpaceKeyPressed.
            this.game.Ebi.KeyDown += SpaceKeyPressed;
        }

        private void radialMenuDeactivated(object sender, EventArgs e)
        {
            // Copying the selection to lastCell first keeps the cell reachable for textBox_Enter
            // after the grid forgets it.
            if (game.Grid.Selection != null)
            {
                lastCell = game.Grid.Selection;
                game.Grid.ChangeSelection(null);
            }
        }

        private void radialMenuActivated(CancelEventArgs e)
        {
            // Blocks a second menu while a word is typed or cells are painted, so those modes
            // cannot be interrupted.
            if (isWritingText || isSelecting)
            {
                e.IsCancelled = true;
                return;
            }
            MouseState mouseState = Mouse.GetState();
            Vector2 scaledScreenTop = GetScaledScreenTop();
            // The mouse point is moved into scaled world space by adding the scaled top-left
            // corner; the ray starts at z = -10 and runs along +z, crossing the z = 0 plane where
            // the flat cell boxes lie.
            Ray selectionRay = new Ray(new Vector3(mouseState.X + scaledScreenTop.X, mouseState.Y + scaledScreenTop.Y, -10), new Vector3(0, 0, 20));
            List<Cell> cells = new List<Cell>();

            foreach (Cell cell in game.Grid.Cells)
            {
                // Hit box spans the cell from 256 units below its top down to ImageSize, times the
                // zoom; at scale 0.5 a cell at (0,0) gets a box from (0,128) to (ImageSize/2,
                // ImageSize/2).
                BoundingBox box = new BoundingBox(new Vector3(cell.Position.X, cell.Position.Y + 256, 0) * scale, new Vector3(cell.Position.X + PoesystemeGame.ImageSize, cell.Position.Y + PoesystemeGame.ImageSize, 0) * scale);
                if (box.Intersects(selectionRay) != null)
                {
                    cells.Add(cell);
                }
            }

            if (cells.Count > 0)
            {
                List<float> distances = new List<float>();
                foreach (Cell cell in cells)
                {
                    // Overlapping boxes are decided by distance to the point (X+256, Y+384) of
                    // each cell, scaled like the mouse point.
                    Vector2 cellPosition = ScalePosition(new Point(cell.Position.X + 256, cell.Position.Y + 384));
                    Vector2 difference = cellPosition - new Vector2(scaledScreenTop.X + mouseState.X, scaledScreenTop.Y + mouseState.Y);
                    distances.Add(difference.Length());
                }

                // Linear minimum search; on equal distances the earlier cell in Grid.Cells wins.
                float closestDistance = distances[0];
                int currentPosition = 0;
                for (int i = 1; i < distances.Count; i++)
                {
                    if (distances[i] < closestDistance)
                    {
                        closestDistance = distances[i];
                        currentPosition = i;
                    }
                }

                game.Grid.ChangeSelection(cells[currentPosition]);
            }
            else
            {
                // No cell under the mouse means no menu.
                e.IsCancelled = true;
            }
        }

        void WordButtonReleased(object sender, EventArgs e)
        {
            isWritingText = true;
            // The cell stays non-traversable while the text box is open; textBox_Enter restores
            // it.
            game.Grid.Selection.IsTraversable = false;
            // Reads Grid.Selection, so this handler must fire before radialMenuDeactivated clears
            // it.
            TextBox textBox = new TextBox(game, game.WordsFont, game.Grid.Selection.Position);
            textBox.Enter += textBox_Enter;
            game.Components.Add(textBox);
            // Sets a glide target in unscaled world units at (X+256, Y+ImageSize) of the cell;
            // Update moves the view toward it.
            newScreenCenter.X = game.Grid.Selection.Position.X + 256;
            newScreenCenter.Y = (int)(game.Grid.Selection.Position.Y + PoesystemeGame.ImageSize);
        }

        void textBox_Enter(object sender, EventArgs e)
        {
            TextBox textBox = (TextBox)sender;
            // Detaching first means this box cannot reach the handler again once it is removed.
            textBox.Enter -= textBox_Enter;
            // Uses lastCell, not Grid.Selection, and the GameTime stored by the latest Update.
            game.Grid.AddWord(new Word(game, lastCell, textBox.Text, gameTime.TotalGameTime));
            lastCell.IsTraversable = true;
            game.Components.Remove(textBox);
            // Clearing the target stops any glide still in progress.
            newScreenCenter = Point.Zero;
            isWritingText = false;
        }

        void TreeButtonReleased(object sender, EventArgs e)
        {
            // Trees go straight onto the selected cell without entering paint mode.
            game.Grid.Selection.SetType(CellType.Tree);
        }

        void GrassButtonReleased(object sender, EventArgs e)
        {
            // Starts paint mode; Update applies currentSelectionType on the next left click.
            isSelecting = true;
            currentSelectionType = CellType.Grass;
        }

        void ObstacleButtonReleased(object sender, EventArgs e)
        {
            isSelecting = true;
            currentSelectionType = CellType.Obstacle;
        }

        void DeleteButtonReleased(object sender, EventArgs e)
        {
            isSelecting = true;
            // Delete paints cells back to Nothing through the same paint mode.
            currentSelectionType = CellType.Nothing;
        }

        private void SpaceKeyPressed(object sender, KeyEventArgs e)
        {
            // Space is ignored while a word is typed, so it can go into the text box without
            // toggling pause.
            if (e.Key == Keys.Space && !isWritingText)
            {
                if (!game.IsPaused)
                {
                    game.IsPaused = true;
                    phoeme = new Phoeme(game);
                    game.Components.Add(phoeme);
                }
                else
                {
                    game.IsPaused = false;
                    // The Phoeme and its frame are both removed as components.
                    game.Components.Remove(phoeme.frame);
                    game.Components.Remove(phoeme);
                }
            }
        }

        #endregion

        #region Texture Loading


        protected override void LoadGraphicsContent(bool loadAllContent)
        {
            // Starts centered horizontally on the grid; for example, with Size 10 and ImageSize
            // 512 the center would be (2560, 1536).
            screenCenter = new Point((int)(game.Grid.Size * PoesystemeGame.ImageSize / 2.0f), (int)((game.Grid.Size + 2) * PoesystemeGame.ImageSize / 4.0f));
        }


        #endregion

        #region Update and Draw

        public override void Update(GameTime gameTime)
        {
            this.gameTime = gameTime;
            MouseState mouseState = Mouse.GetState();
            int scrollMargin = scrollSpeed;
            // Pans by 20 units whenever the mouse is within 20 pixels of a back-buffer edge; on
            // screen this is 20 * scale pixels.
            if (mouseState.X < scrollMargin)
            {
                screenCenter.X -= scrollSpeed;
            }
            else if (mouseState.X > GraphicsDevice.PresentationParameters.BackBufferWidth - scrollMargin)
            {
                screenCenter.X += scrollSpeed;
            }
            if (mouseState.Y < scrollMargin)
            {
                screenCenter.Y -= scrollSpeed;
            }
            else if (mouseState.Y > GraphicsDevice.PresentationParameters.BackBufferHeight - scrollMargin)
            {
                screenCenter.Y += scrollSpeed;
            }

            // Wheel delta over 2000 is added to the zoom; a delta of 120 raises 0.5 to 0.56, and
            // the result is clamped to [0.2, 1.0].
            float targetScale = (mouseState.ScrollWheelValue - lastMouseState.ScrollWheelValue) / 2000.0f + scale;
            if (targetScale < 0.2f)
            {
                scale = 0.2f;
            }
            else if (targetScale > 1.0f)
            {
                scale = 1.0f;
            }
            else
            {
                scale = targetScale;
            }

            // Saved after the zoom step so each update sees only the wheel change since the
            // previous one.
            lastMouseState = mouseState;

            if (newScreenCenter != Point.Zero)
            {
                ScrollTowardsNewPosition();
            }

            // Paint mode: the hovered cell is added and flagged each frame, so moving the mouse
            // sweeps a trail of cells.
            if (isSelecting)
            {
                SelectCells();
                foreach (Cell cell in selectedCells)
                {
                    cell.IsSelected = true;
                }

                // Left press is checked before right, so pressing both applies the type and the
                // right branch then finds an empty list.
                if (mouseState.LeftButton == ButtonState.Pressed)
                {
                    foreach (Cell cell in selectedCells)
                    {
                        cell.SetType(currentSelectionType);
                        cell.IsSelected = false;
                    }
                    selectedCells.Clear();
                    isSelecting = false;
                }
                if (mouseState.RightButton == ButtonState.Pressed)
                {
                    foreach (Cell cell in selectedCells)
                    {
                        cell.IsSelected = false;
                    }
                    selectedCells.Clear();
                    isSelecting = false;
                }
            }
        }

        /// <summary>
        /// Steps each axis 20 units toward the target, snapping an axis once it is within 20. From
        /// (100,100) toward (145,300): X goes 120, 140, then snaps to 145 while Y keeps stepping;
        /// once both are within 20, the view snaps and the target is cleared.
        /// </summary>
        private void ScrollTowardsNewPosition()
        {
            int scrollMargin = scrollSpeed;
            if (Math.Abs(screenCenter.X - newScreenCenter.X) <= scrollMargin && Math.Abs(screenCenter.Y - newScreenCenter.Y) <= scrollMargin)
            {
                screenCenter = newScreenCenter;
                newScreenCenter = Point.Zero;
                return;
            }

            if (screenCenter.X + scrollMargin <= newScreenCenter.X)
            {
                screenCenter.X += scrollSpeed;
            }
            else if (screenCenter.X - scrollMargin >= newScreenCenter.X)
            {
                screenCenter.X -= scrollSpeed;
            }
            else
            {
                screenCenter.X = newScreenCenter.X;
            }

            if (screenCenter.Y + scrollMargin <= newScreenCenter.Y)
            {
                screenCenter.Y += scrollSpeed;
                return;
            }
            if (screenCenter.Y - scrollMargin >= newScreenCenter.Y)
            {
                screenCenter.Y -= scrollSpeed;
                return;
            }
            else
            {
                screenCenter.Y = newScreenCenter.Y;
            }
        }

        /// <summary>
        /// Same hit test as radialMenuActivated, but the nearest hit goes into selectedCells;
        /// nothing is added when the mouse is over no cell.
        /// </summary>
        private void SelectCells()
        {
            MouseState mouseState = Mouse.GetState();
            Vector2 scaledScreenTop = GetScaledScreenTop();
            Ray selectionRay = new Ray(new Vector3(mouseState.X + scaledScreenTop.X, mouseState.Y + scaledScreenTop.Y, -10), new Vector3(0, 0, 20));
            List<Cell> cells = new List<Cell>();

            foreach (Cell cell in game.Grid.Cells)
            {
                BoundingBox box = new BoundingBox(new Vector3(cell.Position.X, cell.Position.Y + 256, 0) * scale, new Vector3(cell.Position.X + PoesystemeGame.ImageSize, cell.Position.Y + PoesystemeGame.ImageSize, 0) * scale);
                if (box.Intersects(selectionRay) != null)
                {
                    cells.Add(cell);
                }
            }

            if (cells.Count > 0)
            {
                List<float> distances = new List<float>();
                foreach (Cell cell in cells)
                {
                    Vector2 cellPosition = ScalePosition(new Point(cell.Position.X + 256, cell.Position.Y + 384));
                    Vector2 difference = cellPosition - new Vector2(scaledScreenTop.X + mouseState.X, scaledScreenTop.Y + mouseState.Y);
                    distances.Add(difference.Length());
                }

                float closestDistance = distances[0];
                int currentPosition = 0;
                for (int i = 1; i < distances.Count; i++)
                {
                    if (distances[i] < closestDistance)
                    {
                        closestDistance = distances[i];
                        currentPosition = i;
                    }
                }

                selectedCells.Add(cells[currentPosition]);
            }
        }

        private Vector2 ScalePosition(Point position)
        {
            return new Vector2(position.X * scale, position.Y * scale);
        }

        /// <summary>
        /// Scaled world position of the window's top-left corner; with center (1000,600), scale 0.5
        /// and a 1280x720 display mode it is (-140, -60).
        /// </summary>
        private Vector2 GetScaledScreenTop()
        {
            return new Vector2((screenCenter.X * scale) - GraphicsDevice.DisplayMode.Width / 2.0f, (screenCenter.Y * scale) - GraphicsDevice.DisplayMode.Height / 2.0f);
        }

        /// <summary>
        /// Culls off-screen cells, then draws at the scaled position minus the scaled corner, with
        /// the texture shrunk by the same zoom; must be called between game.SpriteBatch's Begin and
        /// End.
        /// </summary>
        public void DrawCell(Texture2D texture, Point position, Color color)
        {
            if (CellOnScreen(position))
            {
                Vector2 scaledScreenTop = GetScaledScreenTop();
                game.SpriteBatch.Draw(texture, ScalePosition(position) - scaledScreenTop, null, color, 0.0f, Vector2.Zero, scale, SpriteEffects.None, 0.0f);
            }
        }

        /// <summary>
        /// Centers the text on (X+256, Y+384) of the cell; the scale parameter sets only the text
        /// size, while ScalePosition still applies the camera's zoom, so the centering is exact
        /// only when both match.
        /// </summary>
        public void DrawWord(SpriteFont font, Point position, string text, float scale)
        {
            if (CellOnScreen(position))
            {
                Vector2 wordDimensions = font.MeasureString(text) / 2;
                Vector2 scaledScreenTop = GetScaledScreenTop();
                Vector2 scaledScreenPosition = ScalePosition(new Point((int)(position.X + 256.0f - wordDimensions.X), (int)(position.Y + 384.0f - wordDimensions.Y)));
                game.SpriteBatch.DrawString(font, text, scaledScreenPosition - scaledScreenTop, Color.Black, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
            }
        }

        /// <summary>
        /// The cue plays only for cells in view, at the same volume wherever they are.
        /// </summary>
        public void PlaySound(string cueName, Point position)
        {
            if (CellOnScreen(position))
            {
                game.SoundBank.PlayCue(cueName);
            }
        }

        /// <summary>
        /// Compares the cell's scaled top-left corner with the viewport, widened by one scaled cell
        /// on the left and top so cells partly in view still count.
        /// </summary>
        public bool CellOnScreen(Point position)
        {
            Vector2 scaledPosition = ScalePosition(position);
            Vector2 scaledScreenTop = GetScaledScreenTop();
            float cellSize = PoesystemeGame.ImageSize * scale;
            return scaledPosition.X > scaledScreenTop.X - cellSize &&
                scaledPosition.X < scaledScreenTop.X + GraphicsDevice.Viewport.Width &&
                scaledPosition.Y > scaledScreenTop.Y - cellSize &&
                scaledPosition.Y < scaledScreenTop.Y + GraphicsDevice.Viewport.Height;
        }

        public float Scale
        {
            get { return scale; }
        }

        #endregion
    }
}
