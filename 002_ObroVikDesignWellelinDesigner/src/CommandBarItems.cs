/*
 * Lists drop-down items inside a CommandBarView. The constructor attaches and sizes the list, and
 * SetControlMinimumSize takes width and height from a CommandBarComboBox parent menu.
 * WellelinRecalcControls stacks LeftControls in one column, and WellelinResetControlsWidth sizes
 * the children around the vertical scroll bar. OnScroll turns arrow-button scrolling into steps of
 * exactly one item, using GetControlIndexFromScrollValue and the ScrolledToLastIndex flag that it
 * keeps between calls.
 */
#region Using Directives

using System;
using System.Drawing;
using System.Windows.Forms;

#endregion

namespace ObroVik.Design.WellelinDesigner
{
    public class CommandBarItems : WellelinControl
    {
        /// <summary>
        /// Owner of the list. Only a CommandBarComboBox owner gives the list a size; any other
        /// owner, or null, leaves the minimum size at 0 by 0.
        /// </summary>
        internal WellelinControl ParentMenu;
        internal bool IsMenuShown;

        /// <summary>
        /// Adds itself to parentView.Controls at once and sits at 0,0. TopControlsInterspace 1
        /// leaves one pixel above the first stacked item.
        /// </summary>
        internal CommandBarItems(CommandBarView parentView, WellelinControl parentMenu)
        {
            this.ParentCommandBarView = parentView;
            parentView.Controls.Add(this);
            this.ParentMenu = parentMenu;
            this.AutoScroll = true;
            this.IsMouseOverInvalidate = false;
            this.IsDragAndDropAllowed = false;
            this.AllowedCloseMenuIfSelected = false;
            this.Location = new Point(0, 0);
            this.TopControlsInterspace = 1;
            
            SetControlMinimumSize();
            SetControlSize();
        }

        internal override void SetControlMinimumSize()
        {
            int height = 0;
            int width = 0;

            if (ParentMenu != null)
            {
                if (ParentMenu is CommandBarComboBox)
                    width = Math.Max(width, (ParentMenu as CommandBarComboBox).DropDownWidth - 2);
                if (ParentMenu is CommandBarComboBox)
                {
                    // Rows are DropDownLines capped at the item count, and a result of 0
                    // (DropDownLines 0) shows every item. For 20 items, DropDownLines 8 gives 8
                    // rows; at a row height of 13 the height is 8 * 13 + 2 = 106. With 3 items it
                    // gives 3 rows.
                    int dropDownLines = Math.Min((ParentMenu as CommandBarComboBox).DropDownLines, ControlsCount);
                    if (dropDownLines == 0)
                        dropDownLines = ControlsCount;
                    height = Math.Max(height, dropDownLines * GetSizeFromDpiInt(13f) + 2);
                }
            }

            this.MinimumSize = new Size(width, height);
            SetControlSize();
            this.WellelinResetControlsWidth();
        }

        internal override void SetControlSize()
        {
            // The list is always exactly its minimum size, so SetControlMinimumSize decides both.
            this.Size = this.MinimumSize;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            SolidBrush whiteBrush = new SolidBrush(Color.White);
            e.Graphics.FillRectangle(whiteBrush, this.DisplayRectangle);
            whiteBrush.Dispose();
        }

        internal override void WellelinRecalcControls()
        {
            // Children are laid out top to bottom at x = 1 with no gap, so heights of 13 put them
            // at y = 1, 14 and 27.
            int NextControlPos = this.TopControlsInterspace;

            foreach (WellelinControl child in this.LeftControls)
            {
                child.Location = new Point(1, NextControlPos);
                NextControlPos += child.Size.Height;
            }
        }

