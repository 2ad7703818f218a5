/*
 * Provides a designer drop-down control that paints a white box with the selected item's caption
 * on the left and an arrow strip on the right, and highlights whichever part the mouse is over.
 * Its item list lives in a RibbonTabMenuItems object held in ControlsList, which a left click on
 * the arrow opens or closes. Opening goes through ParentRibbonTabView.LatestOpenedMenu, which
 * first closes any other open menu, so one view keeps a single menu open at a time. Changes to
 * width or selection resize the control and push the recalculation up to the parent group and
 * view.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;
using System.Drawing.Drawing2D;
using System.IO;

namespace ObroVik.Design.WellelinDesigner
{
    //**
    // * <summary>
    // * Defines a drop-down menu for standard WELLELIN menu objects.
    // * </summary>
    // */
    public class RibbonTabDropDown : WellelinControl
    {
        /// <summary>
        /// Created as the last step of the constructor and disposed and set to null in Dispose;
        /// members that test it for null treat a missing list as a closed menu.
        /// </summary>
        internal RibbonTabMenuItems ControlsList;
        /// <summary>
        /// Assigning this field directly skips the relayout that the SelectedItem setter performs.
        /// </summary>
        public WellelinControl selectedItem = null;
        /// <summary>
        /// Starts at Int32.MinValue; within this class only the SelectedItemID property reads or
        /// writes it.
        /// </summary>
        public int selectedItemID = Int32.MinValue;

        //**
        // * <summary>
        // * Fills Shuffles and Parents-allowed list with assembly assigned types.
        // * </summary>
        // */
        protected override void FillDragAndDropDefaultsLists()
        {
            // Twelve types, this class among them, go into DragAndDropShuffles, and RibbonTabGroup
            // is the only type added to DragAndDropParents.
            this.DragAndDropShuffles.Add(typeof(RibbonTabButton));
            this.DragAndDropShuffles.Add(typeof(RibbonTabToggleButton));
            this.DragAndDropShuffles.Add(typeof(RibbonTabGalleryButton));
            this.DragAndDropShuffles.Add(typeof(RibbonTabTextBox));
            this.DragAndDropShuffles.Add(typeof(RibbonTabCheckBox));
            this.DragAndDropShuffles.Add(typeof(RibbonTabLabel));
            this.DragAndDropShuffles.Add(typeof(RibbonTabSpinner));
            this.DragAndDropShuffles.Add(typeof(RibbonTabSplitButton));
            this.DragAndDropShuffles.Add(typeof(RibbonTabMRUSplitButton));
            this.DragAndDropShuffles.Add(typeof(RibbonTabFlyoutAnchor));
            this.DragAndDropShuffles.Add(typeof(RibbonTabDropDown));
            this.DragAndDropShuffles.Add(typeof(RibbonTabComboBox));

            this.DragAndDropParents.Add(typeof(RibbonTabGroup));
        }

        //**
        // * <summary>
        // * Gets or sets the selected element of wellelinDropDown container.
        // * </summary>
        // */
        public WellelinControl SelectedItem
        {
            get { return this.selectedItem; }
            set
            {
                // Reference comparison, so setting the same item again skips the repaint and the
                // full relayout.
                if ((this.selectedItem == value)) return;

                this.selectedItem = value;
                this.Invalidate();

                // The relayout runs only under a RibbonTabGroup, in a fixed order: clear the
                // group's child locations, recompute its minimum size, lay out the group, then lay
                // out the whole view.
                if ((this.Parent is RibbonTabGroup))
                {
                    (this.Parent as RibbonTabGroup).SetControlsLocationsToNull();
                    (this.Parent as RibbonTabGroup).SetControlMinimumSize();
                    (this.Parent as RibbonTabGroup).WellelinRecalcControls();
                    ParentRibbonTabView.WellelinRecalcControls();
                }
            }
        }

        /// <summary>
        /// The setter only stores the value; it triggers no repaint or layout.
        /// </summary>
        public int SelectedItemID
        {
            get { return this.selectedItemID; }
            set
            {
                if (selectedItemID == value) return;
                selectedItemID = value;
            }
        }

        //**
        // * <summary>
        // * Gets or sets the width for wellelinDropDown container.
        // * </summary>
        // */
        public int WidthInt
        {
            // Zero means unset, and SetControlMinimumSize then falls back to DefaultWidth; the
            // stored value is in unscaled units.
            get { return this.width; }
            set
            {
                if ((value == this.width)) return;

                this.width = value;
                // Own size is recomputed before the parent, so the parent measures this control's
                // new width.
                this.SetControlMinimumSize();
                if ((this.Parent != null))
                {
                    (this.Parent as WellelinControl).SetControlMinimumSize();
                    (this.Parent as WellelinControl).WellelinRecalcControls();
                    // The repaint happens only when there is a parent.
                    this.Invalidate();
                }
            }
        }

        //**
        // * <summary>
        // * Gets the caption of the selected element or an empty string.
        // * </summary>
        // */
        private string SelectedCaption
        {
            get
            {
                if (this.SelectedItem != null)
                {
                    return this.SelectedItem.Caption;
                }
                // With no selection the caption is empty, so OnPaint draws no text in the button
                // part.
                return string.Empty;
            }
        }

        /// <summary>
        /// Unscaled width in the same units as DefaultWidth; zero selects the default.
        /// </summary>
        private int width = 0;
        // Defalt variables
        internal const int ImageInterspaceMedium = 7;
        internal const int HeightMedium = 22;
        internal const int CaptionRightIndentMedium = 5;
        internal const int ButtonWidth = 15;
        internal const int DefaultWidth = 129;

        //**
        // * <summary>
        // * Constructor of the <b>wellelinDropDown</b> class.
        // * </summary>
        // */
        public RibbonTabDropDown(RibbonTabView ParentView)
        {
            ParentRibbonTabView = ParentView;
            MinimumSize = new Size(0, 0);
            string defaultFontName = "Segoe UI";
            ControlFont = new Font(defaultFontName, (float)8);
            // Set needed properties of StringFormat for the current text align
            CurrFormat = new StringFormat();
            CurrFormat.Alignment = StringAlignment.Center;
            CurrFormat.LineAlignment = StringAlignment.Near;
            CurrFormat.Trimming = StringTrimming.None;
            CurrFormat.FormatFlags = StringFormatFlags.NoWrap;
            OneLineHeight = ButtonWidth;

            IsMouseOverInvalidate = false;
            IsDragAndDropAllowed = true;
            HelperTextAllowed = false;

            // Runs before ControlsList exists, which is why SetControlSize checks ControlsList for
            // null.
            SetControlMinimumSize();
            if ((this.Parent != null))
            {
                (this.Parent as WellelinControl).WellelinRecalcControls();
            }

            // The menu list receives both the view and this control as its owner.
            ControlsList = new RibbonTabMenuItems(ParentView, this);
        }

        //**
        // * <summary>
        // * Handles obligatory clean-up avoiding memory leaks.
        // * </summary>
        // */
        protected override void Dispose(bool disposing)
        {
            // The menu list is disposed before the base control and set to null, so later
            // IsMenuShown and ReOpenMenu calls see no menu.
            if (ControlsList != null)
            {
                ControlsList.Dispose();
                ControlsList = null;
            }
            base.Dispose(disposing);
        }

        //**
        // * <summary>
        // * Calculates control minimum size related to content and current scale
        // * </summary>
        // */
        internal override void SetControlMinimumSize()
        {
            // Example, if GetSizeFromDpiInt returns its input: with WidthInt 0 the size is 129 by
            // 22, and with WidthInt 200 it is 200 by 22.
            int width = GetSizeFromDpiInt(DefaultWidth);
            if (this.WidthInt != 0)
            {
                width = GetSizeFromDpiInt(this.WidthInt);
            }

            MinimumSize = new Size(width, GetSizeFromDpiInt(HeightMedium));

            // SetControlSize copies the new minimum straight into Size.
            SetControlSize();
        }

        internal override void SetControlSize()
        {
            this.Size = new Size(MinimumSize.Width, MinimumSize.Height);
            this.Invalidate();
            // An open menu is reopened so that it follows the new size.
            if (ControlsList != null && ControlsList.IsMenuShown)
            {
                ControlsList.ReOpenMenu();
            }
        }

        //MouseOverButton Property
        private bool IsMouseOverButton
        {
            get { return this.isMouseOverButton; }
            set
            {
                // Repaints only when the hover state actually changes.
                if (isMouseOverButton == value) return;

                this.isMouseOverButton = value;
                this.Invalidate();
            }
        }
        private bool isMouseOverButton;

        //MouseOverArrow Property
        private bool IsMouseOverArrow
        {
            get { return this.isMouseOverArrow; }
            set
            {
                if (this.isMouseOverArrow == value) return;

                this.isMouseOverArrow = value;
                this.Invalidate();
            }
        }
        private bool isMouseOverArrow;

        //Base rectangles to paint over control
        private Rectangle ButtonRectangle;
        /// <summary>
        /// Both rectangles are rebuilt from DisplayRectangle by ResizeBaseRectangles at the start
        /// of each paint.
        /// </summary>
        private Rectangle ArrowRectangle;

        //**
        // * <summary>
        // * Resizes values of Base rectangles using the current display rectangle.
        // * </summary>
        // */
        internal void ResizeBaseRectangles()
        {
            // The arrow takes a strip one ButtonWidth wide at the right edge and the button takes
            // the rest. Example, at unchanged scale with a 129-pixel width: arrow at X 114 with
            // width 15, button at X 0 with width 114.
            this.ArrowRectangle = new Rectangle(this.DisplayRectangle.X + this.DisplayRectangle.Width - GetSizeFromDpiInt(ButtonWidth), this.DisplayRectangle.Y, GetSizeFromDpiInt(ButtonWidth), this.DisplayRectangle.Height);
            this.ButtonRectangle = new Rectangle(this.DisplayRectangle.X, this.DisplayRectangle.Y, (this.DisplayRectangle.Width - ArrowRectangle.Width), this.DisplayRectangle.Height);
        }

        //**
        // * <summary>
        // * Overriden method to set Mouse Over effect for buttons and arrow
        // * </summary>
        // */
        protected override void OnMouseMove(MouseEventArgs e)
        {
            //check if the mouse is over button
            if ((this.ButtonRectangle.Contains(e.Location)))
            {
                // A point outside both rectangles leaves both flags unchanged; OnMouseLeave is
                // what clears them.
                this.IsMouseOverArrow = false;
                this.IsMouseOverButton = true;
            }
            else if ((this.ArrowRectangle.Contains(e.Location)))
            {
                this.IsMouseOverButton = false;
                this.IsMouseOverArrow = true;
            }

            base.OnMouseMove(e);
        }

        //**
        // * <summary>
        // * Overriden method to reset Mouse Over effect fofr control
        // * </summary>
        // */
        protected override void OnMouseLeave(EventArgs e)
        {
            // Both flags are cleared so that leaving the control returns it to the plain look.
            this.IsMouseOverArrow = false;
            this.IsMouseOverButton = false;

            base.OnMouseLeave(e);
        }

        //**
        // * <summary>
        // * Overriden method to redraw control
        // * </summary>
        // */
        protected override void OnPaint(PaintEventArgs e)
        {
            // Recomputed on each paint so the hit tests and drawing follow the current size.
            this.ResizeBaseRectangles();

            // The highlighted look applies while either part is hovered or the menu is open; `|`
            // on bools evaluates every operand.
            if ((this.IsMouseOverArrow | (this.IsMouseOverButton | this.ControlsList.IsMenuShown)))
            {

                // A disabled control that is hovered or has its menu open gets the same white fill
                // and grey border as the plain view.
                if (EnabledState)
                {
                    // default highlited values
                    Color ButtonGradientMiddle = Color.FromArgb(244, 246, 247);
                    Color ButtonGradientBorder = Color.FromArgb(177, 186, 196);
                    Color ButtonGradientStart = Color.White;
                    Color ButtonGradientEnd = Color.FromArgb(177, 186, 196);

                    // Arrow hover or an open menu gives the arrow strip a warm fill and border;
                    // hovering only the button just darkens the button's outline.
                    if ((this.isMouseOverArrow | this.ControlsList.IsMenuShown))
                    {
                        ButtonGradientMiddle = Color.FromArgb(253, 238, 179);
                        ButtonGradientBorder = Color.FromArgb(241, 196, 63);
                    }
                    else if (isMouseOverButton)
                    {
                        ButtonGradientEnd = Color.FromArgb(187, 191, 196);
                    }

                    SolidBrush BG = new SolidBrush(ButtonGradientMiddle);
                    e.Graphics.FillRectangle(BG, ArrowRectangle);
                    if ((BG != null)) BG.Dispose();
                    BG = null;

                    BG = new SolidBrush(ButtonGradientStart);
                    e.Graphics.FillRectangle(BG, ButtonRectangle);
                    if ((BG != null)) BG.Dispose();
                    BG = null;
                    Pen BP = new Pen(ButtonGradientEnd);
                    // Width or height is reduced by one because DrawRectangle covers one pixel
                    // more than the rectangle's size, which would push the outline past the edge.
                    Rectangle ButtonRectangleMod = new Rectangle(this.ButtonRectangle.X, this.ButtonRectangle.Y, this.ButtonRectangle.Width, this.ButtonRectangle.Height - 1);
                    e.Graphics.DrawRectangle(BP, ButtonRectangleMod);
                    if ((BP != null)) BP.Dispose();
                    BP = null;

                    BP = new Pen(ButtonGradientBorder);
                    Rectangle ArrowRectangleMod = new Rectangle(this.ArrowRectangle.X, this.ArrowRectangle.Y, this.ArrowRectangle.Width - 1, this.ArrowRectangle.Height - 1);
                    e.Graphics.DrawRectangle(BP, ArrowRectangleMod);
                    if ((BP != null)) BP.Dispose();
                    BP = null;
                }
                else
                {
                    // Paint inactive View
                    SolidBrush InactiveControl = new SolidBrush(Color.White);
                    e.Graphics.FillRectangle(InactiveControl, DisplayRectangle);
                    if ((InactiveControl != null)) InactiveControl.Dispose();
                    InactiveControl = null;
                    Rectangle inactiveRect = new Rectangle(this.DisplayRectangle.X, this.DisplayRectangle.Y, this.DisplayRectangle.Width - 1, this.DisplayRectangle.Height - 1);
                    Pen IncBorder = new Pen(Color.FromArgb(212, 214, 217));
                    e.Graphics.DrawRectangle(IncBorder, inactiveRect);
                    if ((IncBorder != null)) IncBorder.Dispose();
                    IncBorder = null;
                }
            }
            else
            {
                // Paint Common View
                SolidBrush NormalControl = new SolidBrush(Color.White);
                e.Graphics.FillRectangle(NormalControl, DisplayRectangle);
                if ((NormalControl != null)) NormalControl.Dispose();
                NormalControl = null;
                Rectangle inactiveRect = new Rectangle(this.DisplayRectangle.X, this.DisplayRectangle.Y, this.DisplayRectangle.Width - 1, this.DisplayRectangle.Height - 1);
                Pen IncBorder = new Pen(Color.FromArgb(212, 214, 217));
                e.Graphics.DrawRectangle(IncBorder, inactiveRect);
                if ((IncBorder != null)) IncBorder.Dispose();
                IncBorder = null;
            }

            // Paint selected item caption
            Rectangle ImageRectangle = new Rectangle(this.ButtonRectangle.X + GetSizeFromDpiInt(ImageInterspaceMedium), this.ButtonRectangle.Y + 1, this.ButtonRectangle.Width - GetSizeFromDpiInt(ImageInterspaceMedium) - GetSizeFromDpiInt(CaptionRightIndentMedium), this.ButtonRectangle.Height);

            // String format
            StringFormat format = new StringFormat();
            // Vertically centred, left-aligned, single-line text.
            format.LineAlignment = StringAlignment.Center;
            format.Alignment = StringAlignment.Near;
            format.FormatFlags = StringFormatFlags.NoWrap;

            SolidBrush BG_Text = new SolidBrush(Color.FromArgb(35, 39, 44));
            e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            e.Graphics.DrawString(this.SelectedCaption, this.ControlFont, BG_Text, ImageRectangle, format);
            if ((BG_Text != null)) BG_Text.Dispose();
            BG_Text = null;

            if ((format != null)) format.Dispose();
            format = null;

            // Load the arrow image from resources
            string imageSource = "ObroVik.SharePoint.Design.";
            // The arrow bitmap is read from the executing assembly's manifest resources on every
            // paint, and magenta pixels are made transparent.
            Assembly myAssembly = Assembly.GetExecutingAssembly();
            Stream myStream = myAssembly.GetManifestResourceStream(imageSource + "resources.RibbonTabSplitButton.arrow.bmp");
            Bitmap ArrowImage = new Bitmap(myStream);
            ArrowImage.MakeTransparent(Color.Magenta);
            if ((myStream != null)) myStream.Dispose();
            // Centres the scaled image in the arrow strip and moves it one scaled pixel down.
            // Example: for a 15-pixel strip and an image 7 pixels wide at unchanged scale, the
            // left offset is (15 - 7) / 2 = 4.
            Rectangle ImageArrowRect = new Rectangle(this.ArrowRectangle.X + System.Convert.ToInt32((this.ArrowRectangle.Width - GetSizeFromDpiInt(ArrowImage.Width)) / 2), this.ArrowRectangle.Y + System.Convert.ToInt32((this.ArrowRectangle.Height - GetSizeFromDpiInt(ArrowImage.Height)) / 2) + GetSizeFromDpiInt(1), GetSizeFromDpiInt(ArrowImage.Width), GetSizeFromDpiInt(ArrowImage.Height));

            // Paint arrow
            e.Graphics.DrawImage(ArrowImage, ImageArrowRect);

            // Disposed on every paint because a new bitmap is loaded each time.
            ArrowImage.Dispose();

            base.OnPaint(e);
        }

        /// <summary>
        /// Reports false after Dispose, when ControlsList is null.
        /// </summary>
        internal bool IsMenuShown
        {
            get
            {
                return (ControlsList != null && ControlsList.IsMenuShown);
            }
        }

        internal override void ReOpenMenu()
        {
            if (ControlsList != null)
            {
                ControlsList.ReOpenMenu();
            }
        }

        /// <summary>
        /// Unlike OpenMenu, this returns at once if this menu is already open, so it never closes
        /// and reopens itself.
        /// </summary>
        internal void OpenMenuOver()
        {
            if (this.IsMenuShown) return;
            if (this.ParentRibbonTabView.LatestOpenedMenu != null)
            {
                this.ParentRibbonTabView.LatestOpenedMenu.CloseMenu();
                this.ParentRibbonTabView.LatestOpenedMenu = null;
            }
            if (ControlsList != null)
            {
                ControlsList.ShowMenu();
                this.Invalidate();
                this.ParentRibbonTabView.LatestOpenedMenu = this;
            }
        }

        /// <summary>
        /// Any menu recorded as latest is closed first, this one included, and the list is then
        /// shown again and recorded as latest.
        /// </summary>
        internal override void OpenMenu()
        {
            if (this.ParentRibbonTabView.LatestOpenedMenu != null)
            {
                this.ParentRibbonTabView.LatestOpenedMenu.CloseMenu();
                this.ParentRibbonTabView.LatestOpenedMenu = null;
            }
            if (ControlsList != null)
            {
                ControlsList.ShowMenu();
                this.Invalidate();
                this.ParentRibbonTabView.LatestOpenedMenu = this;
            }
        }

        /// <summary>
        /// Clears LatestOpenedMenu even if another control is currently recorded there.
        /// </summary>
        internal override void CloseMenu()
        {
            if (ControlsList != null)
            {
                ControlsList.CloseMenu();
            }
            this.ParentRibbonTabView.LatestOpenedMenu = null;
        }

        /// <summary>
        /// The menu is opened first so the list can move to the selected item.
        /// </summary>
        internal void OpenMenuToSelectedControl()
        {
            if (!ControlsList.IsMenuShown)
            {
                this.OpenMenu();
            }
            ControlsList.OpenMenuToSelectedControl();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Only a left click inside the arrow strip toggles the menu; a click on the button
            // part does nothing here.
            base.OnMouseDown(e);
            if (e.Button == MouseButtons.Left)
            {
                if (this.ArrowRectangle.Contains(e.Location))
                {
                    if (!ControlsList.IsMenuShown)
                    {
                        this.OpenMenu();
                    }
                    else
                    {
                        this.CloseMenu();
                    }
                }
            }
        }

        protected override void OnLocationChanged(EventArgs e)
        {
            // The open menu is reopened so that it follows the control to its new position.
            if (ControlsList != null && ControlsList.IsMenuShown)
            {
                ControlsList.ReOpenMenu();
            }
            base.OnLocationChanged(e);
        }

        //**
        // * <summary>
        // * Custom procedure to check if the current control contains specified by type
        // * </summary>
        // */
        internal override bool ContainsControlInChilds(WellelinControl ContainedControl)
        {
            // Matches this control itself first, then searches the items held in the menu list.
            if (ContainedControl == this)
            {
                return true;
            }
            return ControlsList.ContainsControlInChilds(ContainedControl);
        }
    }
}
