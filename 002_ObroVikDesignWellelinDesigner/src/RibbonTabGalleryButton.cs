/*
 * Draws a square, image-only button whose size depends on its parent: a RibbonTabGallery's
 * ElementSize, a fixed 32x32 inside a RibbonTabGroup, or 16x16 otherwise. The constructor calls
 * SetControlMinimumSize, which adds border and indent on both sides of that element size and then
 * calls SetControlSize to copy the result into Size and repaint. OnPaint fills the background,
 * draws a highlight frame on hover or when checked, and centres the image in an element-sized box.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ObroVik.Design.WellelinDesigner
{
	public class RibbonTabGalleryButton : WellelinControl
	{
        /// <summary>
        /// Registers the sibling types this button can be reordered among and the two parent types
        /// it may be dropped into.
        /// </summary>
        protected override void FillDragAndDropDefaultsLists()
        {
            DragAndDropShuffles.Add(typeof(RibbonTabButton));
            DragAndDropShuffles.Add(typeof(RibbonTabToggleButton));
            DragAndDropShuffles.Add(typeof(RibbonTabGalleryButton));
            DragAndDropShuffles.Add(typeof(RibbonTabTextBox));
            DragAndDropShuffles.Add(typeof(RibbonTabCheckBox));
            DragAndDropShuffles.Add(typeof(RibbonTabLabel));
            DragAndDropShuffles.Add(typeof(RibbonTabSpinner));
            DragAndDropShuffles.Add(typeof(RibbonTabColorPicker));
            DragAndDropShuffles.Add(typeof(RibbonTabInsertTable));
            DragAndDropShuffles.Add(typeof(RibbonTabSplitButton));
            DragAndDropShuffles.Add(typeof(RibbonTabMRUSplitButton));
            DragAndDropShuffles.Add(typeof(RibbonTabFlyoutAnchor));
            DragAndDropShuffles.Add(typeof(RibbonTabDropDown));
            DragAndDropShuffles.Add(typeof(RibbonTabComboBox));
            DragAndDropParents.Add(typeof(RibbonTabGallery));
            DragAndDropParents.Add(typeof(RibbonTabGroup));
        }

		/// <summary>
		/// Read on every size calculation and paint, so it follows the current parent; with no
		/// parent or any other parent type it falls back to 16x16.
		/// </summary>
		public Size ElementDimension
		{
			get
			{
				if (this.Parent != null) 
				{
                    if (this.Parent is RibbonTabGallery)
                    {
                        return (this.Parent as RibbonTabGallery).ElementSize;
                    }
                    else if (this.Parent is RibbonTabGroup)
                    {
                        return new Size(32, 32);
                    }
				}
				return new Size(16, 16);
			}
		}

		/// <summary>
		/// Counted on both sides in the minimum size and also used as the pen width of the
		/// highlight frame, after passing through GetSizeFromDpiInt.
		/// </summary>
		internal int BorderWidth = 3;
		/// <summary>
		/// Gap between frame and image, counted twice per axis in the minimum size.
		/// </summary>
		internal int ImageIndent = 2;

		public RibbonTabGalleryButton(RibbonTabView ParentView)
		{
			this.ParentRibbonTabView = ParentView;
			this.MinimumSize = new Size(0, 0);
			this.AllowedCloseMenuIfSelected = false;
			this.IsMouseOverInvalidate = true;
            this.IsDragAndDropAllowed = true;
			this.HelperTextAllowed = false;
            this.CheckedStateAllowed = true;
			
			this.SetControlMinimumSize();
			
			if (this.Parent != null) { (this.Parent as WellelinControl).WellelinRecalcControls(); }
		}

		protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
		
		internal override void SetControlMinimumSize()
		{
			// Worked example: if GetSizeFromDpiInt returns its argument unchanged, a button in a
			// RibbonTabGroup gets 32 + 3*2 + 2*2 = 42 pixels, and a parentless one gets 16 + 6 + 4
			// = 26.
			int width = GetSizeFromDpiInt(ElementDimension.Width) + GetSizeFromDpiInt(BorderWidth) * 2 + GetSizeFromDpiInt(ImageIndent) * 2;
			int height = GetSizeFromDpiInt(ElementDimension.Height) + GetSizeFromDpiInt(BorderWidth) * 2 + GetSizeFromDpiInt(ImageIndent) * 2;
			
			this.MinimumSize = new Size(width, height);
			// Size is set directly from the new minimum, so here the button ends up exactly at its
			// minimum size.
			this.SetControlSize();
		}
		
		internal override void SetControlSize()
		{
			this.Size = new Size(this.MinimumSize.Width, this.MinimumSize.Height);
			this.Invalidate();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			if (this.Parent != null && this.Parent is RibbonTabGroup)
			{
				// Inside a group, the gradient rectangle is the view's BottomRectangle mapped from
				// view coordinates into this control's. The button's background therefore
				// continues the group band's gradient instead of restarting it at the button's own
				// top.
				Point pnt = PointToClient(ParentRibbonTabView.PointToScreen(new Point(ParentRibbonTabView.BottomRectangle.X, ParentRibbonTabView.BottomRectangle.Y)));
				Rectangle rect = new Rectangle(pnt.X, pnt.Y, ParentRibbonTabView.BottomRectangle.Width, ParentRibbonTabView.BottomRectangle.Height);
				LinearGradientBrush gb = new LinearGradientBrush(rect, Color.White, Color.FromArgb(237, 240, 242), LinearGradientMode.Vertical);

				e.Graphics.FillRectangle(gb, this.DisplayRectangle);
				if (gb != null) gb.Dispose();
				gb = null;
			}
			else
			{
				SolidBrush br = new SolidBrush(Color.White);
				e.Graphics.FillRectangle(br, this.DisplayRectangle);
				if (br != null) br.Dispose();
				br = null;
			}
			
			// The frame is light yellow for hover or checked alone, and a deeper orange when both
			// hold.
			if (IsMouseOver || Checked)
			{
				Color bordClr = Color.FromArgb(255, 220, 99);
				if (Checked && IsMouseOver) 
				{
					bordClr = Color.FromArgb(254, 169, 16);
				}
				Pen pen = new Pen(bordClr, GetSizeFromDpiInt(BorderWidth));

				// Offset by one pixel and shrunk by the scaled border width so the centred pen
				// stroke stays inside the client area.
				Rectangle over = new Rectangle(this.DisplayRectangle.X + 1, this.DisplayRectangle.Y + 1, this.DisplayRectangle.Width - GetSizeFromDpiInt(BorderWidth), this.DisplayRectangle.Height - GetSizeFromDpiInt(BorderWidth));
				e.Graphics.DrawRectangle(pen, over);
				
				if (pen != null) pen.Dispose();
				pen = null;
			}
			
			// Element-sized box centred in the display rectangle, shifted one extra pixel right
			// and down. The image is drawn unscaled and clipped to it, so a larger image is cut
			// off rather than shrunk.
			Rectangle ImgRect = new Rectangle(this.DisplayRectangle.X + Convert.ToInt32((this.DisplayRectangle.Width - GetSizeFromDpiInt(ElementDimension.Width)) / 2) + 1, this.DisplayRectangle.Y + Convert.ToInt32((this.DisplayRectangle.Height - GetSizeFromDpiInt(ElementDimension.Height)) / 2) + 1, GetSizeFromDpiInt(ElementDimension.Width), GetSizeFromDpiInt(ElementDimension.Height));
			//Image
			if (this.image != null)
			{
				e.Graphics.DrawImageUnscaledAndClipped(this.image, ImgRect);
			}
			
			base.OnPaint(e);
        }
	}
}
