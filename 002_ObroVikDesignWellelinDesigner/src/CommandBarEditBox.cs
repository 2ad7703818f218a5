/*
 * A command-bar edit box for the designer: it sizes itself and paints a caption followed by a
 * white text area. Its layout depends on whether its parent is a CommandBarPopupItems (menu
 * layout) or anything else (bar layout). The Style and WidthInt setters recompute this control's
 * minimum size, then make the parent recompute its own minimum size and lay out again.
 * SetControlMinimumSize always ends in SetControlSize, which widens the control to the parent's
 * MinimumChildControlsWidth. OnPaint repeats the caption measurement used for sizing, so the edit
 * area starts right after the caption text; it stores that area in EditBoxRectangle.
 */
using ObroVik.Design.WellelinDesigner;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using WinFormsApplication = System.Windows.Forms.Application;
using WinFormsControl = System.Windows.Forms.Control;
namespace ObroVik.Design.WellelinDesigner
{
    public class CommandBarEditBox : WellelinControl
    {
        private CommandBarEditBoxStyles style;
        private int width;
        private bool beginGroup;
        private string text;
        /// <summary>
        /// The white text area, recomputed on every paint; the shown code writes it only in
        /// OnPaint.
        /// </summary>
        private Rectangle EditBoxRectangle;
        protected override void FillDragAndDropDefaultsLists()
        {
            // If this control dropped on this control then shuffle all controls
            DragAndDropShuffles.Add(typeof(CommandBarButton));
            DragAndDropShuffles.Add(typeof(CommandBarComboBox));
            DragAndDropShuffles.Add(typeof(CommandBarEditBox));
            DragAndDropShuffles.Add(typeof(CommandBarPopup));
            DragAndDropShuffles.Add(typeof(CommandBarAdvancedControl));

            // This control can be dropped only on these controls
            DragAndDropParents.Add(typeof(CommandBarPopupItems));
            DragAndDropParents.Add(typeof(CommandBarView));
        }
        #region Properties
        /// <summary>
        /// Changing the style can add or remove the caption width in bar layout, so both this
        /// control's minimum size and the parent's layout are refreshed.
        /// </summary>
        public CommandBarEditBoxStyles Style
        {
            get { return style; }
            set
            {
                if (style == value)
                {
                    return;
                }
                style = value;
                SetControlMinimumSize();
                if (this.Parent != null)
                {
                    ((this.Parent as WellelinControl)).SetControlMinimumSize();
                    (this.Parent as WellelinControl).WellelinRecalcControls();
                    // This Invalidate runs only when there is a parent; without one, the repaint
                    // comes from the Invalidate in SetControlSize.
                    this.Invalidate();
                }
            }
        }
        /// <summary>
        /// Requested width, used only as a lower bound in SetControlMinimumSize; a value below the
        /// DPI-scaled 90 leaves the width unchanged.
        /// </summary>
        public int WidthInt
        {
            get { return width; }
            set
            {
                if (value == width)
                {
                    return;
                }
                width = value;
                SetControlMinimumSize();
                if (this.Parent != null)
                {
                    ((this.Parent as WellelinControl)).SetControlMinimumSize();
                    (this.Parent as WellelinControl).WellelinRecalcControls();
                    this.Invalidate();
                }
            }
        }
        /// <summary>
        /// Only affects how the parent arranges its items, so this control's own size is not
        /// recomputed and the parent is repainted instead of this control.
        /// </summary>
        public bool BeginGroup
        {
            get { return beginGroup; }
            set
            {
                if (beginGroup == value)
                {
                    return;
                }
                beginGroup = value;
                if (this.Parent != null)
                {
                    (this.Parent as WellelinControl).WellelinRecalcControls();
                    this.Parent.Invalidate();
                }
            }
        }
        /// <summary>
        /// Overrides Control.Text with a private field and never assigns the base text. Changing it
        /// only repaints, because the text is drawn inside an area whose width does not depend on
        /// it.
        /// </summary>
        public override string Text
        {
            get { return text; }
            set
            {
                if (text == value)
                {
                    return;
                }
                text = value;
                this.Invalidate();
            }
        }
        #endregion
        public CommandBarEditBox(CommandBarView ParentView)
        {
            // Must be set before any paint, because bar-layout painting reads the view's
            // CommandBarRectangle.
            ParentCommandBarView = ParentView;
            MinimumSize = new Size(0, 0);
            CaptionLeftInterspace = GetSizeFromDpiInt(1);
            ControlFont = new Font("Tahoma", GetFontSizeFromDpi(8.25f));
            // The same format is used to measure and to draw the caption: near-aligned, vertically
            // centred and unwrapped. Sizing and painting therefore agree on the caption width.
            CurrFormat = new StringFormat();
            CurrFormat.Alignment = StringAlignment.Near;
            CurrFormat.LineAlignment = StringAlignment.Center;
            CurrFormat.Trimming = StringTrimming.None;
            CurrFormat.FormatFlags = StringFormatFlags.NoWrap;
            Style = CommandBarEditBoxStyles.ComboNormal;
            IsMouseOverInvalidate = true;
            IsDragAndDropAllowed = true;
            HelperTextAllowed = false;
            AllowedCloseMenuIfSelected = false;
            EnabledStateAllowed = true;
            CheckedStateAllowed = false;
            // Called explicitly because the Style assignment above does nothing when the value
            // equals the field's current value.
            SetControlMinimumSize();
        }

