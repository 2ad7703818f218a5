/*
 * Draws a check box for a ribbon tab group and sizes it for the display mode it is in. The size is
 * a fixed box in Image16Only mode, or the box plus the measured caption in Image16AndCaption mode.
 * The size constants are unscaled pixels that pass through GetSizeFromDpiInt everywhere they are
 * used. Painting fills the group gradient first, then a box bitmap chosen by hover and checked
 * state, then the caption. The drag-and-drop lists name the tab controls it may swap with and the
 * one parent type it may be dropped into.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.Drawing.Drawing2D;
using ObroVik.Design;

namespace ObroVik.Design.WellelinDesigner {
    public class RibbonTabCheckBox : WellelinControl {

        #region Constants
        /// <summary>
        /// The four values below are layout sizes in unscaled pixels.
        /// </summary>
        internal const int WidthSmall = 15;
        internal const int ImageSize = 13;
        internal const int HeightSmall = 20;
        internal const int CaptionInterspace = 3;
        #endregion

        #region Fill_Drag_And_Drop_Defaults_Lists
        /// <summary>
        /// Fills lists of drag and drop permissions.
        /// </summary>
        protected override void FillDragAndDropDefaultsLists() {
            // These are the control types this check box may trade places with while dragging.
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

            // RibbonTabGroup is the only parent type this check box may be dropped into.
            DragAndDropParents.Add(typeof(RibbonTabGroup));
        }
        #endregion

        #region RibbonTabCheckBox
        /// <summary>
        /// RibbonTabCheckBox class constructor.
        /// </summary>
        /// <param name="ParentView">
        /// This is the parent RibbonTabView object.
        /// </param>
        public RibbonTabCheckBox(RibbonTabView ParentView) {
            this.ParentRibbonTabView = ParentView;
            this.MinimumSize = new Size(0, 0);
            ControlFont = new Font("Segoe UI", 8);
            // A centered, single-line format: captions are never wrapped or trimmed. The size
            // calculation also makes the caption's full measured width fit.
            CurrFormat = new StringFormat();
            CurrFormat.Alignment = StringAlignment.Center;
            CurrFormat.LineAlignment = StringAlignment.Center;
            CurrFormat.Trimming = StringTrimming.None;
            CurrFormat.FormatFlags = StringFormatFlags.NoWrap;
            base.IsMouseOverInvalidate = true;
            base.IsDragAndDropAllowed = true;
            base.HelperTextAllowed = false;
            // Turning on checked state lets Checked choose the checked bitmap in OnPaint.
            base.CheckedStateAllowed = true;
            this.SetControlMinimumSize();
            // A newly built control normally has no Parent yet, so this recalculation is skipped
            // during construction.
            if (this.Parent != null)
                (this.Parent as WellelinControl).WellelinRecalcControls();
        }
        #endregion

        #region Dispose
        /// <summary>
        /// Releases the resources used by the RibbonTabCheckBox.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing) {
            base.Dispose(disposing);
        }
        #endregion

        #region SetControlMinimumSize
        /// <summary>
        /// Sets minimum size of the RibbonTabCheckBox.
        /// </summary>
        internal override void SetControlMinimumSize() {
            Graphics curGraph = this.CreateGraphics();
            // Any display mode other than the two handled here leaves MinimumSize as it was.
            if (this.DisplayMode == RibbonTabDisplayMode.Image16Only) {
                this.MinimumSize = new Size(base.GetSizeFromDpiInt(WidthSmall), base.GetSizeFromDpiInt(HeightSmall));
            }
            else if (this.DisplayMode == RibbonTabDisplayMode.Image16AndCaption)
            {
                SizeF newSize = curGraph.MeasureString(this.Caption, this.ControlFont);
                // Example at a scale of 1: a caption measured at 40.4 wide gives 40+1+15+3=59
                // pixels. Convert.ToInt32 rounds the measured width to the nearest integer.
                int newWidth = Convert.ToInt32(newSize.Width) + 1 + base.GetSizeFromDpiInt(WidthSmall) + base.GetSizeFromDpiInt(CaptionInterspace);
                this.MinimumSize = new Size(newWidth, base.GetSizeFromDpiInt(HeightSmall));
            }
            curGraph.Dispose();
            // The size is set to the new minimum at once, so any change in mode or caption shows.
            this.SetControlSize();
        }
        #endregion

        #region SetControlSize
        /// <summary>
        /// Sets new control size depend on new minimum size.
        /// </summary>
        internal override void SetControlSize() {
            // The check box takes exactly its minimum size and does not stretch to match siblings.
            this.Size = new Size(this.MinimumSize.Width, this.MinimumSize.Height);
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
            if (this.Parent != null)
                if (this.Parent is RibbonTabGroup) {
                    // The view's BottomRectangle is mapped through screen coordinates into this
                    // control's coordinates. The gradient then lines up with the group background
                    // instead of starting again at this control's top.
                    Point newParentPoint = this.PointToClient(this.ParentRibbonTabView.PointToScreen(new Point(this.ParentRibbonTabView.BottomRectangle.X, this.ParentRibbonTabView.BottomRectangle.Y)));
                    Rectangle parentRect = new Rectangle(newParentPoint.X, newParentPoint.Y, this.ParentRibbonTabView.BottomRectangle.Width, this.ParentRibbonTabView.BottomRectangle.Height);
                    LinearGradientBrush lbrush = new LinearGradientBrush(parentRect,
                        Color.White,
                        Color.FromArgb(237, 240, 242),
                        LinearGradientMode.Vertical);
                    e.Graphics.FillRectangle(lbrush, this.DisplayRectangle);
                    if (lbrush != null)
                        lbrush.Dispose();
                    lbrush = null;
                }
            // The box is placed at the left edge and centered vertically: with height 20 and box
            // 13, the offset is (20-13)/2=3.
            Rectangle CheckBoxRect = new Rectangle(this.DisplayRectangle.X,
                this.DisplayRectangle.Y + Convert.ToInt32((this.DisplayRectangle.Height - base.GetSizeFromDpiInt(ImageSize)) / 2),
                base.GetSizeFromDpiInt(ImageSize),
                base.GetSizeFromDpiInt(ImageSize));
            string assemblyName = "ObroVik.SharePoint.Design.";
            string resourceName = assemblyName + "resources.RibbonTabCheckBox.checkbox";
            // Hover and checked add suffixes in that order, so a hovered checked box uses the name
            // ending "-mouseover-checked".
            if (IsMouseOver)
                resourceName = resourceName + "-mouseover";
            if (Checked)
                resourceName = resourceName + "-checked";
            resourceName = resourceName + ".bmp";
            System.Reflection.Assembly myAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            Stream myStream = myAssembly.GetManifestResourceStream(resourceName);
            Bitmap newImage = new Bitmap(myStream);
            e.Graphics.DrawImage(newImage, CheckBoxRect);
            newImage.Dispose();
            myStream.Dispose();
            if (this.DisplayMode == RibbonTabDisplayMode.Image16AndCaption) {
                // The caption fills the space right of the box and the gap, and is centered there
                // by CurrFormat.
                Rectangle CaptionRect = new Rectangle(CheckBoxRect.Right + base.GetSizeFromDpiInt(CaptionInterspace),
                    this.DisplayRectangle.Y,
                    this.DisplayRectangle.Width - CheckBoxRect.Width - base.GetSizeFromDpiInt(CaptionInterspace),
                    this.DisplayRectangle.Height);
                SolidBrush newBrush = new SolidBrush(Color.FromArgb(35, 39, 44));
                e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
                e.Graphics.DrawString(this.Caption, this.ControlFont, newBrush, CaptionRect, this.CurrFormat);
                if (newBrush != null)
                    newBrush.Dispose();
                newBrush = null;
            }
            // base.OnPaint runs last, so anything the base draws appears on top of the box and
            // caption.
            base.OnPaint(e);
        }
        #endregion
    }
}
