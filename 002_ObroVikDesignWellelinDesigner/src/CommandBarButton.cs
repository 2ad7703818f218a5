/*
 * Implements a designer button that can sit in a command bar, a main menu or a popup item list,
 * and it sizes and paints itself from its style, caption, image and state. SetControlMinimumSize
 * measures the caption and image for the current style and stores the result in MinimumSize. It
 * then calls SetControlSize, which widens the button to the parent's MinimumChildControlsWidth.
 * The Style, WidthInt and HeightInt setters rerun that measurement and then have the parent
 * re-measure and re-lay out its children. OnPaint and the measurement both switch to a menu-item
 * layout, with an icon column on the left, when the parent is CommandBarPopupItems.
 */
namespace ObroVik.Design.WellelinDesigner {
    #region using

    using System;
    using System.Drawing;
    using System.Reflection;
    using System.Windows.Forms;
    using System.Drawing.Drawing2D;
    using System.IO;

    #endregion
    /// <summary>
    /// A WellelinControl whose minimum size is recomputed whenever a layout-affecting property
    /// changes. Its MinimumSize and CurrFormat are shared between measuring and painting.
    /// </summary>
    public class CommandBarButton : WellelinControl {

        #region Fields, private
        private Font ControlFontBold = null;
        private CommandBarButtonStyles style;
        private CommandBarButtonStates state;
        /// <summary>
        /// Lower bound on the width supplied through WidthInt; SetControlMinimumSize takes the
        /// larger of this and GetSizeFromDpiInt(25), so zero leaves that default in force.
        /// </summary>
        private int width;
        /// <summary>
        /// Lower bound on the height supplied through HeightInt, combined with
        /// GetSizeFromDpiInt(22) the same way.
        /// </summary>
        private int height;
        private bool beginGroup;
        /// <summary>
        /// Side of the square icon area, set in BaseInitialize to GetSizeFromDpiInt(16); used both
        /// when measuring and when placing the image.
        /// </summary>
        private int ImageSize;
        #endregion
        #region Methods, protected
        /// <summary>
        /// Fills the base class's DragAndDropShuffles list with the five command bar item types and
        /// its DragAndDropParents list with the three container views; how the lists are consulted
        /// is left to the base class.
        /// </summary>
        protected override void FillDragAndDropDefaultsLists() {
            base.DragAndDropShuffles.Add(typeof(CommandBarButton));
            base.DragAndDropShuffles.Add(typeof(CommandBarComboBox));
            base.DragAndDropShuffles.Add(typeof(CommandBarEditBox));
            base.DragAndDropShuffles.Add(typeof(CommandBarPopup));
            base.DragAndDropShuffles.Add(typeof(CommandBarAdvancedControl));

            base.DragAndDropParents.Add(typeof(CommandBarPopupItems));
            base.DragAndDropParents.Add(typeof(CommandBarView));
            base.DragAndDropParents.Add(typeof(MainMenuView));
        }
        #endregion
        #region Properties

        #region Style
        /// <summary>
        /// Changing the style changes which parts are drawn and therefore the size, so the setter
        /// re-measures this button first and then the parent; with no parent only the button's own
        /// size is updated.
        /// </summary>
        public CommandBarButtonStyles Style {
            get { return this.style; }
            set {
                // Returning on an unchanged value skips the whole re-measure and relayout chain
                // below.
                if (this.style == value) return;
                this.style = value;
                // The button's own MinimumSize must be current before the parent re-measures,
                // because the parent's size is derived from its children.
                this.SetControlMinimumSize();
                if (this.Parent != null) {
                    (this.Parent as  WellelinControl).SetControlMinimumSize();
                    (this.Parent as  WellelinControl).WellelinRecalcControls();
                    // Command bar and main menu parents get RefreshLeftControls after the
                    // relayout; any other parent is only repainted.
                    if (this.Parent is CommandBarView) {
                        (this.Parent as CommandBarView).RefreshLeftControls();
                    } else if (this.Parent is MainMenuView) {
                        (this.Parent as MainMenuView).RefreshLeftControls();
                    } else {
                        this.Parent.Invalidate();
                    }
                    this.Invalidate();

                }
            }
        }
        #endregion

        #region State
        /// <summary>
        /// State affects painting only; SetControlMinimumSize never reads it, so a repaint is
        /// enough and no relayout happens.
        /// </summary>
        public CommandBarButtonStates State {
            get { return this.state; }
            set {
                if (this.state == value) return;
                this.state = value;
                this.Invalidate();
            }
        }
        #endregion

        #region WidthInt
        /// <summary>
        /// Sets a minimum width: for example 40 with a scaled default of 25 gives a minimum of at
        /// least 40, and a wider caption can still push it higher. Unlike Style and HeightInt, it
        /// does not call RefreshLeftControls on the parent view.
        /// </summary>
        public int WidthInt {
            get { return this.width; }
            set {
                if (value == this.width) return;
                this.width = value;
                this.SetControlMinimumSize();
                if (this.Parent != null) {
                    (this.Parent as WellelinControl).SetControlMinimumSize();
                    (this.Parent as WellelinControl).WellelinRecalcControls();
                    this.Invalidate();
                }
            }
        }
        #endregion

