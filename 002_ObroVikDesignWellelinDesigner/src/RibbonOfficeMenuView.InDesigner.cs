/*
 * Provides a scrollable design surface for an Office-style application menu, built around one root
 * RibbonOfficeMenuItems (MainItems) and two RibbonOfficeMenuEmpty fillers. Each paint draws a
 * frame of embedded bitmaps around MainItems, then resizes and moves MainItems and the fillers to
 * fit that frame. Setting CenterPopupsRectangle from the paint reopens any shown top-level popup,
 * so open popups follow the frame. SelectedControl raises a cancellable event, closes competing
 * menus and opens the menus leading to the new selection. WellelinChangeControlPos moves controls
 * during drag and drop and recalculates the layout of every parent it touches.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using System.IO;

using System.Runtime.InteropServices;

namespace ObroVik.Design.WellelinDesigner
{

	#region RibbonOfficeMenuView
	[ComVisible(false), ToolboxItem(false)]
	public class RibbonOfficeMenuView : WellelinControl
	{
		/// <summary>
		/// Left null by the constructor; Dispose disposes it and clears the reference.
		/// </summary>
		internal WellelinCustomContextMenu CustomContextMenu = null;

		/// <summary>
		/// UncheckAll clears this along with the Checked state of the children.
		/// </summary>
		internal WellelinControl LastCheckedLeftControl = null;

		public bool EnableDragAndDrop = false;

		public bool EnableCustomContextMenu = false;

		/// <summary>
		/// Disposed and cleared in Dispose, like CustomContextMenu.
		/// </summary>
		internal WellelinDragDropLine DragDropLine = null;

		private WellelinOfficeThemeStyleEnum officeStyle;
		private WellelinOfficeApplicationStyleEnum officeApplication;

		/// <summary>
		/// Starts false, so the first EndUpdate always re-measures tabs even if BeginUpdate was
		/// never called.
		/// </summary>
		private bool updateControlsSizes = false;

		private bool resetActivated = false;

		internal bool ResetActivated 
		{ 
			get 
			{
				return resetActivated;
			}
			set
			{
				resetActivated = value;
			}
		}

		/// <summary>
		/// When a newly selected control has AllowedCloseMenuIfSelected set, SelectedControl closes
		/// this menu and clears the field.
		/// </summary>
		internal WellelinControl LatestOpenedMenu = null;

		/// <summary>
		/// Never holds the view itself. Selecting MainItems is reported to handlers as the view,
		/// but MainItems is what gets stored.
		/// </summary>
		private WellelinControl selectedControl = null;

		/// <summary>
		/// Both are added to Controls in the constructor and moved by OnPaint to the right and
		/// bottom edges of the frame. Because AutoScroll is on, child positions count toward the
		/// scrollable area.
		/// </summary>
		private RibbonOfficeMenuEmpty EmptyControlRight = null;
		private RibbonOfficeMenuEmpty EmptyControlBottom = null;

		/// <summary>
		/// Root menu list. OnPaint positions it and only ever enlarges its width and height.
		/// </summary>
		public RibbonOfficeMenuItems MainItems = null;

		/// <summary>
		/// Area to the right of MainItems, recomputed on every paint through the
		/// CenterPopupsRectangle setter.
		/// </summary>
		private Rectangle centerPopupsRectangle = new Rectangle();

		#region Events

		/// <summary>
		/// Raised by the SelectedControl setter before a selection changes. Setting Cancel on the
		/// arguments keeps the old selection.
		/// </summary>
		public event WellelinBeforeSelectedChanged_EventHandler WellelinBeforeSelectedChanged;

		public event WellelinBeforeControlAdded_EventHandler WellelinBeforeControlAdded;

		/// <summary>
		/// Like the other Raise helpers below, this fires only when a handler is attached and
		/// passes the view as sender.
		/// </summary>
		internal void RaiseWellelinBeforeControlAdded(WellelinControlAddedEventArgs e)
		{
			if (this.WellelinBeforeControlAdded != null)
			{
				this.WellelinBeforeControlAdded(this, e);
			}
		}

		public event WellelinAfterControlAdded_EventHandler WellelinAfterControlAdded;

		internal void RaiseWellelinAfterControlAdded(WellelinControlAddedEventArgs e)
		{
			if (this.WellelinAfterControlAdded != null)
			{
				this.WellelinAfterControlAdded(this, e);
			}
		}

		public event WellelinBeforeControlRemoved_EventHandler WellelinBeforeControlRemoved;

		internal void RaiseWellelinBeforeControlRemoved(WellelinBeforeControlRemovedEventArgs e)
		{
			if (this.WellelinBeforeControlRemoved != null)
			{
				this.WellelinBeforeControlRemoved(this, e);
			}
		}

		public event WellelinBeforeControlMoved_EventHandler WellelinBeforeControlMoved;

		internal void RaiseWellelinBeforeControlMoved(WellelinBeforeControlMovedEventArgs e)
		{
			if (this.WellelinBeforeControlMoved != null)
			{
				this.WellelinBeforeControlMoved(this, e);
			}
		}

		/// <summary>
		/// WellelinChangeControlPos raises this on ParentOfficeMenuView before each position
		/// change. A handler that sets Cancel stops that move.
		/// </summary>
		public event WellelinBeforeControlChangedPosition_EventHandler WellelinBeforeControlChangedPosition;

		internal void RaiseWellelinBeforeControlChangedPosition(WellelinBeforeControlChangedPositionEventArgs e)
		{
			if (this.WellelinBeforeControlChangedPosition != null)
			{
				this.WellelinBeforeControlChangedPosition(this, e);
			}
		}

		public event WellelinControlDoubleClicked_EventHandler WellelinControlDoubleClicked;

		internal void RaiseWellelinControlDoubleClicked(WellelinControlDoubleClickedEventArgs e)
		{
			if (this.WellelinControlDoubleClicked != null)
			{
				this.WellelinControlDoubleClicked(this, e);
			}
		}

		public event WellelinControlRightMouseButtonUp_EventHandler WellelinControlRightMouseButtonUp;

		internal void RaiseWellelinControlRightMouseButtonUp(WellelinControlRightMouseButtonUpEventArgs e)
		{
			if (this.WellelinControlRightMouseButtonUp != null)
			{
				this.WellelinControlRightMouseButtonUp(this, e);
			}
		}

		#endregion Events

		#region properties

		/// <summary>
		/// Used by the style setters so that direct children repaint in the new theme, not only the
		/// view.
		/// </summary>
		private void InvalidateLeftControls()
		{
			foreach (WellelinControl item in this.LeftControls)
			{
				item.Invalidate();
			}
		}


		public WellelinOfficeThemeStyleEnum OfficeStyle
		{
			get
			{
				return this.officeStyle;
			}
			set
			{
				// Assigning the current value skips the repaint entirely.
				if (this.officeStyle == value)
				{
					return;
				}
				this.officeStyle = value;
				base.Invalidate();
				this.InvalidateLeftControls();
			}
		}

		public WellelinOfficeApplicationStyleEnum OfficeApplication
		{
			get
			{
				return this.officeApplication;
			}
			set
			{
				if (this.officeApplication == value)
				{
					return;
				}
				this.officeApplication = value;
				base.Invalidate();
				this.InvalidateLeftControls();
			}
		}

		internal bool UpdateControlsSizes
		{
			get
			{
				return this.updateControlsSizes;
			}
			set
			{
				// Only a change of value does anything, and only the false-to-true change does
				// real work.
				if (value == this.updateControlsSizes)
				{
					return;
				}
				this.updateControlsSizes = value;
				if (!this.updateControlsSizes)
				{
					return;
				}
				// Turning the flag on re-measures the columns of every WellelinTab among the left
				// controls. Other control kinds are not touched.
				foreach (WellelinControl item in this.LeftControls)
				{
					if (item is WellelinTab)
					{
						(item as WellelinTab).ResizeColums();
					}
				}
			}
		}

		/// <summary>
		/// No nesting count is kept: any number of BeginUpdate calls is undone by a single
		/// EndUpdate.
		/// </summary>
		public void BeginUpdate()
		{
			this.UpdateControlsSizes = false;
		}

		/// <summary>
		/// Re-measures tab columns only when the flag was off. A second EndUpdate in a row does
		/// nothing.
		/// </summary>
		public void EndUpdate()
		{
			this.UpdateControlsSizes = true;
		}

		public WellelinControl SelectedControl
		{
			get
			{
				return this.selectedControl;
			}
			set
			{
				// No RibbonOfficeMenuView, this one included, can become the selection.
				if (value is RibbonOfficeMenuView)
				{
					return;
				}
				// A list nested inside another list or a gallery cannot be selected. The current
				// selection is kept and no event is raised.
				if (value is RibbonOfficeMenuItems && (value as RibbonOfficeMenuItems).ParentMenu != null)
					if ((value as RibbonOfficeMenuItems).ParentMenu is RibbonOfficeMenuItems
						|| (value as RibbonOfficeMenuItems).ParentMenu is RibbonOfficeMenuGallery)
					{
						return;
					}
				// Reselecting the current control exits here, before any event is raised or any
				// menu is opened or closed.
				if (this.selectedControl == value)
				{
					return;
				}
				WellelinControl previousControl = this.selectedControl;
				// Handlers see the view instead of MainItems. The swap is reversed after the
				// event, so the stored value is still MainItems.
				if (value == this.MainItems)
				{
					value = this;
				}
				if (this.WellelinBeforeSelectedChanged != null)
				{
					string text = "";
					WellelinBeforeSelectedChangedEventArgs selectedChangedArgs =
						new WellelinBeforeSelectedChangedEventArgs(value, text);
					this.WellelinBeforeSelectedChanged(this, selectedChangedArgs);
					if (selectedChangedArgs.Cancel)
					{
						return;
					}
				}
				if (value == this)
				{
					value = this.MainItems;
				}
				// The old and new controls are both invalidated so each redraws its selection
				// state.
				this.selectedControl = value;
				if (previousControl != null)
				{
					previousControl.Invalidate();
				}
				this.selectedControl.Invalidate();
				// Either the recorded open menu is closed, or every sibling menu under the same
				// WellelinControl parent is closed. This leaves at most one popup open at that
				// level.
				if (this.LatestOpenedMenu != null && this.selectedControl.AllowedCloseMenuIfSelected)
				{
					this.LatestOpenedMenu.CloseMenu();
					this.LatestOpenedMenu = null;
				}
				else if (this.selectedControl.Parent != null && this.selectedControl.Parent is WellelinControl)
				{
					foreach (WellelinControl siblingControl in
						(this.selectedControl.Parent as WellelinControl).LeftControls)
					{
						if (siblingControl != this.selectedControl)
						{
							if (siblingControl is RibbonOfficeMenuSplitButton)
							{
								(siblingControl as RibbonOfficeMenuSplitButton).CloseMenu();
							}
							if (siblingControl is RibbonOfficeMenuItems)
							{
								(siblingControl as RibbonOfficeMenuItems).CloseMenu();
							}
							if (siblingControl is RibbonOfficeMenuGallery)
							{
								(siblingControl as RibbonOfficeMenuGallery).CloseMenu();
							}
						}
					}
				}
				// The new control opens its own popup when it is a split button, a list or a
				// gallery.
				if (this.selectedControl is RibbonOfficeMenuSplitButton)
				{
					(this.selectedControl as RibbonOfficeMenuSplitButton).OpenMenu();
				}
				else if (this.selectedControl is RibbonOfficeMenuItems)
				{
					(this.selectedControl as RibbonOfficeMenuItems).OpenMenu();
				}
				else if (this.selectedControl is RibbonOfficeMenuGallery)
				{
					(this.selectedControl as RibbonOfficeMenuGallery).OpenMenu();
				}
				// Controls outside these menu-entry kinds stop here. Menu entries also have the
				// menus above them opened.
				if (!(this.selectedControl is RibbonOfficeMenuSplitButton
					|| this.selectedControl is RibbonMenuItems
					|| this.selectedControl is RibbonOfficeMenuButton
					|| this.selectedControl is RibbonOfficeMenuCheckBox
					|| this.selectedControl is RibbonOfficeMenuSeparator
					|| this.selectedControl is RibbonOfficeMenuGallery
					|| this.selectedControl is RibbonOfficeMenuItem
					|| this.selectedControl is RibbonOfficeMenuItems))
				{
					return;
				}
				// Only RibbonOfficeMenuView is given as the type to match. When a view is found,
				// its MainItems opens the menus down to the selection.
				List<Type> parentTypes = new List<Type>();
				parentTypes.Add(typeof(RibbonOfficeMenuView));
				WellelinControl firstIncludeParentType =
					WellelinService.GetFirstIncludeParentType(this.selectedControl, parentTypes);
				if (firstIncludeParentType != null)
				{
					(firstIncludeParentType as RibbonOfficeMenuView).MainItems.OpenMenuToSelectedControl();
				}
				// A selected item is scrolled into view inside its parent, which is cast to a
				// gallery items container.
				if (this.selectedControl is RibbonOfficeMenuItem && this.selectedControl.Parent != null)
				{
					(this.selectedControl.Parent as RibbonOfficeMenuGalleryItemsContainer).
						ScrollControlIntoView(this.selectedControl);
				}
			}
		}

		/// <summary>
		/// These steps run whether disposing is true or false. The empty catch ensures base.Dispose
		/// is always reached. MainItems is disposed but its reference is not cleared.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			try
			{
				if (this.MainItems != null)
				{
					this.MainItems.Dispose();
				}
				if (this.CustomContextMenu != null)
				{
					this.CustomContextMenu.Dispose();
					this.CustomContextMenu = null;
				}
				if (this.DragDropLine != null)
				{
					this.DragDropLine.Dispose();
					this.DragDropLine = null;
				}
			}
			catch
			{
			}
			base.Dispose(disposing);
		}

		#endregion properties

		#region my vars
		/// <summary>
		/// WellelinChangeControlPos treats controls in this list as new. Dropping one attaches it
		/// to the target and removes it from the list.
		/// </summary>
		internal List<WellelinControl> AddedControls = new List<WellelinControl>();

		internal int OccupiedID = int.MinValue;

		public bool EnableDragAndDropPreviewLine = true;

		public bool EnableDPIScaling = true;

		#endregion my vars


		/// <summary>
		/// The view is its own ParentOfficeMenuView, so moves started on it use its own
		/// AddedControls list and events. The view is passed as both arguments when MainItems is
		/// created.
		/// </summary>
		public RibbonOfficeMenuView() : base()
		{
			this.CustomContextMenu = null;
			this.DragDropLine = null;
			this.OfficeStyle = WellelinOfficeThemeStyleEnum.Blue;
			this.OfficeApplication = WellelinOfficeApplicationStyleEnum.Word;
			this.ParentWellelinView = null;
			this.ParentRibbonView = null;
			this.ParentOfficeMenuView = this;
			this.IsDragAndDropAllowed = false;
			this.AutoScroll = true;
			TopControlsInterspace = 5;
			this.MainItems = new RibbonOfficeMenuItems(this, this);
			this.MainItems.ShowMenu();
			this.EmptyControlRight = new RibbonOfficeMenuEmpty(this);
			this.Controls.Add(this.EmptyControlRight);
			this.EmptyControlBottom = new RibbonOfficeMenuEmpty(this);
			this.Controls.Add(this.EmptyControlBottom);
		}

		/// <summary>
		/// Overridden to add nothing, so the view itself declares no drag-and-drop types.
		/// </summary>
		protected override void FillDragAndDropDefaultsLists()
		{
			
		}

		/// <summary>
		/// The frame is painted relative to DisplayRectangle, which shifts when scrolling, so the
		/// whole view is repainted on every scroll.
		/// </summary>
		protected override void OnScroll(ScrollEventArgs se)
		{
			base.Invalidate();
			base.OnScroll(se);
		}

		/// <summary>
		/// Repaints for the same reason as OnScroll, since the wheel also scrolls.
		/// </summary>
		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.Invalidate();
			base.OnMouseWheel(e);
		}


		/// <summary>
		/// The setter stores the rectangle and then reopens every popup currently shown by a
		/// gallery, list or split button among MainItems' direct children. Only shown popups are
		/// reopened, and they are then laid out in the new area.
		/// </summary>
		internal Rectangle CenterPopupsRectangle
		{
			get
			{
				return centerPopupsRectangle;
			}
			set
			{
				centerPopupsRectangle = value;
				foreach(WellelinControl wellelinControl in MainItems.LeftControls)
					if (wellelinControl is RibbonOfficeMenuGallery)
					{
						if ((wellelinControl as RibbonOfficeMenuGallery).ControlsList != null &&
						    (wellelinControl as RibbonOfficeMenuGallery).ControlsList.IsMenuShown)
							(wellelinControl as RibbonOfficeMenuGallery).ReOpenMenu();
					}
					else if (wellelinControl is RibbonOfficeMenuItems)
					{
						if ((wellelinControl as RibbonOfficeMenuItems).ControlsList != null &&
						    (wellelinControl as RibbonOfficeMenuItems).ControlsList.IsMenuShown)
							(wellelinControl as RibbonOfficeMenuItems).ReOpenMenu();
					}
					else if (wellelinControl is RibbonOfficeMenuSplitButton &&
					         (wellelinControl as RibbonOfficeMenuSplitButton).ControlsList != null &&
					         (wellelinControl as RibbonOfficeMenuSplitButton).ControlsList.IsMenuShown)
						(wellelinControl as RibbonOfficeMenuSplitButton).ReOpenMenu();
			}
		}


		/// <summary>
		/// The frame is drawn in three parts. The top row has left, center (stretched to
		/// MainItems.Width), center-right and right pieces. Then come the left and center-center
		/// columns, and finally the bottom row. Each bitmap is loaded from an embedded resource on
		/// every paint and disposed right after drawing. Sizes applied to MainItems here are used
		/// by the next paint.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			// The white fill covers DisplayRectangle, so it moves with the scroll position like
			// the rest of the frame.
			SolidBrush solidBrush = new SolidBrush(Color.White);
			e.Graphics.FillRectangle(solidBrush, DisplayRectangle);
			if (solidBrush != null)
			{
				solidBrush.Dispose();
			}

			Assembly resources = Assembly.GetExecutingAssembly();
			Stream bmpTopLeftStream = resources.GetManifestResourceStream(
				"ObroVik.Design.resources.OfficeMenu.top-left.bmp");
			Bitmap bmpTopLeft = new Bitmap(bmpTopLeftStream);
			Rectangle rectangleTopLeft = new Rectangle(
				DisplayRectangle.Left,
				DisplayRectangle.Top, 
				GetSizeFromDpiInt(bmpTopLeft.Size.Width), 
				GetSizeFromDpiInt(bmpTopLeft.Size.Height));
			e.Graphics.DrawImage(bmpTopLeft, rectangleTopLeft);
			bmpTopLeft.Dispose();
			bmpTopLeftStream.Dispose();

			// Keeps MainItems at least as wide as the top-left piece plus GetSizeFromDpiInt(10f).
			// For example, with a 40-pixel top-left piece and a result of 10, a width of 30 grows
			// to 50.
			if (MainItems.Width < rectangleTopLeft.Width + GetSizeFromDpiInt(10f))
				MainItems.Width = rectangleTopLeft.Width + GetSizeFromDpiInt(10f);

			resources = Assembly.GetExecutingAssembly();
			Stream bmpTopCenterStream = resources.GetManifestResourceStream(
				"ObroVik.Design.resources.OfficeMenu.top-center.bmp");
			Bitmap bmpTopCenter = new Bitmap(bmpTopCenterStream);
			int centerWidth = MainItems.Width;
			Rectangle rectangleTopCenter = new Rectangle(
				rectangleTopLeft.Right,
				DisplayRectangle.Top, 
				centerWidth,
				GetSizeFromDpiInt(bmpTopCenter.Size.Height));
			e.Graphics.DrawImage(bmpTopCenter, rectangleTopCenter);
			bmpTopCenter.Dispose();
			bmpTopCenterStream.Dispose();

			resources = Assembly.GetExecutingAssembly();
			Stream bmpTopCenterRightStream = resources.GetManifestResourceStream(
				"ObroVik.Design.resources.OfficeMenu.top-center-right.bmp");
			Bitmap bmpTopCenterRight = new Bitmap(bmpTopCenterRightStream);
			// This piece starts at MainItems.Right, not at the right edge of the top-center piece.
			Rectangle rectangleTopCenterRight = new Rectangle(
				MainItems.Right,
				DisplayRectangle.Top, 
				GetSizeFromDpiInt(bmpTopCenterRight.Size.Width), 
				GetSizeFromDpiInt(bmpTopCenterRight.Size.Height));
			e.Graphics.DrawImage(bmpTopCenterRight, rectangleTopCenterRight);
			bmpTopCenterRight.Dispose();
			bmpTopCenterRightStream.Dispose();

			// The top-right strip fills the rest of DisplayRectangle.Width and is skipped when no
			// room is left. With a width of 600 and a center-right piece ending at 450, it is 150
			// wide.
			int topRightWidth = DisplayRectangle.Width - rectangleTopCenterRight.Right;
			if (topRightWidth > 0)
			{
				resources = Assembly.GetExecutingAssembly();
				Stream bmpTopRightStream = resources.GetManifestResourceStream(
					"ObroVik.Design.resources.OfficeMenu.top-right.bmp");
				Bitmap bmpTopRight = new Bitmap(bmpTopRightStream);
				Rectangle rectangleTopRight = new Rectangle(
					rectangleTopCenterRight.Right, 
					DisplayRectangle.Top, 
					topRightWidth,
					GetSizeFromDpiInt(bmpTopRight.Size.Height));
				e.Graphics.DrawImage(bmpTopRight, rectangleTopRight);
				bmpTopRight.Dispose();
				bmpTopRightStream.Dispose();
			}

			// The height is at least MainItems.Height. For example, with MainItems at 300,
			// top-center at 60, top-left at 40 and GetSizeFromDpiInt(150f) at 150, the result is
			// max(300, 170) = 300.
			int centerLeftHeight = Math.Max(MainItems.Height, 
				rectangleTopCenter.Height - rectangleTopLeft.Height + GetSizeFromDpiInt(150f));
			resources = Assembly.GetExecutingAssembly();
			Stream bmpCenterLeftStream = resources.GetManifestResourceStream(
				"ObroVik.Design.resources.OfficeMenu.center-left.bmp");
			Bitmap bmpCenterLeft = new Bitmap(bmpCenterLeftStream);
			Rectangle rectangleCenterLeft = new Rectangle(
				DisplayRectangle.Left,
				rectangleTopLeft.Bottom,
				GetSizeFromDpiInt(bmpCenterLeft.Size.Width), 
				centerLeftHeight);
			e.Graphics.DrawImage(bmpCenterLeft, rectangleCenterLeft);
			bmpCenterLeft.Dispose();
			bmpCenterLeftStream.Dispose();

			resources = Assembly.GetExecutingAssembly();
			Stream bmpCenterCenterStream = resources.GetManifestResourceStream(
				"ObroVik.Design.resources.OfficeMenu.center-center.bmp");
			Bitmap bmpCenterCenter = new Bitmap(bmpCenterCenterStream);
			// For example, with a center-left height of 300, a center-right piece of 30 and a
			// top-center piece of 60, this gives 330.
			int centerCenterHeight = centerLeftHeight - rectangleTopCenterRight.Height 
				+ rectangleTopCenter.Height;
			Rectangle rectangleCenterCenter = new Rectangle(
				MainItems.Right, 
				rectangleTopCenterRight.Bottom,
				GetSizeFromDpiInt(bmpCenterCenter.Size.Width), 
				centerCenterHeight);
			e.Graphics.DrawImage(bmpCenterCenter, rectangleCenterCenter);
			bmpCenterCenter.Dispose();
			bmpCenterCenterStream.Dispose();

			// Worked through, Y equals the bottom of the top-center piece, which is where
			// MainItems starts. The height equals centerLeftHeight. Setting this property also
			// reopens any shown popups.
			this.CenterPopupsRectangle = new Rectangle(
				rectangleCenterCenter.X + 1, 
				rectangleCenterCenter.Y - rectangleTopCenterRight.Height + rectangleTopCenter.Height,
				rectangleCenterCenter.Width,
				rectangleCenterCenter.Height - rectangleTopCenter.Height + rectangleTopCenterRight.Height);

			resources = Assembly.GetExecutingAssembly();
			Stream bmpBottomLeftStream = resources.GetManifestResourceStream(
				"ObroVik.Design.resources.OfficeMenu.bottom-left.bmp");
			Bitmap bmpBottomLeft = new Bitmap(bmpBottomLeftStream);
			Rectangle rectangleBottomLeft = new Rectangle(
				DisplayRectangle.Left, 
				rectangleCenterLeft.Bottom,
				GetSizeFromDpiInt(bmpBottomLeft.Size.Width), 
				GetSizeFromDpiInt(bmpBottomLeft.Size.Height));
			e.Graphics.DrawImage(bmpBottomLeft, rectangleBottomLeft);
			bmpBottomLeft.Dispose();
			bmpBottomLeftStream.Dispose();

			resources = Assembly.GetExecutingAssembly();
			Stream bmpBottomRightStream = resources.GetManifestResourceStream(
				"ObroVik.Design.resources.OfficeMenu.bottom-right.bmp");
			Bitmap bmpBottomRight = new Bitmap(bmpBottomRightStream);
			// Aligned so that its right edge meets the right edge of the center-center column.
			Rectangle rectangleBottomRight = new Rectangle(
				rectangleCenterCenter.Right - GetSizeFromDpiInt(bmpBottomRight.Size.Width), 
				rectangleCenterLeft.Bottom,
				GetSizeFromDpiInt(bmpBottomRight.Size.Width), 
				GetSizeFromDpiInt(bmpBottomRight.Size.Height));
			e.Graphics.DrawImage(bmpBottomRight, rectangleBottomRight);
			bmpBottomRight.Dispose();
			bmpBottomRightStream.Dispose();

			resources = Assembly.GetExecutingAssembly();
			Stream bmpBottomCenterStream = resources.GetManifestResourceStream(
				"ObroVik.Design.resources.OfficeMenu.bottom-center.bmp");
			Bitmap bmpBottomCenter = new Bitmap(bmpBottomCenterStream);
			// For example, with center-center at 20, MainItems at 200 and bottom-right at 30, the
			// strip is 190 wide.
			Rectangle rectangleBottomCenter = new Rectangle(
				rectangleBottomLeft.Right,
				rectangleCenterLeft.Bottom,
				rectangleCenterCenter.Width + MainItems.Width - rectangleBottomRight.Width,
				GetSizeFromDpiInt(bmpBottomCenter.Size.Height));
			e.Graphics.DrawImage(bmpBottomCenter, rectangleBottomCenter);
			bmpBottomCenter.Dispose();
			bmpBottomCenterStream.Dispose();
			
			// MainItems is placed to the right of the left column and under the top-center piece.
			// It only grows: to the column's height and to the gap before the center-right piece,
			// minus one pixel.
			this.MainItems.Location = new Point(rectangleCenterLeft.Right, rectangleTopCenter.Bottom);
			if(this.MainItems.Height < rectangleCenterLeft.Height)
				this.MainItems.Height = rectangleCenterLeft.Height;
			if (this.MainItems.Width < rectangleTopCenterRight.Left - rectangleCenterLeft.Width - 1)
				this.MainItems.Width = rectangleTopCenterRight.Left - rectangleCenterLeft.Width - 1;

			// The right filler overlaps the center-right piece by one pixel, and the bottom filler
			// starts one pixel above the bottom edge of the frame.
			this.EmptyControlRight.Location = new Point(rectangleTopCenterRight.Right - 1, rectangleTopCenterRight.Top);
			this.EmptyControlBottom.Location = new Point(rectangleBottomLeft.Left, rectangleBottomLeft.Bottom - 1);

			// Called last, so handlers of the Paint event draw over the frame.
			base.OnPaint(e);

		}

		/// <summary>
		/// Iterates only the view's own LeftControls.
		/// </summary>
		internal void UncheckAll()
		{
			this.LastCheckedLeftControl = null;
			foreach (WellelinControl wellelinControl in this.LeftControls)
			{
				wellelinControl.Checked = false;
			}
		}

		/// <summary>
		/// Hidden children are skipped. Layout is suspended while the children are invalidated.
		/// </summary>
		internal void RefreshLeftControls()
		{
			this.SuspendLayout();
			foreach (Control control in this.LeftControls)
			{
				if (control.Visible)
				{
					control.Invalidate();
				}
			}
			this.ResumeLayout();
		}

		/// <summary>
		/// Moves ChangedControl relative to NewControl during drag and drop. newIndex -555 means no
		/// explicit index was given. In that case the position comes from NewControl or from
		/// NewPoint, a screen point. Every move raises WellelinBeforeControlChangedPosition first, and
		/// a cancelled move changes nothing.
		/// </summary>
		internal void WellelinChangeControlPos(
			WellelinControl ChangedControl, WellelinControl NewControl, Point NewPoint, int newIndex)
		{
			// Any exception ends the move without being reported, and it may do so after some
			// lists have already changed. The finally block pairs ResumeLayout with this
			// SuspendLayout on every exit path.
			try
			{
				this.SuspendLayout();
				// A null NewControl does nothing.
				if (NewControl != null)
				{
					// Branch for new controls. They are always appended, and no
					// WellelinBeforeControlChangedPosition event is raised for them.
					if (this.ParentOfficeMenuView != null && this.ParentOfficeMenuView.AddedControls.Contains(ChangedControl))
					{
						// A drop on the root list (no ParentMenu) is redirected into its
						// ControlsList.
						if (NewControl is RibbonOfficeMenuItems && (NewControl as RibbonOfficeMenuItems).ParentMenu == null)
						{
							NewControl = (NewControl as RibbonOfficeMenuItems).ControlsList;
						}
						// A new list dropped on a non-list target is removed from AddedControls.
						// Only a split-button target also adopts it, as its ControlsList.
						if (ChangedControl is RibbonOfficeMenuItems && !(NewControl is RibbonOfficeMenuItems))
						{
							this.ParentOfficeMenuView.AddedControls.Remove(ChangedControl);
							if (NewControl is RibbonOfficeMenuSplitButton)
							{
								(ChangedControl as RibbonOfficeMenuItems).ParentMenu = NewControl;
								(NewControl as RibbonOfficeMenuSplitButton).ControlsList =
									(ChangedControl as RibbonOfficeMenuItems);
							}
						}
						else
						{
							// A new list becomes a draggable entry with its own empty sub-list
							// before it is attached.
							if (ChangedControl is RibbonOfficeMenuItems)
							{
								ChangedControl.Visible = true;
								ChangedControl.IsMouseOverInvalidate = true;
								ChangedControl.IsDragAndDropAllowed = true;
								ChangedControl.HelperTextAllowed = false;
								ChangedControl.AllowedCloseMenuIfSelected = false;
								ChangedControl.EnabledStateAllowed = true;
								(ChangedControl as RibbonOfficeMenuItems).ControlsList = new RibbonOfficeMenuItems(
									this.ParentOfficeMenuView, ChangedControl);
							}
							this.ParentOfficeMenuView.AddedControls.Remove(ChangedControl);
							// The control is added both to LeftControls, which sets the layout
							// order, and to Controls, the WinForms child collection.
							NewControl.LeftControls.Add(ChangedControl);
							NewControl.Controls.Add(ChangedControl);
							NewControl.WellelinRecalcControls();
							NewControl.SetControlMinimumSize();
							NewControl.Invalidate();
							ChangedControl.SetControlMinimumSize();
							ChangedControl.SetControlSize();
							NewControl.WellelinResetControlsWidth();
						}
						return;
					}
					else
					{
						// Shuffle branch: the target's type is one ChangedControl may swap with,
						// and no explicit index was given.
						if (ChangedControl.DragAndDropShuffles.Contains(NewControl.GetType()) && newIndex == -555)
						{
							// Same parent: the dropped control lands just before the target. With
							// [A,B,C,D], moving A (index 0) onto C (index 2) gives index 1 after
							// the decrement, so the list becomes [B,A,C,D]. The event receives the
							// index before the decrement.
							if (ChangedControl.Parent == NewControl.Parent)
							{
								WellelinControl parentControl = (NewControl.Parent as WellelinControl);
								int newPosition = 0;
								int oldPosition = 0;
								if (parentControl != null)
								{
									newPosition = parentControl.LeftControls.IndexOf(NewControl);
									oldPosition = parentControl.LeftControls.IndexOf(ChangedControl);
								}
								WellelinBeforeControlChangedPositionEventArgs shuffleArgs =
									new WellelinBeforeControlChangedPositionEventArgs(ChangedControl, parentControl, newPosition);
								if (this.ParentOfficeMenuView != null)
								{
									this.ParentOfficeMenuView.RaiseWellelinBeforeControlChangedPosition(
										shuffleArgs);
								}
								if (shuffleArgs.Cancel)
								{
									return;
								}
								if (newPosition > oldPosition)
								{
									newPosition--;
								}
								if (parentControl != null)
								{
									parentControl.LeftControls.RemoveAt(oldPosition);
									parentControl.LeftControls.Insert(newPosition, ChangedControl);
									parentControl.WellelinRecalcControls();
									parentControl.SetControlMinimumSize();
								}
							}
							else
							{
								// Different parents: the control is inserted at the target's index
								// in the new parent, which puts it before the target.
								WellelinControl newParent = (NewControl.Parent as WellelinControl);
								WellelinControl oldParent = (ChangedControl.Parent as WellelinControl);
								int newParentIndex = 0;
								if (newParent != null)
								{
									newParentIndex = newParent.LeftControls.IndexOf(NewControl);
								}
								if (oldParent != null)
								{
									oldParent.LeftControls.IndexOf(ChangedControl);
								}
								WellelinBeforeControlChangedPositionEventArgs moveArgs =
									new WellelinBeforeControlChangedPositionEventArgs(ChangedControl, newParent, newParentIndex);
								if (this.ParentOfficeMenuView != null)
								{
									this.ParentOfficeMenuView.RaiseWellelinBeforeControlChangedPosition(
										moveArgs);
								}
								if (moveArgs.Cancel)
								{
									return;
								}
								if (oldParent != null)
								{
									oldParent.LeftControls.Remove(ChangedControl);
								}
								if (newParent != null)
								{
									// Assigning Parent moves the control between the WinForms
									// Controls collections. The LeftControls lists are updated
									// separately.
									ChangedControl.Parent = newParent;
									newParent.LeftControls.Insert(newParentIndex, ChangedControl);
									newParent.WellelinRecalcControls();
									newParent.SetControlMinimumSize();
								}
								if (oldParent != null)
								{
									oldParent.WellelinRecalcControls();
									oldParent.SetControlMinimumSize();
								}
								ChangedControl.SetControlSize();
							}
						}
						else if (WellelinService.IsIncludeParentType(NewControl, ChangedControl.DragAndDropParents))
						{
							bool indexSpecified = newIndex != -555;
							// The target is itself an allowed parent. An explicit index is used as
							// given; otherwise the index comes from the drop point.
							if (ChangedControl.DragAndDropParents.Contains(NewControl.GetType()))
							{
								WellelinControl targetParent = NewControl;
								WellelinControl oldParent = (ChangedControl.Parent as WellelinControl);
								int insertIndex = 0;
								if (indexSpecified)
								{
									insertIndex = newIndex;
								}
								else if (targetParent != null)
								{
									// The index falls after the last child whose bottom is above
									// the point. With child bottoms at 20, 40 and 60 and Y = 45,
									// the index is 2, between the second and third child.
									Point point = targetParent.PointToClient(NewPoint);
									insertIndex = 0;
									foreach (WellelinControl leftControl in targetParent.LeftControls)
									{
										if (leftControl.Bottom < point.Y)
										{
											insertIndex = targetParent.LeftControls.IndexOf(leftControl) + 1;
										}
										if (point.Y < leftControl.Bottom)
										{
											break;
										}
									}
								}
								WellelinBeforeControlChangedPositionEventArgs positionArgs =
									new WellelinBeforeControlChangedPositionEventArgs(ChangedControl, targetParent, insertIndex);
								if (this.ParentOfficeMenuView != null)
								{
									this.ParentOfficeMenuView.RaiseWellelinBeforeControlChangedPosition(
										positionArgs);
								}
								if (positionArgs.Cancel)
								{
									return;
								}
								// Parent is changed before the control is removed from the old
								// list.
								ChangedControl.Parent = targetParent;
								if (oldParent != null)
								{
									oldParent.LeftControls.Remove(ChangedControl);
								}
								if (targetParent != null)
								{
									// Clamped because removal from the old parent may have
									// shortened this list. An index of 7 into 3 children becomes
									// 3, which appends.
									if (insertIndex > targetParent.LeftControls.Count)
									{
										insertIndex = targetParent.LeftControls.Count;
									}
									targetParent.LeftControls.Insert(insertIndex, ChangedControl);
									if (ChangedControl.ParentOfficeMenuView != null)
									{
										ChangedControl.SetControlMinimumSize();
									}
									targetParent.WellelinRecalcControls();
									targetParent.SetControlMinimumSize();
								}
								if (oldParent != null)
								{
									oldParent.WellelinRecalcControls();
									oldParent.SetControlMinimumSize();
								}
								ChangedControl.SetControlSize();
							}
							else
							{
								// Only an ancestor of the target is an allowed parent. Explicit
								// indices are not supported here, so the call returns before any
								// event is raised.
								if (indexSpecified)
								{
									return;
								}
								WellelinControl targetParent = WellelinService.GetFirstIncludeParentType(
									NewControl, ChangedControl.DragAndDropParents);
								WellelinControl oldParent = (ChangedControl.Parent as WellelinControl);
								WellelinControl previousControlIncludeParentType = 
									WellelinService.GetPreviousControlIncludeParentType(
									NewControl, ChangedControl.DragAndDropParents);
								// The index is the position of the control returned by
								// GetPreviousControlIncludeParentType within targetParent, or 0
								// when either one is missing.
								int insertIndex = 0;
								if (targetParent != null && previousControlIncludeParentType != null)
								{
									insertIndex = targetParent.LeftControls.IndexOf(previousControlIncludeParentType);
								}
								if (oldParent != null)
								{
									oldParent.LeftControls.IndexOf(ChangedControl);
								}
								WellelinBeforeControlChangedPositionEventArgs positionArgs =
									new WellelinBeforeControlChangedPositionEventArgs(
									ChangedControl, targetParent, insertIndex);
								if (this.ParentOfficeMenuView != null)
								{
									this.ParentOfficeMenuView.RaiseWellelinBeforeControlChangedPosition(
										positionArgs);
								}
								if (positionArgs.Cancel)
								{
									return;
								}
								if (oldParent != null)
								{
									oldParent.LeftControls.Remove(ChangedControl);
								}
								// The control is reparented only when that child is under a
								// different parent than the control, or there is none (the first child).
								if (previousControlIncludeParentType == null || previousControlIncludeParentType.Parent != ChangedControl.Parent)
								{
									ChangedControl.Parent = (targetParent);
								}
								if (targetParent != null)
								{
									// This lowers the index by one rather than clamping it. For
									// example, 4 becomes 3 after the list shrank to 3.
									if (insertIndex > targetParent.LeftControls.Count)
									{
										insertIndex--;
									}
									targetParent.LeftControls.Insert(insertIndex, ChangedControl);
								}
								// In this branch the control is sized before its parents are
								// recalculated.
								ChangedControl.SetControlSize();
								if (targetParent != null)
								{
									targetParent.WellelinRecalcControls();
									targetParent.SetControlMinimumSize();
								}
								if (oldParent != null)
								{
									oldParent.WellelinRecalcControls();
									oldParent.SetControlMinimumSize();
								}
							}
						}
					}
				}
			}
			catch
			{
			}
			finally
			{
				this.ResumeLayout();
			}
		}

	}
	#endregion RibbonOfficeMenuView
}
