/*
 * Represents a command bar cell in the designer that carries no caption, only a fixed size and a
 * painted look. Each constructor stores the owning view in one of three parent-view fields, then
 * calls BaseInitialize. BaseInitialize sets the behaviour flags and ends with
 * SetControlMinimumSize, which sets a DPI-scaled minimum and then calls SetControlSize.
 * SetControlSize stretches the width to the parent's shared child width. OnPaint chooses its fill
 * by whether the control sits in a CommandBarPopupItems list, by hover and enabled state, and by
 * the parent view type, and finishes with a dashed outline.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;


namespace ObroVik.Design.WellelinDesigner {
	public class CommandBarAdvancedControl : WellelinControl {
		/// <summary>
		/// Adds five command bar control types to DragAndDropShuffles and three container types to
		/// DragAndDropParents; the same sets appear in CommandBarPopup.
		/// </summary>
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
		#region "private functions"
		/// <summary>
		/// The three constructors call this after storing their parent view. MinimumSize is reset
		/// to zero here and recomputed in the last step.
		/// </summary>
		private void BaseInitialize() {
			MinimumSize = new Size(0, 0);
			CaptionLeftInterspace = GetSizeFromDpiInt(1);
			IsMouseOverInvalidate = true;
			IsDragAndDropAllowed = true;
			HelperTextAllowed = false;
			AllowedCloseMenuIfSelected = false;
			EnabledStateAllowed = true;
			CheckedStateAllowed = false;
			// Runs after the flags are set, so the control gets its final minimum and actual Size
			// on construction.
			SetControlMinimumSize();
		}
		#endregion
		#region "public functions"
		/// <summary>
		/// Each constructor sets just one parent-view field. OnPaint tests ParentCommandBarView
		/// first, then ParentMainMenuView, and draws no parent-matched fill for a ContextMenuView
		/// owner.
		/// </summary>
		public CommandBarAdvancedControl(CommandBarView ParentView) {
			ParentCommandBarView = ParentView;
			BaseInitialize();
		}
		public CommandBarAdvancedControl(MainMenuView ParentView) {
			ParentMainMenuView = ParentView;
			BaseInitialize();
		}
		public CommandBarAdvancedControl(ContextMenuView ParentView) {
			ParentContextMenuView = ParentView;
			BaseInitialize();
		}
		#endregion
		/// <summary>
		/// True only when the direct parent is a CommandBarPopupItems list, which means a row in a
		/// dropped-down menu. While Parent is null, the result is false.
		/// </summary>
		private bool IsPopup() {
			if (Parent != null && Parent is CommandBarPopupItems)
				return true;
			else
				return false;
		}
		#region "internal functions"
		internal override void SetControlMinimumSize() {
			Graphics tmpGraphics = CreateGraphics();
			// The minimum is a fixed 25 by 22 logical units scaled by GetSizeFromDpiInt, whatever
			// the content.
			int minWidth = GetSizeFromDpiInt(25);
			int minHeight = GetSizeFromDpiInt(22);

			MinimumSize = new Size(minWidth, minHeight);
			tmpGraphics.Dispose();
			// Must follow the MinimumSize update so that Size takes on the new minimum.
			SetControlSize();
		}
		/// <summary>
		/// Width is the larger of MinimumSize.Width and the parent's MinimumChildControlsWidth, so
		/// rows in one list line up; height is always MinimumSize.Height. Example: a minimum of 25
		/// with a parent value of 120 gives a width of 120. The parent is cast to WellelinControl.
		/// </summary>
		internal override void SetControlSize() {
			int currMinWidth = 0;
			if (Parent != null)
				currMinWidth = (Parent as WellelinControl).MinimumChildControlsWidth;
			Size minSize = MinimumSize;
			currMinWidth = Math.Max(minSize.Width, currMinWidth);
			Size = new Size(currMinWidth, MinimumSize.Height);
			Invalidate();
		}
		protected override void OnPaint(PaintEventArgs e) {
			SolidBrush BackgroundBrush = new SolidBrush(Color.FromArgb(0xF6, 0xF6, 0xF6));
			e.Graphics.FillRectangle(BackgroundBrush, DisplayRectangle);
			if (BackgroundBrush != null)
				BackgroundBrush.Dispose();
			if (!IsPopup()) {
				if (IsMouseOver && EnabledState) {
					LinearGradientBrush LeftRightBrush = null;
					// The brush rectangle reaches one pixel above and below the fill, so the
					// filled area stays inside the gradient's span.
					LeftRightBrush = new LinearGradientBrush(new Rectangle(DisplayRectangle.X,
						DisplayRectangle.Y - 1, DisplayRectangle.Width, DisplayRectangle.Height + 2),
						Color.FromArgb(0xFF, 0xF2, 0xC9), Color.FromArgb(0xFF, 0xD2, 0x94),
						LinearGradientMode.Vertical);
					e.Graphics.FillRectangle(LeftRightBrush, DisplayRectangle);
					if (LeftRightBrush != null)
						LeftRightBrush.Dispose();
				} else {
					// The parent's CommandBarRectangle is mapped from parent client to screen to
					// this control's coordinates, so each cell paints its slice of one bar-wide
					// gradient. Example with parent height 26: the top band starts at parent Y+1
					// with height 26/2+1=14, and the bottom band starts at Y+13 with height 12,
					// drawn second over the top band's last two rows.
					if (ParentCommandBarView != null) {
						Point tmpPoint = PointToClient(ParentCommandBarView.PointToScreen(new Point(ParentCommandBarView.CommandBarRectangle.X,
							ParentCommandBarView.CommandBarRectangle.Y)));
						Rectangle CurrParentRectangle = new Rectangle(tmpPoint.X, tmpPoint.Y,
							ParentCommandBarView.CommandBarRectangle.Width, ParentCommandBarView.CommandBarRectangle.Height);

						Rectangle topRectangle = new Rectangle(DisplayRectangle.X, CurrParentRectangle.Y + 1,
							DisplayRectangle.Width, Convert.ToInt32(CurrParentRectangle.Height / 2) + 1);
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
					} else if (ParentMainMenuView != null) {
						// The horizontal gradient spans the whole main menu area mapped into this
						// control, so only the slice under this control is drawn.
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
				if (IsMouseOver && EnabledState) {
					SolidBrush MouseOverBrush = new SolidBrush(Color.FromArgb(0xFF, 0xEE, 0xC2));
					e.Graphics.FillRectangle(MouseOverBrush, DisplayRectangle);
					if (MouseOverBrush != null)
						MouseOverBrush.Dispose();
				} else {
					// In a list row, only a left strip 23 logical units wide is painted, in two
					// horizontal gradients. At base scale rect2 gets 23/2+1=12 and rect3 the other
					// 11, starting at rect2.Right. The rest stays the plain background.
					Rectangle rect1 = new Rectangle(DisplayRectangle.X, DisplayRectangle.Y,
						GetSizeFromDpiInt(23), DisplayRectangle.Height);
					Rectangle rect2 = new Rectangle(rect1.X, rect1.Y, Convert.ToInt32(rect1.Width) / 2 + 1, rect1.Height);
					Rectangle rect3 = new Rectangle(rect2.Right, rect1.Y, rect1.Width - rect2.Width, rect1.Height);
					LinearGradientBrush brush1 = new LinearGradientBrush(
						new Rectangle(rect2.X - 1, rect2.Y, rect2.Width + 2, rect2.Height),
						Color.FromArgb(0xDD, 0xEC, 0xFE), Color.FromArgb(0xCA, 0xDE, 0xF8), LinearGradientMode.Horizontal);
					LinearGradientBrush brush2 = new LinearGradientBrush(
						new Rectangle(rect3.X - 1, rect3.Y, rect3.Width + 2, rect3.Height),
						Color.FromArgb(0xCA, 0xDE, 0xF8), Color.FromArgb(0x64, 0x94, 0xDB), LinearGradientMode.Horizontal);
					e.Graphics.FillRectangle(brush1, rect2);
					e.Graphics.FillRectangle(brush2, rect3);
					if (brush1 != null)
						brush1.Dispose();
					if (brush2 != null)
						brush2.Dispose();
				}
			}
			Pen dashPen = new Pen(Color.Black);
			dashPen.DashPattern = new float[] { 1F, 1F };
			// Width and height are reduced by one because DrawRectangle draws one pixel past the
			// given size, which keeps the outline inside the control.
			e.Graphics.DrawRectangle(dashPen, new Rectangle(DisplayRectangle.X,
				DisplayRectangle.Y, DisplayRectangle.Width - 1,
				DisplayRectangle.Height - 1));
			if (dashPen != null)
				dashPen.Dispose();

			// Called last, so Paint handlers draw over this look.
			base.OnPaint(e);
		}
		#endregion
	}

}
