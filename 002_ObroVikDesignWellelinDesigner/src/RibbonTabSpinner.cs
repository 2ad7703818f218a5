/*
 * Draws a ribbon spinner in the designer: a number with an optional unit abbreviation and an
 * up/down button strip on the right. Its size is fixed at 100 by 22 scaled pixels. OnPaint first
 * recomputes the text, button, up and down rectangles with ResizeBaseRectangles. OnMouseMove tests
 * the mouse against those same rectangles, so hover tracking relies on the rectangles from the
 * latest paint. The hover flags and the Value and DefaultUnit properties invalidate only when
 * their value changes, which triggers a repaint that draws the highlighted half, the arrow bitmap
 * and the text.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Reflection;
using System.IO;

namespace ObroVik.Design.WellelinDesigner {
    public class RibbonTabSpinner : WellelinControl {
        /// <summary>
        /// Layout constants in unscaled pixels. Every use passes them through GetSizeFromDpiInt,
        /// except the OneLineHeight assignment in the constructor.
        /// </summary>
        internal const int DefaultHeight = 22;
        internal const int CaptionInterspace = 8;
        internal const int CaptionInterspaceRight = 2;
        internal const int MinEditorWidth = 100;
        internal const int ButtonWidth = 15;

        private double valueText = 0;
        private RibbonTabSpinnerUnit defaultUnit = null;
        /// <summary>
        /// Starts at Int32.MinValue. It is not used when painting, which is why its property setter
        /// does not invalidate.
        /// </summary>
        public int defaultUnitID = System.Int32.MinValue;

        private Rectangle TextRectangle = new Rectangle();
        private Rectangle ButtonRectangle = new Rectangle();
        private Rectangle ButtonUpRectangle = new Rectangle();
        private Rectangle ButtonDownRectangle = new Rectangle();

        private bool isMouseOverUp = false;
        private bool isMouseOverDown = false;

        #region FillDragAndDropDefaultsLists
        /// <summary>
        /// The spinner can be reordered among the other ribbon tab item types. It can only be
        /// dropped into a RibbonTabGroup.
        /// </summary>
        protected override void FillDragAndDropDefaultsLists() {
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
        #endregion

        #region RibbonTabSpinner Specific Properties
        /// <summary>
        /// The setter compares the double exactly. Setting the same value does nothing, and any
        /// other value repaints the control.
        /// </summary>
        public double Value {
            get {
                return valueText;
            }
            set {
                if (valueText == value) {
                    return;
                }
                valueText = value;
                this.Invalidate();
            }
        }

        public RibbonTabSpinnerUnit DefaultUnit {
            get {
                return defaultUnit;
            }
            set {
                if (defaultUnit == value) {
                    return;
                }
                defaultUnit = value;
                this.Invalidate();
            }
        }

        public int DefaultUnitID {
            get {
                return defaultUnitID;
            }
            set {
                if (defaultUnitID == value) {
                    return;
                }
                defaultUnitID = value;
            }
        }

        /// <summary>
        /// Builds the shown text from Value and the first abbreviation of DefaultUnit, if it has
        /// any. For example, Value 12.5 and abbreviations starting with "pt" give "12.5 pt".
        /// Value.ToString uses the current culture, so the decimal separator can differ.
        /// </summary>
        private string GetPaintText() {
            string result = string.Empty;
            result += Value.ToString();
            if (DefaultUnit != null) {
                if (DefaultUnit.Abbreviations.Length > 0) {
                    result = result + " " + DefaultUnit.Abbreviations[0];
                }
            }
            return result;
        }
        #endregion

        #region RibbonTabSpinner constructor
        public RibbonTabSpinner(RibbonTabView ParentView) {
            ParentRibbonTabView = ParentView;
            MinimumSize = new Size(0, 0);
            // Unlike the layout sizes, this font size is not scaled by DPI.
            ControlFont = new Font("Segoe UI", 8.0F);

            CurrFormat = new StringFormat();
            CurrFormat.Alignment = StringAlignment.Near;
            CurrFormat.LineAlignment = StringAlignment.Center;
            CurrFormat.Trimming = StringTrimming.None;
            CurrFormat.FormatFlags = StringFormatFlags.NoWrap;

            // One text line is given the height of a button.
            OneLineHeight = ButtonWidth;
            IsMouseOverInvalidate = true;
            IsDragAndDropAllowed = true;

            HelperTextAllowed = false;
            CheckedStateAllowed = false;

            SetControlMinimumSize();
            // If the control already has a parent at this point, the parent recalculates its
            // children's layout with the new minimum size.
            if (this.Parent != null) {
                (this.Parent as WellelinControl).WellelinRecalcControls();
            }
        }
        #endregion

        protected override void Dispose(bool disposing) {
            base.Dispose(disposing);
        }

        internal override void SetControlMinimumSize() {
            // The size does not depend on the value or unit text. Longer text is not measured, and
            // the NoWrap format with no trimming lets it run into the clipped area.
            MinimumSize = new Size(GetSizeFromDpiInt(MinEditorWidth), GetSizeFromDpiInt(DefaultHeight));
            SetControlSize();
        }
        internal override void SetControlSize() {
            this.Size = new Size(MinimumSize.Width, MinimumSize.Height);
            this.Invalidate();
        }

        /// <summary>
        /// Splits the control into a button strip 15 scaled pixels wide on the right and a text
        /// area for the rest. The strip is cut into halves by integer division: a height of 22
        /// gives an up half at 0..10 and a down half at 11..21. A height of 23 leaves the last row
        /// in neither half.
        /// </summary>
        internal void ResizeBaseRectangles() {
            ButtonRectangle = new Rectangle(this.DisplayRectangle.X + this.DisplayRectangle.Width - GetSizeFromDpiInt(ButtonWidth), this.DisplayRectangle.Y, GetSizeFromDpiInt(ButtonWidth), this.DisplayRectangle.Height);
            TextRectangle = new Rectangle(this.DisplayRectangle.X, this.DisplayRectangle.Y, this.DisplayRectangle.Width - ButtonRectangle.Width, this.DisplayRectangle.Height);
            ButtonUpRectangle = new Rectangle(ButtonRectangle.X, ButtonRectangle.Y, ButtonRectangle.Width, Convert.ToInt32(ButtonRectangle.Height / 2));
            ButtonDownRectangle = new Rectangle(ButtonRectangle.X, ButtonUpRectangle.Bottom, ButtonRectangle.Width, Convert.ToInt32(ButtonRectangle.Height / 2));
        }

        #region Mouse handling
        /// <summary>
        /// Setting the flag repaints only on change, so mouse moves inside the same half do not
        /// cause extra paints.
        /// </summary>
        private bool IsMouseOverUp {
            get {
                return isMouseOverUp;
            }
            set {
                if (isMouseOverUp == value) {
                    return;
                }
                isMouseOverUp = value;
                this.Invalidate();
            }
        }
        private bool IsMouseOverDown {
            get {
                return isMouseOverDown;
            }
            set {
                if (isMouseOverDown == value) {
                    return;
                }
                isMouseOverDown = value;
                this.Invalidate();
            }
        }

        protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e) {
            // Before the first paint the rectangles are empty and contain no point, so both flags
            // stay false. At most one flag is set at a time because the halves do not overlap.
            if (ButtonUpRectangle.Contains(e.Location)) {
                IsMouseOverDown = false;
                IsMouseOverUp = true;
            } else if (ButtonDownRectangle.Contains(e.Location)) {
                IsMouseOverUp = false;
                IsMouseOverDown = true;
            } else {
                IsMouseOverUp = false;
                IsMouseOverDown = false;
            }
            base.OnMouseMove(e);
        }

        /// <summary>
        /// Both flags are cleared so that no button half stays highlighted after the mouse leaves.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e) {
            IsMouseOverUp = false;
            IsMouseOverDown = false;
            base.OnMouseLeave(e);
        }
        #endregion

        protected override void OnPaint(PaintEventArgs e) {
            ResizeBaseRectangles();
            SolidBrush solidBrush = new SolidBrush(Color.White);
            e.Graphics.FillRectangle(solidBrush, this.DisplayRectangle);
            solidBrush.Dispose();
            solidBrush = null;

            // The outer border darkens while the mouse is over the control. The rectangle is one
            // pixel smaller, because DrawRectangle also paints the right and bottom edge pixels.
            Color borderColor = Color.FromArgb(212, 214, 217);
            if (IsMouseOver) {
                borderColor = Color.FromArgb(145, 149, 153);
            }
            Rectangle boundsRectangle = new Rectangle(this.DisplayRectangle.X, this.DisplayRectangle.Y, this.DisplayRectangle.Width - 1, this.DisplayRectangle.Height - 1);
            Pen borderPen = new Pen(borderColor);
            e.Graphics.DrawRectangle(borderPen, boundsRectangle);
            borderPen.Dispose();
            borderPen = null;

            // A hovered half gets a yellow fill and a gold frame. Otherwise only its divider lines
            // are drawn.
            if (IsMouseOverUp) {
                SolidBrush buttonNavigationBrush = new SolidBrush(Color.FromArgb(253, 238, 179));
                e.Graphics.FillRectangle(buttonNavigationBrush, ButtonUpRectangle);
                buttonNavigationBrush.Dispose();
                buttonNavigationBrush = null;
                Pen buttonNavigationPen = new Pen(Color.FromArgb(241, 196, 63));
                e.Graphics.DrawRectangle(buttonNavigationPen, new Rectangle(ButtonUpRectangle.X, ButtonUpRectangle.Y, ButtonUpRectangle.Width - 1, ButtonUpRectangle.Height - 1));
                buttonNavigationPen.Dispose();
                buttonNavigationPen = null;
            }
            else {
                // Divider colour for the up half: white when nothing is hovered, light grey when
                // the control is hovered, and dark grey when the down half is hovered. In the dark
                // grey case, the up half's bottom line is drawn too, so it lines up with the top
                // of the down highlight.
                borderColor = Color.White;
                if (IsMouseOverDown) {
                    borderColor = Color.FromArgb(145, 149, 153);
                }
                else if (IsMouseOver) {
                    borderColor = Color.FromArgb(224, 225, 227);
                }                         
                borderPen = new Pen(borderColor);
                e.Graphics.DrawLine(borderPen, new Point(ButtonUpRectangle.X, ButtonUpRectangle.Y), new Point(ButtonUpRectangle.X, ButtonUpRectangle.Y + ButtonUpRectangle.Height - 2));
                if (IsMouseOverDown) {
                    e.Graphics.DrawLine(borderPen, new Point(ButtonUpRectangle.X, ButtonUpRectangle.Y + ButtonUpRectangle.Height - 1), new Point(ButtonUpRectangle.X + ButtonUpRectangle.Width - 1, ButtonUpRectangle.Y + ButtonUpRectangle.Height - 1));
                }
                borderPen.Dispose();
                borderPen = null;
            }

            if (IsMouseOverDown) {
                SolidBrush buttonNavigationBrush = new SolidBrush(Color.FromArgb(253, 238, 179));
                e.Graphics.FillRectangle(buttonNavigationBrush, ButtonDownRectangle);
                buttonNavigationBrush.Dispose();
                buttonNavigationBrush = null;
                Pen buttonNavigationPen = new Pen(Color.FromArgb(241, 196, 63));
                e.Graphics.DrawRectangle(buttonNavigationPen, new Rectangle(ButtonDownRectangle.X, ButtonDownRectangle.Y, ButtonDownRectangle.Width - 1, ButtonDownRectangle.Height - 1));
                buttonNavigationPen.Dispose();
                buttonNavigationPen = null;
            } else {
                // Same rule for the down half: its top and left dividers turn dark grey when the
                // up half is hovered, and light grey on general hover.
                borderColor = Color.White;
                if (IsMouseOverUp) {
                    borderColor = Color.FromArgb(145, 149, 153);
                } else if (IsMouseOver) {
                    borderColor = Color.FromArgb(224, 225, 227);
                }
                borderPen = new Pen(borderColor);
                e.Graphics.DrawLine(borderPen, new Point(ButtonDownRectangle.X, ButtonDownRectangle.Y), new Point(ButtonDownRectangle.X + ButtonDownRectangle.Width - 1, ButtonDownRectangle.Y));
                e.Graphics.DrawLine(borderPen, new Point(ButtonDownRectangle.X, ButtonDownRectangle.Y), new Point(ButtonDownRectangle.X, ButtonDownRectangle.Y + ButtonDownRectangle.Height - 2));
                borderPen.Dispose();
                borderPen = null;
            }
            string strResourcePath = "ObroVik.Design.";
            // The second assignment replaces the first, so the resource is always read from the
            // ObroVik.SharePoint.Design prefix.
            strResourcePath = "ObroVik.SharePoint.Design.";
            // The arrow bitmap is loaded from the assembly's embedded resources on every paint.
            // Magenta pixels become transparent.
            Assembly asm = Assembly.GetExecutingAssembly();
            Stream s = asm.GetManifestResourceStream(strResourcePath + @"resources.RibbonTabSplitButton.arrow.bmp");
            Bitmap navigationBmp = new Bitmap(s);
            navigationBmp.MakeTransparent(Color.Magenta);
            if (s != null) {
                s.Dispose();
            }
            // Each arrow is scaled by DPI and centred horizontally in its half. Its top is set to
            // the half's middle minus 1 scaled pixel.
            Rectangle upArrowImageRectangle = new Rectangle(ButtonUpRectangle.X + Convert.ToInt32((ButtonUpRectangle.Width - GetSizeFromDpiInt(navigationBmp.Width)) / 2), ButtonUpRectangle.Y + Convert.ToInt32(ButtonUpRectangle.Height / 2) - GetSizeFromDpiInt(1), GetSizeFromDpiInt(navigationBmp.Width), GetSizeFromDpiInt(navigationBmp.Height));
            Rectangle downArrowImageRectangle = new Rectangle(ButtonDownRectangle.X + Convert.ToInt32((ButtonDownRectangle.Width - GetSizeFromDpiInt(navigationBmp.Width)) / 2), ButtonDownRectangle.Y + Convert.ToInt32(ButtonDownRectangle.Height / 2) - GetSizeFromDpiInt(1), GetSizeFromDpiInt(navigationBmp.Width), GetSizeFromDpiInt(navigationBmp.Height));
            // The down arrow is drawn with the bitmap as stored. Rotate180FlipX then flips it
            // vertically, and the same bitmap is drawn as the up arrow.
            e.Graphics.DrawImage(navigationBmp, downArrowImageRectangle);
            navigationBmp.RotateFlip(System.Drawing.RotateFlipType.Rotate180FlipX);
            e.Graphics.DrawImage(navigationBmp, upArrowImageRectangle);
            navigationBmp.Dispose();
            navigationBmp = null;

            string text = GetPaintText();
            if (text != null && text != string.Empty) {
                SolidBrush textBrush = new SolidBrush(Color.FromArgb(35, 39, 44));
                e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
                // The text starts 8 scaled pixels from the left and is shifted down 2 scaled
                // pixels. Its width leaves room for both gaps and the button strip: at scale 1
                // with width 100 that is 100 - 8 - 2 - 15 = 75.
                Rectangle textRectangle = new Rectangle(this.DisplayRectangle.X + GetSizeFromDpiInt(CaptionInterspace), this.DisplayRectangle.Y + GetSizeFromDpiInt(CaptionInterspaceRight), this.DisplayRectangle.Width - GetSizeFromDpiInt(CaptionInterspace) - GetSizeFromDpiInt(CaptionInterspaceRight) - GetSizeFromDpiInt(ButtonWidth), this.DisplayRectangle.Height);
                e.Graphics.DrawString(text, ControlFont, textBrush, textRectangle, CurrFormat);
                textBrush.Dispose();
                textBrush = null;
            }

            base.OnPaint(e);
        }
    }
}