        internal override void WellelinResetControlsWidth()
        {
            this.MinimumChildControlsWidth = this.GetMinimumChildControlsWidth();
            
            //Set sizes
            foreach (WellelinControl childControl in this.LeftControls)
                childControl.SetControlSize();

            // While the scroll bar shows, the child width loses a DPI-scaled 16, and the second
            // pass below resizes the children to that narrower width.
            if (this.VerticalScroll.Visible)
                this.MinimumChildControlsWidth -= GetSizeFromDpiInt(16f);

            //Reset size once more ... possible background controls resizing
            foreach (WellelinControl childControl in this.LeftControls)
                childControl.SetControlSize();

            SetControlSize();
        }

        internal int GetControlIndexFromScrollValue(int ScrollValue)
        {
            // Returns the index of the first child whose span, measured from the top of the
            // scrolled content, contains ScrollValue. Returns 0 when none does or the list is
            // empty.
            foreach (WellelinControl child in this.LeftControls)
            {
                Point controlPoint = child.Location;
                if (controlPoint.Y - this.DisplayRectangle.Y <= ScrollValue)
                {
                    if (child.Location.Y + child.Height - this.DisplayRectangle.Y > ScrollValue)
                        return this.LeftControls.IndexOf(child);
                }
            }
            return 0;
        }

        bool ScrolledToLastIndex;
        protected override void OnScroll(ScrollEventArgs se)
        {
            if ((se.Type == ScrollEventType.SmallDecrement) ||
                (se.Type == ScrollEventType.SmallIncrement))
            {
                
                    int NewScrollValue = se.NewValue;
                    int CurrentCombontrolIndex = GetControlIndexFromScrollValue(se.OldValue);
                    // With one column, Lastcolumnsitems is always ControlsCount - ControlsCount =
                    // 0, which then becomes 1.
                    int ColumnsCount = 1;
                    int DropDownLinesCount = 1;

                    if (ParentMenu != null)
                    {
                        DropDownLinesCount = (ParentMenu as CommandBarComboBox).DropDownLines;
                    }

                    int Lastcolumnsitems = ControlsCount - ColumnsCount * (int)(ControlsCount / ColumnsCount);
                    if (Lastcolumnsitems == 0)
                        Lastcolumnsitems = ColumnsCount;

                    // The last step index is ControlsCount - 1 - (DropDownLines - 1). For 20 items
                    // and 8 lines that is 12, where the final 8 items fill the view. Once it has
                    // been reached, a step up starts from 12 and lands on 11.
                    if (ScrolledToLastIndex)
                        if (se.Type == ScrollEventType.SmallDecrement)
                            CurrentCombontrolIndex = ControlsCount - Lastcolumnsitems - (DropDownLinesCount - 1) * ColumnsCount;

                    if (se.Type == ScrollEventType.SmallIncrement)
                        CurrentCombontrolIndex = CurrentCombontrolIndex + ColumnsCount;
                    else if (se.Type == ScrollEventType.SmallDecrement)
                        CurrentCombontrolIndex = CurrentCombontrolIndex - ColumnsCount;

                    // Scrolling above the first or below the last item keeps the old position.
                    if (CurrentCombontrolIndex < 0 || CurrentCombontrolIndex >= LeftControls.Count)
                    {
                        se.NewValue = se.OldValue;
                        this.VerticalScroll.Value = se.NewValue;
                        return;
                    }

                    // The scroll value becomes the target item's top in the content, so every step
                    // aligns an item with the top edge.
                    NewScrollValue = LeftControls[CurrentCombontrolIndex].Location.Y - this.DisplayRectangle.Y;
                    se.NewValue = NewScrollValue;
                    this.VerticalScroll.Value = se.NewValue;                  

                    if (CurrentCombontrolIndex >= ControlsCount - Lastcolumnsitems - (DropDownLinesCount - 1) * ColumnsCount)
                    {
                        ScrolledToLastIndex = true;
                        return;
                    }
                    else
                        ScrolledToLastIndex = false;

                    // Arrow steps return here without calling base.OnScroll. Only other scroll
                    // types reach the base handler, and they clear the flag first.
                    return;
            }
            else
                ScrolledToLastIndex = false;

            base.OnScroll(se);
        }
    }

}
