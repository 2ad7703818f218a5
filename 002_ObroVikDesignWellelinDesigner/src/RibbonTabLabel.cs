/*
 * Draws a ribbon label that shows either a 16-pixel image alone or an image followed by a caption,
 * sized to fit its content. The constructor sets up the font and a centered, non-wrapping
 * StringFormat. SetControlMinimumSize then measures the caption with a temporary Graphics, writes
 * MinimumSize and has SetControlSize copy it into Size. OnPaint fills the background with a
 * gradient laid out over the parent view's BottomRectangle when the label sits in a
 * RibbonTabGroup, then draws the image and caption according to DisplayMode.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ObroVik.Design.WellelinDesigner
{
    public class RibbonTabLabel : WellelinControl
    {
        internal const int DefaultHeight = 20;
        internal const int SmallImageSize = 16;
        internal const int CaptionInterspace = 2;
        internal const int ImageInterspace = 3;

        /// <summary>
        /// Twelve control types, this one included, go into DragAndDropShuffles, and RibbonTabGroup
        /// is the only type added to DragAndDropParents.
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
            DragAndDropShuffles.Add(typeof(RibbonTabSplitButton));
            DragAndDropShuffles.Add(typeof(RibbonTabMRUSplitButton));
            DragAndDropShuffles.Add(typeof(RibbonTabFlyoutAnchor));
            DragAndDropShuffles.Add(typeof(RibbonTabDropDown));
            DragAndDropShuffles.Add(typeof(RibbonTabComboBox));

            DragAndDropParents.Add(typeof(RibbonTabGroup));
        }

        public RibbonTabLabel(RibbonTabView ParentView)
        {
            this.ParentRibbonTabView = ParentView;

            this.MinimumSize = new System.Drawing.Size(0, 0);

            this.ControlFont = new Font("Segoe UI", 8);

            this.CurrFormat = new StringFormat();
            this.CurrFormat.Alignment = StringAlignment.Center;
            this.CurrFormat.LineAlignment = StringAlignment.Center;
            this.CurrFormat.Trimming = StringTrimming.None;
            this.CurrFormat.FormatFlags = StringFormatFlags.NoWrap;
            this.OneLineHeight = 15;
            this.IsMouseOverInvalidate = false;
            this.IsDragAndDropAllowed = true;
            this.HelperTextAllowed = false;
            this.CheckedStateAllowed = false;

            // Called only after ControlFont is set, because the caption width measured here
            // depends on that font.
            this.SetControlMinimumSize();
            // The parent is recalculated so siblings move to fit the new size; a parent that is
            // not a WellelinControl would make this a null dereference.
            if (this.Parent !=null)
            {
                (this.Parent as WellelinControl).WellelinRecalcControls();
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        internal override void SetControlMinimumSize()
        {
            // A Graphics object is needed for MeasureString; it is disposed before SetControlSize
            // runs.
            Graphics GraphicsGr = this.CreateGraphics();
            // Display modes other than these two leave MinimumSize unchanged; right after
            // construction that is the 0 by 0 set in the constructor.
            if (this.DisplayMode == RibbonTabDisplayMode.Image16Only)
            {
                this.MinimumSize = new System.Drawing.Size(this.GetSizeFromDpiInt(SmallImageSize), this.GetSizeFromDpiInt(DefaultHeight));
            }
            else if (this.DisplayMode == RibbonTabDisplayMode.Image16AndCaption)
            {
                int ImageWidth = this.GetSizeFromDpiInt(SmallImageSize) + this.GetSizeFromDpiInt(ImageInterspace);
                // Without an image, the image slot and its spacing are dropped, so the caption
                // alone sets the width.
                if (this.image == null) ImageWidth = 0;
                SizeF CaptionSize = GraphicsGr.MeasureString(this.Caption, ControlFont);
                // Convert.ToInt32 rounds the measured width to the nearest integer, and the extra
                // pixel covers text that was rounded down. If GetSizeFromDpiInt returned its
                // input, a caption measuring 40.4 with an image gives 40 + 1 + 19 + 2 * 2 = 64.
                int NewWidth = Convert.ToInt32(CaptionSize.Width) + 1 + ImageWidth + this.GetSizeFromDpiInt(CaptionInterspace) * 2;
                this.MinimumSize = new System.Drawing.Size(NewWidth, this.GetSizeFromDpiInt(DefaultHeight));
            }

            GraphicsGr.Dispose();

            this.SetControlSize();
        }

        internal override void SetControlSize()
        {
            this.Size = new System.Drawing.Size(this.MinimumSize.Width, this.MinimumSize.Height);
            this.Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (this.Parent != null && this.Parent is RibbonTabGroup)
            {
                // The origin of the view's BottomRectangle is mapped to screen coordinates and
                // then to label coordinates. The gradient therefore spans the view's whole bottom
                // area, and the label fills only the slice it covers.
                Point p = this.PointToClient(base.ParentRibbonTabView.PointToScreen(new Point(base.ParentRibbonTabView.BottomRectangle.X, base.ParentRibbonTabView.BottomRectangle.Y)));
                var trectGradient = new Rectangle(p.X, p.Y, base.ParentRibbonTabView.BottomRectangle.Width, base.ParentRibbonTabView.BottomRectangle.Height);
                var brushGradient = new LinearGradientBrush(trectGradient, Color.White, Color.FromArgb(237, 240, 242), LinearGradientMode.Vertical);

                e.Graphics.FillRectangle(brushGradient, this.DisplayRectangle);

                if (brushGradient != null)
                    brushGradient.Dispose();
                brushGradient = null;
            }

            if (this.DisplayMode == RibbonTabDisplayMode.Image16Only)
            {
                int ImageSize = this.GetSizeFromDpiInt(SmallImageSize); //16
                // The image is centered with integer division; for a 16 by 20 label the offsets
                // are 0 and 2.
                Rectangle ImageRect = new Rectangle(this.DisplayRectangle.X + Convert.ToInt32((this.DisplayRectangle.Width - ImageSize) / 2),
                                                this.DisplayRectangle.Y + Convert.ToInt32((this.DisplayRectangle.Height - ImageSize) / 2),
                                                ImageSize, ImageSize);

                // DrawImageUnscaledAndClipped draws the image at its own size, cut off at
                // ImageRect rather than scaled into it.
                if (this.image != null) e.Graphics.DrawImageUnscaledAndClipped(this.image, ImageRect);
            }
            else if (this.DisplayMode == RibbonTabDisplayMode.Image16AndCaption)
            {
                int ImageSize = this.GetSizeFromDpiInt(SmallImageSize); //16
                // A zero image size makes ImageRect zero-width, so the caption rectangle starts at
                // the label's left edge.
                if (this.image == null) ImageSize = 0;
                Rectangle ImageRect = new Rectangle(this.DisplayRectangle.X + this.GetSizeFromDpiInt(ImageInterspace),
                                                this.DisplayRectangle.Y + Convert.ToInt32((this.DisplayRectangle.Height - ImageSize) / 2),
                                ImageSize, ImageSize);
                if (this.image != null) e.Graphics.DrawImageUnscaledAndClipped(this.image, ImageRect);

                //CaptionInterspace не используется
                Rectangle CaptionRectangle = new Rectangle(this.DisplayRectangle.X + ImageRect.Width,
                    this.DisplayRectangle.Y + 1,
                    this.DisplayRectangle.Width - ImageRect.Width,
                    this.DisplayRectangle.Height);

                SolidBrush CaptionBrush = new SolidBrush(Color.FromArgb(35, 39, 44));

                e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
                // CurrFormat centers the caption in both directions inside a rectangle shifted one
                // pixel down, and NoWrap keeps it on one line. The ClearTypeGridFit hint set just
                // before applies to this text.
                e.Graphics.DrawString(this.Caption, this.ControlFont, CaptionBrush, CaptionRectangle, this.CurrFormat);

                if (CaptionBrush != null) CaptionBrush.Dispose();
                CaptionBrush = null;
            }

            base.OnPaint(e);
        }
    }
}
