/*
 * Draws and runs a ribbon-style combo box on the designer surface: a caption area on the left and
 * a drop-down arrow strip on the right. The caption is the selected item's caption, or Text when
 * nothing is selected. Mouse movement sets two hover flags that trigger repaints. OnPaint
 * recomputes both areas from DisplayRectangle, so mouse hit tests use the areas from the last
 * paint. Clicking the arrow toggles the item menu held in ControlsList, and the parent view's
 * LatestOpenedMenu is closed before another menu opens. Size comes from WidthInt or a default,
 * passed through GetSizeFromDpiInt, and a change starts layout in the parent.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;

namespace ObroVik.Design.WellelinDesigner
{
    public class RibbonTabComboBox : WellelinControl
    {
        /// <summary>
        /// Left inset of the caption text inside the button area, before DPI scaling.
        /// </summary>
        internal const int ImageInterspaceMedium = 7;

        /// <summary>
        /// Height before DPI scaling; it becomes both MinimumSize.Height and Size.Height.
        /// </summary>
        internal const int HeightMedium = 22;

        /// <summary>
        /// Right inset of the caption text inside the button area, before DPI scaling.
        /// </summary>
        internal const int CaptionRightIndentMedium = 5;

        /// <summary>
        /// Only used here as OneLineHeight; the arrow strip width is a literal 15 in
        /// ResizeBaseRectangles, so changing this does not resize the arrow.
        /// </summary>
        internal const int ButtonWidth = 15;

        /// <summary>
        /// Width used when WidthInt is 0.
        /// </summary>
        internal const int DefaultWidth = 157;

        /// <summary>
        /// Item menu, created at the end of the constructor and set to null in Dispose, which is
        /// why most members test it for null first.
        /// </summary>
        internal RibbonTabMenuItems ControlsList;

        /// <summary>
        /// Public field; writing it directly skips the repaint and parent relayout done by the
        /// SelectedItem setter.
        /// </summary>
        public WellelinControl selectedItem;

        /// <summary>
        /// Zero means SetControlMinimumSize uses DefaultWidth.
        /// </summary>
        private int width;

        /// <summary>
        /// Starts at int.MinValue; the setter stores the value and nothing here reads it.
        /// </summary>
        public int selectedItemID = int.MinValue;

        private bool isMouseOverButton;

        private bool isMouseOverArrow;

        /// <summary>
        /// Both areas stay empty until the first paint, so mouse moves and clicks before then hit
        /// neither.
        /// </summary>
        private Rectangle ButtonRectangle;

        private Rectangle ArrowRectangle;

        private string text = string.Empty;

        /// <summary>
        /// Lists the control types this one can swap places with when dragged, and the one parent
        /// type that accepts it.
        /// </summary>
        protected override void FillDragAndDropDefaultsLists()
        {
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

        public WellelinControl SelectedItem
        {
            get { return this.selectedItem; }
            // On change it repaints. Inside a RibbonTabGroup it also clears the group's control
            // locations, recomputes the group's minimum size, lays out the group and then the
            // whole view, in that order.
            set
            {
                if (this.selectedItem != value)
                {
                    this.selectedItem = value;
                    this.Invalidate();

                    if (this.Parent is RibbonTabGroup)
                    {
                        (this.Parent as RibbonTabGroup).SetControlsLocationsToNull();
                        (this.Parent as RibbonTabGroup).SetControlMinimumSize();
                        (this.Parent as RibbonTabGroup).WellelinRecalcControls();
                        this.ParentRibbonTabView.WellelinRecalcControls();
                    }
                }
            }
        }

        public int SelectedItemID
        {
            get { return this.selectedItemID; }
            set
            {
                if (this.selectedItemID != value)
                    this.selectedItemID = value;
            }
        }

        public int WidthInt
        {
            get { return this.width; }
            // Any change reruns SetControlMinimumSize, which already resizes and repaints. The
            // parent then recomputes its own minimum size and layout. Setting 0 falls back to
            // DefaultWidth.
            set
            {
                if (value != this.width)
                {
                    this.width = value;
                    this.SetControlMinimumSize();

                    if (this.Parent != null)
                    {
                        (this.Parent as WellelinControl).SetControlMinimumSize();
                        (this.Parent as WellelinControl).WellelinRecalcControls();
                        this.Invalidate();
                    }
                }
            }
        }

        public override string Text
        {
            get { return this.text; }
            // Shown only while SelectedItem is null; see SelectedCaption.
            set
            {
                if (this.text != value)
                {
                    this.text = value;
                    this.Invalidate();
                }
            }
        }

        private string SelectedCaption
        {
            get
            {
                if (this.SelectedItem != null)
                    return this.SelectedItem.Caption;
                else
                    return this.Text;
            }
        }

        /// <summary>
        /// The caption StringFormat and flags are set before sizing. SetControlMinimumSize runs
        /// while ControlsList is still null, so SetControlSize skips reopening the menu.
        /// </summary>
        public RibbonTabComboBox(RibbonTabView ParentView)
        {
            this.ParentRibbonTabView = ParentView;
            this.MinimumSize = new Size(0, 0);
            this.ControlFont = new Font("Segoe UI", 8);
            CurrFormat = new StringFormat();
            CurrFormat.Alignment = StringAlignment.Center;
            CurrFormat.LineAlignment = StringAlignment.Near;
            CurrFormat.Trimming = StringTrimming.None;
            CurrFormat.FormatFlags = StringFormatFlags.NoWrap;
            OneLineHeight = ButtonWidth;
            IsMouseOverInvalidate = false;
            IsDragAndDropAllowed = true;
            HelperTextAllowed = false;
            this.SetControlMinimumSize();
            if (this.Parent != null)
            {
                (this.Parent as WellelinControl).WellelinRecalcControls();
            }
            this.ControlsList = new RibbonTabMenuItems(ParentView, this);
        }

        /// <summary>
        /// Disposes the menu list before the base control and nulls it, so later IsMenuShown and
        /// ReOpenMenu calls see null and do nothing.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (this.ControlsList != null)
            {
                this.ControlsList.Dispose();
                this.ControlsList = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// With WidthInt 0 the minimum size is DefaultWidth 157 by HeightMedium 22, each passed
        /// through GetSizeFromDpiInt. Otherwise WidthInt replaces 157. Size is then set equal to
        /// it.
        /// </summary>
        internal override void SetControlMinimumSize()
        {
            int W = this.GetSizeFromDpiInt(DefaultWidth);
            if (this.WidthInt != 0)
            {
                W = this.GetSizeFromDpiInt(this.WidthInt);
            }
            this.MinimumSize = new Size(W, this.GetSizeFromDpiInt(HeightMedium));
            this.SetControlSize();
        }

        /// <summary>
        /// Size always matches MinimumSize, so the control never grows beyond it. An open menu is
        /// reopened so it follows the new bounds.
        /// </summary>
        internal override void SetControlSize()
        {
            this.Size = new Size(this.MinimumSize.Width, this.MinimumSize.Height);
            this.Invalidate();
            if (this.ControlsList != null && this.ControlsList.IsMenuShown)
            {
                this.ControlsList.ReOpenMenu();
            }
        }

        /// <summary>
        /// The setters repaint only on an actual change, so continuous mouse moves inside one area
        /// do not invalidate repeatedly.
        /// </summary>
        private bool IsMouseOverButton
        {
            get
            {
                return isMouseOverButton;
            }
            set
            {
                if (isMouseOverButton == value)
                    return;
                isMouseOverButton = value;
                this.Invalidate();
            }
        }

        private bool IsMouseOverArrow
        {
            get
            {
                return isMouseOverArrow;
            }
            set
            {
                if (isMouseOverArrow == value)
                    return;
                isMouseOverArrow= value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// The arrow strip is the right-hand GetSizeFromDpiInt(15) pixels at full height, and the
        /// button area is the rest. For example, if DisplayRectangle is 0,0,157,22 and the scaled
        /// value is 15, the arrow is X 142, width 15, and the button is width 142.
        /// </summary>
        internal void ResizeBaseRectangles()
        {
            ArrowRectangle = new Rectangle(DisplayRectangle.X + DisplayRectangle.Width - GetSizeFromDpiInt(15), DisplayRectangle.Y, GetSizeFromDpiInt(15), DisplayRectangle.Height);
            ButtonRectangle = new Rectangle(DisplayRectangle.X, DisplayRectangle.Y, DisplayRectangle.Width - ArrowRectangle.Width, DisplayRectangle.Height);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            // A point inside neither area, such as outside DisplayRectangle, leaves both flags
            // unchanged. Only one flag is true after a hit in either area.
            if (this.ButtonRectangle.Contains(e.Location))
            {
                this.IsMouseOverArrow = false;
                this.IsMouseOverButton = true;
            }
            else if (this.ArrowRectangle.Contains(e.Location))
            {
                this.IsMouseOverButton = false;
                this.IsMouseOverArrow = true;
            }

            base.OnMouseMove(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            this.IsMouseOverArrow = false;
            this.IsMouseOverButton = false;

            base.OnMouseLeave(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Recomputed first so drawing, and the hit tests in the mouse handlers, match the
            // current size.
            ResizeBaseRectangles();

            // Hover styling applies only while enabled. Otherwise the whole area is drawn white
            // with a light grey frame.
            if ((this.IsMouseOverArrow || this.IsMouseOverButton) && this.EnabledState)
            {
                Color LColor = Color.FromArgb(244, 246, 247);
                Color FrameColor = Color.FromArgb(177, 186, 196);
                Color FrameColorUp = Color.White;
                Color FrameColorArrow = Color.FromArgb(177, 186, 196);

                // Hovering the arrow gives the arrow strip a highlighted fill and frame. Hovering
                // the button only changes the button frame colour.
                if (this.isMouseOverArrow)
                {
                    LColor = Color.FromArgb(253, 238, 179);
                    FrameColor = Color.FromArgb(241, 196, 63);
                }
                else if (this.isMouseOverButton)
                    FrameColorArrow = Color.FromArgb(187, 191, 196);

                SolidBrush Lbrush = new SolidBrush(LColor);
                e.Graphics.FillRectangle(Lbrush, ArrowRectangle);
                if (Lbrush != null)
                {
                    Lbrush.Dispose();
                }
                Lbrush = null;

                SolidBrush LbrushUp = new SolidBrush(FrameColorUp);
                e.Graphics.FillRectangle(LbrushUp, ButtonRectangle);
                if (LbrushUp != null)
                {
                    LbrushUp.Dispose();
                }
                LbrushUp = null;

                Pen PenFrameArrow = new Pen(FrameColorArrow);
                // Width or height is reduced by 1 because DrawRectangle paints its right and
                // bottom edges at X+Width and Y+Height, which would fall outside the area.
                Rectangle FrameRectangle = new Rectangle(ButtonRectangle.X, ButtonRectangle.Y, ButtonRectangle.Width, ButtonRectangle.Height - 1);
                e.Graphics.DrawRectangle(PenFrameArrow, FrameRectangle);
                if (PenFrameArrow != null)
                {
                    PenFrameArrow.Dispose();
                }
                PenFrameArrow = null;

                Pen PenFrame = new Pen(FrameColor);
                FrameRectangle = new Rectangle(ArrowRectangle.X, ArrowRectangle.Y, ArrowRectangle.Width - 1, ArrowRectangle.Height - 1);
                e.Graphics.DrawRectangle(PenFrame, FrameRectangle);
                if (PenFrame != null)
                {
                    PenFrame.Dispose();
                }
                PenFrame = null;
            }
            else
            {
                SolidBrush LbrushWhite = new SolidBrush(Color.White);
                e.Graphics.FillRectangle(LbrushWhite, this.DisplayRectangle);
                if (LbrushWhite != null)
                {
                    LbrushWhite.Dispose();
                }
                LbrushWhite = null;

                Rectangle FrameRectangle = this.DisplayRectangle;
                FrameRectangle = new Rectangle(FrameRectangle.X, this.DisplayRectangle.Y, this.DisplayRectangle.Width - 1, this.DisplayRectangle.Height - 1);
                Pen PenFrame = new Pen(Color.FromArgb(212, 214, 217));
                e.Graphics.DrawRectangle(PenFrame, FrameRectangle);
                if (PenFrame != null)
                {
                    PenFrame.Dispose();
                }
                PenFrame = null;
            }

            // Caption box: the button area inset by ImageInterspaceMedium on the left and
            // CaptionRightIndentMedium on the right, one pixel down. With a 142-wide button and
            // scaled values 7 and 5, the text gets 130 pixels.
            Rectangle ImageRectangle = new Rectangle(ButtonRectangle.X + GetSizeFromDpiInt(ImageInterspaceMedium), ButtonRectangle.Y + 1, ButtonRectangle.Width - GetSizeFromDpiInt(ImageInterspaceMedium) - GetSizeFromDpiInt(CaptionRightIndentMedium), ButtonRectangle.Height);

            // Text is vertically centred, left aligned and kept on one line, clipped to the
            // caption box.
            StringFormat TextFormat = new StringFormat();
            TextFormat.LineAlignment = StringAlignment.Center;
            TextFormat.Alignment = StringAlignment.Near;
            TextFormat.FormatFlags = StringFormatFlags.NoWrap;

            SolidBrush textBrush = new SolidBrush(Color.FromArgb(35, 39, 44));
            e.Graphics.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
            e.Graphics.DrawString(this.SelectedCaption, ControlFont, textBrush, ImageRectangle, TextFormat);
            if (textBrush != null)
            {
                textBrush.Dispose();
            }
            textBrush = null;

            if (TextFormat != null)
            {
                TextFormat.Dispose();
            }
            TextFormat = null;

            // Only the second prefix is used to build the manifest resource name. The arrow bitmap
            // is read from the executing assembly on every paint, and magenta pixels are made
            // transparent.
            string ResourcesPath = "ObroVik.Design.";
            ResourcesPath = "ObroVik.SharePoint.Design.";
            Assembly ExecutingAssembly = Assembly.GetExecutingAssembly();
            Stream stream = ExecutingAssembly.GetManifestResourceStream(ResourcesPath + @"resources.RibbonTabSplitButton.arrow.bmp");
            Bitmap ArrowImage = new Bitmap(stream);
            ArrowImage.MakeTransparent(Color.Magenta);
            if (stream != null)
            {
                stream.Dispose();
            }

            // Centres the DPI-scaled image in the arrow strip using integer division, then moves
            // it down by one scaled pixel.
            Rectangle DrawArrowRectangle = new Rectangle(ArrowRectangle.X + Convert.ToInt32((ArrowRectangle.Width - GetSizeFromDpiInt(ArrowImage.Width)) / 2), ArrowRectangle.Y + Convert.ToInt32((ArrowRectangle.Height - GetSizeFromDpiInt(ArrowImage.Height)) / 2) + GetSizeFromDpiInt(1), GetSizeFromDpiInt(ArrowImage.Width), GetSizeFromDpiInt(ArrowImage.Height));

            e.Graphics.DrawImage(ArrowImage, DrawArrowRectangle);
            ArrowImage.Dispose();

            base.OnPaint(e);
        }

        /// <summary>
        /// False once ControlsList has been disposed and nulled.
        /// </summary>
        internal bool IsMenuShown
        {
            get { return this.ControlsList != null  && this.ControlsList.IsMenuShown; }
        }

        internal override void ReOpenMenu()
        {
            if (this.ControlsList != null)
                this.ControlsList.ReOpenMenu();
        }

        /// <summary>
        /// Unlike OpenMenu, it returns early when the menu is already open, so the menu is not
        /// closed and reshown. Whatever menu the view last opened is closed first. This control is
        /// recorded as the latest only when it has a list to show.
        /// </summary>
        internal void OpenMenuOver()
        {
            if (this.IsMenuShown)
                return;
            if (this.ParentRibbonTabView.LatestOpenedMenu != null)
            {
                this.ParentRibbonTabView.LatestOpenedMenu.CloseMenu();
                this.ParentRibbonTabView.LatestOpenedMenu = null;
            }
            if (this.ControlsList != null)
            {
                this.ControlsList.ShowMenu();
                this.Invalidate();
                this.ParentRibbonTabView.LatestOpenedMenu = this;
            }
        }

        /// <summary>
        /// Closes the view's last opened menu unconditionally, even when that is this control, and
        /// then shows the list again.
        /// </summary>
        internal override void OpenMenu()
        {
            if (this.ParentRibbonTabView.LatestOpenedMenu != null)
            {
                this.ParentRibbonTabView.LatestOpenedMenu.CloseMenu();
                this.ParentRibbonTabView.LatestOpenedMenu = null;
            }
            if (this.ControlsList != null)
            {
                this.ControlsList.ShowMenu();
                this.Invalidate();
                this.ParentRibbonTabView.LatestOpenedMenu = this;
            }
        }

        /// <summary>
        /// Clears the view's LatestOpenedMenu even when another control opened it.
        /// </summary>
        internal override void CloseMenu()
        {
            if (this.ControlsList != null)
                this.ControlsList.CloseMenu();
            this.ParentRibbonTabView.LatestOpenedMenu = null;
        }

        /// <summary>
        /// Opens the menu if needed, then moves the menu to the selected control.
        /// </summary>
        internal void OpenMenuToSelectedControl()
        {
            if (!this.ControlsList.IsMenuShown)
            {
                OpenMenu();
            }
            this.ControlsList.OpenMenuToSelectedControl();
        }

        /// <summary>
        /// Only a left click in the arrow strip toggles the menu. Clicks in the caption area get
        /// only the base handling.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            if (e.Button == MouseButtons.Left && this.ArrowRectangle.Contains(e.Location))
            {
                if (!this.ControlsList.IsMenuShown)
                {
                    this.OpenMenu();
                }
                else
                {
                    this.CloseMenu();
                }
                return;
            }
        }

        /// <summary>
        /// Reopening the menu keeps an open menu positioned against the moved control.
        /// </summary>
        protected override void OnLocationChanged(EventArgs e)
        {
            if (this.ControlsList != null && this.ControlsList.IsMenuShown)
                this.ControlsList.ReOpenMenu();

            base.OnLocationChanged(e);
        }

        /// <summary>
        /// True for this control itself or for any control the menu list reports as contained.
        /// </summary>
        internal override bool ContainsControlInChilds(WellelinControl ContainedControl)
        {
            if (ContainedControl == this)
                return true;
            return this.ControlsList.ContainsControlInChilds(ContainedControl);
        }
    }
}
