/*
 * Models one level of a ribbon menu in the designer as a control with two roles, chosen by whether
 * ParentMenu is set. With ParentMenu null it is an entry row inside a list: it paints its own
 * caption, icon, hover highlight and right arrow, and owns a ControlsList pop-up. With ParentMenu
 * set it is that pop-up, a white bordered panel that stacks the child controls held in
 * LeftControls. Entry-role calls such as OpenMenu, ReOpenMenu, CloseMenu and
 * WellelinResetItemSizes are passed on to ControlsList, while the pop-up role does the actual
 * showing, hiding, sizing and layout. Open pop-ups are tracked by IsMenuShown and are moved again
 * through ReOpenMenu whenever a layout pass shifts the entry they hang from.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace ObroVik.Design.WellelinDesigner
{
	#region RibbonMenuItems

	/// <summary>
	///  Internal Class
	/// </summary>
	public class RibbonMenuItems : WellelinControl
	{
		#region Fields
		/// <summary>
		/// Selects the role for the whole class: null means this is an entry row, non-null means
		/// this is a pop-up list that belongs to that control and is placed to its right.
		/// </summary>
		internal WellelinControl ParentMenu;
		/// <summary>
		/// The pop-up list that this entry opens; it stays null for pop-ups themselves and after
		/// construction.
		/// </summary>
		internal RibbonMenuItems ControlsList;
		/// <summary>
		/// Only meaningful on a pop-up. ShowMenu sets it last and CloseMenu clears it; entries read
		/// it to decide whether to keep their highlight.
		/// </summary>
		internal bool IsMenuShown = false;
		/// <summary>
		/// Bold caption font used only for large-size rows; disposed in Dispose.
		/// </summary>
		private Font ControlFontBold;
		#endregion

		#region Properties
		/// <summary>
		/// Backing field; the setter below skips all work when the value does not change.
		/// </summary>
		private ItemSizesEnum itemSize;
		public ItemSizesEnum ItemSize
		{
			set
			{
				// Returning early avoids a full resize and relayout of the list when the same size
				// is assigned again.
				if (this.itemSize == value)
					return;
				this.itemSize = value;
				// Child minimum sizes must be recomputed first, because WellelinResetControlsWidth
				// then spreads the widest of them across the list.
				this.WellelinResetItemSizes();
				this.WellelinResetControlsWidth();
			}
			get
			{
				return this.itemSize;
			}
		}
		#endregion

		#region methods
		//Set ItemSize by All and Reset Widths
		internal void WellelinResetItemSizes()
		{
			//If sub menu
			if (this.ParentMenu != null)
			{
				// Children read ItemSize through isLargeSize on their parent, so each one
				// recomputes its own minimum size once the size changes.
				foreach (WellelinControl child in this.LeftControls)
					child.SetControlMinimumSize();
				// Restacks the children at their new heights, then asks the containing control to
				// restack this list as well.
				this.WellelinRecalcControls();
				if (this.Parent != null)
				{
					// The as cast gives null when Parent is not a WellelinControl.
					WellelinControl parent = this.Parent as WellelinControl;
					parent.WellelinRecalcControls();
				}
				// Returning here keeps the entry-role forwarding below from running for a pop-up.
				this.Invalidate();
				return;
			}
			//If parent menu
			if (this.ControlsList != null)
				this.ControlsList.WellelinResetItemSizes();
		}
		//Fill lists by Default values
		protected override  void  FillDragAndDropDefaultsLists()
		{
			// Registers the child types handled by drag and drop within this list.
			this.DragAndDropShuffles.Add(typeof(RibbonMenuButton));
			this.DragAndDropShuffles.Add(typeof(RibbonMenuSeparator));
			this.DragAndDropShuffles.Add(typeof(RibbonMenuCheckBox));
			this.DragAndDropShuffles.Add(typeof(RibbonMenuItems));
			this.DragAndDropShuffles.Add(typeof(RibbonMenuGallery));

			// Registers RibbonMenuItems as the only parent type.
			this.DragAndDropParents.Add(typeof(RibbonMenuItems));
		}
		#endregion
		#region Create
		//Defcontruct
		public RibbonMenuItems(RibbonMenuView parentView, WellelinControl parentMenu)
		{
			// A null parentMenu gives an entry row, and a non-null one gives a pop-up owned by
			// that control.
			this.ParentMenu = parentMenu;
			this.ParentRibbonView = parentView;
			// The control is placed directly in the view's Controls, not inside the control that
			// owns it, which is why pop-ups are positioned in view coordinates.
			parentView.Controls.Add(this);
			this.MinimumSize = new System.Drawing.Size(0, 0);
			this.CaptionLeftInterspace = 35;

			// Normal-size font, scaled for DPI; CurrFormat centres text vertically and trims at
			// word breaks.
			this.ControlFont = new Font("Segoe UI", this.GetFontSizeFromDpi(8.5f));
			this.CurrFormat = new StringFormat();
			this.CurrFormat.Alignment = StringAlignment.Near;
			this.CurrFormat.LineAlignment = StringAlignment.Center;
			this.CurrFormat.Trimming = StringTrimming.Word;
			this.ControlFontBold = new Font("Segoe UI", this.GetFontSizeFromDpi(8.5f), FontStyle.Bold);

			// Starts hidden; ShowMenu is what makes a pop-up visible.
			this.Visible = false;
			// Runs the ItemSize setter. ControlsList is still null at this point, so for an entry
			// the reset forwards nothing.
			this.ItemSize = ItemSizesEnum.Normal;
			this.IsMouseOverInvalidate = false;
			this.IsDragAndDropAllowed = false;
			this.Location = new Point(0, 0);

			// Gap in pixels above the first stacked child; WellelinRecalcControls starts its
			// layout from this value.
			this.TopControlsInterspace = 2;
			
			//Min width and height
			this.SetControlMinimumSize();
			// ControlsList is cleared after sizing, so no pop-up is linked when the constructor
			// returns.
			this.SetControlSize();
			this.ControlsList = null;
		}
		//Destructor
		protected override void Dispose(bool disposing)
		{
			// ControlsList was constructed into the view's Controls rather than into this
			// control's, so it is disposed here explicitly, before the base disposal runs.
			if (this.ControlsList != null)
			{
				this.ControlsList.Dispose();
				this.ControlsList = null;
			}
			//Bold font
			if (this.ControlFontBold != null)
			{
				this.ControlFontBold.Dispose();
				this.ControlFontBold = null;
			}

			base.Dispose(disposing);
		}
		#endregion
		//Calculate min size
		private bool isLargeSize()
		{
			// A row is large when the list holding it, or that list's owning RibbonMenuItems, uses
			// ItemSizesEnum.Large. A pop-up is also large when its own ItemSize is Large.
			bool isLarge = false;
			if (this.Parent != null)
			{
				// Looks first at the control that holds this one; if that is not a
				// RibbonMenuItems, it falls back to the owning menu.
				RibbonMenuItems c = this.Parent as RibbonMenuItems;
				if (c == null)
					c = this.ParentMenu as RibbonMenuItems;
				//Group size
				if (c != null)
				{
					// Checks two levels: the container itself, then the RibbonMenuItems that owns
					// it.
					if (c.ItemSize == ItemSizesEnum.Large)
						isLarge = true;
					else if (c.ParentMenu != null && c.ParentMenu is RibbonMenuItems && ((RibbonMenuItems)c.ParentMenu).ItemSize == ItemSizesEnum.Large)
						isLarge = true;
				}
			}
			//Button Size
			if (this.ParentMenu != null)
				if (this.ItemSize == ItemSizesEnum.Large)
					isLarge = true;

			// Without a Parent only the own-size test applies, so an unattached entry is always
			// reported as normal size.
			return isLarge;
		}
		private int GetHeightFromParent()
		{
			// Row height: 22 DPI-scaled units when normal, 44 when large, plus 8 more when large
			// with non-empty helper text.
			int height = System.Convert.ToInt32(this.GetSizeFromDpi(22f));
			if (this.isLargeSize())
			{
				height = System.Convert.ToInt32(this.GetSizeFromDpi(44f));
				// An empty string counts the same as null here, so no extra space is added for it.
				if (this.HelperText != null && this.HelperText != "")
					height += this.GetSizeFromDpiInt(8f);
			}
			return height;
		}
		internal override void SetControlMinimumSize()
		{
			int iWidth, iHeight;
			//1.Submenu - set minsize
			if (this.ParentMenu != null)
			{
				// A pop-up list only gets a small floor size here. Its real size comes from
				// WellelinResetControlsWidth and the layout of its children.
				iHeight = this.GetSizeFromDpiInt(24f);
				// Pop-ups take this floor first and then grow through SetControlSize and
				// WellelinResetControlsWidth.
				iWidth = this.GetSizeFromDpiInt(30f);
				this.MinimumSize = new System.Drawing.Size(iWidth, iHeight);
				// For a pop-up this copies MinimumSize into Size, and the width reset that follows
				// widens the children and then the list again.
				this.SetControlSize();
				this.WellelinResetControlsWidth();
				return;
			}
			//Create GFX
			Graphics oGFX = this.CreateGraphics();
			//2.Parent Menu
			//Text Height
			int iTextHeight = this.GetSizeFromDpiInt(22f);
			//Sizeof caption
			SizeF oTextSize = new SizeF();
			SizeF oHelperTextSize = new SizeF(0, 0);
			// Caption and helper text are measured only once the control has a Parent; before that
			// both stay zero, so the width falls back to the fixed minimum. Width is the larger of
			// caption + caption interspace + iTextHeight + 5 and 82 DPI units, and then also at
			// least helper + interspace + iTextHeight. If the DPI helpers returned their input
			// unchanged, a normal 60-px caption would give 60 + 35 + 22 + 5 = 122, which beats 82.
			if (this.Parent != null)
			{
				//Caption Height
				if (this.isLargeSize())
				{
					// Large rows reserve 10 more pixels and measure the caption in bold, in a band
					// one line tall, and the helper text in a band two lines tall.
					iTextHeight += 10;
					if (this.Caption != null)
						oTextSize = WellelinService.GetStringSizeByHeight(oGFX, this.Caption, this.ControlFontBold, OneLineHeight + this.GetSizeFromDpiInt(5f), this.CurrFormat);
					if (this.HelperText != null)
						oHelperTextSize = WellelinService.GetStringSizeByHeight(oGFX, this.HelperText, this.ControlFont, OneLineHeight * 2 + this.GetSizeFromDpiInt(5f), this.CurrFormat);
				}
				else
					oTextSize = WellelinService.GetStringSizeByHeight(oGFX, this.Caption, this.ControlFont, this.OneLineHeight + 5, this.CurrFormat);
			}
			//MinSize
			int ControlWidth = System.Math.Max(System.Convert.ToInt32(oTextSize.Width) + this.GetSizeFromDpiInt(this.CaptionLeftInterspace) + iTextHeight + 5, GetSizeFromDpiInt(82f));
			ControlWidth = System.Math.Max(ControlWidth, System.Convert.ToInt32(oHelperTextSize.Width) + this.GetSizeFromDpiInt(this.CaptionLeftInterspace) + iTextHeight);
			// Height comes from the same rule that OnPaint uses for the caption band, so the
			// measured size and the drawn layout agree.
			this.MinimumSize = new Size(ControlWidth, this.GetHeightFromParent());
			oGFX.Dispose();
			SetControlSize();
		}
		internal override void SetControlSize()
		{
			//1.Submenu - set minsize
			if (this.ParentMenu != null)
			{
				// A pop-up's final size is its minimum size, which WellelinResetControlsWidth has
				// already widened to fit its children.
				this.Size = this.MinimumSize;
				return;
			}
			//2.Parent Menu
			int ParentMinChildWidth = 0;
			// The list sets MinimumChildControlsWidth before it sizes its children, so every entry
			// in a list ends up as wide as the widest one.
			if (this.Parent != null)
				ParentMinChildWidth = (this.Parent as WellelinControl).MinimumChildControlsWidth;
			Size minSize = this.MinimumSize;
			// Example: own minimum 100 and list minimum 140 gives width 140; own minimum 160 gives
			// 160.
			ParentMinChildWidth = System.Math.Max(minSize.Width, ParentMinChildWidth);
			this.Size = new System.Drawing.Size(ParentMinChildWidth, this.MinimumSize.Height);
			this.Invalidate();
			// Resizing may move the right edge that an open pop-up is anchored to, so that pop-up
			// is placed again.
			this.ReOpenMenu();
		}

		//Chek for include object to this menu
		internal bool IsIncludeParent(WellelinControl IncludedParent)
		{
			// A pop-up answers false; an entry passes the question on to its pop-up list.
			if (this.ParentMenu != null)
				return false;
			//Parent menu
			if (this.ControlsList != null)
				return this.ControlsList.IsIncludeParent(IncludedParent);

			return false;
		}

		//OnPaint
		protected override void OnPaint(PaintEventArgs e)
		{
			//1.Submenu
			if (this.ParentMenu != null)
			{
				//Background Fill with White
				SolidBrush oBrush = new SolidBrush(Color.White);
				// Pop-up background. The border below is drawn as top and bottom polylines with
				// 2-pixel diagonal corners, joined by straight left and right sides.
				e.Graphics.FillRectangle(oBrush, this.DisplayRectangle);
				oBrush.Dispose();
				//Manual set Border para
				Pen oBorderPen = new Pen(Color.FromArgb(167, 171, 176), 1);
				Point[] oLine = new Point[4];
				oLine[0] = new Point(this.DisplayRectangle.X, this.DisplayRectangle.Y + 2);
				oLine[1] = new Point(this.DisplayRectangle.X + 2, this.DisplayRectangle.Y);
				oLine[2] = new Point(this.DisplayRectangle.Right - 3, this.DisplayRectangle.Y);
				oLine[3] = new Point(this.DisplayRectangle.Right - 1, this.DisplayRectangle.Y + 2);
				e.Graphics.DrawLines(oBorderPen, oLine);
				//Bottom - right
				oLine = new Point[4];
				oLine[0] = new Point(this.DisplayRectangle.Right - 1, this.DisplayRectangle.Bottom - 3);
				oLine[1] = new Point(this.DisplayRectangle.Right - 3, this.DisplayRectangle.Bottom - 1);
				oLine[2] = new Point(this.DisplayRectangle.X + 2, this.DisplayRectangle.Bottom - 1);
				oLine[3] = new Point(this.DisplayRectangle.X, this.DisplayRectangle.Bottom - 3);
				e.Graphics.DrawLines(oBorderPen, oLine);
				//Left
				oLine = new Point[2];
				oLine[0] = new Point(this.DisplayRectangle.X, this.DisplayRectangle.Y + 2);
				oLine[1] = new Point(this.DisplayRectangle.X, this.DisplayRectangle.Bottom - 3);

				e.Graphics.DrawLine(oBorderPen, oLine[0], oLine[1]);

				//RIGHT
				oLine = new Point[2];
				oLine[0] = new Point(this.DisplayRectangle.Right - 1, this.DisplayRectangle.Y + 2);
				oLine[1] = new Point(this.DisplayRectangle.Right - 1, this.DisplayRectangle.Bottom - 3);
				e.Graphics.DrawLine(oBorderPen, oLine[0], oLine[1]);

				//Dispose border
				if (oBorderPen != null)
					oBorderPen.Dispose();

				//Separate left and right (1 px)
				oLine = new Point[2];
				// The x position of the vertical divider between the icon column and the captions,
				// offset from the caption interspace by 12 DPI units minus 2 pixels.
				int CaptionInterspace = this.GetSizeFromDpiInt(this.CaptionLeftInterspace) - this.GetSizeFromDpiInt(12f) + 2;
				oLine[0] = new Point(this.DisplayRectangle.Left + CaptionInterspace, this.DisplayRectangle.Y + 3);
				oLine[1] = new Point(this.DisplayRectangle.Left + CaptionInterspace, this.DisplayRectangle.Bottom - 4);
				// When the list has children, the divider runs 2 pixels further down, ending
				// nearer the bottom border.
				if (this.LeftControls.Count != 0)
				{
					oLine[0] = new Point(this.DisplayRectangle.Left + CaptionInterspace, this.DisplayRectangle.Y + 3);
					oLine[1] = new Point(this.DisplayRectangle.Left + CaptionInterspace, this.DisplayRectangle.Bottom - 2);
				}

				//Separate left and right in gallery
				if (this.ParentMenu is RibbonMenuGallery && ((RibbonMenuGallery)this.ParentMenu).ItemsContainer != null && ((RibbonMenuGallery)this.ParentMenu).ItemsContainer.ControlsCount > 0 && this.LeftControls.Count > 0)
				{
					// A gallery pop-up draws a horizontal rule under its items container, but only
					// when the container holds items and regular children follow below it.
					oBorderPen = new Pen(Color.FromArgb(226, 228, 231), 1);
					oLine = new Point[2];
					oLine[0] = new Point(this.DisplayRectangle.Left, ((RibbonMenuGallery)this.ParentMenu).ItemsContainer.Bottom);
					oLine[1] = new Point(this.DisplayRectangle.Right, ((RibbonMenuGallery)this.ParentMenu).ItemsContainer.Bottom);
					e.Graphics.DrawLine(oBorderPen, oLine[0], oLine[1]);
				}

				//Draw line if normal caption
				if (!this.isLargeSize())
				{
					// The divider is drawn only for normal-size rows; for large rows the computed
					// points go unused.
					oBorderPen.Dispose();
					oBorderPen = new Pen(Color.FromArgb(226, 228, 231), 1);
					e.Graphics.DrawLine(oBorderPen, oLine[0], oLine[1]);
				}
				//Dispose border
				if (oBorderPen != null)
					oBorderPen.Dispose();
			}
			//Parent Menu
			else
			{
				//Background Fill with White
				SolidBrush oBrush = new SolidBrush(Color.White);
				// Entry background; the highlight below is drawn over it.
				e.Graphics.FillRectangle(oBrush, this.DisplayRectangle);
				if (oBrush != null)
					oBrush.Dispose();

				//Show selection
				if (this.IsMouseOver || (this.ControlsList != null && this.ControlsList.IsMenuShown))
				{
					// The entry keeps its highlight while hovered or while its pop-up is open, so
					// the path to an open submenu stays marked. Disabled entries never show it.
					if (this.EnabledState)
					{
						Color BackColorSel = Color.FromArgb(254, 228, 134);
						Color FrameColorSel = Color.FromArgb(243, 207, 85);
						Color SelColor = Color.FromArgb(255, 255, 255);
						//1.Selected Background Fill
						SolidBrush SelBrush = new SolidBrush(BackColorSel);
						// Solid fill inset 2 pixels; the top and bottom bands then get vertical
						// gradients.
						Rectangle SelectionRect = new Rectangle(this.DisplayRectangle.X + 2, this.DisplayRectangle.Y + 2, this.DisplayRectangle.Width - 4, this.DisplayRectangle.Height - 4);
						e.Graphics.FillRectangle(SelBrush, SelectionRect);

						//2.Gradient Bottom
						int TopOrBottomHeight = Convert.ToInt32(this.DisplayRectangle.Height / 3.5);

						// Each band is height / 3.5 tall, rounded by Convert.ToInt32: 22 gives
						// 6.29, drawn as 6; 44 gives 12.57, drawn as 13. The gradient rectangle is
						// one pixel taller than the filled one.
						Rectangle gradientRect = new Rectangle(this.DisplayRectangle.Left, this.DisplayRectangle.Bottom - TopOrBottomHeight - 1, this.DisplayRectangle.Width, TopOrBottomHeight + 1);
						Brush GradientBrush = new System.Drawing.Drawing2D.LinearGradientBrush(gradientRect, BackColorSel, SelColor,
						System.Drawing.Drawing2D.LinearGradientMode.Vertical);
						Rectangle BottomRect = new Rectangle(this.DisplayRectangle.Left, this.DisplayRectangle.Bottom - TopOrBottomHeight, this.DisplayRectangle.Width, TopOrBottomHeight);
						e.Graphics.FillRectangle(GradientBrush, BottomRect);
						//Gradient Top
						gradientRect = new Rectangle(this.DisplayRectangle.Left, this.DisplayRectangle.Top, this.DisplayRectangle.Width, TopOrBottomHeight + 1);
						GradientBrush.Dispose();
						GradientBrush = new System.Drawing.Drawing2D.LinearGradientBrush(gradientRect, Color.FromArgb(254, 240, 185), BackColorSel, System.Drawing.Drawing2D.LinearGradientMode.Vertical);
						Rectangle TopRect = new Rectangle(this.DisplayRectangle.Left, this.DisplayRectangle.Top, this.DisplayRectangle.Width, TopOrBottomHeight);
						e.Graphics.FillRectangle(GradientBrush, TopRect);


						//3.Selected Border

						//1.Draw first border rect
						Pen Border1Color = new Pen(FrameColorSel, 1);
						//Left | top | right |
						Point[] Borders = new Point[9];
						// Outer frame polyline in the frame colour with cut corners, closed back
						// onto its first point.
						Borders[0] = new Point(this.DisplayRectangle.X + 2, this.DisplayRectangle.Y);
						Borders[1] = new Point(this.DisplayRectangle.Right - 3, this.DisplayRectangle.Y);
						Borders[2] = new Point(this.DisplayRectangle.Right - 1, this.DisplayRectangle.Y + 2);
						Borders[3] = new Point(this.DisplayRectangle.Right - 1, this.DisplayRectangle.Bottom - 3);
						//Bottom
						Borders[4] = new Point(this.DisplayRectangle.Right - 3, this.DisplayRectangle.Bottom - 1);
						Borders[5] = new Point(this.DisplayRectangle.X + 2, this.DisplayRectangle.Bottom - 1);
						Borders[6] = new Point(this.DisplayRectangle.X, this.DisplayRectangle.Bottom - 3);
						//Left
						Borders[7] = new Point(this.DisplayRectangle.X, this.DisplayRectangle.Y + 2);
						//Left - top
						Borders[8] = new Point(this.DisplayRectangle.X + 2, this.DisplayRectangle.Y);
						e.Graphics.DrawLines(Border1Color, Borders);

						//Second pen
						Pen Border2Color = new Pen(SelColor, 1);
						//Left | top | right |
						Borders = new Point[9];
						// A second, white frame one pixel inside the first gives the highlight an
						// inner edge.
						Borders[0] = new Point(this.DisplayRectangle.X + 3, this.DisplayRectangle.Y + 1);
						Borders[1] = new Point(this.DisplayRectangle.Right - 4, this.DisplayRectangle.Y + 1);
						Borders[2] = new Point(this.DisplayRectangle.Right - 2, this.DisplayRectangle.Y + 3);
						Borders[3] = new Point(this.DisplayRectangle.Right - 2, this.DisplayRectangle.Bottom - 4);
						//Bottom
						Borders[4] = new Point(this.DisplayRectangle.Right - 4, this.DisplayRectangle.Bottom - 2);
						Borders[5] = new Point(this.DisplayRectangle.X + 3, this.DisplayRectangle.Bottom - 2);
						Borders[6] = new Point(this.DisplayRectangle.X + 1, this.DisplayRectangle.Bottom - 4);
						//Left
						Borders[7] = new Point(this.DisplayRectangle.X + 1, this.DisplayRectangle.Y + 3);
						//Left - top
						Borders[8] = new Point(this.DisplayRectangle.X + 3, this.DisplayRectangle.Y + 1);
						e.Graphics.DrawLines(Border2Color, Borders);

						//Dispose
						if (SelBrush != null)
							SelBrush.Dispose();
						if (GradientBrush != null)
							GradientBrush.Dispose();
						if (Border2Color != null)
							Border2Color.Dispose();
						if (Border1Color != null)
							Border1Color.Dispose();
					}
				}

				//2.Draw image
				Rectangle oImageRect = new Rectangle();
				// Icons are 32 DPI units with a 7-pixel inset for large rows and 16 units with a
				// 4-pixel inset for normal ones.
				int iImageSize = 0;
				int ImageLeftInterspace = 0;
				if (this.isLargeSize())
				{
					iImageSize = GetSizeFromDpiInt(32f);
					ImageLeftInterspace = 7;
				}
				else
				{
					iImageSize = GetSizeFromDpiInt(16f);
					ImageLeftInterspace = 4;
				}
				//Draw image
				if (image != null)
				{
					// The icon is centred on the display height; the display rectangle's Y is not
					// added.
					oImageRect = new Rectangle(this.DisplayRectangle.X + ImageLeftInterspace, (this.DisplayRectangle.Height - iImageSize) / 2, iImageSize, iImageSize);
					// When disabled, a grayscale copy is drawn instead and is disposed straight
					// after through using.
					if (this.EnabledState)
						e.Graphics.DrawImage(image, oImageRect);
					else
						using (Image grayImage = WellelinService.ConvertToGrayscale(this.image))
							e.Graphics.DrawImage(grayImage, oImageRect);
				}
				//3.Draw cap
				int TextLeftInterspace = GetSizeFromDpiInt(this.CaptionLeftInterspace);
				// Caption box starts at the caption interspace, leaves room for two image insets
				// on the right, and uses the computed row height.
				Rectangle RectCaption = new Rectangle(this.DisplayRectangle.X + TextLeftInterspace, this.DisplayRectangle.Y, this.DisplayRectangle.Width - TextLeftInterspace - ImageLeftInterspace * 2, GetHeightFromParent());
				//Caption forecolor
				SolidBrush textColor;
				if (!this.EnabledState)
					textColor = new SolidBrush(WellelinService.NotEnabledColor);
				else
					textColor = new SolidBrush(Color.FromArgb(59, 59, 59));
				// CurrFormat is shared between paints and the helper-text branch leaves it set to
				// Near, so the alignment is set back to Center on every paint.
				this.CurrFormat.LineAlignment = StringAlignment.Center;
				if (this.isLargeSize())
				{
					// Large captions sit 10 DPI units further right to clear the 32-unit icon.
					TextLeftInterspace += GetSizeFromDpiInt(10f);
					if (this.HelperText != null && this.HelperText != "")
					{
						// With helper text, the bold caption goes in a one-line band at the top and
						// the helper text fills the rest of the row below it.
						RectCaption = new Rectangle(this.DisplayRectangle.X + TextLeftInterspace, this.DisplayRectangle.Y + 5, this.DisplayRectangle.Width - TextLeftInterspace - ImageLeftInterspace * 2, this.ControlFontBold.Height);
						// Bold caption in a band one font line tall, 5 pixels below the top; the
						// helper text below it is aligned to the top of its box.
						e.Graphics.DrawString(this.Caption, this.ControlFontBold, textColor, RectCaption, this.CurrFormat);
						Rectangle RectHelperText = new Rectangle(this.DisplayRectangle.X + TextLeftInterspace, this.DisplayRectangle.Y + RectCaption.Bottom + 3, this.DisplayRectangle.Width - TextLeftInterspace - ImageLeftInterspace * 2, this.Height - RectCaption.Height - 3);
						this.CurrFormat.LineAlignment = StringAlignment.Near;
						e.Graphics.DrawString(this.HelperText, this.ControlFont, textColor, RectHelperText, this.CurrFormat);
					}
					else
					{
						RectCaption = new Rectangle(this.DisplayRectangle.X + TextLeftInterspace, this.DisplayRectangle.Y, this.DisplayRectangle.Width - TextLeftInterspace - ImageLeftInterspace * 2, GetHeightFromParent());
						e.Graphics.DrawString(this.Caption, this.ControlFontBold, textColor, RectCaption, this.CurrFormat);
					}
				}
				else
				{
					//Draw line if normal caption
					if ((!this.IsMouseOver && !(this.ControlsList != null && this.ControlsList.IsMenuShown)) || !this.EnabledState)
					{
						// For normal rows a separator is drawn 12 DPI units left of the caption,
						// but only when no highlight is drawn over it: either not hovered with no
						// open pop-up, or disabled.
						Pen oPen = new Pen(Color.FromArgb(226, 228, 231), 1);
						Point[] pLines = new Point[2];
						pLines[0] = new Point(RectCaption.Left - this.GetSizeFromDpiInt(12f), this.DisplayRectangle.Y);
						pLines[1] = new Point(RectCaption.Left - this.GetSizeFromDpiInt(12f), this.DisplayRectangle.Bottom);
						e.Graphics.DrawLine(oPen, pLines[0], pLines[1]);
						if (oPen != null)
							oPen.Dispose();
					}
					// Normal rows draw the caption in the regular font, vertically centred in the
					// full row height.
					e.Graphics.DrawString(this.Caption, this.ControlFont, textColor, RectCaption, this.CurrFormat);
				}

				//Dispose
				if (textColor != null)
					textColor.Dispose();
				//6.Right arrow
				System.Reflection.Assembly a = System.Reflection.Assembly.GetExecutingAssembly();
				// The arrow bitmap is loaded from the assembly's embedded resources on every paint
				// and disposed at the end of this block.
				System.IO.Stream s = a.GetManifestResourceStream("ObroVik.Design.resources.WellelinSubMenu.arrow.bmp");
				Bitmap oArrowImage = new Bitmap(s);
				oArrowImage.MakeTransparent(Color.Magenta);
				// Magenta is made transparent; the arrow sits 13 pixels from the right edge,
				// centred vertically.
				oImageRect = new Rectangle(this.DisplayRectangle.Right - 13, System.Convert.ToInt32((this.DisplayRectangle.Height - oArrowImage.Height) / 2), oArrowImage.Width, oArrowImage.Height);
				e.Graphics.DrawImage(oArrowImage, oImageRect);
				oArrowImage.Dispose();
				s.Dispose();
			}
			//Call event
			base.OnPaint(e);
		}
		//Check for all childs selection view
		internal bool IsSelectedControlInChildMenus(bool FirstStep)
		{
			// With FirstStep true it scans the list that holds this entry, and never recurses back
			// into itself. With FirstStep false it scans this control's pop-up list, counting the
			// pop-up itself too. Nested split buttons, menus and galleries are searched with
			// FirstStep false, so the whole subtree is covered.
			WellelinControl oCheckControl = null;
			// The self check happens before the skip, so an entry that is itself the selected
			// control still returns true on the first step.
			if (FirstStep)
				oCheckControl = this.Parent as WellelinControl;
			else
				oCheckControl = this.ControlsList;
			//------------------
			if (oCheckControl != null)
			{
				//Check for self selection
				if (!FirstStep && oCheckControl == this.ParentRibbonView.SelectedControl)
					return true;
				//Sub controls checking
				foreach (WellelinControl c in oCheckControl.LeftControls)
				{
					//A.Is selected ?
					if (c == this.ParentRibbonView.SelectedControl)
						return true;
					//B.Split button
					else if (c is RibbonMenuSplitButton)
					{
						//0-th step: we shouldn't search self
						if (FirstStep && (object)c == (object)this)
						{ }
						else if (((RibbonMenuSplitButton)c).IsSelectedControlInChildMenus(false))
							return true;
					}
					//C.Sub menu
					else if (c is RibbonMenuItems)
					{
						//0-th step: we shouldn't search self
						if (FirstStep && (object)c == (object)this)
						{ }
						else if (((RibbonMenuItems)c).IsSelectedControlInChildMenus(false))
							return true;
					}
					else if (c is RibbonMenuGallery)
					{
						//0-th step: we shouldn't search self
						if (FirstStep && (object)c == (object)this)
						{ }
						else if (((RibbonMenuGallery)c).IsSelectedControlInChildMenus(false))
							return true;
					}
				}
			}
			return false;
		}
		//OnMouseEnter
		protected override void OnMouseEnter(EventArgs e)
		{
			//Check for child menus
			if (this.ParentMenu == null && this.ControlsList != null)
			{
				// Hovering opens the submenu only when it is closed and the designer's selected
				// control is not among this entry's siblings or their submenus. This keeps
				// hovering from moving the open path away from the selection.
				if (!this.ControlsList.IsMenuShown && !this.IsSelectedControlInChildMenus(true))
					this.OpenMenu();
			}
			base.OnMouseEnter(e);
		}
		//OpenMenu
		internal override void OpenMenu()
		{
			// Entry role only: OpenMenu shows the pop-up list, and does nothing when there is
			// none.
			if (this.ControlsList != null)
				this.ControlsList.ShowMenu();
		}
		//For gallery scroll
		internal override void ReOpenMenu()
		{
			// For a pop-up this resizes, brings the list to the front and moves it next to its
			// entry, then does the same for any nested pop-up that is open. For an entry it
			// forwards to ControlsList.
			if (this.ParentMenu != null)
			{
				// Bringing the list to the front keeps it above sibling controls in the view after
				// a relayout.
				this.BringToFront();
				//Set proper size
				this.SetControlMinimumSize();
				this.Invalidate();
				//For parent - check is only a cord and no location
				if (this.ParentMenu == null || this.ParentMenu is RibbonMenuView)
					this.Location = new Point(1, 1);
				else
					this.Location = this.ParentRibbonView.PointToClient(this.ParentMenu.PointToScreen(new Point(this.ParentMenu.Right, 0)));
				//Reopen menus
				foreach (WellelinControl Child in this.LeftControls)
				{
					//is splitbutton and have opened menu
					if (Child is RibbonMenuSplitButton)
					{
						// Only nested pop-ups that are currently shown are reopened; closed ones
						// keep their state.
						if (((RibbonMenuSplitButton)Child).ControlsList != null && ((RibbonMenuSplitButton)Child).ControlsList.IsMenuShown)
							((RibbonMenuSplitButton)Child).ReOpenMenu();
					}
					//is menu and have opened menu
					else if (Child is RibbonMenuItems)
					{
						if (((RibbonMenuItems)Child).ControlsList != null && ((RibbonMenuItems)Child).ControlsList.IsMenuShown)
							((RibbonMenuItems)Child).ReOpenMenu();
					}
					//is gallery
					else if (Child is RibbonMenuGallery && ((RibbonMenuGallery)Child).ControlsList != null && ((RibbonMenuGallery)Child).ControlsList.IsMenuShown)
						((RibbonMenuGallery)Child).ReOpenMenu();
				}
			}
			else if (this.ControlsList != null)
				this.ControlsList.ReOpenMenu();
		}
		//ShowMenu
		internal void ShowMenu()
		{
			//Check for opened
			if (this.IsMenuShown)
				return;
			//Close all menus in same level
			if (this.ParentMenu != null && (this.ParentMenu is RibbonMenuItems || this.ParentMenu is RibbonMenuSplitButton || ParentMenu is RibbonMenuGallery))
			{
				// Before opening, every pop-up hanging from the list that holds the owning entry
				// is closed, so only one submenu per level is open. The owner's own list is still
				// hidden at this point, so closing it changes nothing.
				RibbonMenuItems oParentMenu = this.ParentMenu.Parent as RibbonMenuItems;
				if (oParentMenu != null)
				{
					foreach (WellelinControl SubControl in oParentMenu.LeftControls)
					{
						if (SubControl is RibbonMenuSplitButton)
							((RibbonMenuSplitButton)SubControl).CloseMenu();
						if (SubControl is RibbonMenuItems)
							((RibbonMenuItems)SubControl).CloseMenu(); 
						if (SubControl is RibbonMenuGallery)
							((RibbonMenuGallery)SubControl).CloseMenu();
					}
				}
			}
			//Show control
			this.Visible = true;
			// The list is made visible before sizing, and IsMenuShown is set only at the end,
			// after it has been placed.
			this.BringToFront();
			//Set proper size
			this.SetControlMinimumSize();
			this.Invalidate();
			//For parent - check is only a cord and no location
			if (this.ParentMenu == null || this.ParentMenu is RibbonMenuView)
				this.Location = new Point(1, 1);
			else
				this.Location = this.ParentRibbonView.PointToClient(this.ParentMenu.PointToScreen(new Point(this.ParentMenu.Right, 0)));
			// Set last, so any repaint of the owner during the steps above still sees the menu as
			// closed.
			this.IsMenuShown = true;
		}
		//CloseMenu
		internal override void CloseMenu()
		{
			// Closing recurses through nested pop-ups first, so no deeper submenu stays open
			// without its parent.
			if (this.ParentMenu != null)
			{
				//Close internal menus
				foreach (WellelinControl SubControl in LeftControls)
				{
					if (SubControl is RibbonMenuSplitButton)
						((RibbonMenuSplitButton)SubControl).CloseMenu();
					else if (SubControl is RibbonMenuItems)
						((RibbonMenuItems)SubControl).CloseMenu(); 
					else if (SubControl is RibbonMenuGallery)
						((RibbonMenuGallery)SubControl).CloseMenu();
				}
				//Invalidate control
				if (this.ParentMenu != null)
					this.ParentMenu.Invalidate();
				// The owner is invalidated so it repaints without the highlight it kept while this
				// list was shown.
				this.Visible = false;
				IsMenuShown = false;
				return;
			}
			//Parent menu
			if (this.ControlsList != null)
				this.ControlsList.CloseMenu();
		}
		//Only at the opening in Designer, we should open menu to selected control (for more visual use)
		internal void OpenMenuToSelectedControl()
		{
			// Walks this pop-up's children and stops at the first child that is the selection.
			// Otherwise it opens the first child whose submenus contain the selection and
			// continues inside that child's list, which opens a chain of pop-ups down to the
			// selected control.
			foreach (WellelinControl ChildControl in this.LeftControls)
			{
				//Selected Control
				if (ChildControl == this.ParentRibbonView.SelectedControl)
					return;
				//SplitButton
				else if (ChildControl is RibbonMenuSplitButton)
				{
					// The open and recurse step happens only when the child has a pop-up list;
					// otherwise the search moves on to the next sibling.
					if (((RibbonMenuSplitButton)ChildControl).IsSelectedControlInChildMenus(false))
					{
						((RibbonMenuSplitButton)ChildControl).OpenMenu();
						if (((RibbonMenuSplitButton)ChildControl).ControlsList != null)
						{
							((RibbonMenuSplitButton)ChildControl).ControlsList.OpenMenuToSelectedControl();
							return;
						}
					}
				}
				//Sub menu
				else if (ChildControl is RibbonMenuItems)
				{
					if (((RibbonMenuItems)ChildControl).IsSelectedControlInChildMenus(false))
					{
						((RibbonMenuItems)ChildControl).OpenMenu();
						if (((RibbonMenuItems)ChildControl).ControlsList != null)
						{
							((RibbonMenuItems)ChildControl).ControlsList.OpenMenuToSelectedControl();
							return;
						}
					}
				}
				else if (ChildControl is RibbonMenuGallery)
				{
					if (((RibbonMenuGallery)ChildControl).IsSelectedControlInChildMenus(false))
					{
						((RibbonMenuGallery)ChildControl).OpenMenu();
						if (((RibbonMenuGallery)ChildControl).ControlsList != null)
						{
							((RibbonMenuGallery)ChildControl).ControlsList.OpenMenuToSelectedControl();
							return;
						}
					}
				}
			}
		}
		//Recalc view
		internal override void WellelinRecalcControls()
		{
			// Children are stacked top to bottom starting from TopControlsInterspace. For a
			// gallery pop-up, its items container goes first at x = 1.
			int NextTop = this.TopControlsInterspace;
			//Rearange gallery items
			if (this.ParentMenu is RibbonMenuGallery && ((RibbonMenuGallery)this.ParentMenu).ItemsContainer != null)
			{
				((RibbonMenuGallery)this.ParentMenu).ItemsContainer.Location = new Point(1, NextTop);
				// Example: interspace 2 and a 40-pixel container put the container at y 2 and the
				// first child at y 43. Children 22 pixels tall then sit at 43 and 65.
				NextTop += ((RibbonMenuGallery)this.ParentMenu).ItemsContainer.Size.Height + 1;
			}
			//Rearrange childcontrols
			foreach (WellelinControl control in LeftControls)
			{
				// Hidden children take no vertical space.
				if (control.Visible)
				{
					// Every child is placed at x = 2, inside the 1-pixel border.
					control.Location = new System.Drawing.Point(2, NextTop);
					NextTop += control.Size.Height;
					//Reopen all submenus
					if (control is RibbonMenuItems && ((RibbonMenuItems)control).ControlsList != null && ((RibbonMenuItems)control).ControlsList.IsMenuShown)
						((RibbonMenuItems)control).ReOpenMenu();
					if (control is RibbonMenuSplitButton && ((RibbonMenuSplitButton)control).ControlsList != null && ((RibbonMenuSplitButton)control).ControlsList.IsMenuShown)
						((RibbonMenuSplitButton)control).ReOpenMenu();
					if (control is RibbonMenuGallery && ((RibbonMenuGallery)control).ControlsList != null && ((RibbonMenuGallery)control).ControlsList.IsMenuShown)
						((RibbonMenuGallery)control).ReOpenMenu();
				}
			}
		}
		//Reset size for child
		internal override void WellelinResetControlsWidth()
		{
			// MinimumChildControlsWidth must be set before the children are sized, because each
			// child's SetControlSize reads it from this list.
			MinimumChildControlsWidth = this.GetMinimumChildControlsWidth();
			//Gallery items check
			if (ParentMenu != null && ParentMenu is RibbonMenuGallery && ((RibbonMenuGallery)ParentMenu).ItemsContainer != null)
				MinimumChildControlsWidth = System.Math.Max(MinimumChildControlsWidth, ((RibbonMenuGallery)ParentMenu).ItemsContainer.MinimumSize.Width);
			
			//Set control size
			if (ParentMenu != null && ParentMenu is RibbonMenuGallery && ((RibbonMenuGallery)ParentMenu).ItemsContainer != null)
				((RibbonMenuGallery)ParentMenu).ItemsContainer.SetControlSize();
			// Children are resized only after the gallery container, and the list sizes itself
			// last, from its minimum size.
			foreach (WellelinControl control in this.LeftControls)
				control.SetControlSize();
			// For a pop-up this copies MinimumSize into Size; for an entry it applies the parent's
			// common child width.
			this.SetControlSize();
		}
		#region Add Controls
		//Button
		public WellelinControl AddRibbonMenuButton(string newCaption)
		{
			// Each add method creates the child with the same view, appends it to LeftControls in
			// layout order, adds it to Controls, restacks, and then recomputes this control's
			// size.
			RibbonMenuButton oNewControl = new RibbonMenuButton(this.ParentRibbonView);
			// LeftControls sets the order that layout, painting decisions and menu searches
			// follow.
			this.LeftControls.Add(oNewControl);
			this.Controls.Add(oNewControl);
			// Layout runs before sizing, so the new child already has a position when the widths
			// are reset.
			this.WellelinRecalcControls();
			this.SetControlMinimumSize();
			return oNewControl;
		}
		//Separator
		public WellelinControl AddRibbonMenuSeparator(string newCaption)
		{
			RibbonMenuSeparator oNewControl = new RibbonMenuSeparator(this.ParentRibbonView);
			this.LeftControls.Add(oNewControl);
			this.Controls.Add(oNewControl);
			this.WellelinRecalcControls();
			this.SetControlMinimumSize();
			return oNewControl;
		}
		//CheckBox
		public WellelinControl AddRibbonMenuCheckBox(string newCaption)
		{
			RibbonMenuCheckBox oNewControl = new RibbonMenuCheckBox(this.ParentRibbonView);
			this.LeftControls.Add(oNewControl);
			this.Controls.Add(oNewControl);
			this.WellelinRecalcControls();
			this.SetControlMinimumSize();
			return oNewControl;
		}
		//Split Button
		public WellelinControl AddRibbonMenuSplitButton(string newCaption)
		{
			RibbonMenuSplitButton oNewControl = new RibbonMenuSplitButton(this.ParentRibbonView);
			this.LeftControls.Add(oNewControl);
			this.Controls.Add(oNewControl);
			this.WellelinRecalcControls();
			this.SetControlMinimumSize();
			return oNewControl;
		}
		//Menu
		public WellelinControl AddRibbonMenu(string newCaption)
		{
			// Passing null as the owning menu creates the nested menu as an entry row, not as a
			// pop-up.
			RibbonMenuItems oNewControl = new RibbonMenuItems(this.ParentRibbonView, null);
			this.LeftControls.Add(oNewControl);
			this.Controls.Add(oNewControl);
			this.WellelinRecalcControls();
			this.SetControlMinimumSize();
			return oNewControl;
		}
		//Gallery
		public WellelinControl AddRibbonGallery(string newCaption)
		{
			RibbonMenuGallery oNewControl = new RibbonMenuGallery(this.ParentRibbonView);
			this.LeftControls.Add(oNewControl);
			this.Controls.Add(oNewControl);
			this.WellelinRecalcControls();
			this.SetControlMinimumSize();
			return oNewControl;
		}
		#endregion
	}

	#endregion
}
