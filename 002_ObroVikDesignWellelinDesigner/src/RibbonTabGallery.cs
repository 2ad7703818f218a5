/*
 * Provides a gallery container that lays its child controls out in a grid of at most Columns items
 * per row. The minimum width comes from the number of children, Columns and ElementSize, while the
 * actual width is taken from the parent's MinimumChildControlsWidth, and the height from
 * WellelinService.GetLatestBottomPosition. Changes to ElementSize, Columns or the children run a
 * chain of minimum-size, width-reset and layout calls. Layout ends by asking the parent to lay
 * out, resize and reset widths in turn.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace ObroVik.Design.WellelinDesigner
{
    //**
    // * <summary>
    // * Defines a gallery menu section to place other wellelin menu objects in.
    // * </summary>
    // */
    public class RibbonTabGallery: WellelinControl
    {
        /// <summary>
        /// Unscaled sizes: the smallest height and width, the gap used in the width formula, and a
        /// per-element border that is added to each element's width.
        /// </summary>
        internal const int MinimumHeight = 20;
        internal const int MinimumWidth = 20;
        internal const int ControlsIndent = 4;
        internal const int BorderWidth = 10;

        public RibbonTabGallery(RibbonTabView ParentView)
        {
            ParentRibbonTabView = ParentView;
            MinimumSize = new Size(0, 0);
            // Display mode, element size and column count are set before SetControlMinimumSize
            // runs; the column count starts at 10.
            DisplayMode = RibbonTabDisplayMode.CaptionOnly;
            ElementSize = new Size(16, 16);
            Columns = BorderWidth;
            IsMouseOverInvalidate = false;
            IsDragAndDropAllowed = true;
            // Set to false here; this class does not read it.
            AllowedCloseMenuIfSelected = false;
            SetControlMinimumSize();

        }

        //**
        // * <summary>
        // * Gets or sets the width and height of an element inside wellelinGallery container expressed as a Size.
        // * </summary>
        // */
        public Size ElementSize
        {
            get { return this.elementSize; }
            set
            {
                // There is no equality check, so any assignment resizes all children and redoes
                // the layout.
                this.elementSize = value;
                this.SetControlMinimumSize();
                foreach (WellelinControl c in this.LeftControls)
                {
                    c.SetControlMinimumSize();
                }
                this.WellelinRecalcControls();
            }
        }
        private Size elementSize;

        //**
        // * <summary>
        // * Gets or sets the number of columns in wellelinGallery container.
        // * </summary>
        // */
        public int Columns
        {
            get { return this.columns; }
            set
            {
                // Layout runs only when the count changes: own minimum size, child widths, own
                // layout, then the parent's layout.
                if (this.columns == value) return;

                this.columns = value;
                this.SetControlMinimumSize();
                this.WellelinResetControlsWidth();
                this.WellelinRecalcControls();

                if ((this.Parent != null))
                {
                    ((this.Parent as WellelinControl)).WellelinRecalcControls();
                }
            }
        }
        public int columns;

        internal void WellelinResetItemSizes()
        {
            foreach (WellelinControl c in this.LeftControls)
            {
                // Each child takes the gallery's display mode before it is resized, then the whole
                // grid is laid out again.
                c.DisplayMode = this.DisplayMode;
                c.SetControlMinimumSize();
            }
            this.WellelinRecalcControls();
        }

        //**
        // * <summary>
        // * Handles DragAndDrop related operations
        // * </summary>
        // * <remarks>
        // * List of allowed controls to add them over alowed controls.
        // * </remarks>
        // */
        protected override void FillDragAndDropDefaultsLists()
        {
            // Add new alowed control to Shuffles
            this.DragAndDropShuffles.Add(typeof(RibbonTabButton));
            // Six types go into DragAndDropShuffles, and RibbonTabMenuSection is the only type
            // added to DragAndDropParents.
            this.DragAndDropShuffles.Add(typeof(RibbonTabToggleButton));
            this.DragAndDropShuffles.Add(typeof(RibbonTabGallery));
            this.DragAndDropShuffles.Add(typeof(RibbonTabColorPicker));
            this.DragAndDropShuffles.Add(typeof(RibbonTabFlyoutAnchor));
            this.DragAndDropShuffles.Add(typeof(RibbonTabInsertTable));

            // Add new control which should be a parent to this control
            this.DragAndDropParents.Add(typeof(RibbonTabMenuSection));
        }

        //**
        // * <summary>
        // * Calculates control minimum size related to content and current scale
        // * </summary>
        // */
        internal override void SetControlMinimumSize()
        {
            // The number of columns actually used is capped by the child count.
            int x = ((this.ControlsCount < this.Columns) ? this.ControlsCount : this.Columns);
            // Example, if GetSizeFromDpiInt returns its input: three 16-pixel-wide children with
            // Columns 10 give (16 + 10) * 3 + 4 * 2 + 3 * 2 = 92. With no children x is 0, the sum
            // comes to -4 + 6 = 2, and the 20-pixel MinimumWidth is used instead.
            int current_width = ((this.GetSizeFromDpiInt((this.ElementSize.Width + BorderWidth)) * x) + (this.GetSizeFromDpiInt(ControlsIndent) * (x - 1)) + (this.GetSizeFromDpiInt(this.BordersIndent) * 2));
            int width = Math.Max(this.GetSizeFromDpiInt(MinimumWidth), current_width);

            MinimumSize = new Size(width, this.GetSizeFromDpiInt(MinimumHeight));
            SetControlSize();

            this.WellelinResetControlsWidth();
        }

        //**
        // * <summary>
        // * Overriden method. Calculates control size using Window or Dialog MinimumChildControlsWidth.
        // * </summary>
        // * <remarks>
        // * If Window or Dialog width is 0 - calculates maximum controls width.
        // * </remarks>
        // */
        internal override void SetControlSize()
        {
            int x = 0;
            if ((this.Parent != null))
            {
                // With no parent the width stays 0.
                x = (this.Parent as WellelinControl).MinimumChildControlsWidth;
            }

            // The height comes from the bottom of the lowest child as computed by WellelinService,
            // with an empty array as the second argument.
            this.Size = new Size(x, WellelinService.GetLatestBottomPosition(this, new string[0]));
            this.Invalidate();

            this.WellelinResetControlsWidth();
        }

        //**
        // * <summary>
        // * Overriden method.
        // * </summary>
        // * <remarks>
        // * Redraws control background.
        // * </remarks>
        // */
        protected override void OnPaint(PaintEventArgs e)
        {
            SolidBrush GalleryBk = new SolidBrush(Color.White);
            e.Graphics.FillRectangle(GalleryBk, this.DisplayRectangle);
            if ((GalleryBk != null)) GalleryBk.Dispose();

            base.OnPaint(e);
        }

        //**
        // * <summary>
        // * Calculates the minimum width of all child controls and resizes them.
        // * </summary>
        // */
        internal override void WellelinResetControlsWidth()
        {
            this.MinimumChildControlsWidth = this.GetMinimumChildControlsWidth();

            if ((this.Parent != null))
            {
                // Children get at least the parent's width, so nested containers line up with the
                // widest sibling.
                this.MinimumChildControlsWidth = Math.Max(this.MinimumChildControlsWidth, (this.Parent as WellelinControl).MinimumChildControlsWidth);
            }

            foreach (WellelinControl c in this.LeftControls)
            {
                c.SetControlSize();
            }
        }

        //**
        // * <summary>
        // * Redraws child controls using parent bounds
        // * </summary>
        // */
        internal override void WellelinRecalcControls()
        {
            int layoutTop, row_elements, elementsInRow, layoutLeft, layoutCurrentHeight;
            // Placement starts one scaled BordersIndent inside the display area.
            layoutTop = this.DisplayRectangle.Y + this.GetSizeFromDpiInt(this.BordersIndent);
            // The per-row limit is based on ControlsCount, but only visible children are placed.
            row_elements = ((this.ControlsCount < this.Columns) ? this.ControlsCount : this.Columns);
            elementsInRow = 1;
            layoutLeft = this.DisplayRectangle.X + this.GetSizeFromDpiInt(this.BordersIndent);
            layoutCurrentHeight = 0;
            foreach (WellelinControl c in this.LeftControls)
            {
                if (c.Visible)
                {
                    c.Location = new Point(layoutLeft, layoutTop);
                    // Items in a row are separated by BordersIndent, not by ControlsIndent, which
                    // only the width formula uses.
                    layoutLeft = (layoutLeft + (c.Size.Width + this.GetSizeFromDpiInt(this.BordersIndent)));
                    layoutCurrentHeight = Math.Max(layoutCurrentHeight, c.Size.Height);

                    // Starts a new row once the count reaches row_elements; the next row's top is
                    // the tallest item in the row plus the indent. Example: five visible children
                    // with Columns 2 fill rows of 2, 2 and 1. If Columns is 0, every child gets
                    // its own row.
                    if (elementsInRow >= row_elements)
                    {
                        elementsInRow = 1;
                        layoutLeft = this.DisplayRectangle.X + this.GetSizeFromDpiInt(this.BordersIndent);
                        layoutTop = layoutTop + (layoutCurrentHeight + this.GetSizeFromDpiInt(this.BordersIndent));
                        layoutCurrentHeight = 0;
                    }
                    else
                    {
                        elementsInRow = elementsInRow + 1;
                    }
                }
            }

            // The parent is then laid out, resized and has its child widths reset, in that order,
            // so the gallery's new size reaches the enclosing container.
            if ((this.Parent != null))
            {
                (this.Parent as WellelinControl).WellelinRecalcControls();
                (this.Parent as WellelinControl).SetControlMinimumSize();
                (this.Parent as WellelinControl).WellelinResetControlsWidth();
            }
        }

        /// <summary>
        /// Unscaled spacing used around the grid and between items.
        /// </summary>
        internal int BordersIndent = 3;
    }
}
