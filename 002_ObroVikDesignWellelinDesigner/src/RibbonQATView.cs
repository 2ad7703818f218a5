/*
 * Hosts a horizontal strip of buttons and separators (a WellelinControl root that is its own
 * ParentRibbonQATView), paints its background from embedded bitmaps and lays children out one
 * after another. Items kept in LeftControls are positioned by WellelinRecalcControls, starting at
 * QATRectangle, which ResizeBaseRectangles recomputes from the bitmap sizes. Each recalc stores
 * the summed child width in QATWidht, and the next paint uses that width for the center image.
 * Selection changes and drag-and-drop moves pass through cancellable "before" events raised on
 * this view. WellelinChangeControlPos moves, reorders or reparents a dragged control and then
 * recalculates the old and new parents.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Reflection;
using System.IO;
using System.Runtime.InteropServices;

namespace ObroVik.Design.WellelinDesigner
{
    /// <summary>
    /// Root view for the strip, hidden from the designer toolbox and from COM. The constructor sets
    /// ParentRibbonQATView to itself, so children built with this.ParentRibbonQATView report back
    /// here and raise their events through this instance.
    /// </summary>
    [ToolboxItem(false), ComVisible(false)]
    public class RibbonQATView : WellelinControl
    {
        /// <summary>
        /// Controls listed here take a separate path in WellelinChangeControlPos. They are removed
        /// from this list and appended to the drop target without raising any position event.
        /// </summary>
        internal List<WellelinControl> AddedControls = new List<WellelinControl>();

        /// <summary>
        /// Owned by this view and disposed in Dispose. It is never created in the code shown here.
        /// </summary>
        internal WellelinCustomContextMenu CustomContextMenu = null;
        internal WellelinControl LastCheckedLeftControl = null;

        public bool EnableDragAndDrop = false;

        public bool EnableDragAndDropPreviewLine = true;

        public bool EnableCustomContextMenu = false;

        public bool EnableDPIScaling = true;

        internal WellelinDragDropLine DragDropLine = null;

        /// <summary>
        /// Backing fields for OfficeStyle and OfficeApplication. Their setters skip equal values,
        /// so a redraw happens only when the value really changes.
        /// </summary>
        private WellelinOfficeThemeStyleEnum officeStyle;
        private WellelinOfficeApplicationStyleEnum officeApplication;

        /// <summary>
        /// False until the first EndUpdate. Only a false-to-true transition of UpdateControlsSizes
        /// makes tabs recompute their columns.
        /// </summary>
        private bool updateControlsSizes = false;

        internal bool ResetActivated = false;

        internal WellelinControl LatestOpenedMenu = null;

        /// <summary>
        /// Backing field for SelectedControl. OnPaint compares it with this to decide whether to
        /// outline the strip.
        /// </summary>
        private WellelinControl selectedControl;

        /// <summary>
        /// Trailing placeholder child. WellelinRecalcControls moves it past the last item, and
        /// SelectedControl refuses to select any RibbonQATEmpty.
        /// </summary>
        private RibbonQATEmpty EmptyControl;

        internal int OccupiedID = Int32.MinValue;

        /// <summary>
        /// Area where the first child is placed: x right after the left image, y 6 scaled pixels
        /// below the top, height 22 scaled pixels. It is rebuilt by both OnPaint and
        /// ResizeBaseRectangles.
        /// </summary>
        private Rectangle QATRectangle = new Rectangle();

        /// <summary>
        /// Width of the stretched center image. It starts at 5 and is replaced by the summed child
        /// widths on each WellelinRecalcControls, so with no items it becomes 0.
        /// </summary>
        private int QATWidht = 5;

        /// <summary>
        /// Disposes the owned context menu and drag line once and nulls them, so a second Dispose
        /// call skips them. Exceptions from those calls are swallowed, so base.Dispose always runs.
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

        #region events

        /// <summary>
        /// Raised by the SelectedControl setter before the value is stored. Setting Cancel on the
        /// args keeps the old selection.
        /// </summary>
        public event WellelinBeforeSelectedChanged_EventHandler WellelinBeforeSelectedChanged;

        public event WellelinBeforeControlAdded_EventHandler WellelinBeforeControlAdded;
        internal void RaiseWellelinBeforeControlAdded(WellelinControlAddedEventArgs e)
        {
            if (WellelinBeforeControlAdded != null)
                WellelinBeforeControlAdded(this, e);
        }

        public event WellelinAfterControlAdded_EventHandler WellelinAfterControlAdded;
        internal void RaiseWellelinAfterControlAdded(WellelinControlAddedEventArgs e)
        {
            if (WellelinAfterControlAdded != null)
                WellelinAfterControlAdded(this, e);
        }

        public event WellelinBeforeControlRemoved_EventHandler WellelinBeforeControlRemoved;
        internal void RaiseWellelinBeforeControlRemoved(WellelinBeforeControlRemovedEventArgs e) 
        {
            if (WellelinBeforeControlRemoved != null)
                WellelinBeforeControlRemoved(this, e);
        }

        /// <summary>
        /// Declared like the others but not raised in this file. RaiseWellelinBeforeControlMoved
        /// only forwards to subscribers when some are attached.
        /// </summary>
        public event WellelinBeforeControlMoved_EventHandler WellelinBeforeControlMoved;
        internal void RaiseWellelinBeforeControlMoved(WellelinBeforeControlMovedEventArgs e)
        {
            if (WellelinBeforeControlMoved != null)
                WellelinBeforeControlMoved(this, e);
        }

        /// <summary>
        /// Raised by every branch of WellelinChangeControlPos except the AddedControls one, before
        /// any list is changed. Cancelling leaves the dragged control where it was.
        /// </summary>
        public event WellelinBeforeControlChangedPosition_EventHandler WellelinBeforeControlChangedPosition;
        internal void RaiseWellelinBeforeControlChangedPosition(WellelinBeforeControlChangedPositionEventArgs e)
        {
            if (WellelinBeforeControlChangedPosition != null)
                WellelinBeforeControlChangedPosition(this, e);
        }

        public event WellelinControlDoubleClicked_EventHandler WellelinControlDoubleClicked;
        internal void RaiseWellelinControlDoubleClicked(WellelinControlDoubleClickedEventArgs e)
        {
            if (WellelinControlDoubleClicked != null)
                WellelinControlDoubleClicked(this, e);
        }

        public event WellelinControlRightMouseButtonUp_EventHandler WellelinControlRightMouseButtonUp;
        internal void RaiseWellelinControlRightMouseButtonUp(WellelinControlRightMouseButtonUpEventArgs e)
        {
            if (WellelinControlRightMouseButtonUp != null)
                WellelinControlRightMouseButtonUp(this, e);
        }

        #endregion

        #region properties and method for fast Invalidate of the componnet

        /// <summary>
        /// Forces a repaint of each strip item so a theme change reaches children, not just this
        /// view's background.
        /// </summary>
        private void InvalidateLeftControls()
        {
            foreach (WellelinControl LeftControl in LeftControls)
            {
                LeftControl.Invalidate();
            }
        }

        // for invalidate all control from the collection !!!
        public WellelinOfficeThemeStyleEnum OfficeStyle
        {
            get { return officeStyle; }
            set
            {
                if (officeStyle == value)
                    return;
                officeStyle = value;
                Invalidate();
                InvalidateLeftControls();
            }
        }

        public WellelinOfficeApplicationStyleEnum OfficeApplication
        {
            get { return officeApplication; }
            set
            {
                if (officeApplication == value)
                    return;
                officeApplication = value;
                Invalidate();
                InvalidateLeftControls();
            }
        }

        /// <summary>
        /// Setting true after false makes every WellelinTab among the direct LeftControls resize
        /// its columns. Setting false, or repeating the current value, does nothing else.
        /// </summary>
        internal bool UpdateControlsSizes
        {
            get { return updateControlsSizes; }
            set
            {
                if (value == updateControlsSizes)
                    return;

                updateControlsSizes = value;
                if (updateControlsSizes)
                    foreach (WellelinControl LeftControl in LeftControls)
                        if (LeftControl as WellelinTab != null)
                            (LeftControl as WellelinTab).ResizeColums();
            }
        }

        /// <summary>
        /// Paired with EndUpdate. Calling EndUpdate twice without BeginUpdate in between resizes
        /// only once, because the setter ignores an unchanged value.
        /// </summary>
        public void BeginUpdate()
        {
            UpdateControlsSizes = false;
        }

        public void EndUpdate()
        {
            UpdateControlsSizes = true;
        }

        /// <summary>
        /// The setter rejects the placeholder, and does nothing when the value is unchanged.
        /// Handlers see the proposed control with an empty string. On acceptance both the old and
        /// the new control are invalidated so the outline moves, and null is allowed as a value to
        /// clear the selection.
        /// </summary>
        public WellelinControl SelectedControl
        {
            get
            {
                return selectedControl;
            }
            set
            {
                if (value as RibbonQATEmpty != null)
                    return;

                WellelinControl OldSelected = selectedControl;

                if (OldSelected != value)
                {
                    if (this.WellelinBeforeSelectedChanged != null)
                    {
                        string str = "";
                        WellelinBeforeSelectedChangedEventArgs args = new WellelinBeforeSelectedChangedEventArgs(
                                value,
                                str);
                        WellelinBeforeSelectedChanged(this, args);
                        if (args.Cancel)
                            return;
                    }
                    
                    selectedControl = value;

                    if (OldSelected != null)
                        OldSelected.Invalidate();
                    if (selectedControl != null)
                        selectedControl.Invalidate();
                }
            }
        }
        #endregion

        /// <summary>
        /// Sets theme defaults through the property setters, marks itself as its own
        /// ParentRibbonQATView, and disables dragging of the root itself. AutoScroll is enabled,
        /// which is why OnScroll and OnMouseWheel repaint.
        /// </summary>
        public RibbonQATView()
        {
            //---------------  init the base component   ---------------------
            CustomContextMenu = null;
            DragDropLine = null;
            OfficeStyle = WellelinOfficeThemeStyleEnum.Blue;
            OfficeApplication = WellelinOfficeApplicationStyleEnum.Word;
            ParentWellelinView = null;
            ParentRibbonView = null;
            ParentRibbonQATView = this;
            //-------------------------------------------------
            IsDragAndDropAllowed = false;
            //-------------------------------------------------
            this.AutoScroll = true;
            // Spacing and height are passed through GetSizeFromDpiInt, like the bitmap sizes in
            // OnPaint, so layout scales with the display.
            TopControlsInterspace = GetSizeFromDpiInt(4);
            //--------------------------------------------------
            QATHeight = GetSizeFromDpiInt(30);
            //--------------------------------------------------
            EmptyControl = new RibbonQATEmpty(this);
            // The placeholder is a real child control, positioned after the last item by
            // WellelinRecalcControls.
            this.Controls.Add(EmptyControl);
        }

        #region overriden base form methods

        //--------------- things for drag and drop of the components

        int QATHeight = 0;

        /// <summary>
        /// The root view fills no drag-and-drop default lists, so its own drag rules stay empty.
        /// </summary>
        protected override void FillDragAndDropDefaultsLists()
        {
            // nothing to do here, since this is the parent from the board ...
        }
        #endregion

        /// <summary>
        /// The background is painted relative to DisplayRectangle, which shifts with the scroll
        /// position under AutoScroll. Scrolling therefore needs a full repaint to keep the images
        /// aligned.
        /// </summary>
        protected override void OnScroll(ScrollEventArgs se)
        {
            Invalidate();
            base.OnScroll(se);
        }
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            Invalidate();
            base.OnMouseWheel(e);
        }

        /// <summary>
        /// Paints white, then four images from embedded resources left to right, with magenta made
        /// transparent. The images are left, stretched center (QATWidht wide), circle and right
        /// filler, and each one starts at the previous one's Right. The circle and right images
        /// start one pixel early so that they overlap and leave no seam. Each bitmap and stream is
        /// loaded and disposed on every paint.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            // Fill Background...
            SolidBrush br = new SolidBrush(Color.White);
            e.Graphics.FillRectangle(br, this.DisplayRectangle);
            if (br != null)
                br.Dispose();
            // draw the rectangle
            Pen p = null;

            // load and draw the left background

            Assembly asm = null;
            Stream stream = null;
            asm = Assembly.GetExecutingAssembly();
            stream = asm.GetManifestResourceStream("ObroVik.Design.resources.QAT.left-background.bmp");
            Bitmap bmpleft = new Bitmap(stream);
            bmpleft.MakeTransparent(Color.Magenta);
            Rectangle leftRect = new Rectangle(this.DisplayRectangle.Left, this.DisplayRectangle.Top, GetSizeFromDpiInt(bmpleft.Size.Width), GetSizeFromDpiInt(bmpleft.Size.Height));
            e.Graphics.DrawImage(bmpleft, leftRect);
            bmpleft.Dispose();
            stream.Dispose();

            // load and draw the center background
            asm = Assembly.GetExecutingAssembly();
            stream = asm.GetManifestResourceStream("ObroVik.Design.resources.QAT.center-background.bmp");
            Bitmap bmpcenter = new Bitmap(stream);
            bmpcenter.MakeTransparent(Color.Magenta);
            // Only this image ignores its bitmap width. With children 22, 22 and 6 wide, QATWidht
            // is 50, so the center spans 50 pixels right after the left image.
            Rectangle centerRect = new Rectangle(leftRect.Right, this.DisplayRectangle.Top, QATWidht, GetSizeFromDpiInt(bmpcenter.Size.Height));
            e.Graphics.DrawImage(bmpcenter, centerRect);
            bmpcenter.Dispose();
            stream.Dispose();

            // load and draw the right circle

            asm = Assembly.GetExecutingAssembly();
            stream = asm.GetManifestResourceStream("ObroVik.Design.resources.QAT.right-circle.bmp");
            Bitmap bmpcircle = new Bitmap(stream);
            bmpcircle.MakeTransparent(Color.Magenta);
            Rectangle circleRect = new Rectangle(centerRect.Right - 1, this.DisplayRectangle.Top, GetSizeFromDpiInt(bmpcircle.Size.Width), GetSizeFromDpiInt(bmpcircle.Size.Height));
            e.Graphics.DrawImage(bmpcircle, circleRect);
            bmpcircle.Dispose();
            stream.Dispose();

            // load and draw the right background

            asm = Assembly.GetExecutingAssembly();
            stream = asm.GetManifestResourceStream("ObroVik.Design.resources.QAT.right-background.bmp");
            Bitmap bmpright = new Bitmap(stream);
            bmpright.MakeTransparent(Color.Magenta);
            // Fills whatever remains to the right. For a 300-wide display rectangle starting at 0,
            // with the circle ending at 80, the image is 220 wide and starts at 79.
            Rectangle rightRect = new Rectangle(circleRect.Right - 1, this.DisplayRectangle.Top, this.DisplayRectangle.Width - circleRect.Right, GetSizeFromDpiInt(bmpright.Size.Height));
            e.Graphics.DrawImage(bmpright, rightRect);
            bmpright.Dispose();
            stream.Dispose();

            // create rectangle
            QATRectangle = new Rectangle(centerRect.X, centerRect.Y + GetSizeFromDpiInt(6), centerRect.Width, GetSizeFromDpiInt(22));

            // draw the rectangle if the control is selected
            if (this == SelectedControl)
            {
                p = new Pen(Color.Black, 1);
                e.Graphics.DrawRectangle(p, new Rectangle(QATRectangle.X - 1, QATRectangle.Y - 1, QATRectangle.Width + 1, QATRectangle.Height + 1));
                if (p != null)
                    p.Dispose();
            }
        }

        /// <summary>
        /// Repeats OnPaint's geometry without drawing, so child positions can be computed before a
        /// paint happens. Only QATRectangle is kept. Its position depends only on the left image
        /// and the display rectangle, not on QATWidht, so children never shift because of a stale
        /// width.
        /// </summary>
        internal void ResizeBaseRectangles()
        {
            Assembly asm = null;
            Stream stream = null;

            asm = Assembly.GetExecutingAssembly();
            stream = asm.GetManifestResourceStream("ObroVik.Design.resources.QAT.left-background.bmp");
            Bitmap bmpleft = new Bitmap(stream);
            Rectangle leftRect = new Rectangle(this.DisplayRectangle.Left, this.DisplayRectangle.Top, GetSizeFromDpiInt(bmpleft.Size.Width), GetSizeFromDpiInt(bmpleft.Size.Height));
            bmpleft.Dispose();
            stream.Dispose();

            asm = Assembly.GetExecutingAssembly();
            stream = asm.GetManifestResourceStream("ObroVik.Design.resources.QAT.center-background.bmp");
            Bitmap bmpcenter = new Bitmap(stream);
            Rectangle centerRect = new Rectangle(leftRect.Right, this.DisplayRectangle.Top, QATWidht, GetSizeFromDpiInt(bmpcenter.Size.Height));
            bmpcenter.Dispose();
            stream.Dispose();

            asm = Assembly.GetExecutingAssembly();
            stream = asm.GetManifestResourceStream("ObroVik.Design.resources.QAT.right-circle.bmp");
            Bitmap bmpcircle = new Bitmap(stream);
            Rectangle circleRect = new Rectangle(centerRect.Right - 1, this.DisplayRectangle.Top, GetSizeFromDpiInt(bmpcircle.Size.Width), GetSizeFromDpiInt(bmpcircle.Size.Height));
            bmpcircle.Dispose();
            stream.Dispose();

            asm = Assembly.GetExecutingAssembly();
            stream = asm.GetManifestResourceStream("ObroVik.Design.resources.QAT.right-background.bmp");
            Bitmap bmpright = new Bitmap(stream);
            Rectangle rightRect = new Rectangle(circleRect.Right - 1, this.DisplayRectangle.Top, this.DisplayRectangle.Width - circleRect.Right, GetSizeFromDpiInt(bmpright.Size.Height));
            bmpright.Dispose();
            stream.Dispose();

            // create rectangle
            QATRectangle = new Rectangle(centerRect.X, centerRect.Y + GetSizeFromDpiInt(6), centerRect.Width, GetSizeFromDpiInt(22));
        }

        /// <summary>
        /// Invalidates the visible items inside a layout suspension. Hidden items are skipped.
        /// </summary>
        internal void RefreshLeftControls()
        {
            this.SuspendLayout();
            foreach (Control current in LeftControls)
            {
                if (current.Visible)
                    current.Invalidate();
            }
            this.ResumeLayout();        
        }

        /// <summary>
        /// Places LeftControls in list order along one row at QATRectangle's top. If the scaled
        /// left image is 10 wide and the display rectangle starts at 0, items 22, 22 and 6 wide
        /// land at x 10, 32 and 54. The placeholder then goes 30 scaled pixels past the end (at 94
        /// when scaling leaves 30 unchanged), and QATWidht becomes 50 for the next paint.
        /// </summary>
        internal override void WellelinRecalcControls()
        {
            // resize base rectangles
            ResizeBaseRectangles();
            int currTop = QATRectangle.Top;
            int currLeft = QATRectangle.Left;
            int width = 0;
            //  now update the locations of the child controls, placed one after another
            foreach (WellelinControl childControl in LeftControls)
            {
                childControl.Location = new Point(currLeft, currTop);
                currLeft += childControl.Size.Width;
                
                width += childControl.Size.Width;
            }
            //--------------
            EmptyControl.Location = new Point(currLeft + GetSizeFromDpiInt(30), this.DisplayRectangle.Top);
            QATWidht = width;
            //--------------            
            this.Invalidate();
        }

        #region public methods

        /// <summary>
        /// Creates a button owned by this view and adds it both to LeftControls, which sets layout
        /// order, and to Controls, which makes it a WinForms child. The row is then relaid out and
        /// the minimum size updated. The caption argument is not used in this method.
        /// </summary>
        public WellelinControl AddRibbonQATButton(string newCaption)
        {
            RibbonQATButton newControl = new RibbonQATButton(this.ParentRibbonQATView);

            LeftControls.Add(newControl);
            this.Controls.Add(newControl);

            WellelinRecalcControls();

            this.SetControlMinimumSize();

            return newControl;
        }

        /// <summary>
        /// Same sequence as AddRibbonQATButton, but for a separator appended at the end of the row.
        /// </summary>
        public WellelinControl AddRibbonQATSeparator(string newCaption)
        {
            RibbonQATSeparator newControl = new RibbonQATSeparator(this.ParentRibbonQATView);

            LeftControls.Add(newControl);
            this.Controls.Add(newControl);

            WellelinRecalcControls();

            this.SetControlMinimumSize();

            return newControl;
        }
        #endregion

        /// <summary>
        /// Handles a drop of ChangedControl onto NewControl. A newIndex other than -555 is treated
        /// as an explicit insert position (calledFromAdded), and -555 means the position comes from
        /// the drop target or from NewPoint. Layout is suspended first, and the finally block
        /// resumes it even on the early returns. Any exception is caught and discarded, and lists
        /// already changed at that point stay changed.
        /// </summary>
        internal void WellelinChangeControlPos(WellelinControl ChangedControl, WellelinControl NewControl, Point NewPoint, int newIndex)
        {
            try
            {
                // dont know why but suspending layout works better
                // with big amount of docking and undocking controls
                this.SuspendLayout();

                if (NewControl == null)
                    return;

                #region new changes from the the references .. !!!

                // Pending added controls are appended to the end of the target. They get no event,
                // no index lookup and no detach from an old parent list.
                if (ParentRibbonQATView != null && ParentRibbonQATView.AddedControls.Contains(ChangedControl))
                {
                    ParentRibbonQATView.AddedControls.Remove(ChangedControl);
                    NewControl.LeftControls.Add(ChangedControl);
                    NewControl.Controls.Add(ChangedControl);
                    NewControl.WellelinRecalcControls();
                    NewControl.SetControlMinimumSize();
                    //--------------
                    NewControl.Invalidate();
                    ChangedControl.SetControlMinimumSize();
                    ChangedControl.SetControlSize();
                    NewControl.WellelinResetControlsWidth();
                    return;
                }

                #endregion

                #region shuffle new.

                // Shuffle: the dragged control trades place with a sibling type it lists in
                // DragAndDropShuffles. This happens only on the pointer path (newIndex == -555).
                if (ChangedControl.DragAndDropShuffles.Contains(NewControl.GetType()) && newIndex == -555)
                {
                    // shuffle
                    if (ChangedControl.Parent == NewControl.Parent)
                    {
                        WellelinControl oldParent = ((NewControl.Parent as WellelinControl));
                        int newIndex1 = 0;
                        int oldIndex1 = 0;
                        if (oldParent != null)
                        {
                            newIndex1 = oldParent.LeftControls.IndexOf(NewControl);
                            oldIndex1 = oldParent.LeftControls.IndexOf(ChangedControl);
                        }
                        //----------------
                        WellelinBeforeControlChangedPositionEventArgs e = new WellelinBeforeControlChangedPositionEventArgs(ChangedControl, oldParent, newIndex1);
                        //----------------
                        if (ParentRibbonQATView != null)
                            ParentRibbonQATView.RaiseWellelinBeforeControlChangedPosition(e);
                        if (e.Cancel)
                            return;

                        // Removing the dragged item first shifts later items left by one. With
                        // [A,B,C,D], dragging A (0) onto C (2) removes A to give [B,C,D] and
                        // inserts at 1, giving [B,A,C,D]. Dragging D (3) onto B (1) needs no
                        // adjustment and gives [A,D,B,C]. Note that the event was raised with the
                        // unadjusted index.
                        if (newIndex1 > oldIndex1)
                            newIndex1--;
                        if (oldParent != null)
                        {
                            oldParent.LeftControls.RemoveAt(oldIndex1);
                            oldParent.LeftControls.Insert(newIndex1, ChangedControl);

                            oldParent.WellelinRecalcControls();
                            oldParent.SetControlMinimumSize();
                        }
                        return;
                    }

                    // not the same parent -> 
                    WellelinControl newParent = (NewControl.Parent as WellelinControl);
                    WellelinControl oldParent1 = (ChangedControl.Parent as WellelinControl);
                    int newIndex2 = 0;
                    int oldIndex2 = 0;
                    if (newParent != null)
                    {
                        newIndex2 = newParent.LeftControls.IndexOf(NewControl);
                    }
                    if (oldParent1 != null)
                    {
                        oldIndex2 = oldParent1.LeftControls.IndexOf(ChangedControl);
                    }
                    //----------------
                    WellelinBeforeControlChangedPositionEventArgs e1 = new WellelinBeforeControlChangedPositionEventArgs(ChangedControl, newParent, newIndex2);
                    //----------------
                    if (ParentRibbonQATView != null)
                        ParentRibbonQATView.RaiseWellelinBeforeControlChangedPosition(e1);
                    if (e1.Cancel)
                        return;
                    //----------------
                    if (oldParent1 != null)
                    {
                        oldParent1.LeftControls.Remove(ChangedControl);
                    }
                    if (newParent != null)
                    {
                        // on insert/ add to the empty control, move the used Control 
                        // at the Parent Location
                        ChangedControl.Parent = newParent;
                        newParent.LeftControls.Insert(newIndex2, ChangedControl);

                        //--------------
                        newParent.WellelinRecalcControls();
                        newParent.SetControlMinimumSize();
                    }
                    if (oldParent1 != null)
                    {
                        oldParent1.WellelinRecalcControls();
                        oldParent1.SetControlMinimumSize();
                    }

                    ChangedControl.SetControlSize();

                }
                #endregion
                else if (WellelinService.IsIncludeParentType(NewControl, ChangedControl.DragAndDropParents))
                {
                    // Any explicit index means the caller chose the slot, so the pointer position
                    // is ignored.
                    bool calledFromAdded = newIndex != -555;

                    // The target itself is an accepted parent type, so the control goes inside it
                    // rather than beside it.
                    if (ChangedControl.DragAndDropParents.Contains(NewControl.GetType()))
                    {
                        // the normals group controls contains this parent in list
                        WellelinControl newParent = NewControl;
                        WellelinControl oldParent = (ChangedControl.Parent as WellelinControl);
                        int index = 0;
                        if (calledFromAdded)
                        {
                            index = newIndex;
                        }
                        else
                        {
                            if (newParent != null)
                            {
                                // Picks the slot from the pointer's vertical position. The index
                                // becomes one past the last item whose Bottom is above the
                                // pointer, and the loop stops at the first item reaching below it.
                                // With bottoms 20, 40 and 60 and a pointer y of 45, the index is
                                // 2.
                                Point local = newParent.PointToClient(NewPoint);
                                index = 0;
                                foreach (WellelinControl lc in newParent.LeftControls)
                                {
                                    if (lc.Bottom < local.Y)
                                    {
                                        index = newParent.LeftControls.IndexOf(lc) + 1;
                                    }
                                    if (local.Y < lc.Bottom)
                                        break;
                                }
                            }
                        }
                        WellelinBeforeControlChangedPositionEventArgs e1 = new WellelinBeforeControlChangedPositionEventArgs(ChangedControl, newParent, index);
                        if (ParentRibbonQATView != null)
                            ParentRibbonQATView.RaiseWellelinBeforeControlChangedPosition(e1);
                        if (e1.Cancel)
                            return;
                        ChangedControl.Parent = newParent;
                        //---------------
                        if (oldParent != null)
                        {
                            oldParent.LeftControls.Remove(ChangedControl);
                        }

                        if (newParent != null)
                        {
                            // An explicit index beyond the list end is clamped, so it appends
                            // instead of throwing.
                            if (index > newParent.LeftControls.Count)
                                index = newParent.LeftControls.Count;
                            newParent.LeftControls.Insert(index, ChangedControl);
                            if (ChangedControl.ParentOfficeMenuView != null)
                            {
                                ChangedControl.SetControlMinimumSize();
                            }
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
                    else if (calledFromAdded)
                    {
                        return;
                    }
                    else
                    {
                        // ok -> this is not an official child the  group or root class
                        // we have to find the first Control fro the drag-and-drop-parents list
                        // seek -< parent 
                        WellelinControl newParent = WellelinService.GetFirstIncludeParentType(NewControl, ChangedControl.DragAndDropParents);
                        // from where we take it !
                        WellelinControl oldParent = (ChangedControl.Parent as WellelinControl);
                        // wher i should insert it
                        WellelinControl newControl = WellelinService.GetPreviousControlIncludeParentType(NewControl, ChangedControl.DragAndDropParents);
                        //   ** the exchange is very simple !
                        int index = 0;
                        if (newParent != null && newControl != null)
                            index = newParent.LeftControls.IndexOf(newControl);
                        if (oldParent != null)
                        {
                            oldParent.LeftControls.IndexOf(ChangedControl);
                        }

                        WellelinBeforeControlChangedPositionEventArgs e1 = new WellelinBeforeControlChangedPositionEventArgs(ChangedControl, newParent, index);
                        if (ParentRibbonQATView != null)
                            ParentRibbonQATView.RaiseWellelinBeforeControlChangedPosition(e1);
                        if (e1.Cancel)
                            return;
                        //---------------
                        if (oldParent != null)
                        {
                            oldParent.LeftControls.Remove(ChangedControl);
                        }
                        // The control is reparented only when the preceding control lives under a
                        // different parent than the dragged one, or there is none (a drop on the first child).
                        if (newControl == null || newControl.Parent != ChangedControl.Parent)
                        {
                            ChangedControl.Parent = newParent;
                        }

                        // After the removal above the list may be shorter than the computed index,
                        // so an index one past the end is pulled back by one before insertion.
                        if (newParent != null)
                        {
                            if (index > newParent.LeftControls.Count)
                                index--;
                            newParent.LeftControls.Insert(index, ChangedControl);
                        }
                        // Size is reset before the relayout so the new parent places the control
                        // at its updated width. The new parent is then recalculated first,
                        // followed by the old one.
                        ChangedControl.SetControlSize();
                        if (newParent != null)
                        {
                            newParent.WellelinRecalcControls();
                            newParent.SetControlMinimumSize();
                        }
                        if (oldParent != null)
                        {
                            oldParent.WellelinRecalcControls();
                            oldParent.SetControlMinimumSize();
                        }
                    }
                }
            }
            catch
            {
            }
            finally
            {
                // Matches the SuspendLayout at the start. It runs on every exit, including early
                // returns and swallowed exceptions.
                this.ResumeLayout();
            }
        }
    }
}
