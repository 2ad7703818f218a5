/*
 * Represents a popup menu entry in the designer, on a command bar, a main menu or inside another
 * popup's list. Each one owns a CommandBarPopupItems list, ControlsList, built in BaseInitialize
 * for whichever parent view the constructor stored. Size comes from DPI-scaled minimums, the
 * measured caption and the WidthInt/HeightInt requests. Setting those properties pushes a relayout
 * to the parent. OnPaint draws the bar or menu-row look, the caption and an arrow bitmap loaded
 * from an embedded resource. Mouse down toggles the list; mouse enter inside another list opens it
 * unless the recursive IsSelectedControlInChildMenus finds the view's selection in a related
 * sub-menu. Open, reopen and close calls are passed on to ControlsList.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;

namespace ObroVik.Design.WellelinDesigner {
	public class CommandBarPopup : WellelinControl {
		#region "Fields"
		private Font ControlFontBold;
		/// <summary>
		/// The child list, created with the same parent view as this popup and disposed with it.
		/// OnPaint and OnMouseDown read it without a null check, so it must exist while the control
		/// is shown.
		/// </summary>
		internal CommandBarPopupItems ControlsList;
		/// <summary>
		/// Requested size in pixels, 0 by default. SetControlMinimumSize takes the larger of each
		/// and its computed minimum, so these can only enlarge the control.
		/// </summary>
		private int width, height;
		/// <summary>
		/// Stored here only; changing it relays out and repaints the parent.
		/// </summary>
		private bool beginGroup;
		#endregion

		protected override void FillDragAndDropDefaultsLists() {
			DragAndDropShuffles.Add(typeof(CommandBarButton));
			DragAndDropShuffles.Add(typeof(CommandBarComboBox));
			DragAndDropShuffles.Add(typeof(CommandBarEditBox));
			DragAndDropShuffles.Add(typeof(CommandBarPopup));
			DragAndDropShuffles.Add(typeof(CommandBarAdvancedControl));

			DragAndDropParents.Add(typeof(CommandBarPopupItems));
			DragAndDropParents.Add(typeof(CommandBarView));
			DragAndDropParents.Add(typeof(MainMenuView));
		}
		#region "Properties"
		/// <summary>
		/// An equal value returns at once. Otherwise the new width is applied to this control's
		/// minimum first, then to the parent's minimum and layout, since a wider child can change
		/// the width shared by its siblings.
		/// </summary>
		public int WidthInt {
			get {
				return width;
			}
			set {
				if (value == width)
					return;
				width = value;
				SetControlMinimumSize();
				if (Parent != null) {
					(Parent as WellelinControl).SetControlMinimumSize();
					(Parent as WellelinControl).WellelinRecalcControls();
					Invalidate();
				}
			}
		}
		/// <summary>
		/// After the parent relays out, a bar or main menu parent rebuilds its controls through
		/// RefreshLeftControls; any other parent only repaints.
		/// </summary>
		public int HeightInt {
			get {
				return height;
			}
			set {
				if (value == height)
					return;
				height = value;
				SetControlMinimumSize();
				if (Parent != null) {
					(Parent as WellelinControl).WellelinRecalcControls();
                    if ((Parent as WellelinControl) is CommandBarView)
                    {
                        (Parent as CommandBarView).RefreshLeftControls();
                    }
                    else if ((Parent as WellelinControl) is MainMenuView)
                    {
                        (Parent as MainMenuView).RefreshLeftControls();
                    }
                    else
                    {
                        Parent.Invalidate();
                    }
					Invalidate();
				}
			}
		}
		public bool BeginGroup {
			get {
				return beginGroup;
			}
			set {
				if (beginGroup == value)
					return;
				beginGroup = value;
				if (Parent != null) {
					(Parent as WellelinControl).WellelinRecalcControls();
					Parent.Invalidate();
				}
			}
		}
		#endregion
		#region "private functions"
		/// <summary>
		/// True only when the direct parent is a CommandBarPopupItems list. Sizing, painting and
		/// mouse-enter behaviour all branch on it, so they differ before and after the control is
		/// placed in a list.
		/// </summary>
		private bool IsPopup() {
			if (Parent != null && Parent is CommandBarPopupItems)
				return true;
			else
				return false;
		}
		/// <summary>
		/// CurrFormat is centred both ways; OnPaint switches it to Near for drawing and restores
		/// Center, which the caption measurement uses. SetControlMinimumSize runs here before
		/// ControlsList exists, so SetControlSize skips its list step.
		/// </summary>
		private void BaseInitialize() {
			MinimumSize = new Size(0, 0);
			CaptionLeftInterspace = GetSizeFromDpiInt(4);
			ControlFont = new Font("Tahoma", GetFontSizeFromDpi(8.25f));
			CurrFormat = new StringFormat();
			CurrFormat.Alignment = StringAlignment.Center;
			CurrFormat.LineAlignment = StringAlignment.Center;
			CurrFormat.Trimming = StringTrimming.Word;
			IsMouseOverInvalidate = true;
			IsDragAndDropAllowed = true;
			HelperTextAllowed = false;
			AllowedCloseMenuIfSelected = false;
			EnabledStateAllowed = true;
			CheckedStateAllowed = false;

			SetControlMinimumSize();

			// The three tests are independent, but each constructor sets only one parent field, so
			// at most one list is created.
			if (ParentCommandBarView != null)
				ControlsList = new CommandBarPopupItems(ParentCommandBarView, this);
			if (ParentMainMenuView != null)
				ControlsList = new CommandBarPopupItems(ParentMainMenuView, this);
			if (ParentContextMenuView != null)
				ControlsList = new CommandBarPopupItems(ParentContextMenuView, this);
		}
		#endregion
		#region "public functions"
		public CommandBarPopup(CommandBarView ParentView) {
			ParentCommandBarView = ParentView;
			BaseInitialize();
		}
		public CommandBarPopup(MainMenuView ParentView) {
			ParentMainMenuView = ParentView;
			BaseInitialize();
		}
		public CommandBarPopup(ContextMenuView ParentView) {
			ParentContextMenuView = ParentView;
			BaseInitialize();
		}
        #endregion
        #region "protected functions"
        /// <summary>
        /// Releases the child list and bold font before base disposal and nulls the fields, so
        /// later OpenMenu, CloseMenu or ReOpenMenu calls do nothing.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (ControlsList != null)
            {
                ControlsList.Dispose();
                ControlsList = null;
            }
            if (ControlFontBold != null) {
				ControlFontBold.Dispose();
				ControlFontBold = null;
			}
			base.Dispose(disposing);
		}
		#endregion
		#region "internal functions"
		/// <summary>
		/// Base minimum is 25 by 19 logical units on a bar and 25 by 22 in a list, raised by
		/// WidthInt/HeightInt. The caption is then measured at height OneLineHeight+5. On a bar the
		/// width must fit the text plus 10; in a list it must fit the text plus 10+24+30 for the
		/// left strip and the arrow. Example at base scale: a caption measuring 60 gives 70 on a
		/// bar and 124 in a list.
		/// </summary>
		internal override void SetControlMinimumSize() {
			Graphics tmpGraphics = CreateGraphics();
			int minWidth = GetSizeFromDpiInt(25);
			int minHeight = GetSizeFromDpiInt(19);

			if (IsPopup())
				minHeight = GetSizeFromDpiInt(22);

			minWidth = Math.Max(minWidth, WidthInt);
			minHeight = Math.Max(minHeight, HeightInt);

			SizeF currSize = new SizeF();
			if (!IsPopup()) {
				currSize = WellelinService.GetStringSizeByHeight(tmpGraphics, Caption,
					ControlFont, OneLineHeight + GetSizeFromDpiInt(5), CurrFormat);
				minWidth = Math.Max(minWidth, Convert.ToInt32(currSize.Width) + GetSizeFromDpiInt(10));

			} else {
				currSize = WellelinService.GetStringSizeByHeight(tmpGraphics, Caption,
					ControlFont, OneLineHeight + GetSizeFromDpiInt(5), CurrFormat);
				minWidth = Math.Max(minWidth, Convert.ToInt32(currSize.Width) + GetSizeFromDpiInt(10) + GetSizeFromDpiInt(24) + GetSizeFromDpiInt(30));
			}
			MinimumSize = new Size(minWidth, minHeight);
			tmpGraphics.Dispose();
			SetControlSize();
		}
		/// <summary>
		/// Same stretch to the parent's MinimumChildControlsWidth as the other command bar
		/// controls. An open child list is also repainted after a size change.
		/// </summary>
		internal override void SetControlSize() {
			int currMinWidth = 0;
			if (Parent != null)
				currMinWidth = (Parent as WellelinControl).MinimumChildControlsWidth;
			Size minSize = MinimumSize;
			currMinWidth = Math.Max(minSize.Width, currMinWidth);
			Size = new Size(currMinWidth, MinimumSize.Height);

			Invalidate();

			if (ControlsList != null) {
				if (ControlsList.IsMenuShown) {
					ControlsList.Invalidate();
				}
			}
		}
		protected override void OnPaint(PaintEventArgs e) {
			SolidBrush BackgroundBrush = new SolidBrush(Color.FromArgb(0xF6, 0xF6, 0xF6));
			e.Graphics.FillRectangle(BackgroundBrush, DisplayRectangle);
			if (BackgroundBrush != null)
				BackgroundBrush.Dispose();
			if (!IsPopup()) {
				// On a bar, the hover highlight is suppressed while this popup's list is open, so
				// the normal bar gradient shows under the outline drawn below.
				if (IsMouseOver && EnabledState && !(ControlsList.IsMenuShown)) {
					LinearGradientBrush LeftRightBrush = null;
					LeftRightBrush = new LinearGradientBrush(new Rectangle(DisplayRectangle.X,
						DisplayRectangle.Y - 1, DisplayRectangle.Width, DisplayRectangle.Height + 2),
						Color.FromArgb(0xFF, 0xF2, 0xC9), Color.FromArgb(0xFF, 0xD2, 0x94),
						LinearGradientMode.Vertical);
					e.Graphics.FillRectangle(LeftRightBrush, DisplayRectangle);
					if (LeftRightBrush != null)
						LeftRightBrush.Dispose();
				} else {
                    if (ParentCommandBarView != null)
                    {
						Point tmpPoint = PointToClient(ParentCommandBarView.PointToScreen(new Point(ParentCommandBarView.CommandBarRectangle.X,
							ParentCommandBarView.CommandBarRectangle.Y)));
						Rectangle CurrParentRectangle = new Rectangle(tmpPoint.X, tmpPoint.Y,
							ParentCommandBarView.CommandBarRectangle.Width, ParentCommandBarView.CommandBarRectangle.Height);

						Rectangle topRectangle = new Rectangle(DisplayRectangle.X, CurrParentRectangle.Y + 1,
							DisplayRectangle.Width, Convert.ToInt32(CurrParentRectangle.Height/2) + 1);
						Rectangle bottomRectangle = new Rectangle(DisplayRectangle.X, CurrParentRectangle.Y + topRectangle.Height - 1,
							DisplayRectangle.Width, CurrParentRectangle.Height - topRectangle.Height);

						LinearGradientBrush UpDownBrushTop = new LinearGradientBrush(
							new Rectangle(topRectangle.X, topRectangle.Y - 1, topRectangle.Width, topRectangle.Height + 2),
							Color.FromArgb(0xDD, 0xEC, 0xFE), Color.FromArgb(0xCA, 0xDE, 0xF8), LinearGradientMode.Vertical);

						LinearGradientBrush UpDownBrushBottom = new LinearGradientBrush(
							new Rectangle(bottomRectangle.X, bottomRectangle.Y - 1, bottomRectangle.Width, bottomRectangle.Height + 2),
							Color.FromArgb(0xCA, 0xDE, 0xF8), Color.FromArgb(0x64, 0x94, 0xDB), LinearGradientMode.Vertical);

						e.Graphics.FillRectangle(UpDownBrushTop, topRectangle);
						e.Graphics.FillRectangle(UpDownBrushBottom, bottomRectangle);

						if (UpDownBrushTop != null)
							UpDownBrushTop.Dispose();
						if (UpDownBrushBottom != null)
							UpDownBrushBottom.Dispose();
                    }
                    else if (ParentMainMenuView != null)
                    {
						Point tmpPoint = PointToClient(ParentMainMenuView.PointToScreen(new Point(ParentMainMenuView.DisplayRectangle.X, ParentMainMenuView.DisplayRectangle.Y)));
						Rectangle CurrParentRectangle = new Rectangle(tmpPoint.X, tmpPoint.Y,
							ParentMainMenuView.DisplayRectangle.Width, ParentMainMenuView.DisplayRectangle.Height);

						LinearGradientBrush LeftRightBrush = new LinearGradientBrush(CurrParentRectangle,
							Color.FromArgb(0x9E, 0xBE, 0xF5), Color.FromArgb(0xC3, 0xDA, 0xF9),
							LinearGradientMode.Horizontal);
						e.Graphics.FillRectangle(LeftRightBrush, DisplayRectangle);
						if (LeftRightBrush != null)
							LeftRightBrush.Dispose();
					}
				}
			} else {
				// && binds tighter than ||, so an open list highlights the row even when it is
				// disabled or not hovered.
				if (IsMouseOver && EnabledState || ControlsList.IsMenuShown) {
					SolidBrush MouseOverBrush = new SolidBrush(Color.FromArgb(0xFF, 0xEE, 0xC2));
					e.Graphics.FillRectangle(MouseOverBrush, DisplayRectangle);
					if (MouseOverBrush != null)
						MouseOverBrush.Dispose();
					Pen targetPen = new Pen(Color.FromArgb(0x00, 0x00, 0x80));
					e.Graphics.DrawRectangle(targetPen, new Rectangle(DisplayRectangle.X,
						DisplayRectangle.Y, DisplayRectangle.Width - 1,
						DisplayRectangle.Height - 1));
					if (targetPen != null)
						targetPen.Dispose();
				} else {
					Rectangle rect1 = new Rectangle(DisplayRectangle.X, DisplayRectangle.Y,
						GetSizeFromDpiInt(23), DisplayRectangle.Height);
					Rectangle rect2 = new Rectangle(rect1.X, rect1.Y, Convert.ToInt32(rect1.Width) / 2 + 1, rect1.Height);
					Rectangle rect3 = new Rectangle(rect2.Right, rect1.Y, rect1.Width - rect2.Width, rect1.Height);
					LinearGradientBrush brush1 = new LinearGradientBrush(
						new Rectangle(rect2.X - 1, rect2.Y, rect2.Width + 2, rect2.Height),
						Color.FromArgb(0xDD, 0xEC, 0xFE), Color.FromArgb(0xCA, 0xDE, 0xF8),
						LinearGradientMode.Horizontal);
					LinearGradientBrush brush2 = new LinearGradientBrush(
						new Rectangle(rect3.X - 1, rect3.Y, rect3.Width + 2, rect3.Height),
						Color.FromArgb(0xCA, 0xDE, 0xF8), Color.FromArgb(0x64, 0x94, 0xDB),
						LinearGradientMode.Horizontal);
					e.Graphics.FillRectangle(brush1, rect2);
					e.Graphics.FillRectangle(brush2, rect3);
					if (brush1 != null)
						brush1.Dispose();
					if (brush2 != null)
						brush2.Dispose();
				}
			}
			// The outline appears whenever the list is open or the pointer is over the control,
			// enabled or not.
			if (ControlsList.IsMenuShown || IsMouseOver) {
				Pen myPen = new Pen(Color.FromArgb(0x00, 0x00, 0x80));
				e.Graphics.DrawRectangle(myPen, new Rectangle(DisplayRectangle.X,
					DisplayRectangle.Y, DisplayRectangle.Width - 1,
					DisplayRectangle.Height - 1));
				if (myPen != null)
					myPen.Dispose();
			}

			// Disabled captions use WellelinService.NotEnabledColor.
			SolidBrush ControlBrush = null;
			if (!EnabledState)
				ControlBrush = new SolidBrush(WellelinService.NotEnabledColor);
			else
				ControlBrush = new SolidBrush(Color.Black);
			// This hint stays set on e.Graphics for the rest of this paint, base.OnPaint included.
			e.Graphics.TextRenderingHint = TextRenderingHint.SingleBitPerPixelGridFit;
			Rectangle currArrowRectangle;
			// On a bar, the caption and arrow share a centred box 12 logical units high and as
			// wide as the text plus 13. Example: display width 80 and text 50 give a box 63 wide
			// at X offset (80-63)/2=8. The arrow is a 10 by 10 area starting 15 from the box's
			// right edge. The text rectangle is shifted right by CaptionLeftInterspace and
			// narrowed by the arrow width.
			if (!IsPopup()) {
				SizeF currSize = WellelinService.GetStringSizeByHeight(e.Graphics, Caption,
					ControlFont, OneLineHeight + GetSizeFromDpiInt(5), CurrFormat);
				int rectWidth = Convert.ToInt32(currSize.Width) + 1 + GetSizeFromDpiInt(12);

				Rectangle currTextRect = new Rectangle(DisplayRectangle.X +
					Convert.ToInt32((DisplayRectangle.Width - rectWidth) / 2),
					DisplayRectangle.Y + Convert.ToInt32((DisplayRectangle.Height - GetSizeFromDpiInt(12)) / 2) + 1,
					rectWidth, GetSizeFromDpiInt(12));
				currArrowRectangle = new Rectangle(currTextRect.Right - GetSizeFromDpiInt(15),
					currTextRect.Y, GetSizeFromDpiInt(10), GetSizeFromDpiInt(10));

				CurrFormat.Alignment = StringAlignment.Near;

				Rectangle TextDrawRect = new Rectangle(currTextRect.X + CaptionLeftInterspace,
					currTextRect.Y, currTextRect.Width - currArrowRectangle.Width, currTextRect.Height);

				e.Graphics.DrawString(Caption, ControlFont, ControlBrush,
					TextDrawRect, CurrFormat);
				CurrFormat.Alignment = StringAlignment.Center;
			} else {
				// In a list, the arrow takes a 16-unit column at the right edge. Text starts past
				// the 23-unit strip, one scaled unit and 5 unscaled pixels.
				currArrowRectangle = new Rectangle(DisplayRectangle.Right - GetSizeFromDpiInt(16),
					DisplayRectangle.Y, GetSizeFromDpiInt(16), DisplayRectangle.Height);

				CurrFormat.Alignment = StringAlignment.Near;
				Rectangle currTextRect = new Rectangle(DisplayRectangle.X + GetSizeFromDpiInt(1) + GetSizeFromDpiInt(23) + 5,
					DisplayRectangle.Y, DisplayRectangle.Width - GetSizeFromDpiInt(23) - 5, DisplayRectangle.Height);
				e.Graphics.DrawString(Caption, ControlFont, ControlBrush,
					currTextRect, CurrFormat);
				CurrFormat.Alignment = StringAlignment.Center;
			}
			if (ControlBrush != null)
				ControlBrush.Dispose();
			// The arrow comes from an embedded resource: h_arrow on a bar, v_arrow in a list. Both
			// resource names must exist in this assembly, because GetManifestResourceStream
			// returns null for an unknown name and Bitmap cannot be built from null.
			System.Reflection.Assembly thisExe = System.Reflection.Assembly.GetExecutingAssembly();
			System.IO.Stream ImgFile = null;

			if (!IsPopup()) {
				ImgFile = thisExe.GetManifestResourceStream("ObroVik.Design.resources.CommandBar.h_arrow.bmp");
			} else {
				ImgFile = thisExe.GetManifestResourceStream("ObroVik.Design.resources.CommandBar.v_arrow.bmp");
			}

			Bitmap bm = new Bitmap(ImgFile);
			bm.MakeTransparent(Color.Magenta);
			// Magenta pixels are made transparent, and the DPI-scaled image is centred in the
			// arrow area, shifted by one pixel each way.
			Rectangle ImgRect = new Rectangle(currArrowRectangle.X +
				Convert.ToInt32((currArrowRectangle.Width - GetSizeFromDpiInt(bm.Width)) / 2) + 1,
				currArrowRectangle.Y + Convert.ToInt32((currArrowRectangle.Height - GetSizeFromDpiInt(bm.Height)) / 2) + 1,
				GetSizeFromDpiInt(bm.Width), GetSizeFromDpiInt(bm.Height));
			e.Graphics.DrawImage(bm, ImgRect);

			if (bm != null)
				bm.Dispose();
			if (ImgFile != null)
				ImgFile.Dispose();
			base.OnPaint(e);
		}
		/// <summary>
		/// OpenMenu, ReOpenMenu and CloseMenu each hand the call to ControlsList when it exists and
		/// do nothing after Dispose.
		/// </summary>
		internal override void ReOpenMenu() {
			if (ControlsList != null) { 
				this.ControlsList.ReOpenMenu();
            }
		}
        internal override void OpenMenu()
        {
            if (ControlsList != null)
            {
                this.ControlsList.ShowMenu();
            }
        }
        internal override void CloseMenu() {
			if (ControlsList != null) { 
				this.ControlsList.CloseMenu();
            }
		}

		/// <summary>
		/// Tells whether the owning view's SelectedControl lies in a sub-menu related to this
		/// popup. With FirstStep true it checks this popup's own list items, then recurses into
		/// every sibling popup in the parent except this one. With FirstStep false, called on a
		/// sibling, it also matches that sibling, its list, its items and any nested popups. On the
		/// first step this popup's nested popups are not searched. The owning view is the first
		/// non-null of the three parent fields.
		/// </summary>
		internal bool IsSelectedControlInChildMenus(bool FirstStep) {
			WellelinControl targetCollection = null;
			if (FirstStep) {
				targetCollection = Parent as WellelinControl;
			}
			else {
				targetCollection = ControlsList;
			}
		
			if (targetCollection != null) {
				if (ParentCommandBarView != null) {
					if (!FirstStep && targetCollection == ParentCommandBarView.SelectedControl) { 
						return true;
					}
					if (!FirstStep && this == ParentCommandBarView.SelectedControl) { 
						return true;
					}
					foreach (WellelinControl child in ControlsList.LeftControls) {
						if (child == ParentCommandBarView.SelectedControl) { 
							return true;
						}
					}
					foreach (WellelinControl ch in targetCollection.LeftControls) {
						if (!FirstStep && ch == ParentCommandBarView.SelectedControl) { 
							return true;
						}
						if (ch is CommandBarPopup) {
							if (!FirstStep || ch != this) {
								if ((ch as CommandBarPopup).IsSelectedControlInChildMenus(false))
									return true;
							}
						}
					}
				}
				else if (ParentMainMenuView != null) {
					if (!FirstStep && targetCollection == ParentMainMenuView.SelectedControl) { 
						return true;
					}
					if (!FirstStep && this == ParentMainMenuView.SelectedControl) { 
						return true;
					}
					foreach (WellelinControl child in ControlsList.LeftControls) {
						if (child == ParentMainMenuView.SelectedControl) { 
							return true;
						}
					}
					foreach (WellelinControl ch in targetCollection.LeftControls) {
						if (!FirstStep && ch == ParentMainMenuView.SelectedControl) { 
							return true;
						}
						if (ch is CommandBarPopup) {
							if (!FirstStep || ch != this) {
								if ((ch as CommandBarPopup).IsSelectedControlInChildMenus(false))
									return true;
							}
						}
					}
				}
				else if (ParentContextMenuView != null) {
					if (!FirstStep && targetCollection == ParentContextMenuView.SelectedControl) {
						return true;
					}
					if (!FirstStep && this == ParentContextMenuView.SelectedControl) {
						return true;
					}
					foreach (WellelinControl child in ControlsList.LeftControls) {
						if (child == ParentContextMenuView.SelectedControl) {
							return true;
						}
					}
					foreach (WellelinControl ch in targetCollection.LeftControls) {
						if (!FirstStep && ch == ParentContextMenuView.SelectedControl) {
							return true;
						}
						if (ch is CommandBarPopup) {
							if (!FirstStep || ch != this) {
								if ((ch as CommandBarPopup).IsSelectedControlInChildMenus(false))
									return true;
							}
						}
					}
				}
			}
			return false;
		}
		/// <summary>
		/// A left click opens a closed list. On an open list it closes only when Parent is a bar,
		/// main menu or context menu view, so a click on an open popup inside another list leaves
		/// it open.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e) {
			if (e.Button == MouseButtons.Left) {
				if (!ControlsList.IsMenuShown) {
					OpenMenu();
				} else {
					if (Parent is CommandBarView)
						CloseMenu();
					else if (Parent is MainMenuView)
						CloseMenu();
					else if (Parent is ContextMenuView)
						CloseMenu();
				}
			}
			base.OnMouseDown(e);
		}
		/// <summary>
		/// Hover opens the list only inside another popup's list, only when it is closed, and only
		/// when the selection is not in this popup's items or a sibling's sub-menus.
		/// </summary>
		protected override void OnMouseEnter(EventArgs e) {
			if (ControlsList != null && !ControlsList.IsMenuShown
				&& Parent != null && Parent is CommandBarPopupItems && !IsSelectedControlInChildMenus(true))
				OpenMenu(); 
			base.OnMouseEnter(e);
		}
		/// <summary>
		/// Moving the control reopens an open list, which lets the list follow its new position.
		/// </summary>
		protected override void OnLocationChanged(EventArgs e) {
			if (ControlsList != null) {
				if (ControlsList.IsMenuShown)
					ControlsList.ReOpenMenu();
			}
			base.OnLocationChanged(e);
		}
		#endregion
	}
}
