/*
 * Draws and sizes a ribbon split button that shows the image and caption of its currently selected
 * item, plus an arrow area that opens a drop-down list of menu items held in ControlsList.
 * Changing SelectedItem runs RecalcSize, which resizes this control through SetControlMinimumSize
 * and SetControlSize and then asks the parent group, the parent and the tab view to lay out again.
 * OnPaint rebuilds the button and arrow rectangles on every paint, so mouse tracking and click
 * handling use the geometry of the last paint. The tab view's LatestOpenedMenu is shared state
 * that keeps one menu open at a time: opening here closes whatever menu is recorded there first.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace ObroVik.Design.WellelinDesigner
{

	public class RibbonTabMRUSplitButton : WellelinControl
	{
		/// <summary>
		/// Backing value for SelectedItemID, starting at int.MinValue; unlike SelectedItem,
		/// changing it does not trigger any resize or repaint.
		/// </summary>
		public int selectedItemID = int.MinValue;
		internal const int ImageSizeMedium = 16;
		internal const int ImageInterspaceMedium = 3;
		internal const int HeightMedium = 20;
		internal const int CaptionRightIndentMedium = 5;
		internal const int WidthSmall = 21;
		internal const int HeightSmall = 20;
		internal const int ButtonWidth = 11;
		internal RibbonTabMenuItems ControlsList;
		/// <summary>
		/// Public backing field; assigning it directly skips the RecalcSize that the SelectedItem
		/// setter runs.
		/// </summary>
		public WellelinControl selectedItem;
		internal const int ImageSizeLarge = 32;
		internal const int HeightLarge = 70;
		internal const int CaptionIndentLarge = 2;
		internal const int ButtonHeightLarge = 54;
		private bool isMouseOverButton = false;
		private bool isMouseOverArrow = false;
		private Rectangle ButtonRectangle;
		private Rectangle ArrowRectangle;

		//по умолчанию контролы можно таскать внутрь друг-друга
		protected override void FillDragAndDropDefaultsLists()
		{
			// Types listed here may be shuffled with this control in the designer; RibbonTabGroup
			// is the only parent type added below.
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

		public WellelinControl SelectedItem
		{
			get {
				return selectedItem;
			}
			set {
                // Reassigning the same item returns early, so no relayout cascade runs for a no-op
                // change.
                if (selectedItem == value)
                {
                    return;
                }
                selectedItem = value;
                // The caption width depends on the selected item, so the control and its
                // containers have to be resized after every change.
                RecalcSize();
			}
		}
        public int SelectedItemID
        {
            get
            {
                return selectedItemID;
            }
            set
            {
                if (selectedItemID == value) {
                    return;
                }
                selectedItemID = value;
            }
        }
        internal void RecalcSize()
        {
            // Own size first, because the group's minimum size and the later recalculations read
            // this control's new Size.
            SetControlMinimumSize();
            if (this.Parent is RibbonTabGroup)
            {
                (this.Parent as RibbonTabGroup).SetControlsLocationsToNull();
                (this.Parent as RibbonTabGroup).SetControlMinimumSize();
            }
             
            if (this.Parent != null)
            {
                (this.Parent as WellelinControl).WellelinRecalcControls();
            }
            // Runs even without a parent, so ParentRibbonTabView must already be set, which the
            // constructor does.
            ParentRibbonTabView.WellelinRecalcControls();
        }
		private string SelectedCaption
		{
			get {
				if (SelectedItem != null)
				{
					return SelectedItem.Caption;
				}
				return string.Empty;
			}
		}

		public Image SelectedImage
		{
			get {
				if (SelectedItem != null)
				{
					return SelectedItem.image;
				}
				return null;
			}
		}
		/// <summary>
		/// Font and string format are set before SetControlMinimumSize because that method measures
		/// the caption with ControlFont; ControlsList is still null during that call, which
		/// SetControlSize checks for.
		/// </summary>
		public RibbonTabMRUSplitButton(RibbonTabView ParentView)
		{
			ParentRibbonTabView = ParentView;
			this.MinimumSize = new Size(0, 0);
			ControlFont = new System.Drawing.Font("Segoe UI", 8f);
			CurrFormat = new StringFormat();
			CurrFormat.Alignment = StringAlignment.Center;
			CurrFormat.LineAlignment = StringAlignment.Near;
			CurrFormat.Trimming = StringTrimming.None;
			CurrFormat.FormatFlags = StringFormatFlags.NoWrap;
			OneLineHeight = 15;
			IsMouseOverInvalidate = false;
			IsDragAndDropAllowed = true;
			HelperTextAllowed = false;
			SetControlMinimumSize();
			if (this.Parent != null)
			{
				(this.Parent as WellelinControl).WellelinRecalcControls();
			}
			// The menu list is built with both the view and this control, after the first sizing
			// pass.
			ControlsList = new RibbonTabMenuItems(ParentView, this);
		}

		protected override void Dispose(bool disposing)
		{
			// Nulling the list makes IsMenuShown return false and ReOpenMenu and CloseMenu skip it
			// after disposal.
			if (ControlsList != null)
			{
				ControlsList.Dispose();
				ControlsList = null;
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Computes MinimumSize per display mode, with every constant passed through
		/// GetSizeFromDpiInt, then applies it through SetControlSize; a mode not listed leaves
		/// MinimumSize unchanged.
		/// </summary>
		internal override void SetControlMinimumSize()
		{
			Graphics g = this.CreateGraphics();
			switch (this.DisplayMode)
			{
                case RibbonTabDisplayMode.Image16Only:
					// Arrow strip plus small button: if GetSizeFromDpiInt returns values
					// unchanged, 11 + 21 = 32 wide and 20 high.
					MinimumSize = new Size(GetSizeFromDpiInt(ButtonWidth) + GetSizeFromDpiInt(WidthSmall), GetSizeFromDpiInt(HeightSmall));
					break;
				case RibbonTabDisplayMode.Image16AndCaption:
					int sizeWithDpi = GetSizeFromDpiInt(ImageSizeMedium);
					SizeF Size2 = g.MeasureString(SelectedCaption, ControlFont);
					// Text width + 1 + image 16 + two 3-pixel gaps + 5 right indent + 11 arrow;
					// with unscaled values a 50-pixel caption gives 50 + 39 = 89.
					int Width = Convert.ToInt32(Size2.Width) + 1 + sizeWithDpi + GetSizeFromDpiInt(ImageInterspaceMedium) * 2 + GetSizeFromDpiInt(CaptionRightIndentMedium)
                        +GetSizeFromDpiInt(ButtonWidth);
                    // An empty caption (no selected item) gets a fixed width of 100 instead of the
                    // measured 39.
                    if (SelectedCaption == string.Empty)
                    {
                        Width = GetSizeFromDpiInt(100);
                    }
					MinimumSize = new Size(Width, GetSizeFromDpiInt(HeightMedium));
					break;
				case RibbonTabDisplayMode.Image32AndCaption:
					SizeF Size3 = g.MeasureString(SelectedCaption, ControlFont);
					// The large mode stacks arrow below the button, so only the caption plus two
					// 2-pixel indents count; a 20-pixel caption gives 25.
					int Width3 = Convert.ToInt32(Size3.Width) + 1 + GetSizeFromDpiInt(CaptionIndentLarge) * 2;
                    if (SelectedCaption == string.Empty)
                    {
                        Width3 = GetSizeFromDpiInt(75);
                    }
					// Never narrower than the 32-pixel image plus four indents, so the 25 above
					// becomes 40; an empty caption's 75 passes unchanged.
					Width3 = Math.Max(Width3, GetSizeFromDpiInt(CaptionIndentLarge) * 4 + GetSizeFromDpiInt(ImageSizeLarge));
					MinimumSize = new Size(Width3, GetSizeFromDpiInt(HeightLarge));
					break;
			}
			g.Dispose();
			SetControlSize();
		}

		internal override void SetControlSize()
		{
			// Size always equals MinimumSize, so the control cannot grow beyond its content.
			this.Size = new Size(MinimumSize.Width, MinimumSize.Height);
			this.Invalidate();
			// An open menu is repositioned so it follows the new size.
			if (this.ControlsList != null && this.ControlsList.IsMenuShown)
			{
				this.ControlsList.ReOpenMenu();
			}
		}

		bool IsMouseOverButton
		{
			get { return isMouseOverButton; }
			set
			{
				// Setting the same value returns without invalidating, so mouse moves inside one
				// area do not repaint every time.
				if (isMouseOverButton == value)
					return;
				isMouseOverButton = value;
				this.Invalidate();
			}
		}

		bool IsMouseOverArrow
		{
			get { return isMouseOverArrow; }
			set
			{
				if (isMouseOverArrow == value)
					return;
				isMouseOverArrow = value;
				this.Invalidate();
			}
		}

		/// <summary>
		/// Splits DisplayRectangle into the clickable button area and the arrow area that
		/// OnMouseDown and OnMouseMove test against.
		/// </summary>
		internal void ResizeBaseRectangles()
		{
			#region Calculate areas
            if (this.DisplayMode == RibbonTabDisplayMode.Image16Only || this.DisplayMode == RibbonTabDisplayMode.Image16AndCaption)
            {
                // Small modes put the arrow in a ButtonWidth-wide strip on the right edge, the
                // button taking the rest of the width.
                ArrowRectangle = new Rectangle
                    (DisplayRectangle.X + DisplayRectangle.Width - GetSizeFromDpiInt(ButtonWidth),
                    DisplayRectangle.Y,
                    GetSizeFromDpiInt(ButtonWidth),
                    DisplayRectangle.Height);

                ButtonRectangle = new Rectangle
                    (DisplayRectangle.X,
                    DisplayRectangle.Y,
                    DisplayRectangle.Width - ArrowRectangle.Width,
                    DisplayRectangle.Height);
        	}
			else
			{
				// Large mode gives the button the top 54 pixels; the arrow gets what remains
				// below, for example 70 - 54 = 16.
				ButtonRectangle = new Rectangle
                    (DisplayRectangle.X,
                    DisplayRectangle.Y,
                    DisplayRectangle.Width,
                    GetSizeFromDpiInt(ButtonHeightLarge));
				ArrowRectangle = new Rectangle
                    (DisplayRectangle.X,
                    ButtonRectangle.Bottom,
                    DisplayRectangle.Width,
                    DisplayRectangle.Height - ButtonRectangle.Height);
			}
			#endregion
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			// A point inside neither rectangle leaves both flags as they were until OnMouseLeave
			// clears them.
			if (ButtonRectangle.Contains(e.Location))
			{
				IsMouseOverArrow = false;
				IsMouseOverButton = true;
			}
			else
			if (ArrowRectangle.Contains(e.Location))
			{
				IsMouseOverButton = false;
				IsMouseOverArrow = true;
			}
			base.OnMouseMove(e);
		}

		protected override void OnMouseLeave(EventArgs e)
		{
            IsMouseOverArrow = false;
            IsMouseOverButton = false;
			base.OnMouseLeave(e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// Rectangles are rebuilt first so the highlight, images and arrow below use the
			// current size and mode.
			ResizeBaseRectangles();
			bool isHighlighted = false;
			#region "MouseOver and Menu are opened state"
			// A shown menu keeps the control highlighted even after the mouse leaves.
			if (((IsMouseOverArrow || IsMouseOverButton) || (ControlsList.IsMenuShown)))
			{
				// A disabled control draws no highlight and falls through to the gradient
				// background instead.
				if (!(EnabledState == false))
				{
					#region Иницилизируем цвета для отрисовки состояния MouseOver (меняем только для той кнопки, по которой вошли)
					Color ColorForArrowBackGroundLoaded = Color.FromArgb(244, 246, 247);
					Color ColorForArrowBackGroundMouseOver = Color.FromArgb(253, 238, 179);

					Color ColorForArrowBorderLoaded = Color.FromArgb(177, 186, 196);
					Color ColorForArrowBorderMouseOver = Color.FromArgb(241, 196, 63);

					Color ColorForButtonBackGroundLoaded = Color.FromArgb(244, 246, 247);
					Color ColorForButtonBackGroundMouseOver = Color.FromArgb(253, 238, 179);

					Color ColorForButtonBorderLoaded = Color.FromArgb(177, 186, 196);
					Color ColorForButtonBorderMouseOver = Color.FromArgb(241, 196, 63);
					// Only one half turns yellow: the arrow when hovered or while the menu is
					// open, otherwise the button when hovered; the other half keeps the light
					// grey.
					if (IsMouseOverArrow || ControlsList.IsMenuShown)
					{
						ColorForArrowBackGroundLoaded = ColorForArrowBackGroundMouseOver;
						ColorForArrowBorderLoaded = ColorForArrowBorderMouseOver;
					}
					else if (IsMouseOverButton)
					{
						ColorForButtonBackGroundLoaded = ColorForButtonBackGroundMouseOver;
						ColorForButtonBorderLoaded = ColorForButtonBorderMouseOver;
					}
					#endregion

					#region Заполняем и отрисовываем закрашенные прямоугольники соответствующего цвета
					SolidBrush backBrushForArrow = new SolidBrush(ColorForArrowBackGroundLoaded);
					e.Graphics.FillRectangle(backBrushForArrow, ArrowRectangle);
					if (backBrushForArrow != null)
					{
						backBrushForArrow.Dispose();
					}
					backBrushForArrow = null;
					SolidBrush backBrushForButton = new SolidBrush(ColorForButtonBackGroundLoaded);
					e.Graphics.FillRectangle(backBrushForButton, ButtonRectangle);
					if (backBrushForButton != null)
					{
						backBrushForButton.Dispose();
					}
					backBrushForButton = null;
                    #endregion

                    #region Отрисовываем Boder-ы

                    Pen boderForButton = new Pen(ColorForButtonBorderLoaded);
                    // Width and height are reduced by 1 because DrawRectangle paints one pixel
                    // beyond the given size, keeping the border inside the area.
                    Rectangle decorateRectForButton = new Rectangle(ButtonRectangle.X, ButtonRectangle.Y,
                        ButtonRectangle.Width - 1, ButtonRectangle.Height - 1);
                    // In the medium mode the button border stops 3 pixels short, leaving a gap
                    // before the arrow border.
                    if (this.DisplayMode == RibbonTabDisplayMode.Image16AndCaption)
                    {
                        decorateRectForButton = new Rectangle(ButtonRectangle.X, ButtonRectangle.Y,
                                                              ButtonRectangle.Width - 3, ButtonRectangle.Height - 1);
                    }
                    e.Graphics.DrawRectangle(boderForButton, decorateRectForButton);
                    if (boderForButton != null)
                    {
                        boderForButton.Dispose();
                    }
                    boderForButton = null;

                    Pen boderForArrow = new Pen(ColorForArrowBorderLoaded);
                    // Shifted one pixel left so the arrow border shares its edge with the button;
                    // in large mode it is shifted one pixel up to share the button's bottom edge
                    // instead.
                    Rectangle decorateRectForArrow = new Rectangle(ArrowRectangle.X - 1, ArrowRectangle.Y,
                                                                   ArrowRectangle.Width, ArrowRectangle.Height - 1);
                    if (this.DisplayMode == RibbonTabDisplayMode.Image32AndCaption)
                    {
                        decorateRectForArrow = new Rectangle(ArrowRectangle.X, ArrowRectangle.Y - 1,
                                                                   ArrowRectangle.Width - 1, ArrowRectangle.Height);
                    }
                    e.Graphics.DrawRectangle(boderForArrow, decorateRectForArrow);
                    if (boderForArrow != null)
                    {
                        boderForArrow.Dispose();
                    }
                    boderForArrow = null;
                    #endregion
					isHighlighted = true;
				}
			}
			#endregion
			#region "Default state - fill the white area with gradient brush"
			// Only unhighlighted controls inside a RibbonTabGroup get the background gradient.
			if (!isHighlighted && this.Parent != null && this.Parent is RibbonTabGroup)
			{
				// The view's BottomRectangle is mapped into this control's client coordinates so
				// the gradient lines up with the one behind the rest of the tab view rather than
				// restarting in each control.
				Point locFromDisplayRect = this.PointToClient(ParentRibbonTabView.PointToScreen(new Point(ParentRibbonTabView.BottomRectangle.X, ParentRibbonTabView.BottomRectangle.Y)));
				Rectangle DisplayRectForGradient = new Rectangle(locFromDisplayRect.X, locFromDisplayRect.Y, ParentRibbonTabView.BottomRectangle.Width, ParentRibbonTabView.BottomRectangle.Height);
				System.Drawing.Drawing2D.LinearGradientBrush BackBrushForDisplayRectangle = new System.Drawing.Drawing2D.LinearGradientBrush(DisplayRectForGradient, Color.White, Color.FromArgb(237, 240, 242), System.Drawing.Drawing2D.LinearGradientMode.Vertical);
				//Не прорисовывается бордюр, только часть закрашенная градиентом
				e.Graphics.FillRectangle(BackBrushForDisplayRectangle, this.DisplayRectangle);
				if (BackBrushForDisplayRectangle != null)
				{
					BackBrushForDisplayRectangle.Dispose();
				}
				BackBrushForDisplayRectangle = null;
			}
			#endregion

			if ((this.DisplayMode == RibbonTabDisplayMode.Image16Only))
			{
				int s = GetSizeFromDpiInt(ImageSizeMedium);
                // Centers the 16-pixel image in the button; with a 21x20 button the offsets are
                // (21 - 16) / 2 = 2 and (20 - 16) / 2 = 2.
                Rectangle ButtonImageRectangle = new Rectangle(ButtonRectangle.X + Convert.ToInt32((ButtonRectangle.Width - s) / 2), ButtonRectangle.Y + Convert.ToInt32((ButtonRectangle.Height - s) / 2), s, s);
                if (SelectedImage != null)
                {
                    e.Graphics.DrawImageUnscaledAndClipped(SelectedImage, ButtonImageRectangle);
                }
			}
			else
			if (this.DisplayMode == RibbonTabDisplayMode.Image16AndCaption)
			{
				int s = GetSizeFromDpiInt(ImageSizeMedium);
                int ms = GetSizeFromDpiInt(ImageInterspaceMedium);
                // Image sits 3 pixels from the left edge, vertically centered; the caption starts
                // 3 pixels after the image.
                Rectangle ButtonImageRectangle = new Rectangle(ButtonRectangle.X + ms, ButtonRectangle.Y + Convert.ToInt32((ButtonRectangle.Height - s) / 2), s, s);
                if (SelectedImage != null)
                {
                    e.Graphics.DrawImageUnscaledAndClipped(SelectedImage, ButtonImageRectangle);
                }
                Rectangle captionRectangle = new Rectangle(ButtonImageRectangle.Right + ms, ButtonRectangle.Y + 1, ButtonRectangle.Width - (ButtonImageRectangle.Width + ms), ButtonRectangle.Height);
                StringFormat Frmt = new StringFormat();
                Frmt.LineAlignment = StringAlignment.Center;
                Frmt.Alignment = StringAlignment.Near;
                Frmt.FormatFlags = StringFormatFlags.NoWrap;
                SolidBrush textBrush = new SolidBrush(Color.FromArgb(35, 39, 44));
                e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
                e.Graphics.DrawString(SelectedCaption, ControlFont, textBrush, captionRectangle, Frmt);
                if (textBrush != null)
                {
                    textBrush.Dispose();
                }
                textBrush = null;
                if (Frmt != null)
                {
                    Frmt.Dispose();
                }
                Frmt = null;
            }
			else if (DisplayMode == RibbonTabDisplayMode.Image32AndCaption)
			{
				// The drawn image is clipped to at most 32 by 32 but may be smaller when the image
				// itself is.
				int IntImageS = GetSizeFromDpiInt(ImageSizeLarge);
				int s = IntImageS, s1 = IntImageS;
				if (SelectedImage != null)
				{
					s = Math.Min(s, SelectedImage.Size.Width);
					s1 = Math.Min(s1, SelectedImage.Size.Height);
				}

				// Horizontal centering always uses the full 32-pixel size, so a smaller image
				// starts where a 32-pixel one would.
				Rectangle ButtonImageRectangle = new Rectangle(DisplayRectangle.X + Convert.ToInt32((
                    DisplayRectangle.Width - GetSizeFromDpiInt(ImageSizeLarge)) / 2),
                    DisplayRectangle.Y + GetSizeFromDpiInt(5), s, s1);
                if (SelectedImage != null) {
                    e.Graphics.DrawImageUnscaledAndClipped(SelectedImage, ButtonImageRectangle);
                }

				// Caption starts below the image: top + 32 image + 5 image offset + 2 indent = 39
				// pixels down with unscaled values, centered by CurrFormat.
				Rectangle RectForCaption = new Rectangle(DisplayRectangle.X, ButtonRectangle.Y + IntImageS
                    + GetSizeFromDpiInt(5) + GetSizeFromDpiInt(CaptionIndentLarge), DisplayRectangle.Width, ButtonRectangle.Height);
				SolidBrush textBrush = new SolidBrush(Color.FromArgb(35, 39, 44));
				e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
				e.Graphics.DrawString(SelectedCaption, ControlFont, textBrush, RectForCaption, CurrFormat);
				if (textBrush != null)
				{
					textBrush.Dispose();
				}
				textBrush = null;

			}
			string ResourceName = "ObroVik.SharePoint.Design.";
			System.Reflection.Assembly asmbl = System.Reflection.Assembly.GetExecutingAssembly();
			// The arrow glyph is read from the assembly's embedded resources on every paint;
			// Magenta pixels become transparent.
			System.IO.Stream stream = asmbl.GetManifestResourceStream(ResourceName + "resources.RibbonTabSplitButton.arrow.bmp");
			Bitmap bmp = new Bitmap(stream);
			bmp.MakeTransparent(Color.Magenta);
			if (stream != null)
			{
				stream.Dispose();
			}
            // Small modes center the glyph horizontally in the arrow strip and start it just below
            // the strip's vertical middle.
            Rectangle ArrowImageRectangle = new Rectangle(ArrowRectangle.X + Convert.ToInt32((ArrowRectangle.Width - GetSizeFromDpiInt(bmp.Width)) / 2), ArrowRectangle.Y + Convert.ToInt32(ArrowRectangle.Height / 2) + GetSizeFromDpiInt(1), GetSizeFromDpiInt(bmp.Width), GetSizeFromDpiInt(bmp.Height));
            if (this.DisplayMode == RibbonTabDisplayMode.Image32AndCaption)
            {
                // Large mode centers the glyph across the full control width, 3 pixels below the
                // top of the arrow area.
                ArrowImageRectangle = new Rectangle(DisplayRectangle.X + Convert.ToInt32((this.DisplayRectangle.Width - GetSizeFromDpiInt(bmp.Width)) / 2),
                    ArrowRectangle.Y + GetSizeFromDpiInt(3), GetSizeFromDpiInt(bmp.Width), GetSizeFromDpiInt(bmp.Height));
            }
            e.Graphics.DrawImage(bmp, ArrowImageRectangle);
            bmp.Dispose();
			base.OnPaint(e);
		}

		internal bool IsMenuShown
		{
			get {
				return ControlsList != null && ControlsList.IsMenuShown;
			}
		}
		internal override void ReOpenMenu()
		{
            if (ControlsList != null) {
                ControlsList.ReOpenMenu();
            }
		}
		/// <summary>
		/// Returns early if this menu is already open; otherwise closes any other open menu in the
		/// view before showing this one.
		/// </summary>
		internal void OpenMenuOver()
		{
            if (IsMenuShown) {
                return;
            }
            if (ParentRibbonTabView.LatestOpenedMenu != null)
            {
                ParentRibbonTabView.LatestOpenedMenu.CloseMenu();
                ParentRibbonTabView.LatestOpenedMenu = null;
            }
            if (ControlsList != null)
            {
                ControlsList.ShowMenu();
                this.Invalidate();
                // Recorded only when a list exists, so the next menu opened in the view can close
                // this one.
                ParentRibbonTabView.LatestOpenedMenu = this;
            }
		}
		/// <summary>
		/// Unlike OpenMenuOver it does not check whether the menu is shown, so it may close and
		/// reopen its own menu when this control is the view's latest opened menu.
		/// </summary>
		internal override void OpenMenu()
		{
            if (ParentRibbonTabView.LatestOpenedMenu != null)
            {
                ParentRibbonTabView.LatestOpenedMenu.CloseMenu();
                ParentRibbonTabView.LatestOpenedMenu = null;
            }
            if (ControlsList != null)
            {
                ControlsList.ShowMenu();
                this.Invalidate();
                ParentRibbonTabView.LatestOpenedMenu = this;
            }
		}
		internal override void CloseMenu()
		{
			if (ControlsList != null)
			{
				ControlsList.CloseMenu();
			}
			// Cleared even when ControlsList is null, so the view forgets this control as its open
			// menu.
			ParentRibbonTabView.LatestOpenedMenu = null;
		}
		/// <summary>
		/// Opens the menu first if needed, since the list's own OpenMenuToSelectedControl runs
		/// afterwards in both cases.
		/// </summary>
		internal void OpenMenuToSelectedControl()
		{
			if (!ControlsList.IsMenuShown)
			{
				this.OpenMenu();
			}
			this.ControlsList.OpenMenuToSelectedControl();
		}
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			// Only a left click inside the arrow area toggles the menu; clicks on the button half
			// are left to the base handler, which runs first.
			if (e.Button == MouseButtons.Left && ArrowRectangle.Contains(e.Location))
			{
                if (!this.ControlsList.IsMenuShown)
                {
                    this.OpenMenu();
                }
                else
                {
                    this.CloseMenu();
                }
			}
		}

		protected override void OnLocationChanged(EventArgs e)
		{
			// Moves an open menu along with the control.
			if (ControlsList != null && ControlsList.IsMenuShown)
			{
				ControlsList.ReOpenMenu();
			}
			base.OnLocationChanged(e);
		}
		internal override bool ContainsControlInChilds(WellelinControl ContainedControl)
		{
			// Reports the control itself as contained; every other control is looked up in the
			// menu items.
			if (ContainedControl == this)
			{
				return true;
			}
			return (ControlsList.ContainsControlInChilds(ContainedControl));
		}
	}

}
