/*
 * Holds the items of an office menu gallery and lays them out as a grid of Columns items per row.
 * Columns and Rows come from the RibbonOfficeMenuGallery reached through the parent
 * RibbonOfficeMenuItems' ParentMenu. SetControlMinimumSize sizes the container to show at most
 * Rows rows and leaves the rest to AutoScroll, and OnScroll turns small scroll steps into jumps of
 * one whole row. WellelinRecalcControls places the items, and OnSizeChanged makes the parent lay
 * out its own children again.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ObroVik.Design.WellelinDesigner
{
    #region RibbonOfficeMenuGalleryItemsContainer

    /// <summary>
    /// Represents the container for items in the RibbonOfficeMenuGallery 
    /// </summary>
    public class RibbonOfficeMenuGalleryItemsContainer : WellelinControl
    {
        internal WellelinControl ParentMenu;
        /// <summary>
        /// Set when a small scroll step reaches the last window of Rows rows; the next small
        /// decrement then starts from that window's first index instead of the index found at the
        /// old scroll value.
        /// </summary>
        private bool ScrolledToLastIndex = false;

        internal RibbonOfficeMenuGalleryItemsContainer(RibbonOfficeMenuView parentView, WellelinControl parentMenu)
        {
            this.ParentOfficeMenuView = parentView;
            this.ParentRibbonView = null;
            this.ParentMenu = parentMenu;

            this.IsMouseOverInvalidate = false;
            this.IsDragAndDropAllowed = false;
            this.AllowedCloseMenuIfSelected = false;

            this.TopControlsInterspace = 1;

            this.Location = new Point(0, 0);
            this.AutoScroll = true;

            // With no controls yet, this gives a zero minimum size, and SetControlSize gives a
            // zero width.
            this.SetControlMinimumSize();
            this.SetControlSize();
        }

        internal override void SetControlMinimumSize()
        {
            int maxRightEdge = 0;
            int maxBottomEdge = 0;

            // An empty container has a zero minimum size and is not measured further.
            if (this.ControlsCount == 0)
            {
                this.MinimumSize = new Size(maxRightEdge, maxBottomEdge);
                return;
            }

            int columns = 1;
            int rows = 1;

            if (this.Parent != null)
                columns = (((this.Parent as RibbonOfficeMenuItems).ParentMenu as RibbonOfficeMenuGallery)).Columns;
            if (this.Parent != null)
                rows = (((this.Parent as RibbonOfficeMenuItems).ParentMenu as RibbonOfficeMenuGallery)).Rows;


            int controlsPerLine = 1;
            int linesCount = 1;

            // Starts at 1 to leave the one-pixel left margin that WellelinRecalcControls puts before
            // the first item.
            int currRightEdge = 1;
            int currBottomEdge = 0;

            bool toHideScroll = false;
            bool toCatchExtraWidth = false;

            // Counts every control in LeftControls, visible or not. Example with 3 columns, 2 rows
            // and eight 40x30 items: rows one and two reach a right edge of 121 and a bottom of
            // 60. After row two linesCount is 3, so later items add no height but set
            // toCatchExtraWidth, and the final minimum is 121 plus scaled 20 wide and 61 high.
            foreach (WellelinControl ctrl in this.LeftControls)
            {
                if (toHideScroll)
                    toCatchExtraWidth = true;

                currRightEdge += ctrl.Size.Width;
                if (!toHideScroll)
                    currBottomEdge = Math.Max(currBottomEdge, ctrl.Size.Height);
                if (controlsPerLine >= columns)
                {
                    controlsPerLine = 1;

                    maxRightEdge = Math.Max(maxRightEdge, currRightEdge);

                    currRightEdge = 1;
                    if (!toHideScroll)
                        maxBottomEdge += currBottomEdge;

                    currBottomEdge = 0;

                    linesCount++;
                    if (linesCount > rows)
                        toHideScroll = true;
                }
                else
                {
                    controlsPerLine += 1;
                }
            }

            maxRightEdge = Math.Max(maxRightEdge, currRightEdge);
            maxBottomEdge += currBottomEdge;

            // Extra width is added only when some items lie beyond the visible rows, that is, when
            // the content can scroll.
            if (toCatchExtraWidth)
                maxRightEdge += GetSizeFromDpiInt(20);

            // For a gallery whose isFontBold is false, the container grows to at least the
            // parent's minimum width. Its height grows to at least the parent's minimum height
            // less 5 and less the summed heights of the parent's LeftControls.
            if (this.Parent != null && !(((this.Parent as RibbonOfficeMenuItems).ParentMenu as RibbonOfficeMenuGallery)).isFontBold())
            {
                maxRightEdge = Math.Max(maxRightEdge, this.Parent.MinimumSize.Width);

                int headerWidth = 0;
                foreach (WellelinControl ctrl in (this.Parent as RibbonOfficeMenuItems).LeftControls)
                {
                    headerWidth += ctrl.Height;
                }
                maxBottomEdge = Math.Max(maxBottomEdge, this.Parent.MinimumSize.Height - 5 - headerWidth);
            }

            // Setting the minimum, then resizing itself and its children, keeps the size in step
            // with the new content.
            this.MinimumSize = new Size(maxRightEdge, maxBottomEdge+1);
            this.SetControlSize();
            this.WellelinResetControlsWidth();
        }

        /// <summary>
        /// In an AutoScroll control DisplayRectangle.Y is minus the scroll offset, so Location.Y -
        /// DisplayRectangle.Y is an item's position within the content. Returns the first item
        /// whose vertical span holds ScrollValue, or 0 when none does.
        /// </summary>
        internal int GetControlIndexFromScrollValue(int ScrollValue)
        {
            foreach (WellelinControl ctrl in this.LeftControls)
            {
                Point ctrlLocation = ctrl.Location;
                if ((ctrlLocation.Y - this.DisplayRectangle.Y) <= ScrollValue)
                {
                    if ((ctrl.Location.Y + ctrl.Height - this.DisplayRectangle.Y) > ScrollValue)
                    {
                        return this.LeftControls.IndexOf(ctrl);
                    }
                }
            }

            return 0;
        }

        protected override void OnScroll(ScrollEventArgs se)
        {
            if (se.Type == ScrollEventType.SmallDecrement || se.Type == ScrollEventType.SmallIncrement)
            {
                int newValue = se.NewValue;
                int controlIndex = GetControlIndexFromScrollValue(se.OldValue);

                int columns = 1;
                int rows = 1;
                if (this.Parent != null)
                    columns = (((this.Parent as RibbonOfficeMenuItems).ParentMenu as RibbonOfficeMenuGallery)).Columns;
                if (this.Parent != null)
                    rows = (((this.Parent as RibbonOfficeMenuItems).ParentMenu as RibbonOfficeMenuGallery)).Rows;                
                // residual is the number of items in the last row: 8 items in 3 columns give 8 -
                // 3*2 = 2, and a full last row gives columns.
                int residual = this.ControlsCount - columns * (int)((float)this.ControlsCount / (float)columns);
                if (residual == 0)
                    residual = columns;

                if (this.ScrolledToLastIndex && se.Type == ScrollEventType.SmallDecrement)
                {
                    // First index of the last window of Rows rows: with 8 items, 3 columns and 2
                    // rows, 8 - 2 - 3 = 3.
                    controlIndex = this.ControlsCount - residual - (rows - 1)*columns;
                }

                // Each small step moves by a whole row, that is, by columns items.
                if (se.Type == ScrollEventType.SmallIncrement)
                    controlIndex += columns;
                else if (se.Type == ScrollEventType.SmallDecrement)
                    controlIndex -= columns;

                // Scrolling past the first or the last row keeps the old position.
                if (controlIndex < 0 || controlIndex >= this.LeftControls.Count)
                {
                    se.NewValue = se.OldValue;
                    this.VerticalScroll.Value = se.NewValue;
                    return;
                }

                // The new scroll value is the chosen item's content offset, so the view always
                // starts at the beginning of a row.
                newValue = this.LeftControls[controlIndex].Location.Y - this.DisplayRectangle.Y;
                se.NewValue = newValue;
                this.VerticalScroll.Value = se.NewValue;

                if (controlIndex >= this.ControlsCount - residual - (rows - 1)*columns)
                {
                    this.ScrolledToLastIndex = true;
                }
                else
                {
                    this.ScrolledToLastIndex = false;
                }
            }
            else
            {
                // Large steps, thumb dragging and other scroll types clear the flag and use the
                // base handling.
                this.ScrolledToLastIndex = false;
                base.OnScroll(se);
            }
        }

        internal override void SetControlSize()
        {
            int selectedWidth = 0;
            if (this.Parent != null)
                selectedWidth = (this.Parent as WellelinControl).MinimumChildControlsWidth;

            Size ctlMinimumSize = this.MinimumSize;
            selectedWidth = Math.Max(ctlMinimumSize.Width, selectedWidth);

            // An empty container collapses to zero width even if the parent's child width is
            // larger.
            if (this.ControlsCount == 0)
                selectedWidth = 0;

            this.Size = new Size(selectedWidth, this.MinimumSize.Height);
            this.Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            SolidBrush brush = new SolidBrush(Color.White);
            e.Graphics.FillRectangle(brush, this.DisplayRectangle);
            brush.Dispose();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            // After a size change the parent places and sizes its children again, since this
            // container's size shifts them.
            this.Invalidate();
            if (this.Parent != null)
            {
                (this.Parent as RibbonOfficeMenuItems).WellelinRecalcControls();
                (this.Parent as RibbonOfficeMenuItems).WellelinResetControlsWidth();
            }
            base.OnSizeChanged(e);
        }

        internal override void WellelinRecalcControls()
        {
            // Items start one pixel in from the left and TopControlsInterspace down, fill rows of
            // Columns items from left to right, and each row is as tall as its tallest item.
            // Hidden items are skipped and do not count toward a row.
            Int32 currY = this.DisplayRectangle.Y + this.TopControlsInterspace;
            int columns = 1;
            int rows = 1;
            if (this.Parent != null)
                columns = (((this.Parent as RibbonOfficeMenuItems).ParentMenu as RibbonOfficeMenuGallery)).Columns;
            if (this.Parent != null)
                rows = (((this.Parent as RibbonOfficeMenuItems).ParentMenu as RibbonOfficeMenuGallery)).Rows;
            int controlsPerLine = 1;


            int currX = this.DisplayRectangle.X + 1;
            int lineHeight = 0;

            foreach (WellelinControl ctrl in this.LeftControls)
            {
                if (ctrl.Visible)
                {
                    ctrl.Location = new Point(currX, currY);
                    currX += ctrl.Size.Width;
                    lineHeight = Math.Max(lineHeight, ctrl.Size.Height);
                    if (controlsPerLine >= columns)
                    {
                        controlsPerLine = 1;

                        currX = this.DisplayRectangle.X + 1;
                        currY += lineHeight;
                        lineHeight = 0;
                    }
                    else
                    {
                        controlsPerLine += 1;
                    }
                }
            }
        }

        internal override void WellelinResetControlsWidth()
        {
            // Children read MinimumChildControlsWidth in their own SetControlSize, so it is
            // recomputed before they are resized.
            this.MinimumChildControlsWidth = this.GetMinimumChildControlsWidth();

            foreach (WellelinControl ctrl in this.LeftControls)
            {
                ctrl.SetControlSize();
            }

            this.SetControlSize();
        }

        /// <summary>
        /// Adds a new item with the given caption to the container
        /// </summary>
        /// <param name="newCaption">The caption of the new item</param>
        /// <returns>The added item</returns>
        public WellelinControl AddWellelinItem(string newCaption)
        {
            RibbonOfficeMenuItem item = new RibbonOfficeMenuItem(this.ParentOfficeMenuView);
            item.Caption = newCaption;

            // The item goes into Controls for display and into LeftControls, which sizing, layout
            // and scrolling iterate over.
            this.Controls.Add(item);
            this.LeftControls.Add(item);

            // Sizing runs before layout so that items are placed with their new sizes.
            this.SetControlMinimumSize();

            this.SetControlSize();
            this.WellelinRecalcControls();

            if (this.Parent != null)
                this.Parent.Invalidate();

            return item;
        }
    }

    #endregion
}
