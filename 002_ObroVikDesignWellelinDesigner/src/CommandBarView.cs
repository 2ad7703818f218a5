/*
 * Lays out and paints a design-time command bar whose items are kept in LeftControls.
 * WellelinRecalcControls first gets the bar bounds from ResizeBaseRectangles. It then places each
 * item from left to right, with a small gap before grouped items, and parks a placeholder child
 * after the last one. OnPaint works out the same bounds again and draws the background, body
 * gradients, edges, corner pixels, a tiled grip image, group separators and, when the view itself
 * is selected, an outline. Selection, theme changes and update batching are handled here and
 * repaint the controls they affect. WellelinChangeControlPos carries out drag-and-drop moves
 * between containers: it raises WellelinBeforeControlChangedPosition so a handler can cancel
 * before any LeftControls list is edited, then re-runs layout on the containers involved.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ObroVik.Design.WellelinDesigner;

#endregion

namespace ObroVik.Design.WellelinDesigner
{
    /// <summary>
    /// Design-time preview of a command bar. Child items live in LeftControls, are laid out left to
    /// right by WellelinRecalcControls and are painted over a themed bar by OnPaint.
    /// </summary>
    [ToolboxItem(false), ComVisible(false)]
    public class CommandBarView : WellelinControl
    {
        /// <summary>
        /// Builds a view that acts as its own root. The placeholder child is the only control added
        /// directly here; items arrive through LeftControls and the move logic below.
        /// </summary>
        public CommandBarView()
        {
            CustomContextMenu = null;
            DragDropLine = null;

            // Defaults go through the property setters, which repaint the bar and each item in
            // LeftControls only when the value actually changes.
            OfficeStyle = WellelinOfficeThemeStyleEnum.Blue;
            OfficeApplication = WellelinOfficeApplicationStyleEnum.Word;

            // The Raise calls in WellelinChangeControlPos go through ParentCommandBarView, so
            // pointing it at this instance makes those events reach this view's own handlers.
            ParentCommandBarView = this;
            IsDragAndDropAllowed = false;

            // AutoScroll lets the view scroll when its children extend past the client area;
            // OnScroll and OnMouseWheel repaint afterwards because painting is placed relative to
            // DisplayRectangle.
            AutoScroll = true;

            TopControlsInterspace = GetSizeFromDpiInt(1);

            // Placeholder child that WellelinRecalcControls keeps to the right of the last item, just
            // below the bar.
            EmptyControl = new CommandBarEmpty(this);
            Controls.Add(EmptyControl);
        }

        #region WellelinBeforeSelectedChanged: event

        /// <summary>
        /// Raised by the SelectedControl setter before the new value is stored; a handler that sets
        /// Cancel keeps the old selection.
        /// </summary>
        public event WellelinBeforeSelectedChanged_EventHandler WellelinBeforeSelectedChanged;

        #endregion

        #region WellelinBeforeControlAdded: event

        public event WellelinBeforeControlAdded_EventHandler WellelinBeforeControlAdded;

        /// <summary>
        /// Each Raise method is internal and calls its event only when a handler is attached, so
        /// raising with no subscribers does nothing.
        /// </summary>
        internal void RaiseWellelinBeforeControlAdded(WellelinControlAddedEventArgs e)
        {
            if (WellelinBeforeControlAdded != null)
                WellelinBeforeControlAdded(this, e);
        }

        #endregion

        #region WellelinAfterControlAdded: event

        public event WellelinAfterControlAdded_EventHandler WellelinAfterControlAdded;

        internal void RaiseWellelinAfterControlAdded(WellelinControlAddedEventArgs e)
        {
            if (WellelinAfterControlAdded != null)
                WellelinAfterControlAdded(this, e);
        }

        #endregion

        #region WellelinBeforeControlRemoved: event

        public event WellelinBeforeControlRemoved_EventHandler WellelinBeforeControlRemoved;

        internal void RaiseWellelinBeforeControlRemoved(WellelinBeforeControlRemovedEventArgs e)
        {
            if (WellelinBeforeControlRemoved != null)
                WellelinBeforeControlRemoved(this, e);
        }

        #endregion

        #region WellelinBeforeControlMoved: event

        public event WellelinBeforeControlMoved_EventHandler WellelinBeforeControlMoved;

        internal void RaiseWellelinBeforeControlMoved(WellelinBeforeControlMovedEventArgs e)
        {
            if (WellelinBeforeControlMoved != null)
                WellelinBeforeControlMoved(this, e);
        }

        #endregion

        #region WellelinBeforeControlChangedPosition: event

        /// <summary>
        /// Raised by WellelinChangeControlPos before any LeftControls list is edited; if a handler
        /// sets Cancel, the move is abandoned and nothing is reparented.
        /// </summary>
        public event WellelinBeforeControlChangedPosition_EventHandler WellelinBeforeControlChangedPosition;

        internal void RaiseWellelinBeforeControlChangedPosition(WellelinBeforeControlChangedPositionEventArgs e)
        {
            if (WellelinBeforeControlChangedPosition != null)
                WellelinBeforeControlChangedPosition(this, e);
        }

        #endregion

        #region WellelinControlDoubleClicked: event

        public event WellelinControlDoubleClicked_EventHandler WellelinControlDoubleClicked;

        internal void RaiseWellelinControlDoubleClicked(WellelinControlDoubleClickedEventArgs e)
        {
            if (WellelinControlDoubleClicked != null)
                WellelinControlDoubleClicked(this, e);
        }

        #endregion

        #region WellelinControlRightMouseButtonUp: event

        public event WellelinControlRightMouseButtonUp_EventHandler WellelinControlRightMouseButtonUp;

        internal void RaiseWellelinControlRightMouseButtonUp(WellelinControlRightMouseButtonUpEventArgs e)
        {
            if (WellelinControlRightMouseButtonUp != null)
                WellelinControlRightMouseButtonUp(this, e);
        }

        #endregion

        #region Public property: OfficeStyle

        private WellelinOfficeThemeStyleEnum officeStyle;

        /// <summary>
        /// Used by both theme setters so that every item repaints along with the bar after a style
        /// change.
        /// </summary>
        private void InvalidateLeftControls()
        {
            foreach (WellelinControl MyControl in LeftControls)
            {
                MyControl.Invalidate();
            }
        }

        /// <summary>
        /// The Property OfficeStyle for CommandBarView
        /// </summary>
        public WellelinOfficeThemeStyleEnum OfficeStyle
        {
            get
            {
                return officeStyle;
            }
            set
            {
                // Assigning the current value does nothing; only a real change triggers the
                // repaints.
                if (officeStyle != value)
                {
                    officeStyle = value;

                    Invalidate();
                    InvalidateLeftControls();
                }
            }
        }

        /// <summary>
        /// The Property OfficeApplication for CommandBarView
        /// </summary>
        public WellelinOfficeApplicationStyleEnum OfficeApplication
        {
            get
            {
                return officeApplication;
            }
            set
            {
                if (officeApplication != value)
                {
                    officeApplication = value;

                    Invalidate();
                    InvalidateLeftControls();
                }
            }
        }

        private WellelinOfficeApplicationStyleEnum officeApplication;
        #endregion

        #region Internal property: UpdateControlsSizes

        private bool updateControlsSizes;

        /// <summary>
        /// Works as an update-finished flag: BeginUpdate clears it and EndUpdate sets it. Only the
        /// change from false to true does work, calling ResizeColums on each WellelinTab among the
        /// items. The field starts false, so the first EndUpdate resizes even without a matching
        /// BeginUpdate.
        /// </summary>
        internal bool UpdateControlsSizes
        {
            get
            {
                return updateControlsSizes;
            }
            set
            {
                // Assigning the same value returns here, so a second EndUpdate with no BeginUpdate
                // in between does not resize again.
                if (value == updateControlsSizes) return;
                    updateControlsSizes = value;

                if (updateControlsSizes)
                {
                    foreach (WellelinControl MyLeftControl in LeftControls)
                    {
                        if (MyLeftControl is WellelinTab)
                        {
                            (MyLeftControl as WellelinTab).ResizeColums();
                        }
                    }
                }
            }
        }

        #endregion

        #region Public methods: BeginUpdate, EndUpdate

        /// <summary>
        /// Calls do not nest: a single EndUpdate ends any number of earlier BeginUpdate calls.
        /// </summary>
        public void BeginUpdate()
        {
            UpdateControlsSizes = false;
        }

        public void EndUpdate()
        {
            UpdateControlsSizes = true;
        }

        #endregion

        #region Public property: SelectedControl

        internal bool ResetActivated;

        /// <summary>
        /// Read by the SelectedControl setter, which closes it when it is a CommandBarComboBox and
        /// the selection moves to another control.
        /// </summary>
        internal WellelinControl LatestOpenedMenu;

        private WellelinControl selectedControl;

        public WellelinControl SelectedControl
        {
            get
            {
                return selectedControl;
            }
            set
            {
                // The old value is kept so it can be repainted after the change.
                WellelinControl MyOldControl = this.selectedControl;

                if (MyOldControl != value)
                {
                    if (WellelinBeforeSelectedChanged != null)
                    {
                        string MyControlName = "";
                        WellelinBeforeSelectedChangedEventArgs MyArgs = new WellelinBeforeSelectedChangedEventArgs(value, MyControlName);
                        WellelinBeforeSelectedChanged(this, MyArgs);
                        // Returning here on Cancel leaves selectedControl unchanged and skips all
                        // of the repaints below.
                        if (MyArgs.Cancel) return;
                    }

                    selectedControl = value;

                    // Both the old and the new control are invalidated so that each repaints
                    // against the new SelectedControl value, as OnPaint does for the view itself.
                    // Either one may be null, for example when the selection is cleared.
                    if (MyOldControl != null)
                    {
                        MyOldControl.Invalidate();
                    }

                    if (selectedControl != null)
                    {
                        selectedControl.Invalidate();
                    }

                    // SelectedControl already returns the new value at this point, so the combo
                    // box whose menu was opened last is closed unless it is the control just
                    // selected. This setter does not reset LatestOpenedMenu.
                    if (LatestOpenedMenu != null && LatestOpenedMenu is CommandBarComboBox && LatestOpenedMenu != SelectedControl)
                    {
                        LatestOpenedMenu.CloseMenu();
                    }
                }
            }
        }

        #endregion

        #region Public variable: AddedControls

        /// <summary>
        /// WellelinChangeControlPos treats controls in this list as newly created. On their first
        /// drop they are taken off the list and appended to the drop target without raising
        /// WellelinBeforeControlChangedPosition, so any later drag uses the regular move branches.
        /// </summary>
        internal List<WellelinControl> AddedControls = new List<WellelinControl>();

        internal int OccupiedID = Int32.MinValue;

        #endregion

        public bool EnableDragAndDrop;

        public bool EnableDragAndDropPreviewLine = true;

        public bool EnableDPIScaling = true;

        internal WellelinCustomContextMenu CustomContextMenu;

        internal WellelinControl LastCheckedLeftControl;

        public bool EnableCustomContextMenu;

        internal WellelinDragDropLine DragDropLine;

        /// <summary>
        /// Releases the context menu and the drag-and-drop preview line before the base class. An
        /// exception from either disposal is caught so base.Dispose still runs, and the fields are
        /// set to null so a repeated Dispose skips them.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (CustomContextMenu != null)
                {
                    CustomContextMenu.Dispose();
                    CustomContextMenu = null;
                }

                if (DragDropLine != null)
                {
                    DragDropLine.Dispose();
                    DragDropLine = null;
                }
            }
            catch
            {
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets default lists for drag-and-drop operations
        /// </summary>
        protected override void FillDragAndDropDefaultsLists()
        {
        }

        #region Overrides: OnScroll, OnMouseWheel
        /// <summary>
        /// The whole control is invalidated, not only the scrolled strip, because OnPaint places
        /// everything from DisplayRectangle, which moves with the scroll position.
        /// </summary>
        protected override void OnScroll(ScrollEventArgs se)
        {
            this.Invalidate();
            base.OnScroll(se);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            this.Invalidate();
            base.OnMouseWheel(e);
        }
        #endregion

        #region CommandBarRectangle

        private Rectangle commandBarRectangle = new Rectangle();

        /// <summary>
        /// Bounds of the painted bar in client coordinates. ResizeBaseRectangles computes them, and
        /// OnPaint and WellelinRecalcControls read them to centre items, place separators and
        /// position the placeholder.
        /// </summary>
        internal Rectangle CommandBarRectangle
        {
            get
            {
                return commandBarRectangle;
            }
            set
            {
                commandBarRectangle = value;
            }
        }

        #endregion

        #region OnPaint
        /// <summary>
        /// Assigned once in the constructor and, being private, never replaced in this class;
        /// WellelinRecalcControls moves it on every layout.
        /// </summary>
        private CommandBarEmpty EmptyControl;
        protected override void OnPaint(PaintEventArgs e)
        {
            SolidBrush brush = new SolidBrush(Color.White);
            e.Graphics.FillRectangle(brush, DisplayRectangle);

            if (brush != null)
            {
                brush.Dispose();
            }

            Pen myPen = null;

            // Bounds are worked out again on every paint, so the bar follows item size changes
            // even when WellelinRecalcControls has not run since.
            ResizeBaseRectangles();

            // The background strip spans the full display width but only the bar height plus one
            // row. Its gradient brush is built over the whole DisplayRectangle, so the horizontal
            // run matches the view width rather than the strip.
            Rectangle rectBack = new Rectangle(DisplayRectangle.X, DisplayRectangle.Y, DisplayRectangle.Width, CommandBarRectangle.Height + 1);

            LinearGradientBrush theMainLGBrush = new LinearGradientBrush(DisplayRectangle, Color.FromArgb(158, 190, 245),
                                                                 Color.FromArgb(195, 218, 249), LinearGradientMode.Horizontal);
            e.Graphics.FillRectangle(theMainLGBrush, rectBack);

            if (theMainLGBrush != null)
            {
                theMainLGBrush.Dispose();
            }

            // The body is split into two halves, each inset one pixel at the sides. With a bar
            // height of 25, rect1 gets 25 / 2 + 1 = 13 rows starting one below the top. rect2
            // starts at Y + 12 with 25 - 13 = 12 rows, so the halves overlap by two rows and the
            // lower gradient, drawn second, covers the seam.
            Rectangle rect1 = new Rectangle(CommandBarRectangle.X + 1, CommandBarRectangle.Y + 1, CommandBarRectangle.Width - 2, Convert.ToInt32(CommandBarRectangle.Height / 2) + 1);
            Rectangle rect2 = new Rectangle(CommandBarRectangle.X + 1, CommandBarRectangle.Y + rect1.Height - 1, CommandBarRectangle.Width - 2, CommandBarRectangle.Height - rect1.Height);

            // Each gradient brush is one pixel larger than its rectangle above and below, so the
            // filled area lies inside a single gradient run.
            LinearGradientBrush lg1 = new LinearGradientBrush(new Rectangle(rect1.X, rect1.Y - 1, rect1.Width, rect1.Height + 2), Color.FromArgb(221, 236, 254),
                                                              Color.FromArgb(202, 222, 248), LinearGradientMode.Vertical);
            e.Graphics.FillRectangle(lg1, rect1);

            LinearGradientBrush lg2 = new LinearGradientBrush(new Rectangle(rect2.X, rect2.Y - 1, rect2.Width, rect2.Height + 2), Color.FromArgb(202, 222, 248),
                                                              Color.FromArgb(100, 148, 219), LinearGradientMode.Vertical);
            e.Graphics.FillRectangle(lg2, rect2);

            // The bottom and top lines run from X + 2 to Right - 3. They stop short of the corner
            // pixels filled further down at X + 1 and Right - 2.
            myPen = new Pen(Color.FromArgb(59, 97, 156), 1.0f);
            Point[] MyPoints = new Point[2];
            MyPoints[0] = new Point(CommandBarRectangle.Left + 2, CommandBarRectangle.Bottom - 1);
            MyPoints[1] = new Point(CommandBarRectangle.Right - 3, CommandBarRectangle.Bottom - 1);
            e.Graphics.DrawLines(myPen, MyPoints);
            if (myPen != null)
            {
                myPen.Dispose();
            }


            myPen = new Pen(Color.FromArgb(221, 236, 254), 1.0f);
            MyPoints = new Point[2];
            MyPoints[0] = new Point(CommandBarRectangle.Left + 2, CommandBarRectangle.Top);
            MyPoints[1] = new Point(CommandBarRectangle.Right - 3, CommandBarRectangle.Top);
            e.Graphics.DrawLines(myPen, MyPoints);
            if (myPen != null)
            {
                myPen.Dispose();
            }


            // The side edges reuse lg1 and lg2 as pen brushes, so each edge shades like the half
            // it borders; rect1.X - 1 is the bar's left column and rect1.Right its last column.
            // lg1 and lg2 are disposed only after these pens are done with them.
            myPen = new Pen(lg1, 1.0f);
            MyPoints = new Point[2];
            MyPoints[0] = new Point(rect1.X - 1, rect1.Y + 1);
            MyPoints[1] = new Point(rect1.X - 1, rect1.Bottom);
            e.Graphics.DrawLines(myPen, MyPoints);
            if (myPen != null)
            {
                myPen.Dispose();
            }

            myPen = new Pen(lg2, 1.0f);
            MyPoints = new Point[2];
            MyPoints[0] = new Point(rect2.X - 1, rect2.Y);
            MyPoints[1] = new Point(rect2.X - 1, rect2.Bottom - 2);
            e.Graphics.DrawLines(myPen, MyPoints);
            if (myPen != null)
            {
                myPen.Dispose();
            }

            myPen = new Pen(lg1, 1.0f);
            MyPoints = new Point[2];
            MyPoints[0] = new Point(rect1.Right, rect1.Y + 1);
            MyPoints[1] = new Point(rect1.Right, rect1.Bottom);
            e.Graphics.DrawLines(myPen, MyPoints);
            if (myPen != null)
            {
                myPen.Dispose();
            }

            myPen = new Pen(lg2, 1.0f);
            MyPoints = new Point[2];
            MyPoints[0] = new Point(rect2.Right, rect2.Y);
            MyPoints[1] = new Point(rect2.Right, rect2.Bottom - 2);
            e.Graphics.DrawLines(myPen, MyPoints);
            if (myPen != null)
            {
                myPen.Dispose();
            }


            if (lg1 != null)
            {
                lg1.Dispose();
            }
            if (lg2 != null)
            {
                lg2.Dispose();
            }



            // Rounds the corners with single pixels beside each corner, an opaque tone at the top
            // and an alpha-50 tone at the bottom. At the top, the corner pixel itself keeps the
            // background gradient.
            brush = new SolidBrush(Color.FromArgb(188, 212, 250));

            Rectangle rect = new Rectangle(CommandBarRectangle.X + 1, CommandBarRectangle.Y, 1, 1);
            e.Graphics.FillRectangle(brush, rect);

            rect.X = CommandBarRectangle.X;
            rect.Y = CommandBarRectangle.Y + 1;
            e.Graphics.FillRectangle(brush, rect);

            rect.X = CommandBarRectangle.Right - 2;
            rect.Y = CommandBarRectangle.Y;
            e.Graphics.FillRectangle(brush, rect);

            rect.X = CommandBarRectangle.Right - 1;
            rect.Y = CommandBarRectangle.Y + 1;
            e.Graphics.FillRectangle(brush, rect);

            brush.Dispose();
            brush = new SolidBrush(Color.FromArgb(50, 59, 97, 156));

            rect.X = CommandBarRectangle.X + 1;
            rect.Y = CommandBarRectangle.Bottom - 2;
            e.Graphics.FillRectangle(brush, rect);

            rect.X = CommandBarRectangle.X;
            rect.Y = CommandBarRectangle.Bottom - 3;
            e.Graphics.FillRectangle(brush, rect);

            rect.X = CommandBarRectangle.Right - 2;
            rect.Y = CommandBarRectangle.Bottom - 2;
            e.Graphics.FillRectangle(brush, rect);

            rect.X = CommandBarRectangle.Right - 1;
            rect.Y = CommandBarRectangle.Bottom - 3;
            e.Graphics.FillRectangle(brush, rect);

            brush.Dispose();

            // The grip image is read from an embedded resource on every paint. Magenta pixels are
            // made transparent so the bar shows through.
            Assembly MyAssembly = null;
            Stream myStream = null;
            MyAssembly = Assembly.GetExecutingAssembly();

            myStream = MyAssembly.GetManifestResourceStream("ObroVik.Design.resources.CommandBar.square.bmp");
            Bitmap image = new Bitmap(myStream);
            image.MakeTransparent(Color.Magenta);

            int x = CommandBarRectangle.X + GetSizeFromDpiInt(3);
            // Copies are tiled downward one scaled pixel apart, starting a scaled 5 plus one below
            // the display top. Tiling stops once a start position comes within a scaled 5 of the
            // display top plus the bar height.
            for (int y = this.DisplayRectangle.Y + GetSizeFromDpiInt(5) + 1; y + GetSizeFromDpiInt(5) < this.DisplayRectangle.Y + CommandBarRectangle.Height; y += GetSizeFromDpiInt(image.Size.Height) + GetSizeFromDpiInt(1))
            {
                rect = new Rectangle(x, y, GetSizeFromDpiInt(image.Size.Width), GetSizeFromDpiInt(image.Size.Height));
                e.Graphics.DrawImage(image, rect);
            }
            // GDI+ needs the stream to stay open while a bitmap built from it is in use, so the
            // stream is disposed only after the bitmap.
            image.Dispose();
            if (myStream != null)
            {
                myStream.Dispose();
            }

            bool DrawSep = false;

            // Only CommandBarButton, CommandBarEditBox, CommandBarComboBox and CommandBarPopup are
            // checked for BeginGroup, so items of any other type never get a separator.
            // WellelinRecalcControls repeats the same type chain, so both must list the same types
            // for the gaps and separators to line up.
            foreach (WellelinControl MyLeftControl in LeftControls)
            {
                DrawSep = false;
                // The first item never gets a separator, even when BeginGroup is set. This keeps
                // the painting in step with the extra gap added in WellelinRecalcControls.
                if (LeftControls.IndexOf(MyLeftControl) != 0)
                {
                    if (MyLeftControl is CommandBarButton)
                    {
                        if ((MyLeftControl as CommandBarButton).BeginGroup)
                        {
                            DrawSep = true;
                        }
                    }
                    else
                        if (MyLeftControl is CommandBarEditBox)
                        {
                            if ((MyLeftControl as CommandBarEditBox).BeginGroup)
                            {
                                DrawSep = true;
                            }
                        }
                        else
                            if (MyLeftControl is CommandBarComboBox)
                            {
                                if ((MyLeftControl as CommandBarComboBox).BeginGroup)
                                {
                                    DrawSep = true;
                                }
                            }
                            else
                                if (MyLeftControl is CommandBarPopup)
                                {
                                    if ((MyLeftControl as CommandBarPopup).BeginGroup)
                                    {
                                        DrawSep = true;
                                    }
                                }
                }

                if (DrawSep)
                {
                    myPen = new Pen(Color.FromArgb(106, 140, 203), 1.0f);

                    MyPoints = new Point[2];
                    // The dark and light lines sit 3 and 2 pixels left of the item, inside the
                    // 5-pixel gap that WellelinRecalcControls inserts before a group.
                    MyPoints[0] = new Point(MyLeftControl.Left - 3, CommandBarRectangle.Y + 4);
                    MyPoints[1] = new Point(MyLeftControl.Left - 3, CommandBarRectangle.Bottom - 7);
                    e.Graphics.DrawLines(myPen, MyPoints);
                    if (myPen != null)
                    {
                        myPen.Dispose();
                    }

                    myPen = new Pen(Color.FromArgb(241, 249, 255), 1.0f);
                    MyPoints = new Point[2];
                    MyPoints[0] = new Point(MyLeftControl.Left - 2, CommandBarRectangle.Y + 5);
                    MyPoints[1] = new Point(MyLeftControl.Left - 2, CommandBarRectangle.Bottom - 6);
                    e.Graphics.DrawLines(myPen, MyPoints);
                    if (myPen != null)
                    {
                        myPen.Dispose();
                    }

                }

            }

            // The outline is drawn only when the view itself is the selection. It starts one row
            // above the bar; because DrawRectangle covers one pixel more than its size, Width - 1
            // keeps it within the bar's columns and its bottom edge lands on the bar's last row.
            if (this == SelectedControl)
            {
                myPen = new Pen(Color.Black, 1.0f);
                e.Graphics.DrawRectangle(myPen, new Rectangle(CommandBarRectangle.X, CommandBarRectangle.Y - 1, CommandBarRectangle.Width - 1, CommandBarRectangle.Height));
                if (myPen != null)
                {
                    myPen.Dispose();
                }
            }

        }
        #endregion

        /// <summary>
        /// Bar height is the larger of a scaled 25 and the tallest item's MinimumSize.Height plus
        /// 3. Width is the larger of a scaled 33 and the distance from the bar's left edge to the
        /// rightmost item's Right, plus a scaled 4. With DisplayRectangle.X = 0, an item ending at
        /// 120 and the scaled 4 equal to 4, width is 120 - 2 + 4 = 122, so the bar spans 2 to 124.
        /// </summary>
        internal void ResizeBaseRectangles()
        {
            int MyHeight = GetSizeFromDpiInt(25);
            int MyWidth = GetSizeFromDpiInt(33);
            int MyX = 2;

            foreach (WellelinControl MyControl in LeftControls)
            {
                MyHeight = Math.Max(MyHeight, MyControl.MinimumSize.Height + 3);
                MyWidth = Math.Max(MyWidth, MyControl.Right - MyX - DisplayRectangle.X + GetSizeFromDpiInt(4));
            }

            CommandBarRectangle = new Rectangle(DisplayRectangle.X + MyX,
                DisplayRectangle.Y + 1,
                MyWidth,
                MyHeight);
        }

        /// <summary>
        /// Invalidates only visible items and skips hidden ones. ResumeLayout without arguments
        /// also lets any layout that was held back run afterwards.
        /// </summary>
        internal void RefreshLeftControls()
        {
            SuspendLayout();

            foreach (Control MyControl in LeftControls)
            {
                if (MyControl.Visible)
                {
                    MyControl.Invalidate();
                }
            }

            ResumeLayout();
        }

        /// <summary>
        /// Bounds come first because each item is centred in the current bar height; the width part
        /// uses item positions from the previous run and is corrected by OnPaint. Items are packed
        /// edge to edge from a scaled 10 past the display's left, and a grouped item other than the
        /// first gets 5 unscaled pixels before it. With X = 0, the scaled 10 equal to 10 and two
        /// 23-wide items, the second grouped: first at 10, second at 33 + 5 = 38, and the
        /// placeholder goes to 61 + 10 = 71.
        /// </summary>
        internal override void WellelinRecalcControls()
        {
            ResizeBaseRectangles();

            int MyBX = DisplayRectangle.X + GetSizeFromDpiInt(10);

            foreach (WellelinControl MyControl in LeftControls)
            {
                if (LeftControls.IndexOf(MyControl) != 0)
                {
                    if (MyControl is CommandBarButton)
                    {
                        if ((MyControl as CommandBarButton).BeginGroup)
                        {
                            MyBX = MyBX + 5;
                        }
                    }
                    else
                        if (MyControl is CommandBarEditBox)
                        {
                            if ((MyControl as CommandBarEditBox).BeginGroup)
                            {
                                MyBX = MyBX + 5;
                            }
                        }
                        else
                            if (MyControl is CommandBarComboBox)
                            {
                                if ((MyControl as CommandBarComboBox).BeginGroup)
                                {
                                    MyBX = MyBX + 5;
                                }
                            }
                            else
                                if (MyControl is CommandBarPopup)
                                {
                                    if ((MyControl as CommandBarPopup).BeginGroup)
                                    {
                                        MyBX = MyBX + 5;
                                    }
                                }
                }

                // Vertical centring uses integer division. A bar at Y 1 with height 25 and a
                // 22-high item gives 1 + 3 / 2 = 2, so an odd leftover pixel goes below the item.
                MyControl.Location = new Point(MyBX,
                                                        CommandBarRectangle.Y + Convert.ToInt32((CommandBarRectangle.Height - MyControl.Height) / 2));

                MyBX = MyBX + MyControl.Size.Width;
            }

            // The placeholder sits a scaled 10 to the right of the last item and one row under the
            // bar. Invalidate then triggers OnPaint, which works out the bar width again from the
            // new positions.
            EmptyControl.Location = new Point(MyBX + GetSizeFromDpiInt(10), CommandBarRectangle.Bottom + 1);
            Invalidate();
        }

        /// <summary>
        /// Moves ChangedControl relative to the drop target NewControl. The move goes into the same
        /// parent, into NewControl itself, or into the nearest allowed ancestor. newIndex of -555
        /// means that no explicit index was given. Apart from controls taken from AddedControls,
        /// handlers can veto the move through WellelinBeforeControlChangedPosition before anything
        /// changes.
        /// </summary>
        internal void WellelinChangeControlPos(WellelinControl ChangedControl, WellelinControl NewControl, Point NewPoint, int newIndex)
        {
            // Exceptions during the move are caught here and not rethrown. The finally block
            // always pairs the SuspendLayout below with ResumeLayout, including after every early
            // return.
            try
            {
                SuspendLayout();

                if (NewControl == null) return;

                // A control still in the root view's AddedControls is being placed for the first
                // time. It is appended to the end of NewControl's LeftControls and Controls
                // whatever NewPoint or newIndex say, and no position event is raised.
                if (ParentCommandBarView != null && ParentCommandBarView.AddedControls.Contains(ChangedControl))
                {
                    ParentCommandBarView.AddedControls.Remove(ChangedControl);

                    NewControl.LeftControls.Add(ChangedControl);
                    NewControl.Controls.Add(ChangedControl);

                    NewControl.WellelinRecalcControls();
                    NewControl.SetControlMinimumSize();

                    NewControl.Invalidate();

                    ChangedControl.SetControlMinimumSize();
                    ChangedControl.SetControlSize();

                    NewControl.WellelinResetControlsWidth();
                    return;
                }

                // Shuffle branch: the moving control may be reordered against the target's type
                // and no explicit index was passed, so the control takes the target's slot.
                if (ChangedControl.DragAndDropShuffles.Contains(NewControl.GetType()) && newIndex == -555 /* not defined */)
                {

                    if (ChangedControl.Parent == NewControl.Parent)
                    {
                        WellelinControl ParentCtrl = NewControl.Parent as WellelinControl;

                        int Index = 0;
                        int OldIndex = 0;
                        // If the shared parent is not a WellelinControl, both indexes stay 0 and
                        // the event is still raised, but nothing is moved.
                        if (ParentCtrl != null)
                        {
                            Index = ParentCtrl.LeftControls.IndexOf(NewControl);
                            OldIndex = ParentCtrl.LeftControls.IndexOf(ChangedControl);
                        }

                        WellelinBeforeControlChangedPositionEventArgs MyArgs = new WellelinBeforeControlChangedPositionEventArgs(ChangedControl, ParentCtrl, Index);

                        if (ParentCommandBarView != null)
                        {
                            ParentCommandBarView.RaiseWellelinBeforeControlChangedPosition(MyArgs);
                        }
                        if (MyArgs.Cancel) return;

                        // Removing the entry at OldIndex first shifts later items left, so a
                        // forward move lowers Index by one. With [A, B, C, D], moving A onto C
                        // turns Index 2 into 1 and gives [B, A, C, D]; moving D onto B keeps Index
                        // 1 and gives [A, D, B, C]. Handlers were given the index before this
                        // adjustment.
                        if (Index > OldIndex) Index--;

                        if (ParentCtrl != null)
                        {
                            ParentCtrl.LeftControls.RemoveAt(OldIndex);
                            ParentCtrl.LeftControls.Insert(Index, ChangedControl);
                            ParentCtrl.WellelinRecalcControls();
                            ParentCtrl.SetControlMinimumSize();
                        }
                    }
                    else
                    {
                        // Across containers, the control is inserted at the target's index in the
                        // target's container, so it lands just before the target.
                        WellelinControl NewParent = NewControl.Parent as WellelinControl;
                        WellelinControl OldParent = ChangedControl.Parent as WellelinControl;

                        int Index = 0, OldIndex;
                        Index = OldIndex = 0;

                        if (NewParent != null)
                        {
                            Index = NewParent.LeftControls.IndexOf(NewControl);
                        }
                        if (OldParent != null)
                        {
                            OldIndex = OldParent.LeftControls.IndexOf(ChangedControl);
                        }

                        WellelinBeforeControlChangedPositionEventArgs MyArgs = new WellelinBeforeControlChangedPositionEventArgs(ChangedControl, NewParent, Index);

                        if (ParentCommandBarView != null)
                        {
                            ParentCommandBarView.RaiseWellelinBeforeControlChangedPosition(MyArgs);
                        }
                        if (MyArgs.Cancel) return;

                        // The control leaves the old list before Parent is reassigned. Setting
                        // Control.Parent moves it into the new parent's Controls, while
                        // LeftControls is updated here by hand.
                        if (OldParent != null)
                        {
                            OldParent.LeftControls.Remove(ChangedControl);
                        }

                        if (NewParent != null)
                        {
                            ChangedControl.Parent = NewParent;

                            NewParent.LeftControls.Insert(Index, ChangedControl);
                            NewParent.WellelinRecalcControls();
                            NewParent.SetControlMinimumSize();
                        }

                        // Both containers are laid out again, the new one first, and the moved
                        // control is sized last.
                        if (OldParent != null)
                        {
                            OldParent.WellelinRecalcControls();
                            OldParent.SetControlMinimumSize();
                        }
                        ChangedControl.SetControlSize();
                    }
                }
                else
                {
                    // Otherwise the move happens only when WellelinService.IsIncludeParentType
                    // accepts NewControl for the control's DragAndDropParents; if it does not,
                    // nothing changes.
                    if (WellelinService.IsIncludeParentType(NewControl, ChangedControl.DragAndDropParents))
                    {
                        bool EnableIndex = (newIndex != -555);

                        // The target's own type is an allowed parent, so the control is dropped
                        // into the target itself.
                        if (ChangedControl.DragAndDropParents.Contains(NewControl.GetType()))
                        {
                            WellelinControl NewParent = NewControl;
                            WellelinControl OldParent = ChangedControl.Parent as WellelinControl;

                            int Index = 0;

                            if (EnableIndex)
                            {
                                Index = newIndex;
                            }
                            else if (NewParent != null)
                            {
                                // PointToClient treats NewPoint as screen coordinates. The index
                                // is one past the last item whose bottom lies above the drop
                                // point: with item bottoms 20, 40 and 60 and a drop at y 45, the
                                // loop gives 1, then 2, and stops at the third item, so the
                                // control goes before it. Only Y is compared, and an empty list
                                // gives 0.
                                Point NewLocation = NewParent.PointToClient(NewPoint);
                                Index = 0;
                                foreach (WellelinControl MyLeftControl in NewParent.LeftControls)
                                {
                                    if (MyLeftControl.Bottom < NewLocation.Y)
                                    {
                                        Index = NewParent.LeftControls.IndexOf(MyLeftControl) + 1;
                                    }
                                    if (NewLocation.Y < MyLeftControl.Bottom)
                                    {
                                        break;
                                    }
                                }
                            }
                            WellelinBeforeControlChangedPositionEventArgs MyArgs = new WellelinBeforeControlChangedPositionEventArgs(ChangedControl, NewParent, Index);

                            if (ParentCommandBarView != null)
                            {
                                ParentCommandBarView.RaiseWellelinBeforeControlChangedPosition(MyArgs);
                            }

                            if (MyArgs.Cancel) return;

                            ChangedControl.Parent = NewParent;

                            if (OldParent != null)
                            {
                                OldParent.LeftControls.Remove(ChangedControl);
                            }

                            if (NewParent != null)
                            {
                                // An explicit newIndex, or one computed while the control was
                                // still in the list, can exceed the count, so it is clamped to
                                // append at the end.
                                if (Index > NewParent.LeftControls.Count)
                                {
                                    Index = NewParent.LeftControls.Count;
                                }
                                NewParent.LeftControls.Insert(Index, ChangedControl);
                                if (ChangedControl.ParentOfficeMenuView != null)
                                {
                                    ChangedControl.SetControlMinimumSize();
                                }
                                NewParent.WellelinRecalcControls();
                                NewParent.SetControlMinimumSize();
                            }

                            if (OldParent != null)
                            {
                                OldParent.WellelinRecalcControls();
                                OldParent.SetControlMinimumSize();
                            }

                            ChangedControl.SetControlSize();
                        }
                        else
                        {
                            // This branch places the control in the first allowed ancestor of the
                            // target instead of the target, and a call that passes an explicit
                            // index returns here with nothing changed.
                            if (EnableIndex)
                            {
                                return;
                            }

                            // FirstParent and PrevControl come from WellelinService. The insert
                            // index is PrevControl's position in FirstParent, or 0 when either one
                            // is missing.
                            WellelinControl FirstParent = WellelinService.GetFirstIncludeParentType(NewControl, ChangedControl.DragAndDropParents);
                            WellelinControl OldParent = ChangedControl.Parent as WellelinControl;

                            WellelinControl PrevControl = WellelinService.GetPreviousControlIncludeParentType(NewControl, ChangedControl.DragAndDropParents);

                            int Index = 0;
                            if (FirstParent != null && PrevControl != null)
                            {
                                Index = FirstParent.LeftControls.IndexOf(PrevControl);
                            }
                            if (OldParent != null)
                            {
                                OldParent.LeftControls.IndexOf(ChangedControl);
                            }

                            WellelinBeforeControlChangedPositionEventArgs MyArgs = new WellelinBeforeControlChangedPositionEventArgs(ChangedControl, FirstParent, Index);

                            if (ParentCommandBarView != null)
                            {
                                ParentCommandBarView.RaiseWellelinBeforeControlChangedPosition(MyArgs);
                            }

                            if (MyArgs.Cancel) return;

                            if (OldParent != null)
                            {
                                OldParent.LeftControls.Remove(ChangedControl);
                            }

                            // Parent is reassigned only when PrevControl is missing or sits under
                            // a different parent from the moving control; otherwise the control
                            // keeps its current Parent.
                            if (PrevControl == null || PrevControl.Parent != ChangedControl.Parent)
                            {
                                ChangedControl.Parent = FirstParent;
                            }

                            if (FirstParent != null)
                            {
                                if (Index > FirstParent.LeftControls.Count)
                                {
                                    Index--;
                                }
                                FirstParent.LeftControls.Insert(Index, ChangedControl);
                            }

                            // Here the control is sized before the containers are laid out again,
                            // whereas the direct-drop branch runs SetControlSize last.
                            ChangedControl.SetControlSize();

                            if (FirstParent != null)
                            {
                                FirstParent.WellelinRecalcControls();
                                FirstParent.SetControlMinimumSize();
                            }

                            if (OldParent != null)
                            {
                                OldParent.WellelinRecalcControls();
                                OldParent.SetControlMinimumSize();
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
                ResumeLayout();
            }
        }
    }
}
