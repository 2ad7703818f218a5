/*
 * Lays out gallery items as a grid inside a vertically auto-scrolling panel and keeps its size in
 * step with the parent menu. The column and row counts come from the RibbonMenuGallery behind the
 * parent RibbonMenuItems. SetControlMinimumSize sizes the panel to show only the first Rows rows,
 * and adds room for a scrollbar when items overflow. WellelinRecalcControls places the items row
 * by row. OnScroll turns arrow-button scrolling into whole-row steps, using the
 * ScrolledToLastIndex flag between calls. AddWellelinItem adds an item and then runs the size and
 * layout steps in order.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.Drawing.Drawing2D;
using ObroVik.Design;

namespace ObroVik.Design.WellelinDesigner {
    public class RibbonMenuGalleryItemsContainer : WellelinControl {

        /// <summary>
        /// This is WellelinControl parent menu.
        /// </summary>
        internal WellelinControl ParentMenu;

        #region ScrolledToLastIndex
        /// <summary>
        /// This is a sign that scrolling has been scrolled to last column line.
        /// </summary>
        private bool ScrolledToLastIndex = false;
        #endregion

        #region RibbonMenuGalleryItemsContainer
        /// <summary>
        /// RibbonMenuGalleryItemsContainer class constructor.
        /// </summary>
        internal RibbonMenuGalleryItemsContainer(RibbonMenuView parentView, WellelinControl parentMenu) {
            // The new control has no Parent yet, so the size calls below fall back to one column
            // and one row.
            this.ParentRibbonView = parentView;
            this.ParentMenu = parentMenu;

            base.IsMouseOverInvalidate = false;
            base.IsDragAndDropAllowed = false;
            base.AllowedCloseMenuIfSelected = false;

            base.TopControlsInterspace = 1;
            this.Location = new Point(0, 0);
            this.AutoScroll = true;
            this.SetControlMinimumSize();
            this.SetControlSize();
        }
        #endregion

        #region SetControlMinimumSize
        /// <summary>
        /// Sets minimum size of the RibbonMenuGalleryItemsContainer.
        /// </summary>
        internal override void SetControlMinimumSize() {

            int maxWidth = 0;
            int totalHeight = 0;
            // With no items the minimum size becomes zero and the method returns early, so
            // SetControlSize and WellelinResetControlsWidth are not run from here.
            if (this.ControlsCount == 0) {
                this.MinimumSize = new Size(maxWidth, totalHeight);
                return;
            }
            int Columns = 1;
            int Rows = 1;
            // Once parented, the parent must be a RibbonMenuItems whose ParentMenu is a
            // RibbonMenuGallery; the casts below rely on this.
            if (this.Parent != null)
                Columns = ((this.Parent as RibbonMenuItems).ParentMenu as RibbonMenuGallery).Columns;
            if (this.Parent != null)
                Rows = ((this.Parent as RibbonMenuItems).ParentMenu as RibbonMenuGallery).Rows;
            int count = 1;
            int rowCount = 1;
            int tempMaximumWidth = 1;
            int tempMaxHeigh = 0;
            // scrollerMode turns on once Rows full rows have been counted, and stops further row
            // heights being added; scrollerOn records that at least one item lies beyond those
            // rows.
            bool scrollerMode = false;
            bool scrollerOn = false;
            foreach (WellelinControl item in this.LeftControls) {
                if (scrollerMode)
                    scrollerOn = true;

                tempMaximumWidth += item.Size.Width;
                if (!scrollerMode)
                    tempMaxHeigh = Math.Max(tempMaxHeigh, item.Size.Height);

                // A row is complete once count reaches Columns. Its width and its tallest item's
                // height are then added to the totals.
                if (count >= Columns) {
                    count = 1;
                    maxWidth = Math.Max(maxWidth, tempMaximumWidth);
                    // The row width restarts at 1, matching the 1-pixel left offset used in
                    // WellelinRecalcControls.
                    tempMaximumWidth = 1;
                    if (!scrollerMode)
                        totalHeight += tempMaxHeigh;
                    tempMaxHeigh = 0;

                    rowCount++;
                    // Rows after the first Rows rows still count toward the width, but not toward
                    // the visible height.
                    if (rowCount > Rows)
                        scrollerMode = true;
                }
                else {
                    count++;
                }
            }
            // These lines add the last row when it is only partly filled. After a full final row,
            // tempMaxHeigh is already 0 and adds nothing.
            maxWidth = Math.Max(maxWidth, tempMaximumWidth);
            totalHeight += tempMaxHeigh;
            // Example with 3 columns, 2 rows and seven 30x20 items: two rows give width 1+90=91
            // and height 40. The seventh item sets scrollerOn, so the minimum size becomes 91 plus
            // 20 DPI-scaled pixels wide by 41 high.
            if (scrollerOn)
                maxWidth += base.GetSizeFromDpiInt(20);
            this.MinimumSize = new Size(maxWidth, totalHeight + 1);
            this.SetControlSize();

            this.WellelinResetControlsWidth();
        }
        #endregion

        #region GetControlFromScrollValue
        /// <summary>
        /// Returns index in LeftControls collection by the vertical scroll value.
        /// </summary>
        /// <param name="ScrollValue">
        /// This is scroller value.
        /// </param>
        /// <returns>
        /// Returns int index in LeftControls collection.
        /// </returns>
        internal int GetControlIndexFromScrollValue(int ScrollValue) {
            // Subtracting DisplayRectangle.Y, which follows the auto-scroll offset, turns each
            // item's client Y into a content offset. The method returns the first item whose
            // vertical span contains the scroll value. In a row this is the leftmost item.
            foreach (WellelinControl item in this.LeftControls)
                if (item.Location.Y - this.DisplayRectangle.Y <= ScrollValue)
                    if (item.Location.Y + item.Height - this.DisplayRectangle.Y > ScrollValue)
                        return this.LeftControls.IndexOf(item);
            // When no item spans the value, index 0 is returned.
            return 0;
        }
        #endregion

        #region OnScroll
        /// <summary>
        /// Sets new scrolled value and set new control position. 
        /// </summary>
        /// <param name="se">
        /// This is ScrollEventsArg.
        /// </param>
        protected override void OnScroll(ScrollEventArgs se) {

            // Only arrow-button steps are snapped to whole rows; paging and thumb dragging go to
            // the base handler.
            if (se.Type == ScrollEventType.SmallDecrement || se.Type == ScrollEventType.SmallIncrement) {
                int scrollValue = se.NewValue;
                int LeftControlsIndex = this.GetControlIndexFromScrollValue(se.OldValue);
                int Columns = 1;
                int Rows = 1;
                if (this.Parent != null)
                    Columns = ((this.Parent as RibbonMenuItems).ParentMenu as RibbonMenuGallery).Columns;
                if (this.Parent != null)
                    Rows = ((this.Parent as RibbonMenuItems).ParentMenu as RibbonMenuGallery).Rows;
                // reminder is the number of items in the last row: 7 items in 3 columns gives
                // 7-3*2=1. A full last row gives Columns instead of 0.
                int reminder = this.ControlsCount - Columns * (int)((float)this.ControlsCount / (float)Columns);
                if (reminder == 0)
                    reminder = Columns;
                // At the bottom, the old scroll value may not line up with a row. Stepping back
                // therefore starts from the first item of the last page: with 7 items, 3 columns
                // and 2 rows, 7-1-3=3.
                if (ScrolledToLastIndex && se.Type == ScrollEventType.SmallDecrement)
                    LeftControlsIndex = this.ControlsCount - reminder - (Rows - 1) * Columns;
                if (se.Type == ScrollEventType.SmallIncrement)
                    LeftControlsIndex += Columns;
                else if (se.Type == ScrollEventType.SmallDecrement)
                    LeftControlsIndex -= Columns;
                // Moving before the first item or past the last leaves the scroll position
                // unchanged.
                if (LeftControlsIndex < 0 || LeftControlsIndex >= this.LeftControls.Count) {
                    se.NewValue = se.OldValue;
                    this.VerticalScroll.Value = se.NewValue;
                    return;
                }
                else {
                    // The new scroll value is the top of the target row's first item, in content
                    // coordinates.
                    scrollValue = this.LeftControls[LeftControlsIndex].Location.Y - this.DisplayRectangle.Y;
                }
                se.NewValue = scrollValue;
                this.VerticalScroll.Value = se.NewValue;
                // The flag is set when the target index is at or past the start of the last page.
                // The next decrement then uses the recomputed index.
                if (LeftControlsIndex >= this.ControlsCount - reminder - (Rows - 1) * Columns) {
                    ScrolledToLastIndex = true;
                }
                else {
                    ScrolledToLastIndex = false;
                }
            }
            else {
                // Any other kind of scroll clears the last-page flag, because the position no
                // longer comes from row snapping.
                ScrolledToLastIndex = false;
                base.OnScroll(se);
            }
        }
        #endregion

        #region SetControlSize
        /// <summary>
        /// Sets new control size depend on new minimum size and MinimumWidthAtAll
        /// at parent MinimumChildControlsWidth.
        /// </summary>
        internal override void SetControlSize() {
            int childrenWidth = 0;
            // The parent's MinimumChildControlsWidth lets this panel stretch to the widest
            // sibling, but never below its own minimum width.
            if (this.Parent != null)
                childrenWidth = (this.Parent as WellelinControl).MinimumChildControlsWidth;

            Size widthDefinitor =  this.MinimumSize;
            childrenWidth = Math.Max(widthDefinitor.Width, childrenWidth);
            // An empty container collapses to zero width whatever the parent width is.
            if (this.ControlsCount == 0)
                childrenWidth = 0;
            this.Size = new Size(childrenWidth, this.MinimumSize.Height);
            this.Invalidate();
        }
        #endregion

        #region OnPaint
        /// <summary>
        /// This is base class onpaint realization.
        /// </summary>
        /// <param name="e">
        /// This is PaintEventArgs object.
        /// </param>
        protected override void OnPaint(PaintEventArgs e) {
            base.OnPaint(e);
            // The white fill is drawn after base.OnPaint, so it covers whatever the base painted
            // inside DisplayRectangle.
            SolidBrush DefaultBrush = new SolidBrush(Color.White);
            e.Graphics.FillRectangle(DefaultBrush,
                this.DisplayRectangle);
            DefaultBrush.Dispose();
        }
        #endregion

        #region OnSizeChanged
        /// <summary>
        /// OnSizeChanged event set class.
        /// </summary>
        /// <param name="e">
        /// This is EventArgs object.
        /// </param>
        protected override void OnSizeChanged(EventArgs e) {
            // A size change makes the parent RibbonMenuItems lay out again and reset its
            // children's widths before the event is raised.
            this.Invalidate();
            if (this.Parent != null) {
                (this.Parent as RibbonMenuItems).WellelinRecalcControls();
                (this.Parent as RibbonMenuItems).WellelinResetControlsWidth();
            }
            base.OnSizeChanged(e);
        }
        #endregion

        #region WellelinRecalcControls
        /// <summary>
        /// Recalculates control locations in this container.
        /// </summary>
        internal override void WellelinRecalcControls() {
            // Positions start from DisplayRectangle, so items move with the auto-scroll offset.
            int newLocationY = (this.DisplayRectangle.Y + this.TopControlsInterspace);

            int Columns = 1;
            if (this.Parent != null)
                Columns = ((this.Parent as RibbonMenuItems).ParentMenu as RibbonMenuGallery).Columns;
            if (this.Parent != null) {
                int Rows = ((this.Parent as RibbonMenuItems).ParentMenu as RibbonMenuGallery).Rows;
            }
            int count = 1;
            int newLocationX = this.DisplayRectangle.X + 1;
            int tempMaxHeigh = 0;
            foreach (WellelinControl item in LeftControls) {
                // Hidden items take no cell and do not advance the column count, so the visible
                // items close the gap.
                if (item.Visible) {
                    item.Location = new Point(newLocationX, newLocationY);         //+1 for looks
                    newLocationX += item.Size.Width;
                    tempMaxHeigh = Math.Max(tempMaxHeigh, item.Size.Height);
                    // After Columns visible items, X returns to the left edge plus 1 and Y moves
                    // down by the tallest item in the finished row.
                    if (count >= Columns) {
                        count = 1;
                        newLocationX = this.DisplayRectangle.X + 1;
                        newLocationY += tempMaxHeigh;
                        tempMaxHeigh = 0;
                    }
                    else {
                        count++;
                    }
                }
            }
        }
        #endregion

        #region WellelinResetControlsWidth
        /// <summary>
        /// Sets new width of every children control depend on current children
        /// minimum width.
        /// </summary>
        internal override void WellelinResetControlsWidth() {
            // The shared width is computed first, so each child's SetControlSize can use it, and
            // then this panel resizes itself.
            this.MinimumChildControlsWidth = this.GetMinimumChildControlsWidth();
            foreach (WellelinControl item in this.LeftControls) {
                item.SetControlSize();
            }
            this.SetControlSize();
        }
        #endregion
        
        #region AddWellelinItem
        /// <summary>
        /// Adds items to the collection of items and displays them inside views.
        /// </summary>
        /// <param name="newCaption">
        /// This is a new caption of added control.
        /// </param>
        /// <returns>
        /// Returns a successfully added to collection of WellelinControl object.
        /// </returns>
        public WellelinControl AddWellelinItem(string newCaption) {
            RibbonMenuItem newButton = new RibbonMenuItem(this.ParentRibbonView);
            newButton.Caption = newCaption;
            // The item goes into Controls so it is hosted and painted, and into LeftControls so it
            // takes part in layout and sizing.
            this.Controls.Add(newButton);
            this.LeftControls.Add(newButton);
            // Minimum size comes before layout because it also resets child widths, and the row
            // breaks depend on those widths.
            this.SetControlMinimumSize();
            this.SetControlSize();
            this.WellelinRecalcControls();
            if (this.Parent != null)
                this.Parent.Invalidate();
            return newButton;
        }
        #endregion
    }
}