        #region HeightInt
        /// <summary>
        /// Sets a minimum height that goes through the same re-measure chain as Style, including
        /// the RefreshLeftControls call for command bar and main menu parents.
        /// </summary>
        public int HeightInt {
            get { return this.height; }
            set {
                if (value == this.height) return;
                this.height = value;
                this.SetControlMinimumSize();
                if (this.Parent != null) {
                    (this.Parent as WellelinControl).SetControlMinimumSize();
                    (this.Parent as WellelinControl).WellelinRecalcControls();
                    if (this.Parent is CommandBarView) {
                        (this.Parent as CommandBarView).RefreshLeftControls();
                    } else if (this.Parent is MainMenuView) {
                        (this.Parent as MainMenuView).RefreshLeftControls();
                    } else {
                        this.Parent.Invalidate();
                    }
                    this.Invalidate();
                }
            }
        }
        #endregion

        #region BeginGroup
        /// <summary>
        /// BeginGroup does not affect this button's own size, so only the parent is relaid out and
        /// repainted; nothing in this class reads the flag.
        /// </summary>
        public bool BeginGroup {
            get { return this.beginGroup; }
            set {
                if (this.beginGroup == value) return;
                this.beginGroup = value;
                if (this.Parent != null) {
                    (this.Parent as WellelinControl).WellelinRecalcControls();
                    this.Parent.Invalidate();
                }
            }
        }
        #endregion
        #endregion
        #region Methods, private
        /// <summary>
        /// Shared setup for all three constructors. The font and CurrFormat are assigned before
        /// Style because the Style setter can call SetControlMinimumSize, which measures text with
        /// them.
        /// </summary>
        private void BaseInitialize() {
            // Clears any inherited minimum so that the first measurement below starts from
            // nothing.
            base.MinimumSize = new Size(0, 0);
            base.CaptionLeftInterspace = base.GetSizeFromDpiInt(1);
            base.ControlFont = new Font("Tahoma", base.GetFontSizeFromDpi(8.25f));
            base.CurrFormat = new StringFormat();
            base.CurrFormat.Alignment = StringAlignment.Center;
            base.CurrFormat.LineAlignment = StringAlignment.Center;
            // Word trimming applies when the caption does not fit the rectangle it is drawn into.
            base.CurrFormat.Trimming = StringTrimming.Word;
            this.Style = CommandBarButtonStyles.ButtonCaption;
            this.State = CommandBarButtonStates.ButtonUp;
            // ImageSize is assigned after Style, so any measurement triggered by the Style setter
            // sees an image size of zero. The final SetControlMinimumSize call below repeats the
            // measurement with the real size.
            this.ImageSize = this.GetSizeFromDpiInt(16);
            base.IsMouseOverInvalidate = true;
            base.IsDragAndDropAllowed = true;
            base.HelperTextAllowed = false;
            base.AllowedCloseMenuIfSelected = false;
            base.EnabledStateAllowed = true;
            base.CheckedStateAllowed = false;
            // Final measurement with all defaults in place; it also sets the initial Size through
            // SetControlSize.
            this.SetControlMinimumSize();
        }
        #endregion
        #region Construction and Destruction

        /// <summary>
        /// Each constructor records its parent view in a different property before initialising.
        /// OnPaint reads only ParentCommandBarView and ParentMainMenuView when drawing the
        /// unhovered background.
        /// </summary>
        public CommandBarButton(CommandBarView ParentView) : base() {
            this.ParentCommandBarView = ParentView;
            this.BaseInitialize();
        }

        public CommandBarButton(MainMenuView ParentView) : base() {
            this.ParentMainMenuView = ParentView;
            this.BaseInitialize();
        }

        public CommandBarButton(ContextMenuView ParentView) : base() {
            this.ParentContextMenuView = ParentView;
            this.BaseInitialize();
        }