        /// <summary>
        /// True only when the parent is a CommandBarPopupItems; a parent that is not a
        /// WellelinControl gives null from the cast and fails the test.
        /// </summary>
        private bool IsPopup()
        {
            if (this.Parent != null && (this.Parent as WellelinControl) is CommandBarPopupItems)
            {
                return true;
            }
            return false;
        }
        // If new control is selected from ToolBox
        internal override void SetControlMinimumSize()
        {
            // Height is a fixed DPI-scaled 20. In bar layout, only ComboLabel reserves the caption
            // width plus 78. In menu layout, the caption width plus 78+24+30 is always reserved;
            // the 24 matches the left offset used in OnPaint. Example with scaled values equal to
            // their arguments and a 40 px caption: ComboLabel bar gives max(90, 118) = 118; menu
            // gives max(90, 172) = 172.
            Graphics g = CreateGraphics();
            int w = GetSizeFromDpiInt(90);
            int h = GetSizeFromDpiInt(20);

            w = Math.Max(w, WidthInt);
            // Set control minimum size
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;
            SizeF objSize;
            if (!IsPopup())
            {
                if (Style == CommandBarEditBoxStyles.ComboLabel)
                {
                    objSize = WellelinService.GetStringSizeByHeight(g, Caption, ControlFont, OneLineHeight + GetSizeFromDpiInt(5), CurrFormat);
                    w = Math.Max(w, Convert.ToInt32(objSize.Width) + GetSizeFromDpiInt(78));
                }
            }
            else
            {
                objSize = WellelinService.GetStringSizeByHeight(g, Caption, ControlFont, OneLineHeight + GetSizeFromDpiInt(5), CurrFormat);
                w = Math.Max(w, Convert.ToInt32(objSize.Width) + GetSizeFromDpiInt(78) + GetSizeFromDpiInt(24) + GetSizeFromDpiInt(30));
            }

            MinimumSize = new Size(w, h);
            g.Dispose();
            SetControlSize();
        }
        // If ParentContainer or ControlContainer is changed
        internal override void SetControlSize()
        {
            // Width is the larger of this control's minimum and the parent's
            // MinimumChildControlsWidth, so items in one parent can share one width. Height is
            // always the minimum height.
            int minChildWidth = 0;
            if (this.Parent != null)
                minChildWidth = (this.Parent as WellelinControl).MinimumChildControlsWidth;
            Size oldSize = MinimumSize;
            int cwidth = Math.Max(oldSize.Width, minChildWidth);
            this.Size = new Size(cwidth, MinimumSize.Height);
            this.Invalidate();
        }
        protected override void OnPaint(PaintEventArgs e)
        {

            SolidBrush backColor1 = new SolidBrush(Color.FromArgb(246, 246, 246));
            e.Graphics.FillRectangle(backColor1, DisplayRectangle);
            backColor1.Dispose();
            if (!IsPopup())
            {

                // Maps the view's command-bar rectangle into this control's client coordinates
                // through screen coordinates. The gradient then lines up with the bar behind every
                // item, not with this control's own bounds. Example: bar height 25 gives an upper
                // part of 25/2+1 = 13 px and a lower part of 12 px, starting one pixel into the
                // upper one.
                Point controlLoc = this.PointToClient(ParentCommandBarView.PointToScreen(new Point(ParentCommandBarView.CommandBarRectangle.X, ParentCommandBarView.CommandBarRectangle.Y)));
                Rectangle commBarRectangle = new Rectangle(controlLoc.X, controlLoc.Y, ParentCommandBarView.CommandBarRectangle.Width,
                    ParentCommandBarView.CommandBarRectangle.Height);
                // fill common command bar
                Rectangle upperHalfRectangle = new Rectangle(DisplayRectangle.X, commBarRectangle.Y + 1, DisplayRectangle.Width, Convert.ToInt32(commBarRectangle.Height / 2) + 1);
                // lower rectangle for command bar is a joint of upper rectangle and right part of DisplayRectangle
                Rectangle lowerHalfRectangle = new Rectangle(DisplayRectangle.X, commBarRectangle.Y + upperHalfRectangle.Height - 1, DisplayRectangle.Width, commBarRectangle.Height - upperHalfRectangle.Height);
                // fill background
                LinearGradientBrush commandBarBrush = new LinearGradientBrush(new Rectangle(upperHalfRectangle.X, upperHalfRectangle.Y - 1,
                    upperHalfRectangle.Width, upperHalfRectangle.Height + 2), Color.FromArgb(221, 236, 254), Color.FromArgb(202, 222, 248), LinearGradientMode.Vertical);
                // Each brush rectangle is padded one pixel past the filled area, so the fill lies
                // inside the brush's gradient range.
                LinearGradientBrush commandBarBrush1 = new LinearGradientBrush(new Rectangle(lowerHalfRectangle.X, lowerHalfRectangle.Y - 1,
                    lowerHalfRectangle.Width, lowerHalfRectangle.Height + 2), Color.FromArgb(202, 222, 248),
                    Color.FromArgb(100, 148, 219), LinearGradientMode.Vertical);
                e.Graphics.FillRectangle(commandBarBrush, upperHalfRectangle);
                e.Graphics.FillRectangle(commandBarBrush1, lowerHalfRectangle);
                commandBarBrush.Dispose();
                commandBarBrush1.Dispose();
            }
            else
            {
                // In a menu, a hovered enabled item gets a highlight fill and a one-pixel border
                // inset by one pixel so it fits inside the bounds.
                if (IsMouseOver && EnabledState)
                {
                    SolidBrush backgroundBrush = new SolidBrush(Color.FromArgb(255, 238, 194));
                    e.Graphics.FillRectangle(backgroundBrush, DisplayRectangle);
                    backgroundBrush.Dispose();
                    Pen border = new Pen(Color.FromArgb(0, 0, 128));
                    e.Graphics.DrawRectangle(border, new Rectangle(DisplayRectangle.X, DisplayRectangle.Y, DisplayRectangle.Width - 1, DisplayRectangle.Height - 1));
                    border.Dispose();
                }
                else
                {
                    // Upper rectangle which is fill with light-blue color
                    // |////////|
                    // |////////|
                    // |        |
                    // |        |
                    Rectangle objectRectangle = DisplayRectangle;
                    // Otherwise a DPI-scaled 23 px left strip is painted in two horizontal
                    // gradients. Example: width 23 splits into 23/2+1 = 12 and 11.
                    Rectangle upperHalfRectangle = new Rectangle(objectRectangle.X, DisplayRectangle.Y, GetSizeFromDpiInt(23), DisplayRectangle.Height);
                    // Since upper rectangle has a non-standard gradient-made background, there are two additional rectangles
                    // First rectangle - with light-blue color
                    // Second rectangle - with dark-blue color
                    Rectangle upperLeftRectangle = new Rectangle(upperHalfRectangle.X, upperHalfRectangle.Y, Convert.ToInt32(upperHalfRectangle.Width / 2) + 1, upperHalfRectangle.Height);
                    Rectangle upperRightRectangle = new Rectangle(upperLeftRectangle.Right, upperHalfRectangle.Y, upperHalfRectangle.Width -
                        upperLeftRectangle.Width, upperHalfRectangle.Height);
                    LinearGradientBrush upperLeftBackBrush = new LinearGradientBrush(new Rectangle(upperLeftRectangle.X - 1, upperLeftRectangle.Y, upperLeftRectangle.Width + 2, upperLeftRectangle.Height),
                        Color.FromArgb(221, 236, 254), Color.FromArgb(202, 222, 248), LinearGradientMode.Horizontal);
                    LinearGradientBrush upperRightBackBrush = new LinearGradientBrush(new Rectangle(upperRightRectangle.X - 1, upperRightRectangle.Y,
                        upperRightRectangle.Width + 2, upperRightRectangle.Height), Color.FromArgb(202, 222, 248), Color.FromArgb(100, 148, 219), LinearGradientMode.Horizontal);
                    e.Graphics.FillRectangle(upperLeftBackBrush, upperLeftRectangle);
                    e.Graphics.FillRectangle(upperRightBackBrush, upperRightRectangle);
                    upperLeftBackBrush.Dispose();
                    upperRightBackBrush.Dispose();
                }
            }
            // Paint caption
            SolidBrush textBrush = null;
            // The same brush draws both the caption and the text, so disabling greys both.
            if (!EnabledState)
            {
                textBrush = new SolidBrush(WellelinService.NotEnabledColor);
            }
            else
            {
                textBrush = new SolidBrush(Color.Black);
            }
            e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;
            // Stays zero when no caption is drawn, so in bar layout without ComboLabel the edit
            // area starts at the left edge.
            SizeF captionSize = new SizeF(0, 0);
            if (!IsPopup())
            {
                if (Style == CommandBarEditBoxStyles.ComboLabel)
                {
                    captionSize = WellelinService.GetStringSizeByHeight(e.Graphics, Caption, ControlFont, OneLineHeight + GetSizeFromDpiInt(5), CurrFormat);
                    e.Graphics.DrawString(Caption, ControlFont, textBrush,
                        new Rectangle(DisplayRectangle.X + 1, DisplayRectangle.Y, DisplayRectangle.Width - 1, DisplayRectangle.Height), CurrFormat);
                }
            }
            else
            {
                captionSize = WellelinService.GetStringSizeByHeight(e.Graphics, Caption, ControlFont, OneLineHeight + GetSizeFromDpiInt(5), CurrFormat);
                // In a menu the caption is shifted past the left strip by 24 +
                // CaptionLeftInterspace + 5.
                e.Graphics.DrawString(Caption, ControlFont, textBrush,
                    new Rectangle(DisplayRectangle.X + 1 + GetSizeFromDpiInt(24) + CaptionLeftInterspace + 5, DisplayRectangle.Y, DisplayRectangle.Width - 1, DisplayRectangle.Height), CurrFormat);
            }
            // Paint edit box
            int editBoxLeft = DisplayRectangle.X + Convert.ToInt32(captionSize.Width);
            if (!IsPopup())
            {
                EditBoxRectangle = new Rectangle(editBoxLeft + 1, DisplayRectangle.Y + 1, DisplayRectangle.Width - editBoxLeft - 2, DisplayRectangle.Height - 2);
            }
            else
            {
                // Shifted right by the same offset as the caption, and narrowed by that offset, so
                // the right edge stays two pixels inside the control as in bar layout.
                EditBoxRectangle = new Rectangle(editBoxLeft + 1 + GetSizeFromDpiInt(24) + CaptionLeftInterspace + 5, DisplayRectangle.Y + 1,
                    DisplayRectangle.Width - editBoxLeft - 2 - GetSizeFromDpiInt(24) - CaptionLeftInterspace - 5, DisplayRectangle.Height - 2);
            }
            backColor1 = new SolidBrush(Color.White);
            e.Graphics.FillRectangle(backColor1, EditBoxRectangle);
            backColor1.Dispose();
            // A null Text leaves the area blank; the caption brush is still disposed below.
            if (Text != null)
            {
                Rectangle textRectangle = new Rectangle(EditBoxRectangle.Left + 1, EditBoxRectangle.Top, EditBoxRectangle.Width, EditBoxRectangle.Height);
                e.Graphics.DrawString(Text, ControlFont, textBrush, textRectangle, CurrFormat);
            }
            textBrush.Dispose();
            // Hover draws a dark border one pixel outside the text area. A non-hovered menu item
            // gets a lighter border one pixel narrower, and a non-hovered bar item gets none.
            if (IsMouseOver)
            {
                Pen editBoxBorder = new Pen(Color.FromArgb(0, 0, 128));
                e.Graphics.DrawRectangle(editBoxBorder, new Rectangle(EditBoxRectangle.X - 1, EditBoxRectangle.Y - 1, EditBoxRectangle.Width + 1, EditBoxRectangle.Height + 1));
                editBoxBorder.Dispose();
            }
            else if (IsPopup())
            {
                Pen editBoxBorder = new Pen(Color.FromArgb(203, 225, 252));
                e.Graphics.DrawRectangle(editBoxBorder, new Rectangle(EditBoxRectangle.X - 1, EditBoxRectangle.Y - 1, EditBoxRectangle.Width, EditBoxRectangle.Height + 1));
                editBoxBorder.Dispose();
            }
            // Runs after the custom painting, so Paint handlers draw on top of it.
            base.OnPaint(e);
        }
    }
}
