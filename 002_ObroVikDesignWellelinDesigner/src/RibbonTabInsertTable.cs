/*
 * Draws a 10 by 10 grid of cells and highlights the block of rows and columns from the top-left
 * cell to the cell under the mouse pointer. Each mouse move turns the pointer position into a row
 * and column count stored in SelectedCount. That property's setter invalidates the control, and
 * OnPaint then redraws the whole grid from the count. Leaving the control resets the count to
 * zero. The height is fixed by the grid, while the width follows the parent's
 * MinimumChildControlsWidth once the control has a parent.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace ObroVik.Design.WellelinDesigner {
    /// <summary>
    /// Represents the table of 10*10 cells (in Microsoft Word, Microsoft Excel interface)
    /// </summary>
    public class RibbonTabInsertTable : WellelinControl {

        /// <summary>
        /// Grid geometry in unscaled pixels. Every use goes through GetSizeFromDpiInt, so at a
        /// scale of 1 a cell plus its gap is 14 + 2 = 16, the same step OnMouseMove divides by.
        /// </summary>
        internal const int SquaresCount = 10;
        internal const int SquareSize = 14;
        internal const int BorderSize = 2;
        
        #region private and internal
        /// <summary>
        /// Width holds the number of highlighted rows and Height the number of highlighted columns;
        /// 0 by 0 means nothing is highlighted.
        /// </summary>
        private Size selectedCount = new Size(0, 0);
        #endregion

        #region drag&drop
        /// <summary>
        /// Registers the six control types in DragAndDropShuffles and RibbonTabMenuSection as the
        /// single entry in DragAndDropParents; the base class reads these lists.
        /// </summary>
        protected override void FillDragAndDropDefaultsLists() {
            DragAndDropShuffles.Add(typeof(RibbonTabButton));
            DragAndDropShuffles.Add(typeof(RibbonTabToggleButton));
            DragAndDropShuffles.Add(typeof(RibbonTabGallery));
            DragAndDropShuffles.Add(typeof(RibbonTabColorPicker));
            DragAndDropShuffles.Add(typeof(RibbonTabFlyoutAnchor));
            DragAndDropShuffles.Add(typeof(RibbonTabInsertTable));

            DragAndDropParents.Add(typeof(RibbonTabMenuSection));
        }
        #endregion

        /// <summary>
        /// Initializes a new instance of the RibbonTabInsertTable object.
        /// </summary>
        /// <param name="ParentView">Specifies the RibbonTabView object that owns the RibbonTabInsertTable control.</param>
        public RibbonTabInsertTable(RibbonTabView ParentView)
            : base() {
            ParentRibbonTabView = ParentView;
            MinimumSize = new Size(0, 0);
            DisplayMode = RibbonTabDisplayMode.CaptionOnly;
            // Left false because the control already repaints itself through the SelectedCount
            // setter on every mouse move.
            IsMouseOverInvalidate = false;
            IsDragAndDropAllowed = true;
            AllowedCloseMenuIfSelected = false;

            // Replaces the zero minimum set above with the grid size. Parent is still null at this
            // point, so SetControlSize falls back to the minimum width.
            SetControlMinimumSize();
        }

        internal override void SetControlMinimumSize() {
            // At 96 DPI this is 2×12 + 10×14 = 164; the result is then used
            // for both sides.
            int HalfSize = GetSizeFromDpiInt(BorderSize) * (SquaresCount + 2) + SquaresCount * GetSizeFromDpiInt(SquareSize);
            MinimumSize = new Size(HalfSize, HalfSize);
            SetControlSize();
            WellelinResetControlsWidth();
        }

        internal override void SetControlSize() {
            int width = MinimumSize.Width;
            if (Parent != null) {
                // Inside a parent, the width follows the parent's MinimumChildControlsWidth while
                // the height stays the grid height. The grid is always drawn from the left, so any
                // extra width shows only the white background.
                width = (Parent as WellelinControl).MinimumChildControlsWidth;
            }
            Size = new Size(width, MinimumSize.Height);
            Invalidate();
        }

        private Size SelectedCount {
            get { return selectedCount; }
            set {
                selectedCount = value;
                Invalidate();
            }
        }
        
        /// <summary>
        /// Only mouse moves set the count, so clearing it here removes the highlight once the
        /// pointer leaves.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e) {
            SelectedCount = new Size(0, 0);
            base.OnMouseLeave(e);
        }

        /// <summary>
        /// Raises the MouseMove event.
        /// </summary>
        /// <param name="e">A MouseEventArgs that contains the event data.</param>
        protected override void OnMouseMove(MouseEventArgs e) {   
            int curWidth, curHeight;
            Point p = e.Location;            
            // Integer division by the scaled 16-pixel step gives a zero-based index, and +1 turns
            // it into a count. At a scale of 1, a pointer at (40, 20) gives 3 columns from X and 2
            // rows from Y, stored as Size(2, 3). The counts are not capped at 10; larger values
            // just highlight every cell in that direction.
            curHeight = Convert.ToInt32(p.X / GetSizeFromDpiInt(16)) + 1;
            curWidth = Convert.ToInt32(e.Location.Y / GetSizeFromDpiInt(16)) + 1;
            SelectedCount = new Size(curWidth, curHeight);
            base.OnMouseMove(e);
        }

        /// <summary>
        /// Raises the Paint event.
        /// </summary>
        /// <param name="e">A PaintEventArgs that contains the event data.</param>
        protected override void OnPaint(PaintEventArgs e) {
            SolidBrush brush = new SolidBrush(Color.White);
            e.Graphics.FillRectangle(brush, DisplayRectangle);
            if (brush != null) { brush.Dispose(); }

            
            Pen SquarePen, SelectedPen, BorderPen;
            SquarePen = new Pen(Color.Black, 1);
            SelectedPen = new Pen(Color.FromArgb(255, 255, 0), 1);
            BorderPen = new Pen(Color.FromArgb(255, 0, 0), 1); 
            

            int curY, curX, row, cnt, squaresCount;
            Rectangle SquareRect, BorderRect;

            // The grid starts one scaled border width in from the top-left of the display
            // rectangle, and each cell is followed by a gap of the same width.
            curY = DisplayRectangle.Y + GetSizeFromDpiInt(BorderSize);
            curX = DisplayRectangle.X + GetSizeFromDpiInt(BorderSize);
            
            squaresCount = SquaresCount; 

            for (row = 0; row < squaresCount; row++) {
                // curX advances by one cell plus one gap in the loop's increment step, and it is
                // reset to the left edge after each row.
                for (cnt = 0; cnt < squaresCount; curX += GetSizeFromDpiInt(SquareSize) + GetSizeFromDpiInt(BorderSize), cnt++) {
                    SquareRect = new Rectangle(curX, curY, GetSizeFromDpiInt(SquareSize), GetSizeFromDpiInt(SquareSize));

                    // A cell is highlighted when its row index is below the row count and its
                    // column index is below the column count, so the highlight is always a
                    // rectangle anchored at the top-left cell.
                    if (row < SelectedCount.Width && cnt < SelectedCount.Height) {
                        // The red frame lies one pixel outside the yellow square on every side.
                        BorderRect = new Rectangle(curX - 1, curY - 1, GetSizeFromDpiInt(SquareSize) + 2, GetSizeFromDpiInt(SquareSize) + 2);
                        e.Graphics.DrawRectangle(SelectedPen, SquareRect);
                        e.Graphics.DrawRectangle(BorderPen, BorderRect);
                    } else {
                        e.Graphics.DrawRectangle(SquarePen, SquareRect);
                    }
                }
                curY += GetSizeFromDpiInt(SquareSize) + GetSizeFromDpiInt(BorderSize);
                curX = DisplayRectangle.X + GetSizeFromDpiInt(BorderSize);
            }

            if (SquarePen != null) {
                SquarePen.Dispose();
            }
            SquarePen = null;
            if (SelectedPen != null) {
                SelectedPen.Dispose();
            }
            SelectedPen = null;
            if (BorderPen != null) {
                BorderPen.Dispose();
            }
            BorderPen = null;
            base.OnPaint(e);
        }
    }
}