        /// <summary>
        /// Releases the bold font, if one was assigned, before the base class disposes the rest.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (this.ControlFontBold != null){
                this.ControlFontBold.Dispose();
                this.ControlFontBold = null;
            }
            base.Dispose (disposing);
        }
        #endregion

        /// <summary>
        /// Returns true only when the direct parent is CommandBarPopupItems; a null parent counts
        /// as not a popup. Both measurement and painting branch on this result.
        /// </summary>
        private bool IsPopup() {
            if ((this.Parent != null) && (this.Parent is CommandBarPopupItems)) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Derives the minimum size from the style. The start is max(GetSizeFromDpiInt(25),
        /// WidthInt) by max(GetSizeFromDpiInt(22), HeightInt), and each style can only enlarge it.
        /// The Graphics object created here is used only for text measurement and is disposed
        /// before SetControlSize runs.
        /// </summary>
        internal override void SetControlMinimumSize() {
            Graphics CurrentGraphics = this.CreateGraphics();
            int CurrWidth = GetSizeFromDpiInt(25), CurrHeight = GetSizeFromDpiInt(22);
            CurrWidth = Math.Max(CurrWidth, this.WidthInt);
            CurrHeight = Math.Max(CurrHeight, this.HeightInt);
            SizeF MeS = new SizeF();
            if (!this.IsPopup()) {

                // Single-line styles measure the caption with a height of OneLineHeight plus
                // GetSizeFromDpiInt(5), so only the width can grow.
                if (this.Style == CommandBarButtonStyles.ButtonCaption){

                    MeS = WellelinService.GetStringSizeByHeight(CurrentGraphics, this.Caption, this.ControlFont, this.OneLineHeight + GetSizeFromDpiInt(5), this.CurrFormat);
                    CurrWidth = Math.Max(CurrWidth, Convert.ToInt32(MeS.Width) + 1);

                } else if (this.Style == CommandBarButtonStyles.ButtonWrapCaption){

                    // Wrapping styles measure against OneLineHeight * 1000, which leaves the
                    // height effectively unlimited, so both width and height can grow. The height
                    // gets GetSizeFromDpiInt(3) added.
                    MeS = WellelinService.GetStringSizeByHeight(CurrentGraphics, this.Caption, this.ControlFont, this.OneLineHeight * 1000, this.CurrFormat);
                    CurrWidth = Math.Max(CurrWidth, Convert.ToInt32(MeS.Width) + 1);
                    CurrHeight = Math.Max(CurrHeight, Convert.ToInt32(MeS.Height) + GetSizeFromDpiInt(3));

                } else if (this.Style == CommandBarButtonStyles.ButtonIcon || this.Style ==  CommandBarButtonStyles.ButtonAutomatic) {

                    // Icon-only and automatic styles ignore the caption in a bar and need only the
                    // icon's width.
                    CurrWidth = Math.Max(CurrWidth, this.ImageSize);

                }else if (this.Style == CommandBarButtonStyles.ButtonIconAndCaption){
                    MeS = WellelinService.GetStringSizeByHeight(CurrentGraphics, this.Caption, this.ControlFont, this.OneLineHeight + GetSizeFromDpiInt(5), this.CurrFormat);
                    // Caption width is added to the interspace and the icon width. For example, a
                    // 40.4-wide caption rounds to 40, then 40 + 1 + 1 + 16 = 58 when the
                    // interspace is 1 and ImageSize is 16.
                    CurrWidth = Math.Max(CurrWidth, Convert.ToInt32(MeS.Width) + 1 + this.CaptionLeftInterspace + this.ImageSize);

                } else if (this.Style == CommandBarButtonStyles.ButtonIconAndWrapCaption){

                    MeS = WellelinService.GetStringSizeByHeight(CurrentGraphics, this.Caption, this.ControlFont, this.OneLineHeight * 1000, this.CurrFormat);
                    CurrWidth = Math.Max(CurrWidth, Convert.ToInt32(MeS.Width) + 1 + this.CaptionLeftInterspace + this.ImageSize);
                    CurrHeight = Math.Max(CurrHeight, Convert.ToInt32(MeS.Height) + GetSizeFromDpiInt(3));

                } else if (this.Style == CommandBarButtonStyles.ButtonIconAndCaptionBelow){

                    MeS = WellelinService.GetStringSizeByHeight(CurrentGraphics, this.Caption, this.ControlFont, this.OneLineHeight + GetSizeFromDpiInt(5), this.CurrFormat);
                    // With the caption below the icon, the width covers only the text plus
                    // interspace, while the height stacks text, icon and GetSizeFromDpiInt(4).
                    CurrWidth = Math.Max(CurrWidth, Convert.ToInt32(MeS.Width) + 1 + this.CaptionLeftInterspace);
                    CurrHeight = Math.Max(CurrHeight, Convert.ToInt32(MeS.Height) + GetSizeFromDpiInt(4) + this.ImageSize);

                } else if (this.Style == CommandBarButtonStyles.ButtonIconAndWrapCaptionBelow){

                    MeS = WellelinService.GetStringSizeByHeight(CurrentGraphics, this.Caption, this.ControlFont, this.OneLineHeight * 1000, this.CurrFormat);
                    CurrWidth = Math.Max(CurrWidth, Convert.ToInt32(MeS.Width) + 1 + this.CaptionLeftInterspace);
                    CurrHeight = Math.Max(CurrHeight, Convert.ToInt32(MeS.Height) + GetSizeFromDpiInt(4) + this.ImageSize);

                }
            } else {

                // In a popup the caption is always drawn, even for icon-only styles, so every
                // single-line style measures the caption. The width adds GetSizeFromDpiInt(24) and
                // GetSizeFromDpiInt(30) to the text width.
                if (this.Style == CommandBarButtonStyles.ButtonCaption || this.Style == CommandBarButtonStyles.ButtonIconAndCaption || this.Style == CommandBarButtonStyles.ButtonIcon || this.Style == CommandBarButtonStyles.ButtonAutomatic || this.Style == CommandBarButtonStyles.ButtonIconAndCaptionBelow) {

                    MeS = WellelinService.GetStringSizeByHeight(CurrentGraphics, this.Caption, this.ControlFont, this.OneLineHeight + GetSizeFromDpiInt(5), this.CurrFormat);
                    CurrWidth = Math.Max(CurrWidth, Convert.ToInt32(MeS.Width) + GetSizeFromDpiInt(24) + GetSizeFromDpiInt(30));

                } else if (this.Style == CommandBarButtonStyles.ButtonWrapCaption || this.Style == CommandBarButtonStyles.ButtonIconAndWrapCaption || this.Style == CommandBarButtonStyles.ButtonIconAndWrapCaptionBelow){

                    // Wrapping styles in a popup also grow the height to the measured text plus
                    // GetSizeFromDpiInt(3).
                    MeS = WellelinService.GetStringSizeByHeight(CurrentGraphics, this.Caption, this.ControlFont, this.OneLineHeight * 1000, this.CurrFormat);
                    CurrWidth = Math.Max(CurrWidth, Convert.ToInt32(MeS.Width) + GetSizeFromDpiInt(24) + GetSizeFromDpiInt(30));
                    CurrHeight = Math.Max(CurrHeight, Convert.ToInt32(MeS.Height) + GetSizeFromDpiInt(3));

                }
            }
            // MinimumSize has to be stored before SetControlSize runs, because that method reads
            // it back.
            base.MinimumSize = new Size(CurrWidth, CurrHeight);
            CurrentGraphics.Dispose();
            this.SetControlSize();
        }
        
        /// <summary>
        /// Width is the larger of this button's minimum width and the parent's
        /// MinimumChildControlsWidth. For example, a minimum of 58 under a parent value of 120
        /// gives 120. Height is always exactly the minimum height.
        /// </summary>
        internal override void SetControlSize() {
            int MinWidth = 0;
            if (this.Parent != null) {
                MinWidth = (this.Parent as WellelinControl).MinimumChildControlsWidth;
            }

            Size ChildSize = this.MinimumSize;
            MinWidth = Math.Max(ChildSize.Width, MinWidth);

            this.Size = new Size(MinWidth, this.MinimumSize.Height);
            this.Invalidate();
        }

        /// <summary>
        /// Paints in layers: a flat fill over the whole control, then a background that depends on
        /// host, hover and state, then the image and caption. Every brush and pen is disposed after
        /// use.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e) {
            SolidBrush MainBackBr = new SolidBrush(Color.FromArgb(246, 246, 246));
            e.Graphics.FillRectangle(MainBackBr, this.DisplayRectangle);
            if (MainBackBr != null){
                MainBackBr.Dispose();
            }
            LinearGradientBrush GradientBrush = null;
            Pen BorderPen = null;

            // Bar or menu host: hover while enabled draws a highlight with a border; otherwise the
            // background depends on State.
            if (!this.IsPopup()) {

                if (this.IsMouseOver && this.EnabledState) {
                    GradientBrush = null ;
                    if (this.State == CommandBarButtonStates.ButtonUp) {
                        // The brush rectangle is one pixel larger than the filled area at the top
                        // and bottom, so the fill uses only the inner part of the gradient. The Up
                        // and non-Up states use different color pairs.
                        GradientBrush = new LinearGradientBrush(new Rectangle(this.DisplayRectangle.X, this.DisplayRectangle.Y - 1, this.DisplayRectangle.Width, this.DisplayRectangle.Height + 2), Color.FromArgb(255, 242, 201), Color.FromArgb(255, 210, 148), LinearGradientMode.Vertical);
                    }else {
                        GradientBrush = new LinearGradientBrush(new Rectangle(this.DisplayRectangle.X, this.DisplayRectangle.Y - 1, this.DisplayRectangle.Width, this.DisplayRectangle.Height + 2), Color.FromArgb(254, 146, 79), Color.FromArgb(255, 210, 141), LinearGradientMode.Vertical);
                    }
                    e.Graphics.FillRectangle(GradientBrush, this.DisplayRectangle);
                    if (GradientBrush != null){
                        GradientBrush.Dispose();
                    }
                    BorderPen = new Pen(Color.FromArgb(0, 0, 128));
                    // Width and height are reduced by one so the one-pixel border stays inside the
                    // control's bounds.
                    e.Graphics.DrawRectangle(BorderPen, new Rectangle(this.DisplayRectangle.X, this.DisplayRectangle.Y, this.DisplayRectangle.Width - 1, this.DisplayRectangle.Height - 1));
                    if (BorderPen != null) {
                        BorderPen.Dispose();
                    }
                } else {
                    // An unhovered Up button repaints the parent's background under itself so that
                    // it matches the surrounding bar.
                    if (this.State == CommandBarButtonStates.ButtonUp) {
                        if (this.ParentCommandBarView != null) {
                            Rectangle ParentBackgroundRectangle, AdjustBackgroundRectangle0, AdjustBackgroundRectangle1;
                            Point Pt;

                            // Maps the parent's CommandBarRectangle origin to screen coordinates
                            // and back into this control's client coordinates, so the gradient
                            // lines up with the bar wherever the button sits.
                            Pt = this.PointToClient(this.ParentCommandBarView.PointToScreen(new Point(this.ParentCommandBarView.CommandBarRectangle.X, this.ParentCommandBarView.CommandBarRectangle.Y)));
                            ParentBackgroundRectangle = new Rectangle(Pt.X, Pt.Y, this.ParentCommandBarView.CommandBarRectangle.Width, this.ParentCommandBarView.CommandBarRectangle.Height);
                            // Splits the bar height into two bands. A bar 26 high gives an upper
                            // band 26/2 + 1 = 14 starting one pixel down, and a lower band
                            // starting at 14 - 1 = 13 with height 26 - 14 = 12.
                            AdjustBackgroundRectangle0 = new Rectangle(this.DisplayRectangle.X, ParentBackgroundRectangle.Y + 1, this.DisplayRectangle.Width, Convert.ToInt32(ParentBackgroundRectangle.Height / 2) + 1);
                            AdjustBackgroundRectangle1 = new Rectangle(this.DisplayRectangle.X, ParentBackgroundRectangle.Y + AdjustBackgroundRectangle0.Height - 1, this.DisplayRectangle.Width, ParentBackgroundRectangle.Height - AdjustBackgroundRectangle0.Height);

                            LinearGradientBrush GradientBrushUp = new LinearGradientBrush(new Rectangle(AdjustBackgroundRectangle0.X, AdjustBackgroundRectangle0.Y - 1, AdjustBackgroundRectangle0.Width, AdjustBackgroundRectangle0.Height + 2), Color.FromArgb(221, 236, 254), Color.FromArgb(202, 222, 248), LinearGradientMode.Vertical);
                            LinearGradientBrush GradientBrushBelow = new LinearGradientBrush(new Rectangle(AdjustBackgroundRectangle1.X, AdjustBackgroundRectangle1.Y - 1, AdjustBackgroundRectangle1.Width, AdjustBackgroundRectangle1.Height + 2), Color.FromArgb(202, 222, 248), Color.FromArgb(100, 148, 219), LinearGradientMode.Vertical);
                            
                            e.Graphics.FillRectangle(GradientBrushUp, AdjustBackgroundRectangle0);
                            e.Graphics.FillRectangle(GradientBrushBelow, AdjustBackgroundRectangle1);

                            if (GradientBrushUp != null) {
                                GradientBrushUp.Dispose();
                            }
                            if (GradientBrushBelow != null) {
                                GradientBrushBelow.Dispose();
                            }
                        } else if (this.ParentMainMenuView != null) {
                            // For a main menu host, the horizontal gradient spans the parent's
                            // whole display rectangle in local coordinates, so filling just this
                            // button shows the slice that lies under it.
                            Point LocalP = this.PointToClient(this.ParentMainMenuView.PointToScreen(new Point(this.ParentMainMenuView.DisplayRectangle.X, this.ParentMainMenuView.DisplayRectangle.Y)));
                            Rectangle ParentBackgroundRectangle = new Rectangle(LocalP.X, LocalP.Y, this.ParentMainMenuView.DisplayRectangle.Width, this.ParentMainMenuView.DisplayRectangle.Height);
                            LinearGradientBrush GradientBrush0 = new LinearGradientBrush(ParentBackgroundRectangle, Color.FromArgb(158, 190, 245), Color.FromArgb(195, 218, 249), LinearGradientMode.Horizontal);

                            e.Graphics.FillRectangle(GradientBrush0, this.DisplayRectangle);
                            if (GradientBrush0 != null) {
                                GradientBrush0.Dispose();
                            }
                        }
                    } else {
                        // An unhovered button that is not Up gets a gradient, with its colors
                        // swapped relative to the hovered non-Up case, plus the same border. An
                        // unhovered Up button under any other host keeps only the flat fill.
                        GradientBrush = new LinearGradientBrush(new Rectangle(this.DisplayRectangle.X, this.DisplayRectangle.Y - 1, this.DisplayRectangle.Width, this.DisplayRectangle.Height + 2), Color.FromArgb(255, 210, 141), Color.FromArgb(254, 146, 79), LinearGradientMode.Vertical);
                        e.Graphics.FillRectangle(GradientBrush, this.DisplayRectangle);
                        if (GradientBrush != null){
                            GradientBrush.Dispose();
                        }
                        BorderPen = new Pen(Color.FromArgb(0, 0, 128));
                        e.Graphics.DrawRectangle(BorderPen, new Rectangle(this.DisplayRectangle.X, this.DisplayRectangle.Y, this.DisplayRectangle.Width - 1, this.DisplayRectangle.Height - 1));
                        if (BorderPen != null){
                            BorderPen.Dispose();
                        }
                    }
                }
            } else {
                // Popup host: hover while enabled draws a solid highlight with a border across the
                // full item.
                if (this.IsMouseOver && this.EnabledState) {
                    SolidBrush br = new SolidBrush(Color.FromArgb(255, 238, 194));
                    e.Graphics.FillRectangle(br, this.DisplayRectangle);
                    if (br != null) {
                        br.Dispose();
                    }
                    Pen pen = new Pen(Color.FromArgb(0, 0, 128));
                    e.Graphics.DrawRectangle(pen, new Rectangle(this.DisplayRectangle.X, this.DisplayRectangle.Y, this.DisplayRectangle.Width - 1, this.DisplayRectangle.Height - 1));
                    if (pen != null) {
                        pen.Dispose();
                    }
                }else{
                    // When not hovered, only a left column GetSizeFromDpiInt(23) wide is painted,
                    // as two horizontal gradients. A width of 23 splits into 23/2 + 1 = 12 on the
                    // left and 11 on the right.
                    Rectangle BackRectangle = new Rectangle(this.DisplayRectangle.X, this.DisplayRectangle.Y, GetSizeFromDpiInt(23), this.DisplayRectangle.Height);
                    Rectangle BackRectangleLeft = new Rectangle(BackRectangle.X, BackRectangle.Y, Convert.ToInt32(BackRectangle.Width / 2) + 1, BackRectangle.Height);
                    Rectangle BackRectangleRight = new Rectangle(BackRectangleLeft.Right, BackRectangle.Y, BackRectangle.Width - BackRectangleLeft.Width, BackRectangle.Height);

                    LinearGradientBrush GradientBrush0 = new LinearGradientBrush(new Rectangle(BackRectangleLeft.X - 1, BackRectangleLeft.Y, BackRectangleLeft.Width + 2, BackRectangleLeft.Height), Color.FromArgb(221, 236, 254), Color.FromArgb(202, 222, 248), LinearGradientMode.Horizontal);
                    LinearGradientBrush GradientBrush1 = new LinearGradientBrush(new Rectangle(BackRectangleRight.X - 1, BackRectangleRight.Y, BackRectangleRight.Width + 2, BackRectangleRight.Height), Color.FromArgb(202, 222, 248), Color.FromArgb(100, 148, 219), LinearGradientMode.Horizontal);
                    e.Graphics.FillRectangle(GradientBrush0, BackRectangleLeft);
                    e.Graphics.FillRectangle(GradientBrush1, BackRectangleRight);
                    if (GradientBrush0 != null) {
                        GradientBrush0.Dispose();
                    }
                    if (GradientBrush1 != null) {
                        GradientBrush1.Dispose();
                    }
                }

            }
            // Text brush: WellelinService.NotEnabledColor when disabled, black otherwise. It may
            // be reassigned in the popup branch below.
            SolidBrush SemanticsBrush = null;
            if (!this.EnabledState) {
                SemanticsBrush = new SolidBrush(WellelinService.NotEnabledColor);
            } else {
                SemanticsBrush = new SolidBrush(Color.Black);
            }
            e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;
            Rectangle DrawRect = new Rectangle();
            Rectangle BRect;
            if (!this.IsPopup()) {
                if (this.Style == CommandBarButtonStyles.ButtonCaption) {
                    // ButtonCaption draws the caption centered in the whole control using
                    // CurrFormat's centered alignment.
                    e.Graphics.DrawString(this.Caption, this.ControlFont, SemanticsBrush, this.DisplayRectangle, this.CurrFormat);
                } else if (this.Style == CommandBarButtonStyles.ButtonIcon || this.Style ==  CommandBarButtonStyles.ButtonAutomatic) {
                    if (image != null) {
                        // Centres the icon. A display width of 25 with ImageSize 16 gives an
                        // offset of 9/2 = 4 in integer division.
                        Rectangle ImageRectangle = new Rectangle(this.DisplayRectangle.X + Convert.ToInt32((this.DisplayRectangle.Width - this.ImageSize) / 2), this.DisplayRectangle.Y + Convert.ToInt32((this.DisplayRectangle.Height - this.ImageSize) / 2), this.ImageSize, this.ImageSize);
                        if (this.EnabledState) {
                            e.Graphics.DrawImage(image, ImageRectangle);
                        }else {
                            // Disabled buttons draw a grayscale copy, which the using block
                            // disposes straight after drawing.
                            using (Image grayImage = WellelinService.ConvertToGrayscale(this.image))
                                e.Graphics.DrawImage(grayImage, ImageRectangle);
                        }
                    }
                } else if (this.Style == CommandBarButtonStyles.ButtonIconAndCaption){
                    SizeF StringSize;
                    int AllWidth;
                    Rectangle AllRectangle, ImageRectangle;
                    // The icon and the single-line caption are placed as one group of width text +
                    // 1 + ImageSize, centered horizontally and then shifted right by a fixed 4
                    // pixels. The group is centered vertically on the icon height.
                    StringSize = WellelinService.GetStringSizeByHeight(e.Graphics, this.Caption, this.ControlFont, this.OneLineHeight + GetSizeFromDpiInt(5), this.CurrFormat);
                    AllWidth = Convert.ToInt32(StringSize.Width) + 1 + this.ImageSize;
                    AllRectangle = new Rectangle(this.DisplayRectangle.X + Convert.ToInt32((this.DisplayRectangle.Width - AllWidth) / 2) + 4, this.DisplayRectangle.Y + Convert.ToInt32((this.DisplayRectangle.Height - this.ImageSize) / 2), AllWidth, this.ImageSize);
                    ImageRectangle = new Rectangle(AllRectangle.X, AllRectangle.Y, this.ImageSize, this.ImageSize);
                    if (this.image != null) {
                        if (this.EnabledState) {
                            e.Graphics.DrawImage(image, ImageRectangle);
                        }else {
                            using (Image grayImage = WellelinService.ConvertToGrayscale(this.image))
                                e.Graphics.DrawImage(grayImage, ImageRectangle);
                        }
                    }
                    // CurrFormat is shared with measurement and the other styles, so its alignment
                    // is switched to Near only for this draw and then set back to Center.
                    CurrFormat.Alignment = StringAlignment.Near;
                    DrawRect = new Rectangle(ImageRectangle.Right + this.CaptionLeftInterspace, AllRectangle.Y, AllRectangle.Width - ImageRectangle.Width, AllRectangle.Height);
                    e.Graphics.DrawString(this.Caption, this.ControlFont, SemanticsBrush, DrawRect, CurrFormat);
                    CurrFormat.Alignment = StringAlignment.Center;
                } else if (this.Style == CommandBarButtonStyles.ButtonIconAndWrapCaption){
                    // For the wrapping variant the group height is the larger of the icon height
                    // and the text height + 1, and the icon is centered vertically within the
                    // group.
                    SizeF StringSize= WellelinService.GetStringSizeByHeight(e.Graphics, this.Caption, this.ControlFont, this.OneLineHeight * 1000, this.CurrFormat);
                    int AllWidth = Convert.ToInt32(StringSize.Width) + 2 + this.ImageSize;
                    int AllHeight = this.ImageSize;
                    AllHeight = Math.Max(AllHeight, Convert.ToInt32(StringSize.Height) + 1);
                    Rectangle AllRectangle = new Rectangle(this.DisplayRectangle.X + Convert.ToInt32((this.DisplayRectangle.Width - AllWidth) / 2) + 4, this.DisplayRectangle.Y + Convert.ToInt32((this.DisplayRectangle.Height - AllHeight) / 2), AllWidth, AllHeight);
                    Rectangle ImageRectangle = new Rectangle(AllRectangle.X, AllRectangle.Y + Convert.ToInt32((AllRectangle.Height - ImageSize) / 2), ImageSize, ImageSize);
                    if (this.image != null) {
                        if (this.EnabledState) {
                            e.Graphics.DrawImage(image, ImageRectangle);
                        }else {
                            using (Image grayImage = WellelinService.ConvertToGrayscale(this.image))
                                e.Graphics.DrawImage(grayImage, ImageRectangle);
                        }
                    }
                    CurrFormat.Alignment = StringAlignment.Near;
                    DrawRect = new Rectangle(ImageRectangle.Right + this.CaptionLeftInterspace, AllRectangle.Y, AllRectangle.Width - ImageRectangle.Width, AllRectangle.Height);
                    e.Graphics.DrawString(this.Caption, this.ControlFont, SemanticsBrush, DrawRect, CurrFormat);
                    CurrFormat.Alignment = StringAlignment.Center;
                } else if (this.Style == CommandBarButtonStyles.ButtonIconAndCaptionBelow){
                    // The group spans the full display width and stacks the icon above the
                    // caption. The icon is centered horizontally and placed one pixel below the
                    // group top, and the caption is drawn centered in the area under it.
                    SizeF StringSize = WellelinService.GetStringSizeByHeight(e.Graphics, this.Caption, this.ControlFont, this.OneLineHeight + GetSizeFromDpiInt(5), this.CurrFormat);
                    int StringWidth = Convert.ToInt32(StringSize.Width) + 1;
                    int ImageWidth = this.ImageSize;
                    int AllWidth = Math.Max(StringWidth, ImageWidth);
                    int StringHeight = Convert.ToInt32(StringSize.Height) + 1;
                    int ImageHeight = this.ImageSize;
                    int AllHeight = StringHeight + ImageHeight;
                    Rectangle AllRectangle = new Rectangle(this.DisplayRectangle.X, this.DisplayRectangle.Y + Convert.ToInt32((this.DisplayRectangle.Height - AllHeight) / 2), this.DisplayRectangle.Width, AllHeight);
                    Rectangle ImageRectangle = new Rectangle(AllRectangle.X + Convert.ToInt32((AllRectangle.Width - ImageWidth) / 2), AllRectangle.Y + 1, ImageWidth, ImageHeight);
                    if (this.image != null) {
                        if (this.EnabledState) {
                            e.Graphics.DrawImage(image, ImageRectangle);
                        }else {
                            using (Image grayImage = WellelinService.ConvertToGrayscale(this.image))
                                e.Graphics.DrawImage(grayImage, ImageRectangle);
                        }
                    }
                    DrawRect = new Rectangle(AllRectangle.X + this.CaptionLeftInterspace, ImageRectangle.Bottom + 1, AllRectangle.Width, AllRectangle.Height - ImageRectangle.Height - 1);
                    e.Graphics.DrawString(this.Caption, this.ControlFont, SemanticsBrush, DrawRect, CurrFormat);
                } else if (this.Style == CommandBarButtonStyles.ButtonWrapCaption){
                    // ButtonWrapCaption draws the caption centered in the whole control, the same
                    // way as ButtonCaption.
                    e.Graphics.DrawString(this.Caption, this.ControlFont, SemanticsBrush, this.DisplayRectangle, this.CurrFormat);
                } else if (this.Style == CommandBarButtonStyles.ButtonIconAndWrapCaptionBelow){
                    // Same stacking as the single-line below style, except that the group width is
                    // max(text width + 2, icon width) and the group is centered in the control
                    // rather than spanning it.
                    SizeF StringSize = WellelinService.GetStringSizeByHeight(e.Graphics, this.Caption, this.ControlFont, this.OneLineHeight * 1000, this.CurrFormat);
                    int StringWidth = Convert.ToInt32(StringSize.Width) + 2;
                    int ImageWidth = this.ImageSize;
                    int AllWidth = Math.Max(StringWidth, ImageWidth);
                    int StringHeight = Convert.ToInt32(StringSize.Height) + 1;
                    int ImageHeight = this.ImageSize;
                    int AllHeight = StringHeight + ImageHeight;
                    Rectangle AllRectangle = new Rectangle(this.DisplayRectangle.X + Convert.ToInt32((this.DisplayRectangle.Width - AllWidth) / 2), this.DisplayRectangle.Y + Convert.ToInt32((this.DisplayRectangle.Height - AllHeight) / 2), AllWidth, AllHeight);
                    Rectangle ImageRectangle = new Rectangle(AllRectangle.X + Convert.ToInt32((AllRectangle.Width - ImageWidth) / 2), AllRectangle.Y + 1, ImageWidth, ImageHeight);
                    if (this.image != null) {
                        if (this.EnabledState) {
                            e.Graphics.DrawImage(image, ImageRectangle);
                        }else {
                            using (Image grayImage = WellelinService.ConvertToGrayscale(this.image))
                                e.Graphics.DrawImage(grayImage, ImageRectangle);
                        }
                    }
                    DrawRect = new Rectangle(AllRectangle.X + this.CaptionLeftInterspace, ImageRectangle.Bottom + 1, AllRectangle.Width, AllRectangle.Height - ImageRectangle.Height - 1);
                    e.Graphics.DrawString(this.Caption, this.ControlFont, SemanticsBrush, DrawRect, CurrFormat);
                }
            } else {
                // Popup layout: the caption is left-aligned and starts after the icon column, the
                // interspace and 5 more pixels. The alignment is restored to Center afterwards.
                int ImageRectangleWidth = GetSizeFromDpiInt(23);
                CurrFormat.Alignment = StringAlignment.Near;
                DrawRect = new Rectangle(this.DisplayRectangle.X + ImageRectangleWidth + this.CaptionLeftInterspace + 5, this.DisplayRectangle.Y, this.DisplayRectangle.Width - ImageRectangleWidth, this.DisplayRectangle.Height);
                e.Graphics.DrawString(this.Caption, this.ControlFont, SemanticsBrush, DrawRect, CurrFormat);
                CurrFormat.Alignment = StringAlignment.Center;

                // Down and Mixed states get a GetSizeFromDpiInt(20) square centered in the icon
                // column, filled in one of two colors depending on hover and outlined. The caption
                // has already been drawn at this point, so the text brush variable is replaced for
                // this fill.
                if (this.State == CommandBarButtonStates.ButtonDown || this.State == CommandBarButtonStates.ButtonMixed) {
                    BRect = new Rectangle(this.DisplayRectangle.X + Convert.ToInt32((ImageRectangleWidth - GetSizeFromDpiInt(20)) / 2), this.DisplayRectangle.Y + GetSizeFromDpiInt(1), GetSizeFromDpiInt(20), GetSizeFromDpiInt(20));
                    SemanticsBrush.Dispose();
                    if (this.IsMouseOver) {
                        SemanticsBrush = new SolidBrush(Color.FromArgb(254, 128, 62));
                    } else {
                        SemanticsBrush = new SolidBrush(Color.FromArgb(255, 192, 111));
                    }
                    e.Graphics.FillRectangle(SemanticsBrush, BRect);
                    if (SemanticsBrush != null) {
                        SemanticsBrush.Dispose();
                    }
                    Pen BRectPen = new Pen(Color.FromArgb(0, 0, 128));
                    e.Graphics.DrawRectangle(BRectPen, new Rectangle(BRect.X, BRect.Y, BRect.Width - 1, BRect.Height - 1));
                    if (BRectPen != null) {
                        BRectPen.Dispose();
                    }
                }

                // Icon area in the popup column: ImageSize square, centered horizontally and
                // GetSizeFromDpiInt(3) from the top.
                DrawRect = new Rectangle(this.DisplayRectangle.X + Convert.ToInt32((ImageRectangleWidth - this.ImageSize) / 2), this.DisplayRectangle.Y + GetSizeFromDpiInt(3), this.ImageSize, this.ImageSize);
                // The image is drawn only for styles that include an icon. With no image, or a
                // caption-only style, a Down or Mixed button shows the check bitmap instead.
                if (this.image != null && (this.Style == CommandBarButtonStyles.ButtonAutomatic || this.Style == CommandBarButtonStyles.ButtonIcon || this.Style ==  CommandBarButtonStyles.ButtonIconAndCaption || this.Style ==  CommandBarButtonStyles.ButtonIconAndCaptionBelow || this.Style ==  CommandBarButtonStyles.ButtonIconAndWrapCaption || this.Style == CommandBarButtonStyles.ButtonIconAndWrapCaptionBelow)) {
                    if (this.EnabledState) {
                        e.Graphics.DrawImage(image, DrawRect);
                    }else {
                        using (Image grayImage = WellelinService.ConvertToGrayscale(this.image))
                            e.Graphics.DrawImage(grayImage, DrawRect);
                    }
                } else if (this.State == CommandBarButtonStates.ButtonDown || this.State == CommandBarButtonStates.ButtonMixed) {
                    Assembly CurrAssembly = Assembly.GetExecutingAssembly();
                    // Loads the check bitmap from an embedded resource each time it is painted.
                    // Both the bitmap and the stream are disposed at the end of this branch.
                    Stream imgStream = CurrAssembly.GetManifestResourceStream("ObroVik.Design.resources.CommandBar.check.bmp");
                    Bitmap img = new Bitmap(imgStream);
                    // Pixels of the color 255,0,255 in the bitmap become transparent before
                    // drawing.
                    img.MakeTransparent(Color.FromArgb(255, 0, 255));
                    // The bitmap is drawn at its pixel size passed through GetSizeFromDpiInt and
                    // centered within the icon area.
                    Rectangle ImageRect = new Rectangle(DrawRect.X + Convert.ToInt32((DrawRect.Width - GetSizeFromDpiInt(img.Width)) / 2), DrawRect.Y + Convert.ToInt32((DrawRect.Height - GetSizeFromDpiInt(img.Height)) / 2), GetSizeFromDpiInt(img.Width), GetSizeFromDpiInt(img.Height));
                    if (this.EnabledState) {
                        e.Graphics.DrawImage(img, ImageRect);
                    }else {
                        using (Image grayImage = WellelinService.ConvertToGrayscale(img))
                            e.Graphics.DrawImage(grayImage, ImageRect);
                    }
                    if (img != null) {
                        img.Dispose();
                    }
                    imgStream.Dispose();
                }                

            }
            // Releases whichever text brush remains before the base class finishes painting.
            SemanticsBrush.Dispose();
            base.OnPaint(e);
        }
    }
}
