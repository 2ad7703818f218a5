/*
 * Draws a horizontal command bar and lays out its top-level controls, kept in LeftControls, from
 * left to right, acting as the root of a designer surface. ResizeBaseRectangles derives
 * CommandBarRectangle from those controls. WellelinRecalcControls and OnPaint both call it first,
 * then place the controls or draw the gradient background, grip squares, group separators and,
 * when the view itself is selected, a focus rectangle. The view holds the current selection, whose
 * change passes through a cancelable event, and offers before-events that code elsewhere in the
 * assembly raises through internal Raise methods. WellelinChangeControlPos moves a dragged control
 * between LeftControls lists and lays out both parents again afterwards.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Reflection;

namespace ObroVik.Design.WellelinDesigner
{
    /// <summary>
    /// The view is its own ParentMainMenuView, which the constructor sets. When
    /// WellelinChangeControlPos runs on this instance, it therefore reads this instance's
    /// AddedControls and raises WellelinBeforeControlChangedPosition on itself. The attributes keep
    /// the class out of the toolbox and hide it from COM.
    /// </summary>
    [ToolboxItem(false)]
    [System.Runtime.InteropServices.ComVisible(false)]
    public class MainMenuView : WellelinControl
    {
        /// <summary>
        /// Backing delegates for the events below. Each one is null while no handler is attached,
        /// and each Raise method and the SelectedControl setter check for null before invoking.
        /// </summary>
        private WellelinBeforeSelectedChanged_EventHandler WellelinBeforeSelectedChanged_event;
        private WellelinBeforeControlAdded_EventHandler WellelinBeforeControlAdded_event;
        private WellelinAfterControlAdded_EventHandler WellelinAfterControlAdded_event;
        private WellelinBeforeControlRemoved_EventHandler WellelinBeforeControlRemoved_event;
        private WellelinBeforeControlMoved_EventHandler WellelinBeforeControlMoved_event;
        private WellelinBeforeControlChangedPosition_EventHandler WellelinBeforeControlChangedPosition_event;
        private WellelinControlDoubleClicked_EventHandler WellelinControlDoubleClicked_event;
        private WellelinControlRightMouseButtonUp_EventHandler WellelinControlRightMouseButtonUp_event;
        #region Events
        /// <summary>
        /// Like every event in this region, the accessors update the backing field without a lock.
        /// They build a new combined delegate and publish it only if the field has not changed in
        /// the meantime.
        /// </summary>
        public event WellelinBeforeSelectedChanged_EventHandler WellelinBeforeSelectedChanged
        {
            add
            {
                // Snapshot of the current invocation list. The loop retries from the value
                // CompareExchange reports whenever another thread has replaced the list.
                WellelinBeforeSelectedChanged_EventHandler oldHandler = WellelinBeforeSelectedChanged_event;
                WellelinBeforeSelectedChanged_EventHandler assumed;
                do
                {
                    assumed = oldHandler;
                    // Combine appends value to the end of the list. With a null snapshot the
                    // result is just value, so the first subscriber needs no special case.
                    WellelinBeforeSelectedChanged_EventHandler newHandler = (WellelinBeforeSelectedChanged_EventHandler)System.Delegate.Combine(assumed, value);
                    // The new list is stored only if the field still holds the snapshot.
                    // CompareExchange returns what it actually found, and a mismatch means another
                    // add or remove won the race, so the loop rebuilds from that newer list.
                    oldHandler = System.Threading.Interlocked.CompareExchange<WellelinBeforeSelectedChanged_EventHandler>(ref WellelinBeforeSelectedChanged_event, newHandler, assumed);
                } while ((object)oldHandler != (object)assumed);
            }
            remove
            {
                WellelinBeforeSelectedChanged_EventHandler oldHandler = WellelinBeforeSelectedChanged_event;
                WellelinBeforeSelectedChanged_EventHandler assumed;
                do
                {
                    assumed = oldHandler;
                    // Remove drops the last occurrence of value. If value was never subscribed,
                    // the list comes back unchanged. Removing the only handler yields null, which
                    // the null checks treat as no subscribers.
                    WellelinBeforeSelectedChanged_EventHandler newHandler = (WellelinBeforeSelectedChanged_EventHandler)System.Delegate.Remove(assumed, value);
                    // Same compare-and-swap step as in add. A failed swap repeats the removal
                    // against the list another thread stored.
                    oldHandler = System.Threading.Interlocked.CompareExchange<WellelinBeforeSelectedChanged_EventHandler>(ref WellelinBeforeSelectedChanged_event, newHandler, assumed);
                } while ((object)oldHandler != (object)assumed);
            }
        }

        /// <summary>
        /// Raised through RaiseWellelinBeforeControlAdded. Its accessors follow the same lock-free
        /// pattern as WellelinBeforeSelectedChanged.
        /// </summary>
        public event WellelinBeforeControlAdded_EventHandler WellelinBeforeControlAdded
        {
            add
            {
                WellelinBeforeControlAdded_EventHandler oldHandler = WellelinBeforeControlAdded_event;
                WellelinBeforeControlAdded_EventHandler assumed;
                do
                {
                    assumed = oldHandler;
                    WellelinBeforeControlAdded_EventHandler newHandler = (WellelinBeforeControlAdded_EventHandler)System.Delegate.Combine(assumed, value);
                    oldHandler = System.Threading.Interlocked.CompareExchange<WellelinBeforeControlAdded_EventHandler>(ref WellelinBeforeControlAdded_event, newHandler, assumed);
                } while ((object)oldHandler != (object)assumed);
            }
            remove
            {
                WellelinBeforeControlAdded_EventHandler oldHandler = WellelinBeforeControlAdded_event;
                WellelinBeforeControlAdded_EventHandler assumed;
                do
                {
                    assumed = oldHandler;
                    WellelinBeforeControlAdded_EventHandler newHandler = (WellelinBeforeControlAdded_EventHandler)System.Delegate.Remove(assumed, value);
                    oldHandler = System.Threading.Interlocked.CompareExchange<WellelinBeforeControlAdded_EventHandler>(ref WellelinBeforeControlAdded_event, newHandler, assumed);
                } while ((object)oldHandler != (object)assumed);
            }
        }

        /// <summary>
        /// Invokes every handler synchronously with this view as sender. With no handlers attached
        /// it does nothing.
        /// </summary>
        internal void RaiseWellelinBeforeControlAdded(WellelinControlAddedEventArgs e)
        {
            if ((WellelinBeforeControlAdded_event != null))
            {
                WellelinBeforeControlAdded_event(this, e);
            }
        }

        /// <summary>
        /// Companion to WellelinBeforeControlAdded, raised through RaiseWellelinAfterControlAdded
        /// with the same kind of event args.
        /// </summary>
        public event WellelinAfterControlAdded_EventHandler WellelinAfterControlAdded
        {
            add
            {
                WellelinAfterControlAdded_EventHandler oldHandler = WellelinAfterControlAdded_event;
                WellelinAfterControlAdded_EventHandler assumed;
                do
                {
                    assumed = oldHandler;
                    WellelinAfterControlAdded_EventHandler newHandler = (WellelinAfterControlAdded_EventHandler)System.Delegate.Combine(assumed, value);
                    oldHandler = System.Threading.Interlocked.CompareExchange<WellelinAfterControlAdded_EventHandler>(ref WellelinAfterControlAdded_event, newHandler, assumed);
                } while ((object)oldHandler != (object)assumed);
            }
            remove
            {
                WellelinAfterControlAdded_EventHandler oldHandler = WellelinAfterControlAdded_event;
                WellelinAfterControlAdded_EventHandler assumed;
                do
                {
                    assumed = oldHandler;
                    WellelinAfterControlAdded_EventHandler newHandler = (WellelinAfterControlAdded_EventHandler)System.Delegate.Remove(assumed, value);
                    oldHandler = System.Threading.Interlocked.CompareExchange<WellelinAfterControlAdded_EventHandler>(ref WellelinAfterControlAdded_event, newHandler, assumed);
                } while ((object)oldHandler != (object)assumed);
            }
        }

        /// <summary>
        /// Calls the handlers in subscription order on the calling thread. A missing subscriber
        /// list makes the call a no-op.
        /// </summary>
        internal void RaiseWellelinAfterControlAdded(WellelinControlAddedEventArgs e)
        {
            if ((WellelinAfterControlAdded_event != null))
            {
                WellelinAfterControlAdded_event(this, e);
            }
        }

        /// <summary>
        /// Raised through RaiseWellelinBeforeControlRemoved. Add and remove retry until their swap
        /// of the backing field succeeds.
        /// </summary>
        public event WellelinBeforeControlRemoved_EventHandler WellelinBeforeControlRemoved
        {
            add
            {
                WellelinBeforeControlRemoved_EventHandler oldHandler = WellelinBeforeControlRemoved_event;
                WellelinBeforeControlRemoved_EventHandler assumed;
                do
                {
                    assumed = oldHandler;
                    WellelinBeforeControlRemoved_EventHandler newHandler = (WellelinBeforeControlRemoved_EventHandler)System.Delegate.Combine(assumed, value);
                    oldHandler = System.Threading.Interlocked.CompareExchange<WellelinBeforeControlRemoved_EventHandler>(ref WellelinBeforeControlRemoved_event, newHandler, assumed);
                } while ((object)oldHandler != (object)assumed);
            }
            remove
            {
                WellelinBeforeControlRemoved_EventHandler oldHandler = WellelinBeforeControlRemoved_event;
                WellelinBeforeControlRemoved_EventHandler assumed;
                do
                {
                    assumed = oldHandler;
                    WellelinBeforeControlRemoved_EventHandler newHandler = (WellelinBeforeControlRemoved_EventHandler)System.Delegate.Remove(assumed, value);
                    oldHandler = System.Threading.Interlocked.CompareExchange<WellelinBeforeControlRemoved_EventHandler>(ref WellelinBeforeControlRemoved_event, newHandler, assumed);
                } while ((object)oldHandler != (object)assumed);
            }
        }

        /// <summary>
        /// Passes the same args object to each handler in turn.
        /// </summary>
        internal void RaiseWellelinBeforeControlRemoved(WellelinBeforeControlRemovedEventArgs e)
        {
            if ((WellelinBeforeControlRemoved_event != null))
            {
                WellelinBeforeControlRemoved_event(this, e);
            }
        }

        /// <summary>
        /// Raised through RaiseWellelinBeforeControlMoved, with the same lock-free accessors as the
        /// other events.
        /// </summary>
        public event WellelinBeforeControlMoved_EventHandler WellelinBeforeControlMoved
        {
            add
            {
                WellelinBeforeControlMoved_EventHandler oldHandler = WellelinBeforeControlMoved_event;
                WellelinBeforeControlMoved_EventHandler assumed;
                do
                {
                    assumed = oldHandler;
                    WellelinBeforeControlMoved_EventHandler newHandler = (WellelinBeforeControlMoved_EventHandler)System.Delegate.Combine(assumed, value);
                    oldHandler = System.Threading.Interlocked.CompareExchange<WellelinBeforeControlMoved_EventHandler>(ref WellelinBeforeControlMoved_event, newHandler, assumed);
                } while ((object)oldHandler != (object)assumed);
            }
            remove
            {
                WellelinBeforeControlMoved_EventHandler oldHandler = WellelinBeforeControlMoved_event;
                WellelinBeforeControlMoved_EventHandler assumed;
                do
                {
                    assumed = oldHandler;
                    WellelinBeforeControlMoved_EventHandler newHandler = (WellelinBeforeControlMoved_EventHandler)System.Delegate.Remove(assumed, value);
                    oldHandler = System.Threading.Interlocked.CompareExchange<WellelinBeforeControlMoved_EventHandler>(ref WellelinBeforeControlMoved_event, newHandler, assumed);
                } while ((object)oldHandler != (object)assumed);
            }
        }

        /// <summary>
        /// Handlers run before control returns to the caller. No work is done when nothing is
        /// subscribed.
        /// </summary>
        internal void RaiseWellelinBeforeControlMoved(WellelinBeforeControlMovedEventArgs e)
        {
            if ((WellelinBeforeControlMoved_event != null))
            {
                WellelinBeforeControlMoved_event(this, e);
            }
        }

        /// <summary>
        /// WellelinChangeControlPos raises this event on ParentMainMenuView in each of its branches
        /// except the one that attaches a pending control from AddedControls. There, a handler that
        /// sets Cancel stops the move before any list is changed.
        /// </summary>
        public event WellelinBeforeControlChangedPosition_EventHandler WellelinBeforeControlChangedPosition
        {
            add
            {
                WellelinBeforeControlChangedPosition_EventHandler oldHandler = WellelinBeforeControlChangedPosition_event;
                WellelinBeforeControlChangedPosition_EventHandler assumed;
                do
                {
                    assumed = oldHandler;
                    WellelinBeforeControlChangedPosition_EventHandler newHandler = (WellelinBeforeControlChangedPosition_EventHandler)System.Delegate.Combine(assumed, value);
                    oldHandler = System.Threading.Interlocked.CompareExchange<WellelinBeforeControlChangedPosition_EventHandler>(ref WellelinBeforeControlChangedPosition_event, newHandler, assumed);
                } while ((object)oldHandler != (object)assumed);
            }
            remove
            {
                WellelinBeforeControlChangedPosition_EventHandler oldHandler = WellelinBeforeControlChangedPosition_event;
                WellelinBeforeControlChangedPosition_EventHandler assumed;
                do
                {
                    assumed = oldHandler;
                    WellelinBeforeControlChangedPosition_EventHandler newHandler = (WellelinBeforeControlChangedPosition_EventHandler)System.Delegate.Remove(assumed, value);
                    oldHandler = System.Threading.Interlocked.CompareExchange<WellelinBeforeControlChangedPosition_EventHandler>(ref WellelinBeforeControlChangedPosition_event, newHandler, assumed);
                } while ((object)oldHandler != (object)assumed);
            }
        }

        /// <summary>
        /// Called by WellelinChangeControlPos before it touches any LeftControls list. Cancel is
        /// read from e after this returns.
        /// </summary>
        internal void RaiseWellelinBeforeControlChangedPosition(WellelinBeforeControlChangedPositionEventArgs e)
        {
            if ((WellelinBeforeControlChangedPosition_event != null))
            {
                WellelinBeforeControlChangedPosition_event(this, e);
            }
        }

        /// <summary>
        /// Raised through RaiseWellelinControlDoubleClicked, with the shared accessor pattern.
        /// </summary>
        public event WellelinControlDoubleClicked_EventHandler WellelinControlDoubleClicked
        {
            add
            {
                WellelinControlDoubleClicked_EventHandler oldHandler = WellelinControlDoubleClicked_event;
                WellelinControlDoubleClicked_EventHandler assumed;
                do
                {
                    assumed = oldHandler;
                    WellelinControlDoubleClicked_EventHandler newHandler = (WellelinControlDoubleClicked_EventHandler)System.Delegate.Combine(assumed, value);
                    oldHandler = System.Threading.Interlocked.CompareExchange<WellelinControlDoubleClicked_EventHandler>(ref WellelinControlDoubleClicked_event, newHandler, assumed);
                } while ((object)oldHandler != (object)assumed);
            }
            remove
            {
                WellelinControlDoubleClicked_EventHandler oldHandler = WellelinControlDoubleClicked_event;
                WellelinControlDoubleClicked_EventHandler assumed;
                do
                {
                    assumed = oldHandler;
                    WellelinControlDoubleClicked_EventHandler newHandler = (WellelinControlDoubleClicked_EventHandler)System.Delegate.Remove(assumed, value);
                    oldHandler = System.Threading.Interlocked.CompareExchange<WellelinControlDoubleClicked_EventHandler>(ref WellelinControlDoubleClicked_event, newHandler, assumed);
                } while ((object)oldHandler != (object)assumed);
            }
        }

        /// <summary>
        /// Runs the double-click handlers with this view as sender. The call does nothing if none
        /// are attached.
        /// </summary>
        internal void RaiseWellelinControlDoubleClicked(WellelinControlDoubleClickedEventArgs e)
        {
            if ((WellelinControlDoubleClicked_event != null))
            {
                WellelinControlDoubleClicked_event(this, e);
            }
        }

        /// <summary>
        /// Raised through RaiseWellelinControlRightMouseButtonUp. Subscriptions are changed with
        /// the same compare-and-swap loop as the other events.
        /// </summary>
        public event WellelinControlRightMouseButtonUp_EventHandler WellelinControlRightMouseButtonUp
        {
            add
            {
                WellelinControlRightMouseButtonUp_EventHandler oldHandler = WellelinControlRightMouseButtonUp_event;
                WellelinControlRightMouseButtonUp_EventHandler assumed;
                do
                {
                    assumed = oldHandler;
                    WellelinControlRightMouseButtonUp_EventHandler newHandler = (WellelinControlRightMouseButtonUp_EventHandler)System.Delegate.Combine(assumed, value);
                    oldHandler = System.Threading.Interlocked.CompareExchange<WellelinControlRightMouseButtonUp_EventHandler>(ref WellelinControlRightMouseButtonUp_event, newHandler, assumed);
                } while ((object)oldHandler != (object)assumed);
            }
            remove
            {
                WellelinControlRightMouseButtonUp_EventHandler oldHandler = WellelinControlRightMouseButtonUp_event;
                WellelinControlRightMouseButtonUp_EventHandler assumed;
                do
                {
                    assumed = oldHandler;
                    WellelinControlRightMouseButtonUp_EventHandler newHandler = (WellelinControlRightMouseButtonUp_EventHandler)System.Delegate.Remove(assumed, value);
                    oldHandler = System.Threading.Interlocked.CompareExchange<WellelinControlRightMouseButtonUp_EventHandler>(ref WellelinControlRightMouseButtonUp_event, newHandler, assumed);
                } while ((object)oldHandler != (object)assumed);
            }
        }

        /// <summary>
        /// Forwards e unchanged to every handler. A missing handler list makes this a no-op.
        /// </summary>
        internal void RaiseWellelinControlRightMouseButtonUp(WellelinControlRightMouseButtonUpEventArgs e)
        {
            if ((WellelinControlRightMouseButtonUp_event != null))
            {
                WellelinControlRightMouseButtonUp_event(this, e);
            }
        }
        #endregion


        /// <summary>
        /// Repaints the bar's top-level controls after a style change. Control.Invalidate without
        /// arguments does not reach their own children, so only the direct entries of LeftControls
        /// are queued.
        /// </summary>
        private void InvalidateLeftControls()
        {
            foreach (WellelinControl wellelinControl in this.LeftControls)
            {
                wellelinControl.Invalidate();
            }
        }

        /// <summary>
        /// Current theme colour set, assigned Blue by the constructor.
        /// </summary>
        private WellelinOfficeThemeStyleEnum officeStyle;
        /// <summary>
        /// The setter ignores an assignment of the current value, so no repaint happens. A real
        /// change repaints the view and each control in LeftControls.
        /// </summary>
        public WellelinOfficeThemeStyleEnum OfficeStyle 
        {
            get 
            { 
                return officeStyle; 
            } 
            set 
            { 
                if (this.officeStyle == value)
                    return;
                this.officeStyle = value;
                this.Invalidate();
                this.InvalidateLeftControls();
            } 
        }

        /// <summary>
        /// Current application style, assigned Word by the constructor.
        /// </summary>
        private WellelinOfficeApplicationStyleEnum officeApplication;
        /// <summary>
        /// Same guard and repaint sequence as OfficeStyle.
        /// </summary>
        public WellelinOfficeApplicationStyleEnum OfficeApplication 
        {
            get 
            { 
                return this.officeApplication; 
            } 
            set 
            {
                if (this.officeApplication == value)
                    return;
                this.officeApplication = value;
                this.Invalidate();
                this.InvalidateLeftControls();
            }
        }

        /// <summary>
        /// Starts false. BeginUpdate and EndUpdate are the public way to toggle it.
        /// </summary>
        private bool updateControlsSizes;
        /// <summary>
        /// Only top-level WellelinTab entries of LeftControls are resized. A tab nested deeper in
        /// the tree is not reached by this loop.
        /// </summary>
        internal bool UpdateControlsSizes
        {
            get
            {
                return this.updateControlsSizes;
            }
            set
            {
                // Columns are resized on each change from false to true.
                if (value == this.updateControlsSizes)
                    return;
                this.updateControlsSizes = value;
                if (this.updateControlsSizes)
                {
                    foreach (WellelinControl control in this.LeftControls)
                    {
                        // Controls that are not WellelinTab give null here and are skipped.
                        WellelinTab tab = control as WellelinTab;
                        if (tab != null)
                            tab.ResizeColums();
                    }
                }
            }
        }
        internal bool ResetActivated = false;

        /// <summary>
        /// Controls waiting to be attached. WellelinChangeControlPos checks
        /// ParentMainMenuView.AddedControls, and when the dragged control is listed, it removes the
        /// control and adds it straight to the target without raising the position-changed event.
        /// </summary>
        internal List<WellelinControl> AddedControls = new List<WellelinControl>();
        internal WellelinControl LatestOpenedMenu;
        internal WellelinControl LastCheckedLeftControl;
        internal int OccupiedID = Int32.MinValue;
       
        /// <summary>
        /// No control is selected at first. It changes only through the SelectedControl setter,
        /// which can be vetoed.
        /// </summary>
        private WellelinControl selectedControl = null;
        public bool EnableDragAndDrop = false;
        public bool EnableCustomContextMenu = false;
        /// <summary>
        /// Stays null until assigned elsewhere in the assembly. Dispose releases it if present.
        /// </summary>
        internal WellelinCustomContextMenu CustomContextMenu;
        public bool EnableDragAndDropPreviewLine = true;
        public bool EnableDPIScaling = true;
        /// <summary>
        /// Stays null until assigned elsewhere in the assembly. Dispose releases it if present.
        /// </summary>
        internal WellelinDragDropLine DragDropLine;
        /// <summary>
        /// Added to Controls but never to LeftControls. The layout and separator loops therefore
        /// skip it, and WellelinRecalcControls places it separately after the last bar control.
        /// </summary>
        private MainMenuEmpty EmptyControl;

        /// <summary>
        /// Sets up the root view. Pointing ParentMainMenuView at itself lets code that walks up to
        /// the root from any control, including this one, reach this instance. The style
        /// assignments go through the property setters and may invalidate the still-unshown
        /// control.
        /// </summary>
        public MainMenuView()
        {
            this.CustomContextMenu = null;
            this.DragDropLine = null;
            this.OfficeStyle = WellelinOfficeThemeStyleEnum.Blue;
            this.OfficeApplication = WellelinOfficeApplicationStyleEnum.Word;
            this.ParentMainMenuView = this;
            this.IsDragAndDropAllowed = false;
            this.AutoScroll = true;
            // Gap between top-level controls, one DPI-scaled pixel.
            this.TopControlsInterspace = GetSizeFromDpiInt(1);
            // The empty placeholder is positioned by WellelinRecalcControls after the last top-level
            // control.
            this.EmptyControl = new MainMenuEmpty(this);
            // Puts the placeholder into the WinForms child list so it is shown and counted for
            // AutoScroll.
            this.Controls.Add(EmptyControl);
        }

        /// <summary>
        /// Whichever control currently has the design-time selection. OnPaint draws the bar's focus
        /// rectangle only when this is the view itself.
        /// </summary>
        public WellelinControl SelectedControl 
        {
            get
            {
                return this.selectedControl; 
            } 
            // The WellelinBeforeSelectedChanged handlers can veto the change by setting Cancel.
            // Assigning the current value raises no event.
            set
            {
                WellelinControl old = this.selectedControl;
                if (old != value)
                {
                    if (WellelinBeforeSelectedChanged_event != null)
                    {
                        string ControlType = "";

                        WellelinBeforeSelectedChangedEventArgs e = new WellelinBeforeSelectedChangedEventArgs(value, ControlType);
                        // The event is raised only when at least one handler is attached. Without
                        // handlers the change always goes through. The args carry the proposed new
                        // control, not the old one.
                        WellelinBeforeSelectedChanged_event(this, e);
                        if (e.Cancel)
                        {
                            return;
                        }
                    }

                    // The field is written only after the handlers have had their chance to
                    // cancel.
                    this.selectedControl = value;

                    if ((old != null))
                    {
                        // Repainting the previous control removes its selection look.
                        old.Invalidate();
                    }

                    // Assigning null clears the selection.
                    if (this.selectedControl != null)
                    {
                        // The newly selected control repaints too, so both the old and new
                        // appearance update in one change.
                        this.selectedControl.Invalidate();
                    }
                }
            } 
        }
        
        /// <summary>
        /// Releases the context menu and drag line before the base class. Any exception from those
        /// two Dispose calls is caught so base.Dispose still runs. The fields are set to null, so a
        /// second Dispose call skips them.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if ((this.CustomContextMenu != null))
                {
                    this.CustomContextMenu.Dispose();
                    this.CustomContextMenu = null;
                }

                if ((this.DragDropLine != null))
                {
                    this.DragDropLine.Dispose();
                    this.DragDropLine = null;
                }
            }
            catch { }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Fills no default drag-and-drop lists for the root view. The constructor also sets
        /// IsDragAndDropAllowed to false.
        /// </summary>
        protected override void FillDragAndDropDefaultsLists()
        {
        }

        /// <summary>
        /// OnPaint draws relative to DisplayRectangle, whose location moves with the scroll
        /// position. The whole view is therefore repainted on each scroll rather than relying on
        /// the scrolled bits.
        /// </summary>
        protected override void OnScroll(System.Windows.Forms.ScrollEventArgs se)
        {
            this.Invalidate();
            base.OnScroll(se);
        }

        /// <summary>
        /// A wheel scroll also moves DisplayRectangle, so it repaints for the same reason as
        /// OnScroll.
        /// </summary>
        protected override void OnMouseWheel(System.Windows.Forms.MouseEventArgs e)
        {
            this.Invalidate();
            base.OnMouseWheel(e);
        }


        /// <summary>
        /// Bounds of the bar area inside the view, recomputed by ResizeBaseRectangles.
        /// </summary>
        private Rectangle commandBarRectangle = new Rectangle();

        /// <summary>
        /// Read by OnPaint and WellelinRecalcControls, both right after ResizeBaseRectangles has
        /// refreshed it.
        /// </summary>
        internal Rectangle CommandBarRectangle
        {
            get { return commandBarRectangle; }
            set 
            { 
                commandBarRectangle = value; 
            }
        }

        /// <summary>
        /// Paints in layers, each over the previous one: a white fill of the scrollable area, the
        /// gradient bar, the grip squares, the group separators, and the focus rectangle if the
        /// view is selected.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            // Clears the whole scrollable area, including the part below the bar.
            SolidBrush b = new SolidBrush(Color.White);
            e.Graphics.FillRectangle(b, this.DisplayRectangle);
            if (b != null)
                b.Dispose();   

            Pen p = null;

            // Brings CommandBarRectangle up to date with the current control sizes before anything
            // reads it.
            ResizeBaseRectangles();

            Point[] ps;

            //rectangle 
            Rectangle cbRectangle = new Rectangle(this.DisplayRectangle.X, this.DisplayRectangle.Y, this.DisplayRectangle.Width, this.CommandBarRectangle.Height + 1);
            // The gradient is sized to the full DisplayRectangle, so its colours run across the
            // whole width. Only the bar's band, one pixel taller than the bar, is filled.
            LinearGradientBrush b1 = new LinearGradientBrush(this.DisplayRectangle, Color.FromArgb(158, 190, 245), Color.FromArgb(195, 218, 249), LinearGradientMode.Horizontal);
            e.Graphics.FillRectangle(b1, cbRectangle);
            if ((b1 != null))
                b1.Dispose();

            Assembly _assembly = null;
            Stream _imageStream = null;

            // The grip image is read from an embedded resource on every paint.
            // GetManifestResourceStream returns null for an unknown name, and the Bitmap
            // constructor then fails.
            _assembly = System.Reflection.Assembly.GetExecutingAssembly();
            _imageStream = _assembly.GetManifestResourceStream("ObroVik.Design.resources.CommandBar.square.bmp");
            Bitmap _bitmap = new Bitmap(_imageStream);
            // Magenta pixels in the image become transparent so the gradient shows through.
            _bitmap.MakeTransparent(Color.Magenta);

            //level
            int posX = this.CommandBarRectangle.X + this.GetSizeFromDpiInt(3);
            //paint squares 
            for (int posY = this.DisplayRectangle.Y + this.GetSizeFromDpiInt(5) + 1; posY + this.GetSizeFromDpiInt(5) < this.DisplayRectangle.Y + this.CommandBarRectangle.Height; )
            {
                // Grip squares are stacked down the left edge. The first starts 5 scaled pixels
                // plus one below the top, and each step adds the scaled bitmap height plus one
                // scaled pixel. The loop continues while the next top plus 5 scaled pixels stays
                // above the bar bottom. At 1:1 scale with a bar 25 high and a 2-pixel bitmap, the
                // tops are 6, 9, 12, 15 and 18, giving five squares.
                Rectangle squarePosition = new Rectangle(posX, posY, this.GetSizeFromDpiInt(_bitmap.Size.Width), this.GetSizeFromDpiInt(_bitmap.Size.Height));
                posY += this.GetSizeFromDpiInt(_bitmap.Size.Height) + this.GetSizeFromDpiInt(1);
                e.Graphics.DrawImage(_bitmap, squarePosition);
            }
            // The image and its stream are released once all squares are drawn.
            _bitmap.Dispose();
            _imageStream.Dispose();
          
            //draw begin groups            
            bool doBeginGroup = false;
            // Only a non-first control can start a group, so no separator is drawn before the
            // leftmost control. The flag is reset for each control, and only the four command-bar
            // types with a BeginGroup property are checked. Any other type never gets a separator.
            foreach (WellelinControl control in this.LeftControls)
            {
                doBeginGroup = false;
                if (this.LeftControls.IndexOf(control) != 0)
                {
                    if (control is CommandBarButton)
                    {
                        if (((CommandBarButton)control).BeginGroup)
                            doBeginGroup = true;
                    }
                    else
                        if (control is CommandBarEditBox)
                        {
                            if (((CommandBarEditBox)control).BeginGroup)
                                doBeginGroup = true;
                        }
                        else
                            if (control is CommandBarComboBox)
                            {
                                if (((CommandBarComboBox)control).BeginGroup)
                                    doBeginGroup = true;
                            }
                            else
                                if (control is CommandBarPopup)
                                {
                                    if (((CommandBarPopup)control).BeginGroup)
                                        doBeginGroup = true;
                                }
                }

                if (doBeginGroup)
                {
                    // A dark line and a light line one pixel to its right form the raised
                    // separator. It sits three pixels left of the control, in the gap that
                    // WellelinRecalcControls leaves for the group.
                    p = new Pen(Color.FromArgb(106, 140, 203), 1);
                    ps = new Point[2];
                    // The dark line runs from 4 pixels below the bar top to 7 above its bottom.
                    // The light line below starts and ends one pixel lower. These offsets are
                    // unscaled, like the 5-pixel group gap the lines sit in.
                    ps[0] = new Point(control.Left - 3, this.CommandBarRectangle.Y + 4);
                    ps[1] = new Point(control.Left - 3, this.CommandBarRectangle.Bottom - 7);
                    e.Graphics.DrawLines(p, ps);
                    if (p != null)
                        p.Dispose();

                    p = new Pen(Color.FromArgb(241, 249, 255), 1);
                    ps = new Point[2];
                    ps[0] = new Point(control.Left - 2, this.CommandBarRectangle.Y + 5);
                    ps[1] = new Point(control.Left - 2, this.CommandBarRectangle.Bottom - 6);
                    e.Graphics.DrawLines(p, ps);
                    if (p != null)
                        p.Dispose();
                }
            }

            // Drawn only while the view itself is the selected control, not when one of its
            // children is.
            if (this == this.SelectedControl)
            {
                //Focus rectangle
                p = new Pen(Color.Black, 1);
                // CommandBarRectangle.Y is DisplayRectangle.Y plus one, so the rectangle's top
                // sits on the first row of the display area. Its width is the display width less 3
                // and its height is the bar height.
                e.Graphics.DrawRectangle(p, new Rectangle(this.CommandBarRectangle.X, this.CommandBarRectangle.Y - 1, this.DisplayRectangle.Width - 3, this.CommandBarRectangle.Height));
                if (p != null)
                    p.Dispose();
            }
        }

        /// <summary>
        /// Recomputes the bar bounds from the current controls. The height is the larger of 25
        /// scaled pixels and each control's minimum height plus 3. The width reaches 4 scaled
        /// pixels past the rightmost Right edge, measured from the bar's left edge, with 33 scaled
        /// pixels as the floor. At 1:1 scale, with DisplayRectangle.X of 0 and a control ending at
        /// 200, the width is 202 and the bar spans 2 to 204. The Right edges are read as they
        /// stand, so at the start of WellelinRecalcControls they are the positions from before that
        /// pass.
        /// </summary>
        internal void ResizeBaseRectangles()
        {
            int height = GetSizeFromDpiInt(25);
            int width = GetSizeFromDpiInt(33);

            int positionX = 2;
            foreach (WellelinControl control in this.LeftControls)
            {
                height = Math.Max(height, control.MinimumSize.Height + 3);
                width = Math.Max(width, control.Right - positionX - DisplayRectangle.X + GetSizeFromDpiInt(4));
            }

            this.CommandBarRectangle = new Rectangle(DisplayRectangle.X + positionX, DisplayRectangle.Y + 1, width, height);
        }

        /// <summary>
        /// Repaints only the visible top-level controls. Hidden ones are not invalidated.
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
        /// BeginUpdate and EndUpdate set UpdateControlsSizes. Each EndUpdate after a BeginUpdate
        /// triggers tab column resizing.
        /// </summary>
        public void BeginUpdate() { UpdateControlsSizes = false; }
        /// <summary>
        /// The field starts false, so the first EndUpdate resizes tab columns even without a
        /// BeginUpdate. Two EndUpdate calls in a row resize only once.
        /// </summary>
        public void EndUpdate() { UpdateControlsSizes = true; }

        /// <summary>
        /// Refreshes the bar bounds, places each control in LeftControls, then places the empty
        /// placeholder and repaints the view.
        /// </summary>
        internal override void WellelinRecalcControls()
        {
            this.ResizeBaseRectangles();

            int coordX, coordY;
            coordX = this.DisplayRectangle.X + this.GetSizeFromDpiInt(10);

            // Controls are laid out left to right from 10 scaled pixels in and centred vertically.
            // A group start adds 5 unscaled pixels before the control.
            foreach (WellelinControl control in this.LeftControls)
            {
                // The first control is never offset for a group, even if its BeginGroup is set. At
                // 1:1 scale with DisplayRectangle.X of 0 and three 23-wide buttons where the third
                // starts a group, the controls land at X 10, 33 and 61.
                if (this.LeftControls.IndexOf(control) != 0)
                {
                    if (control is CommandBarButton)
                    {
                        if (((CommandBarButton)control).BeginGroup)
                            coordX += 5;
                    }
                    else
                        if (control is CommandBarPopup)
                        {
                            if (((CommandBarPopup)control).BeginGroup)
                                coordX += 5;
                        }
                        else
                            if (control is CommandBarEditBox)
                            {
                                if (((CommandBarEditBox)control).BeginGroup)
                                    coordX += 5;
                            }
                            else
                                if (control is CommandBarComboBox)
                                {
                                    if (((CommandBarComboBox)control).BeginGroup)
                                        coordX += 5;
                                }
                }

                // Popups sit one pixel higher than other controls of the same height.
                if (control is CommandBarPopup)
                {
                    // The halving is integer division, so an odd difference rounds toward zero. A
                    // 22-high control in a 25-high bar gets an offset of 1.
                    coordY = this.CommandBarRectangle.Y + Convert.ToInt32((this.CommandBarRectangle.Height - control.Height) / 2) - 1;
                }
                else
                {
                    coordY = this.CommandBarRectangle.Y + Convert.ToInt32((this.CommandBarRectangle.Height - control.Height) / 2);
                }
                // Only the location is set here. The control keeps the size it already has, and
                // that width advances coordX.
                control.Location = new Point(coordX, coordY); 
                coordX += control.Size.Width;
            }
            // The placeholder goes 10 scaled pixels right of the last control's right edge and one
            // pixel below the bar. In the three-button example it lands at X 94.
            EmptyControl.Location = new Point(coordX + this.GetSizeFromDpiInt(10), this.CommandBarRectangle.Bottom + 1);
          
            this.Invalidate();
        }

        /// <summary>
        /// Visible top-level controls are invalidated before the base class raises SizeChanged.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {            
            this.RefreshLeftControls();
            base.OnSizeChanged(e);
        }
        
        /// <summary>
        /// Moves ChangedControl next to or into NewControl, in one of four ways. A control still in
        /// AddedControls is attached to NewControl. A shuffle onto a sibling type with newIndex ==
        /// -555 reorders or reparents it at the sibling's index. A drop on an allowed parent type
        /// inserts it at newIndex or at the drop point. A drop on a child of an allowed parent
        /// inserts it beside the nearest matching ancestor's child. Every path except the first
        /// raises WellelinBeforeControlChangedPosition on ParentMainMenuView and stops if the handler
        /// sets Cancel.
        /// </summary>
        internal void WellelinChangeControlPos(WellelinControl ChangedControl, WellelinControl NewControl, Point NewPoint, int newIndex)
        {
            // The early returns inside the try, including a null target or a cancel, still pass
            // through the finally and resume layout. Any exception thrown during the move is
            // caught and discarded.
            try
            {
                this.SuspendLayout();
                if (NewControl == null)
                    return;

                // A pending control is attached without raising the position-changed event. It is
                // added to both NewControl's LeftControls and its WinForms Controls, and then
                // sizes are set again on both sides.
                if ((this.ParentMainMenuView != null) && this.ParentMainMenuView.AddedControls.Contains(ChangedControl))
                {
                    this.ParentMainMenuView.AddedControls.Remove(ChangedControl);
                    NewControl.LeftControls.Add(ChangedControl);
                    NewControl.Controls.Add(ChangedControl);
                    NewControl.WellelinRecalcControls();
                    NewControl.SetControlMinimumSize();
                    NewControl.Invalidate();
                    ChangedControl.SetControlMinimumSize();
                    ChangedControl.SetControlSize();
                    NewControl.WellelinResetControlsWidth();
                }
                else
                {
                    // This branch is a shuffle. It needs NewControl's type to be listed in
                    // ChangedControl.DragAndDropShuffles and newIndex to equal -555. With any
                    // other index, the drop falls through to the parent-type test below.
                    if (ChangedControl.DragAndDropShuffles.Contains(NewControl.GetType()) && newIndex == -555)
                    {
                        //change position
                        if (ChangedControl.Parent == NewControl.Parent)
                        {
                            WellelinControl parent = NewControl.Parent as WellelinControl;
                            int newPosition = 0;
                            int oldPosition = 0;
                            if (parent != null)
                            {
                                // When the common parent is not a WellelinControl, both positions
                                // stay 0, the event still fires with a null parent, and no list is
                                // reordered.
                                newPosition = parent.LeftControls.IndexOf(NewControl);
                                oldPosition = parent.LeftControls.IndexOf(ChangedControl);
                            }
                            WellelinBeforeControlChangedPositionEventArgs e1 = new WellelinBeforeControlChangedPositionEventArgs(ChangedControl, parent, newPosition);

                            if (this.ParentMainMenuView != null) { this.ParentMainMenuView.RaiseWellelinBeforeControlChangedPosition(e1); }
                            if (e1.Cancel) { return; }

                            // Removing the old entry shifts every later entry left by one, so a
                            // forward move is stepped back by one. In [A,B,C,D], moving A onto C
                            // gives 2 then 1, and the result is [B,A,C,D]. Moving D onto B gives
                            // [A,D,B,C]. Either way the control lands just before the target. The
                            // event reports the position before this adjustment.
                            if (newPosition > oldPosition)
                                newPosition--;
                            if (parent != null)
                            {
                                parent.LeftControls.RemoveAt(oldPosition);
                                parent.LeftControls.Insert(newPosition, ChangedControl);
                                parent.WellelinRecalcControls();
                                parent.SetControlMinimumSize();
                            }
                        }
                        //change parent
                        else
                        {
                            // Moving to another parent: the control is inserted at the target's
                            // index in the new parent, which places it just before the target.
                            WellelinControl newParent = NewControl.Parent as WellelinControl;
                            WellelinControl oldParent = ChangedControl.Parent as WellelinControl;
                            int newPosition = 0;
                            int oldPosition = 0;

                            if (newParent != null)
                            {
                                newPosition = newParent.LeftControls.IndexOf(NewControl);
                            }
                            if (oldParent != null)
                            {
                                oldPosition = oldParent.LeftControls.IndexOf(ChangedControl);
                            }

                            WellelinBeforeControlChangedPositionEventArgs e1 = new WellelinBeforeControlChangedPositionEventArgs(ChangedControl, newParent, newPosition);

                            if (this.ParentMainMenuView != null) { this.ParentMainMenuView.RaiseWellelinBeforeControlChangedPosition(e1); }
                            if (e1.Cancel) { return; }

                            if (oldParent != null)
                            { oldParent.LeftControls.Remove(ChangedControl); }
                            if (newParent != null)
                            {
                                // Setting Parent moves the control between the two WinForms
                                // Controls collections. The LeftControls lists are kept in step by
                                // the Remove above and the Insert below.
                                ChangedControl.Parent = newParent;
                                
                                newParent.LeftControls.Insert(newPosition, ChangedControl);
                                newParent.WellelinRecalcControls();
                                newParent.SetControlMinimumSize();
                            }
                            if (oldParent != null)
                            {
                                oldParent.WellelinRecalcControls();
                                oldParent.SetControlMinimumSize();
                            }
                            // The moved control is sized only after both parents have been laid
                            // out again.
                            ChangedControl.SetControlSize();
                        }
                    }
                    else
                    if (WellelinService.IsIncludeParentType(NewControl, ChangedControl.DragAndDropParents))
                    {
                        // Any newIndex other than -555 is used directly as the insert position,
                        // and no drop-point search is done.
                        bool isOnlyAppend = (newIndex != -555) ? true : false;
                        if (ChangedControl.DragAndDropParents.Contains(NewControl.GetType()))
                        {
                            WellelinControl newParent = NewControl;
                            WellelinControl oldParent = ChangedControl.Parent as WellelinControl;
                            // The parent is reassigned only after the cancelable event has passed.
                            int newPosition = 0;
                            if (isOnlyAppend)
                                newPosition = newIndex;
                            else
                                if (newParent != null)
                                {
                                    // NewPoint is converted from screen coordinates to the new
                                    // parent's client area. The scan then finds the slot after the
                                    // last child whose bottom is above the point, stopping at the
                                    // first child whose bottom is below it. With child bottoms 20,
                                    // 40 and 60 and a point at Y 45, the position is 2, between
                                    // the second and third children.
                                    Point changedPoint = newParent.PointToClient(NewPoint);

                                    newPosition = 0;
                                    foreach (WellelinControl c in newParent.LeftControls)
                                    {
                                            if (c.Bottom < changedPoint.Y)
                                                newPosition = newParent.LeftControls.IndexOf(c) + 1;
                                            if (changedPoint.Y < c.Bottom)
                                                break;
                                    }
                                }

                            WellelinBeforeControlChangedPositionEventArgs e1 = new WellelinBeforeControlChangedPositionEventArgs(ChangedControl, newParent, newPosition);

                            if (this.ParentMainMenuView != null) { this.ParentMainMenuView.RaiseWellelinBeforeControlChangedPosition(e1); }
                            if (e1.Cancel) { return; }
                            // The control leaves its old LeftControls list only after it has been
                            // given its new parent.
                            ChangedControl.Parent = newParent;
                            if (oldParent != null)
                            { oldParent.LeftControls.Remove(ChangedControl); }
                            if (newParent != null)
                            {
                                #region
                                // An explicit index past the end becomes an append. With 3 entries
                                // and newIndex 7, the control is inserted at 3.
                                if (newPosition > newParent.LeftControls.Count)
                                {
                                    newPosition = newParent.LeftControls.Count;
                                }
                                #endregion
                                newParent.LeftControls.Insert(newPosition, ChangedControl);
                                #region
                                // The moved control's minimum size is recomputed here only when
                                // ChangedControl.ParentOfficeMenuView is set.
                                if (ChangedControl.ParentOfficeMenuView != null)
                                {
                                    ChangedControl.SetControlMinimumSize();
                                }
                                #endregion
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
                        else
                        {
                            // With an explicit index, a drop onto a control whose own type is not
                            // an allowed parent is ignored.
                            if (isOnlyAppend)
                                return;

                            // The target parent and the control beside the drop are both found
                            // through WellelinService. If either lookup yields null, the insert
                            // position stays 0.
                            WellelinControl newParent = WellelinService.GetFirstIncludeParentType(NewControl, ChangedControl.DragAndDropParents);
                            WellelinControl oldParent = ChangedControl.Parent as WellelinControl;
                            WellelinControl Control = WellelinService.GetPreviousControlIncludeParentType(NewControl, ChangedControl.DragAndDropParents);
                            int newPosition = 0;
                            if (newParent != null && Control != null)
                            {
                                newPosition = newParent.LeftControls.IndexOf(Control);
                            }
                            int oldPosition = 0;
                            if (oldParent != null)
                            {
                                oldPosition = oldParent.LeftControls.IndexOf(ChangedControl);
                            }

                            WellelinBeforeControlChangedPositionEventArgs e1 = new WellelinBeforeControlChangedPositionEventArgs(ChangedControl, newParent, newPosition);

                            if (this.ParentMainMenuView != null) { this.ParentMainMenuView.RaiseWellelinBeforeControlChangedPosition(e1); }
                            if (e1.Cancel) { return; }

                            if (oldParent != null)
                            {
                                oldParent.LeftControls.Remove(ChangedControl);
                            }
                            // The parent is reassigned only when the control found beside the drop
                            // is not already a sibling, or none is found (a drop on the first child).
                            // Reparenting within the same parent is skipped.
                            if (Control == null || Control.Parent != ChangedControl.Parent)
                            {
                                ChangedControl.Parent = newParent;
                            }
                            if (newParent != null)
                            {
                                if (newPosition > newParent.LeftControls.Count)
                                    newPosition--;
                                // The index is the one Control had before ChangedControl was
                                // removed. In [M,A,B] with Control B at 2, moving M gives [A,B,M],
                                // after B. A control from elsewhere dropped by B in [A,B] gets
                                // index 1 and lands before B, giving [A,M,B].
                                newParent.LeftControls.Insert(newPosition, ChangedControl);
                            }
                            ChangedControl.SetControlSize();

                            if (newParent != null)
                            {
                                newParent.WellelinRecalcControls();
                                newParent.SetControlMinimumSize();
                            }
                            // The old parent is laid out again last, after the control has left
                            // it.
                            if (oldParent != null)
                            {
                                oldParent.WellelinRecalcControls();
                                oldParent.SetControlMinimumSize();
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
                // Runs on every exit path, including the early returns and any caught exception.
                this.ResumeLayout();
            }
        }
    }
}
