/*
 * Base class for the designer's elements. Each one keeps an ordered LeftControls child list and
 * reaches its owner view through one of several owner fields, and most behaviour is chosen by
 * runtime type checks rather than by overrides. Setters such as Caption, image, HelperText and
 * MinimumSize push size changes up through parents, enclosing columns, tabs and ribbon groups.
 * Mouse input selects the control in its owner view and starts a drag whose drop is handed back to
 * that view. The public id-based calls find controls by recursive tree walks, raise the view's
 * before-events, then create, change, select, move or remove them.
 */
namespace ObroVik.Design.WellelinDesigner
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using ObroVik.Projects.Common;

    /// <summary>
    /// Hidden from COM and kept off the toolbox. Within this class, new elements are created by the
    /// reflection and Activator calls in the AddControl overloads.
    /// </summary>
    [ComVisibleAttribute(false),
     ToolboxItem(false)]
    public class WellelinControl : UserControl
    {
        /// <summary>
        /// -1 marks an id that has not been assigned yet. GetControlID also returns -1 as its
        /// not-found result, and GetControlByID(-1) returns the first unassigned control its walk
        /// reaches.
        /// </summary>
        internal int id = -1;
        /// <summary>
        /// At most one of these owner-view fields is expected to be set. Most methods test them in
        /// a fixed order (WellelinView first) and act on the first one that is non-null.
        /// </summary>
        internal WellelinView ParentWellelinView;
        internal RibbonMenuView ParentRibbonView;
        internal RibbonQATView ParentRibbonQATView;
        internal RibbonOfficeMenuView ParentOfficeMenuView;
        internal CommandBarView ParentCommandBarView;
        internal MainMenuView ParentMainMenuView;
        internal ContextMenuView ParentContextMenuView;
         /// <summary>
         /// In the else-if dispatch chains below, this owner is tested last, so there it is used
         /// only when the owner fields tested before it are null. OnPaint and HideDragDropLine test
         /// it on its own.
         /// </summary>
         internal RibbonTabView ParentRibbonTabView;

        /// <summary>
        /// Ordered child list that this class walks for lookups, repainting, primary-item sizing
        /// and the Up/Down moves. It is kept beside the WinForms Controls collection:
        /// WellelinControlRemove takes a child out of both, while the Up/Down moves reorder only
        /// this list and then ask the parent to lay out again.
        /// </summary>
        internal List<WellelinControl> LeftControls = new List<WellelinControl>();
        internal int LeftControlsInterspace = 1;

        /// <summary>
        /// All three start empty. The constructor fills DragAndDropShuffles and DragAndDropParents
        /// through the overridable FillDragAndDropDefaultsLists, and DragAndDropForbiddenParents
        /// gets no entries in this class. None of the three lists is read in this class.
        /// </summary>
        internal List<Type> DragAndDropParents = new List<Type>();
        internal List<Type> DragAndDropShuffles = new List<Type>();
        internal List<Type> DragAndDropForbiddenParents = new List<Type>();

        /// <summary>
        /// Gates all of OnMouseDown's left-button work. When false, a click neither selects the
        /// control in its owner view nor starts a drag, and the right-button context menu is
        /// unaffected.
        /// </summary>
        internal bool IsSelectedAllowed = true;
        /// <summary>
        /// Tested only after selection has happened, so a control with this false can still be
        /// selected but never starts DoDragDrop or builds a drag cursor.
        /// </summary>
        internal bool IsDragAndDropAllowed = true;
        /// <summary>
        /// Set by OnMouseEnter and cleared by OnMouseLeave, but only while EnabledState is true. A
        /// control that is disabled while hovered keeps whatever value it had.
        /// </summary>
        internal bool IsMouseOver;

        /// <summary>
        /// When true, entering the control repaints it and leaving it applies OnMouseLeave's
        /// repaint rules. When false, both handlers only update IsMouseOver. The constructor sets
        /// it to false.
        /// </summary>
        internal bool IsMouseOverInvalidate;
        internal bool AllowedCloseMenuIfSelected = true;

        /// <summary>
        /// Created by the constructor at 10 points passed through GetFontSizeFromDpi, and disposed
        /// in Dispose.
        /// </summary>
        internal Font ControlFont;
        /// <summary>
        /// Near horizontal and centred vertical alignment, set once in the constructor and disposed
        /// in Dispose.
        /// </summary>
        internal StringFormat CurrFormat;
        internal int TopControlsInterspace;
        internal int CaptionLeftInterspace = 20;
        /// <summary>
        /// Holds a base value of 22 until the constructor replaces it with the DPI-scaled pixel
        /// height. The constructor comments trace the numbers.
        /// </summary>
        internal int OneLineHeight = 22;

        private string caption;
        /// <summary>
        /// False by default. This makes the EnabledState setter ignore every write until
        /// EnabledStateAllowed is set to true.
        /// </summary>
        internal bool EnabledStateAllowed;
        private bool enabledState = true;

        internal bool ExpandAllowed;
        private ExpandEnum expand;
        /// <summary>
        /// Default mode. For tab buttons, toggle buttons and flyout anchors placed in a
        /// RibbonTabMenuSection, the getter returns the section's mode instead of this field.
        /// </summary>
        private RibbonTabDisplayMode displayMode = RibbonTabDisplayMode.Image16AndCaption;
        internal int MinimumChildControlsWidth;
        /// <summary>
        /// Same kind of gate as EnabledStateAllowed, applied to the HelperText setter.
        /// </summary>
        internal bool HelperTextAllowed;
        private string helperText;
        /// <summary>
        /// Same kind of gate for the Checked setter. When false, assigning Checked does nothing,
        /// not even a repaint.
        /// </summary>
        internal bool CheckedStateAllowed;
        private bool CheckedState;
        /// <summary>
        /// Holds the control's own copy of the image, which the image setter draws into a new
        /// bitmap. The caller therefore keeps the object it passed in. Dispose releases this copy.
        /// </summary>
        private Image ImageLeft;
        internal int imageInterspace = 20;

        /// <summary>
        /// Rebuilt from GetControlBitmap at the start of each drag in OnMouseDown, with the
        /// previous cursor disposed first. WellelinControl_GiveFeedback shows it while a move is in
        /// progress.
        /// </summary>
        private Cursor ControlDraggedCursor;
        /// <summary>
        /// True only while GetControlBitmap calls DrawToBitmap. During that call OnPaint skips the
        /// selection frame, so the drag image shows the control alone.
        /// </summary>
        private bool DrawToBmp;

        internal WellelinControl()
        {
            this.DoubleBuffered = true;
            // UserPaint together with the double-buffer styles makes OnPaint draw the whole
            // control off-screen. Selectable false keeps the control from taking focus.
            // UpdateStyles applies both at once.
            this.SetStyle(ControlStyles.UserPaint |
                ControlStyles.AllPaintingInWmPaint |
                ControlStyles.DoubleBuffer |
                ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.Selectable, false);
            this.UpdateStyles();

            // Elements accept drops from construction, so OnDragOver and OnDragDrop run on
            // whichever element is under the cursor.
            this.AllowDrop = true;
            this.IsMouseOverInvalidate = false;
            // The owner-view fields are still null while this base constructor runs, so
            // GetFontSizeFromDpi takes its screen-DPI branch and divides. At 144 DPI the font is
            // 10 × 96 / 144 ≈ 6.67 points; at 96 DPI it stays 10.
            this.ControlFont = new Font("Segoe UI", this.GetFontSizeFromDpi(10));
            this.CurrFormat = new StringFormat();
            this.CurrFormat.Alignment = StringAlignment.Near;
            this.CurrFormat.LineAlignment = StringAlignment.Center;
            // Same null-owner fallback, but this helper multiplies, because the result is in
            // pixels. At 144 DPI the line height becomes 22 × 144 / 96 = 33 pixels, while at 96
            // DPI it stays 22.
            this.OneLineHeight = this.GetSizeFromDpiInt(this.OneLineHeight);

            // Starts the control at its current MinimumSize. At this point that is still the
            // WinForms default, because no subclass code has run yet.
            this.Width = this.MinimumSize.Width;
            this.Height = this.MinimumSize.Height;
            this.TopControlsInterspace = 1;
            // Lets the drag cursor built in OnMouseDown replace the default cursors while this
            // control is being moved.
            this.GiveFeedback += new GiveFeedbackEventHandler(this.WellelinControl_GiveFeedback);

            // Assigns through the image setter rather than the field. The type checks in that
            // setter see the runtime type, so for the image types it lists, SetControlMinimumSize
            // runs before the subclass constructor body. Parent is still null, so the setter's
            // parent steps are skipped.
            this.image = null;

            // The listed views and item containers keep a manual size. Any other element sizes
            // itself from its content through AutoSize.
            if (!(this is WellelinView) &&
                !(this is RibbonMenuView) &&
                !(this is RibbonOfficeMenuView) &&
                !(this is RibbonQATView) &&
                !(this is RibbonMenuGalleryItemsContainer) &&
                !(this is RibbonOfficeMenuGalleryItemsContainer) &&
                !(this is CommandBarView) &&
                !(this is CommandBarItemsContainer) &&
                !(this is CommandBarItems) &&
                !(this is MainMenuView) &&
                !(this is ContextMenuView)  &&
                 !(this is RibbonTabView)
                )
            {
                this.AutoSize = true;
            }

            // Virtual call from the constructor. An override in a subclass runs before that
            // subclass's own constructor body, and it can replace or extend these default lists.
            this.FillDragAndDropDefaultsLists();
        }

        #region Properties

        /// <summary>
        /// Public id used by the id-based API. GetControlByID and SelectControl compare against it,
        /// and GetControlID returns it for a matched instance.
        /// </summary>
        public int ID
        {
            get
            {
                return this.id;
            }

            // Assigning an id to a tab or a group also gives fresh consecutive ids to its fixed
            // sub-containers. Example: with OccupiedID at 40, a tab's FirstColumn gets 41 and
            // SecondColumn gets 42. This needs ParentWellelinView to be set, and each assignment uses
            // up ids even if the value is reassigned.
            set
            {
                this.id = value;

                if (this is WellelinTab)
                {
                    (this as WellelinTab).FirstColumn.ID = ++this.ParentWellelinView.OccupiedID;
                    (this as WellelinTab).SecondColumn.ID = ++this.ParentWellelinView.OccupiedID;
                }
                else if (this is WellelinGroup)
                {
                    (this as WellelinGroup).PrimaryItem.ID = ++this.ParentWellelinView.OccupiedID;
                    (this as WellelinGroup).TopItems.ID = ++this.ParentWellelinView.OccupiedID;
                    (this as WellelinGroup).BottomItems.ID = ++this.ParentWellelinView.OccupiedID;
                }
            }
        }

        /// <summary>
        /// Number of user-visible items. For types whose items live in a separate ControlsList or
        /// MainItems container, the count comes from that container, not from this control's own
        /// LeftControls. WellelinControlRemove relies on this to detect an emptied column.
        /// </summary>
        public int ControlsCount
        {
            get
            {
                if (this is WellelinTaskFormGroupTask)
                {
                    return ((this as WellelinTaskFormGroupTask).ControlsList.LeftControls.Count);
                }
                else if (this is WellelinPrimaryMenu)
                {
                    return ((this as WellelinPrimaryMenu).ControlsList.LeftControls.Count);
                }
                else if (this is WellelinSubMenu)
                {
                    return ((this as WellelinSubMenu).ControlsList.LeftControls.Count);
                }
                else if (this is WellelinComboBox)
                {
                    return ((this as WellelinComboBox).ControlsList.LeftControls.Count);
                }
                else if (this is WellelinDropDown)
                {
                    return ((this as WellelinDropDown).ControlsList.LeftControls.Count);
                }
                else if (this is RibbonMenuView)
                {
                    return ((this as RibbonMenuView).MainItems.LeftControls.Count);
                }
                else if (this is RibbonOfficeMenuView)
                {
                    return ((this as RibbonOfficeMenuView).MainItems.LeftControls.Count);
                }
                else
                {
                    // Any other type counts its own LeftControls. This includes tabs and groups,
                    // whose content sits in columns and sections.
                    return (this.LeftControls.Count);
                }
            }
        }

        /// <summary>
        /// Setting a caption lays out this control again, then whatever depends on its size. What
        /// gets laid out is chosen by this control's type and by its parent's type.
        /// </summary>
        public string Caption
        {
            get { return (this.caption); }
            set
            {
                // Only a changed caption triggers the work below. Assigning the same text does
                // nothing, not even a repaint.
                if (this.caption != value)
                {
                    this.caption = value;
                    // For a ribbon tab group, the child locations are reset before its minimum
                    // size is recomputed from the new caption.
                    if (this is RibbonTabGroup)
                    {
                        (this as RibbonTabGroup).SetControlsLocationsToNull();
                    }
                    // Order matters. The minimum size comes from the new text first, groups then
                    // lay out their children within it, and only afterwards is the final size
                    // applied and the control repainted.
                    this.SetControlMinimumSize();
                    if (this is WellelinGroup)
                    {
                        this.WellelinRecalcControls();
                    }
                    this.SetControlSize();
                    this.Invalidate();
                    // Tabs and fast command buttons sit in the view's left panel, so a new caption
                    // can change that panel's width and, after that, the base rectangles.
                    // ParentWellelinView must be set for these two types.
                    if (this is WellelinTab || this is WellelinFastCommandButton)
                    {
                        this.ParentWellelinView.RecalcLeftPanelWidth();
                        this.ParentWellelinView.ResizeBaseRectangles();
                    }
                    // The rest pushes the size change upward. The first checks on the parent are
                    // independent ifs, so one parent can match several of them. From
                    // RibbonMenuItems onward, exactly one else-if branch is chosen by the parent's
                    // type.
                    if (this.Parent != null)
                    {
                        if (this.Parent is WellelinLayoutContainer)
                        {
                            (this.Parent as WellelinLayoutContainer).WellelinRecalcControls();
                        }
                        // Inside a group's bottom, top or primary section, the grandparent is the
                        // group itself, and the group's minimum size depends on its sections.
                        if (this.Parent is WellelinGroupBottomItems ||
                            this.Parent is WellelinGroupTopItems ||
                            this.Parent is WellelinGroupPrimaryItem)
                        {
                            (this.Parent.Parent as WellelinControl).SetControlMinimumSize();
                        }

                        // A layout container parent is both laid out again above and given a new
                        // minimum size here.
                        if (this.Parent is WellelinGroupBox || this.Parent is WellelinLayoutContainer)
                        {
                            (this.Parent as WellelinControl).SetControlMinimumSize();
                        }

                        // A caption inside a primary menu or menu group can widen the whole
                        // primary-menu item list, so find the nearest WellelinPrimaryMenuItems
                        // ancestor and resize it.
                        if (this.Parent is WellelinPrimaryMenuItems || this.Parent is WellelinMenuGroup)
                        {
                            List<Type> Incl = new List<Type>();
                            Incl.Add(typeof(WellelinPrimaryMenuItems));
                            WellelinControl parent = WellelinService.GetFirstIncludeParentType(this, Incl);
                            if (parent != null)
                            {
                                parent.SetControlMinimumSize();
                            }
                        }
                        if (this.Parent is RibbonMenuItems)
                        {
                            (this.Parent as RibbonMenuItems).SetControlMinimumSize();
                        }
                        else if (this.Parent is RibbonOfficeMenuItems)
                        {
                            (this.Parent as RibbonOfficeMenuItems).SetControlMinimumSize();
                        }
                        else if (this.Parent is WellelinItemsContainer)
                        {
                            (this.Parent as WellelinControl).SetControlMinimumSize();
                            List<Type> Incl = new List<Type>();
                            Incl.Add(typeof(WellelinComboBox));
                            Incl.Add(typeof(WellelinDropDown));
                            WellelinControl combobox = WellelinService.GetFirstIncludeParentType(this, Incl);
                            if (combobox != null)
                            {
                                combobox.SetControlMinimumSize();
                            }
                        }
                        else if (this.Parent is CommandBarPopupItems)
                        {
                            (this.Parent as CommandBarPopupItems).SetControlMinimumSize();
                        }
                        else if (this.Parent is RibbonTabGroup)
                        {
                            (this.Parent as RibbonTabGroup).SetControlsLocationsToNull();
                            (this.Parent as WellelinControl).SetControlMinimumSize();
                            (this.Parent as WellelinControl).WellelinRecalcControls();
                            if (this.ParentRibbonTabView != null)
                            {
                                this.ParentRibbonTabView.WellelinRecalcControls();
                            }
                        }
                        else if (this.Parent is RibbonTabMenuItems)
                        {
                            (this.Parent as WellelinControl).SetControlMinimumSize();
                        }
                        else if (this.Parent is RibbonTabMenuSection)
                        {
                            List<Type> Incl = new List<Type>();
                            Incl.Add(typeof(RibbonTabMenuItems));
                            WellelinControl menu = WellelinService.GetFirstIncludeParentType(this, Incl);
                            if (menu != null)
                            {
                                menu.SetControlMinimumSize();
                            }
                        }
                        // A second chain, keyed on this control's own type, runs after the
                        // parent-based chain above. Menu gallery items take their parent to be the
                        // matching gallery items container and make it resize and lay out again.
                        if (this is RibbonMenuItem)
                        {
                            (this.Parent as RibbonMenuGalleryItemsContainer).SetControlMinimumSize();
                            (this.Parent as RibbonMenuGalleryItemsContainer).WellelinRecalcControls();
                        }
                        else if (this is RibbonOfficeMenuItem)
                        {
                            (this.Parent as RibbonOfficeMenuGalleryItemsContainer).SetControlMinimumSize();
                            (this.Parent as RibbonOfficeMenuGalleryItemsContainer).WellelinRecalcControls();
                        }
                        else if (this is RibbonOfficeMenuSeparator)
                        {
                            (this.Parent as WellelinControl).WellelinRecalcControls();
                        }
                        else if (this is CommandBarButton ||
                            this is CommandBarEditBox ||
                            this is CommandBarComboBox ||
                            this is CommandBarPopup)
                        {
                            (this.Parent as WellelinControl).WellelinRecalcControls();
                        }
                        else if (this is RibbonTabGroup)
                        {
                            this.WellelinRecalcControls();
                            if (this.ParentRibbonTabView != null)
                            {
                                this.ParentRibbonTabView.WellelinRecalcControls();
                            }
                        }
                        else if (this is RibbonTabButton || this is RibbonTabToggleButton)
                        {
                            if (this.Parent != null && this.Parent is RibbonTabMenuSection)
                            {
                                (this.Parent as WellelinControl).WellelinRecalcControls();
                                List<Type> Incl = new List<Type>(); 
                                Incl.Add(typeof(RibbonTabMenuItems));
                                WellelinControl menu = WellelinService.GetFirstIncludeParentType(this, Incl);
                                if (menu != null)
                                {
                                    menu.WellelinRecalcControls();
                                    if ((menu as RibbonTabMenuItems).ParentMenu is RibbonTabMRUSplitButton)
                                    {
                                        ((menu as RibbonTabMenuItems).ParentMenu as RibbonTabMRUSplitButton).RecalcSize();
                                    }
                                    else if ((menu as RibbonTabMenuItems).ParentMenu is RibbonTabDropDown)
                                    {
                                        (menu as RibbonTabMenuItems).ParentMenu.Invalidate();
                                    }
                                    else if ((menu as RibbonTabMenuItems).ParentMenu is RibbonTabComboBox)
                                    {
                                        (menu as RibbonTabMenuItems).ParentMenu.Invalidate();
                                    }
                                }
                            }
                        }
                        else if (this is RibbonTabMenuSection)
                        {
                            this.WellelinRecalcControls();
                            if (this.Parent != null)
                            {
                                (this.Parent as WellelinControl).WellelinRecalcControls();
                            }
                        }
                    }
                }
            }
        }

        public bool EnabledState
        {
            get { return (this.enabledState); }
            set
            {
                // Ignored unless EnabledStateAllowed is true and the value actually changes. A
                // radio group also repaints its whole subtree through InvalidateChildControls, so
                // its items are drawn with the new state as well.
                if (this.enabledState != value && this.EnabledStateAllowed)
                {
                    this.enabledState = value;
                    this.Invalidate();
                    if (this is WellelinRadioGroup)
                    {
                        this.InvalidateChildControls();
                    }
                }
            }
        }

        public override Size MinimumSize
        {
            get
            {
                return (base.MinimumSize);
            }
            set
            {
                // The base value is stored first. WinForms also enlarges Size when the current
                // size is smaller than the new minimum.
                base.MinimumSize = value;
                // For content types placed in tab columns, the enclosing column is collapsed to
                // zero and rebuilt. Its children resize through WellelinResetControlsWidth, and
                // the owning tab lays out both columns again, so the old column width is not
                // carried into ResizeColums. A control outside any column only stores the value.
                if (this is WellelinPrimaryMenu ||
                    this is WellelinRegularButton ||
                    this is WellelinCheckBox ||
                    this is WellelinComboBox ||
                    this is WellelinDropDown ||
                    this is WellelinEditBox ||
                    this is WellelinGroupBox ||
                    this is WellelinGroupButton ||
                    this is WellelinHyperlink ||
                    this is WellelinImageControl ||
                    this is WellelinLabelControl ||
                    this is WellelinLayoutContainer ||
                    this is WellelinRadioGroup ||
                    this is WellelinRadioGroupItem)
                {
                    WellelinControl column = WellelinService.GetFirstIncludeColumn(this);
                    if (column != null)
                    {
                        column.MinimumSize = new Size(0, 0);
                        column.Width = 0;
                        column.WellelinResetControlsWidth();
                        if (column is WellelinSecondColumn)
                        {
                            (column as WellelinSecondColumn).ParentWellelinTab.ResizeColums();
                        }
                        else if (column is WellelinFirstColumn)
                        {
                            (column as WellelinFirstColumn).ParentWellelinTab.ResizeColums();
                        }
                    }
                }
            }
        }

        public ExpandEnum Expand
        {
            get { return (this.expand); }
            set
            {
                // Edit-style controls only recompute their size. Layout containers and group boxes
                // first snap Size back to MinimumSize through SetMinimumControlSize, then resize.
                // Other types just store the value.
                if (this.expand != value)
                {
                    this.expand = value;

                    if (this is WellelinEditBox ||
                        this is WellelinComboBox ||
                        this is WellelinGroupButton ||
                        this is WellelinDropDown)
                    {
                        this.SetControlSize();
                    }
                    else if (this is WellelinLayoutContainer ||
                        this is WellelinGroupBox)
                    {
                        this.SetMinimumControlSize();
                        this.SetControlSize();
                    }
                }
            }
        }
        public RibbonTabDisplayMode DisplayMode
        {
            get
            {
                // Tab buttons, toggle buttons and flyout anchors placed in a menu section report
                // the section's mode, so their own stored value has no effect there.
                if (this is RibbonTabButton || 
                    this is RibbonTabToggleButton ||
                    this is RibbonTabFlyoutAnchor)
                {
                    if (this.Parent != null && this.Parent is RibbonTabMenuSection)
                    {
                        return((this.Parent as RibbonTabMenuSection).DisplayMode);
                    }
                }
                return (displayMode);
            }
            set
            {

                // Compares against the stored field, not the getter. For items inside a menu
                // section, a write can therefore change the field while the getter keeps returning
                // the section's mode.
                if (this.displayMode != value)
                {
                    this.displayMode = value;
                    this.SetControlMinimumSize();
                    // A section resets the sizes of its items for the new mode. Any other control
                    // asks its parent to lay out again.
                    if (this is RibbonTabMenuSection)
                    {
                        (this as RibbonTabMenuSection).WellelinResetItemSizes();
                    }
                    else if (this.Parent != null)
                    {
                        ((this.Parent as WellelinControl)).WellelinRecalcControls();
                    }
                    // Inside a ribbon tab group, the group then runs its full relayout sequence
                    // and, when attached, the tab view lays out its groups.
                    if (this.Parent is RibbonTabGroup)
                    {
                        (this.Parent as RibbonTabGroup).SetControlsLocationsToNull();
                        (this.Parent as RibbonTabGroup).SetControlMinimumSize();
                        (this.Parent as RibbonTabGroup).WellelinRecalcControls();
                        if (this.ParentRibbonTabView != null)
                        {
                            this.ParentRibbonTabView.WellelinRecalcControls();
                        }
                    }
                }
            }
        }

        public string HelperText
        {
            get { return (this.helperText); }
            set
            {
                // Ignored unless HelperTextAllowed is true and the text changes.
                if (this.helperText != value && this.HelperTextAllowed)
                {
                    this.helperText = value;
                    // WellelinTaskGroup is tested before WellelinGroup, so a control matching both
                    // only recomputes its minimum size. A task form task instead asks its task
                    // form group to apply its task sizes again.
                    if (this is WellelinTaskGroup)
                    {
                        this.SetControlMinimumSize();
                    }
                    else if (this is WellelinGroup)
                    {
                        this.SetControlMinimumSize();
                        this.WellelinRecalcControls();
                        this.SetControlSize();
                    }
                    else if (this is WellelinTaskFormGroupTask)
                    {
                        (this as WellelinTaskFormGroupTask).ParentWellelinTaskFormGroup.SetCurrentTaskSizesToTaskSizes();
                    }
                    // The ribbon menu and tab items listed here recompute their own minimum size.
                    // Their parent then lays out and repaints, since the item's new helper text
                    // can change how much room it needs.
                    if (this is RibbonMenuButton ||
                        this is RibbonMenuCheckBox ||
                        this is RibbonMenuGallery ||
                        this is RibbonMenuItems ||
                        this is RibbonMenuSplitButton ||
                        this is RibbonOfficeMenuButton ||
                        this is RibbonOfficeMenuCheckBox ||
                        this is RibbonOfficeMenuSplitButton ||
                        this is RibbonTabButton ||
                        this is RibbonTabToggleButton)
                    {
                        this.SetControlMinimumSize();
                        (this.Parent as WellelinControl).WellelinRecalcControls();
                        this.Parent.Invalidate();
                    }
                    this.Invalidate();
                    if (this.Parent != null)
                    {
                        // In a primary menu or menu group, the item resizes and the parent lays
                        // out. Then the nearest WellelinPrimaryMenuItems ancestor recomputes its
                        // minimum size from the changed item.
                        if (this.Parent is WellelinPrimaryMenuItems || this.Parent is WellelinMenuGroup)
                        {
                            this.SetControlMinimumSize();
                            (this.Parent as WellelinControl).WellelinRecalcControls();
                            List<Type> Incl = new List<Type>();
                            Incl.Add(typeof(WellelinPrimaryMenuItems));
                            WellelinControl parent = WellelinService.GetFirstIncludeParentType(this, Incl);
                            if (parent != null)
                            {
                                parent.SetControlMinimumSize();
                            }
                        }
                        else if (this.Parent is RibbonTabMenuSection)
                        {
                            List<Type> Incl = new List<Type>();
                            Incl.Add(typeof(RibbonTabMenuItems));
                            WellelinControl menu = WellelinService.GetFirstIncludeParentType(this, Incl);
                            if (menu != null)
                            {
                                menu.SetControlMinimumSize();
                            }
                        }
                    }
                }
            }
        }

        public bool Checked
        {
            get
            {
                return (this.CheckedState);
            }
            set
            {
                // Ignored entirely unless CheckedStateAllowed is true. Only the change from false
                // to true runs the tab and task logic. Changing from true to false just clears the
                // flag, and an unchanged value only repaints.
                if (this.CheckedStateAllowed)
                {
                    if (value && !this.CheckedState)
                    {
                        // Checking a tab switches the view to it. The previously checked tab's
                        // children are hidden, the view's UncheckAll runs, this tab is recorded as
                        // the last checked one, and its columns are reset and laid out before its
                        // children are shown.
                        if (this is WellelinTab)
                        {
                            // Exceptions during the switch are swallowed, so CheckedState below is
                            // still set even when the layout steps fail part way through.
                            try
                            {
                                if (ParentWellelinView.LastCheckedLeftControl != null && ParentWellelinView.LastCheckedLeftControl is WellelinTab)
                                {
                                    (ParentWellelinView.LastCheckedLeftControl as WellelinTab).SetVisibleChildControls(false);
                                }
                                ParentWellelinView.UncheckAll();
                                ParentWellelinView.LastCheckedLeftControl = this;
                                if (this is WellelinTab)
                                {

                                    (this as WellelinTab).FirstColumn.MinimumSize = new Size(0, 0);
                                    (this as WellelinTab).SecondColumn.MinimumSize = new Size(0, 0);
                                    (this as WellelinTab).FirstColumn.Width = 0;
                                    (this as WellelinTab).SecondColumn.Width = 0;

                                    ParentWellelinView.ResizeBaseRectangles();

                                    (this as WellelinTab).ResizeColums();
                                    // Scroll state is read before the children become visible. If
                                    // showing them makes the vertical scrollbar appear, the
                                    // columns are reset and laid out again with ScrollVisible true
                                    // for just that one ResizeColums call, then it is set back to
                                    // false.
                                    Boolean verticalScrollVisible = ParentWellelinView.VerticalScroll.Visible;
                                    (this as WellelinTab).SetVisibleChildControls(true);
                                    if (!verticalScrollVisible)
                                    {
                                        if (ParentWellelinView.VerticalScroll.Visible)
                                        {
                                            (this as WellelinTab).FirstColumn.MinimumSize = new Size(0, 0);
                                            (this as WellelinTab).SecondColumn.MinimumSize = new Size(0, 0);
                                            (this as WellelinTab).FirstColumn.Width = 0;
                                            (this as WellelinTab).SecondColumn.Width = 0;
                                            (this as WellelinTab).FirstColumn.WellelinResetControlsWidth();
                                            (this as WellelinTab).SecondColumn.WellelinResetControlsWidth();
                                            (this as WellelinTab).ScrollVisible = true;
                                            (this as WellelinTab).ResizeColums();
                                            (this as WellelinTab).ScrollVisible = false;
                                        }
                                    }
                                    (this as WellelinTab).FirstColumn.ResizeHeightChildControls();
                                }
                            }
                            catch 
                            {

                            }
                        }
                        // A hidden task cannot be checked. The setter returns without setting the
                        // flag or repainting. For a visible task, its item list is shown and its
                        // first column is collapsed and laid out again.
                        if (this is WellelinTaskFormGroupTask)
                        {
                            if (this.Visible)
                            {
                                // Set before WellelinUncheckAll. Changing this order changes which
                                // task stays checked after the group clears its tasks.
                                this.CheckedState = value;
                                (this.Parent as WellelinTaskFormGroupCategory).ParentWellelinTaskFormGroup.WellelinUncheckAll();
                                (this as WellelinTaskFormGroupTask).ControlsList.Visible = true;
                                (this as WellelinTaskFormGroupTask).ParentWellelinFirstColumn.MinimumSize = new Size(0, 0);
                                (this as WellelinTaskFormGroupTask).ParentWellelinFirstColumn.Width = 0;
                                (this as WellelinTaskFormGroupTask).ParentWellelinFirstColumn.WellelinResetControlsWidth();
                                (this as WellelinTaskFormGroupTask).ParentWellelinFirstColumn.ParentWellelinTab.ResizeColums();
                            }
                            else
                            {
                                return;
                            }
                        }
                        this.CheckedState = value;
                    }
                    else if (!value && this.CheckedState)
                    {
                        this.CheckedState = value;
                    }
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Lower-case property name. UpdateControlProperty maps the caller name Image to it.
        /// </summary>
        public Image image
        {
            get
            {
                return (ImageLeft);
            }
            set
            {
                // The incoming image is drawn into a new bitmap of the same pixel size, using the
                // whole image as the source rectangle. A 32 × 32 image therefore becomes a 32 × 32
                // copy placed at the origin. Null clears the copy.
                if (value != null)
                {
                    ImageLeft = new Bitmap(value.Width, value.Height);
                    Graphics g = Graphics.FromImage(ImageLeft);
                    g.DrawImage(value, 0, 0,
                        new Rectangle(0, 0, ImageLeft.Width, ImageLeft.Height),
                        GraphicsUnit.Pixel);
                    g.Dispose();
                }
                else
                {
                    ImageLeft = null;
                }
                // Image-bearing types recompute their minimum size from the new picture. Menu
                // gallery items also apply their size at once.
                if (this is WellelinRegularButton || 
                    this is WellelinGroupButton ||
                    this is WellelinHyperlink ||
                    this is WellelinImageControl ||
                    this is RibbonMenuItem || 
                    this is RibbonOfficeMenuItem ||
                    this is RibbonTabLabel)
                {
                    this.SetControlMinimumSize();
                    if (this is RibbonMenuItem)
                    {
                        SetControlSize();
                    }
                    else if (this is RibbonOfficeMenuItem)
                    {
                        SetControlSize();
                    }
                }
                // Gallery items then make their items container resize and lay out again, when
                // they have a parent.
                if (this is RibbonMenuItem)
                {
                    if (this.Parent != null)
                    {
                        (this.Parent as RibbonMenuGalleryItemsContainer).SetControlMinimumSize();
                    }
                    if (this.Parent != null)
                    {
                        (this.Parent as RibbonMenuGalleryItemsContainer).WellelinRecalcControls();
                    }
                }
                else if (this is RibbonOfficeMenuItem)
                {
                    if (this.Parent != null)
                    {
                        (this.Parent as RibbonOfficeMenuGalleryItemsContainer).SetControlMinimumSize();
                    }
                    if (this.Parent != null)
                    {
                        (this.Parent as RibbonOfficeMenuGalleryItemsContainer).WellelinRecalcControls();
                    }
                }
                // Buttons, hyperlinks, image controls and gallery items ask their parent to lay
                // out. Tab buttons inside a section whose menu belongs to an MRU split button
                // repaint that button instead.
                if (this is WellelinGroupButton ||
                    this is WellelinHyperlink ||
                    this is WellelinImageControl ||
                    this is RibbonMenuItem)
                {
                    if (this.Parent != null)
                    {
                        (this.Parent as WellelinControl).WellelinRecalcControls();
                    }
                }
                else if (this is RibbonTabButton || this is RibbonTabToggleButton)
                {
                    if (this.Parent != null && this.Parent is RibbonTabMenuSection)
                    {
                        List<Type> Incl = new List<Type>(); 
                        Incl.Add(typeof(RibbonTabMenuItems));
                        WellelinControl menu = WellelinService.GetFirstIncludeParentType(this, Incl);
                        if (menu != null && (menu as RibbonTabMenuItems).ParentMenu is RibbonTabMRUSplitButton)
                        {
                            (menu as RibbonTabMenuItems).ParentMenu.Invalidate();
                        }
                    }
                }
                this.Invalidate();
            }
        }

        #endregion

        #region Events
        /// <summary>
        /// Showing or hiding any nested control changes its parent's layout. The top-level views
        /// and the drag-drop indicator lines are excluded, since their parent is not a WellelinControl.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (this.Parent != null)
            {
                if (!(this is WellelinView) &&
                    !(this is RibbonMenuView) &&
                    !(this is RibbonOfficeMenuView) &&
                    !(this is RibbonQATView) &&
                    !(this is CommandBarView) &&
                    !(this is MainMenuView) &&
                    !(this is ContextMenuView) &&
                    !(this is RibbonTabView) &&
                    !(this is RibbonTabDragDropLine) &&
                    !(this is WellelinDragDropLine))
                {
                    (this.Parent as WellelinControl).WellelinRecalcControls();
                }
                // Tabs and fast command buttons change the left panel's width, with the parent
                // taken to be the WellelinView. Hiding a tab also hides its column children.
                if (this is WellelinTab || this is WellelinFastCommandButton)
                {
                    (this.Parent as WellelinView).RecalcLeftPanelWidth();
                    if (this is WellelinTab && !this.Visible)
                    {
                        (this as WellelinTab).SetVisibleChildControls(false);
                    }
                }
                // A checked task's item list follows the task's visibility. An unchecked task's
                // list can be hidden here but is never shown.
                if (this is WellelinTaskFormGroupTask)
                {
                    if (this.Checked)
                    {
                        (this as WellelinTaskFormGroupTask).ControlsList.Visible = this.Visible;
                    }
                    else if (!this.Visible)
                    {
                        (this as WellelinTaskFormGroupTask).ControlsList.Visible = false;
                    }
                }
            }
        }

        protected override void OnLocationChanged(EventArgs e)
        {
            // Items of a ribbon tab group on a tab view repaint whenever they move. Other controls
            // leave repainting to WinForms.
            if (this.ParentRibbonTabView != null && this.Parent != null && this.Parent is RibbonTabGroup)
            {
                this.Invalidate();
            }
            base.OnLocationChanged(e);
        }

        /// <summary>
        /// These layout and menu hooks do nothing in this class, apart from SetMinimumControlSize,
        /// which snaps Size back to MinimumSize. The other hooks take effect only where a subclass
        /// overrides them.
        /// </summary>
        internal virtual void SetControlMinimumSize()
        {
        }

        internal virtual void SetControlSize()
        {
        }

        internal virtual void SetMinimumControlSize()
        {
            this.Size = this.MinimumSize;
        }

        internal virtual void WellelinRecalcControls()
        {
        }

        internal virtual void CloseMenu()
        {
        }

        internal virtual void OpenMenu()
        {
        }

        internal virtual void ReOpenMenu()
        {
        }

        /// <summary>
        /// Depth-first search through LeftControls that returns true on the first identity match.
        /// For a tree A → B → C, A.ContainsControlInChilds(C) checks A, then B, then C and returns
        /// true. Children kept in ControlsList or in column containers are reached only if an
        /// override adds them.
        /// </summary>
        internal virtual bool ContainsControlInChilds(WellelinControl ContainedControl)
        {
            if (ContainedControl == this)
            {
                return (true);
            }
            foreach (WellelinControl leftControl in this.LeftControls)
            {
                if (leftControl.ContainsControlInChilds(ContainedControl))
                {
                    return (true);
                }
            }
            return (false);
        }

        /// <summary>
        /// Inverse of GetSizeFromDpi. When the owning WellelinView or ribbon view has DPI scaling
        /// on, the point size is returned unchanged; otherwise it is divided by the screen factor,
        /// so 10 at 120 DPI gives 8. Other owner views are not consulted and go straight to the
        /// screen-DPI branch.
        /// </summary>
        internal float GetFontSizeFromDpi(float BaseSize)
        {
            if (this.ParentWellelinView != null && this.ParentWellelinView.EnableDPIScaling)
            {
                return (BaseSize);
            }
            if (this.ParentRibbonView != null && this.ParentRibbonView.EnableDPIScaling)
            {
                return (BaseSize);
            }
            // CreateGraphics needs the window handle, which WinForms creates on demand, so calling
            // this can create the handle early.
            Graphics g = this.CreateGraphics();
            float size = BaseSize * (96f / g.DpiX);
            g.Dispose();
            g = null;
            return (size);
        }

        /// <summary>
        /// Scales a pixel measure up by DPI / 96 unless the owning WellelinView or ribbon view has
        /// scaling off. With no owner set, the screen DPI is used: 16 at 120 DPI gives 20.
        /// </summary>
        internal float GetSizeFromDpi(float BaseSize)
        {
            if (this.ParentWellelinView != null && !this.ParentWellelinView.EnableDPIScaling)
            {
                return (BaseSize);
            }
            if (this.ParentRibbonView != null && !this.ParentRibbonView.EnableDPIScaling)
            {
                return (BaseSize);
            }
            Graphics g = this.CreateGraphics();
            float size = BaseSize * (g.DpiX / 96f);
            g.Dispose();
            g = null;
            return (size);
        }

        /// <summary>
        /// Same as GetSizeFromDpi, followed by Convert.ToInt32, which rounds halves to even. 22 at
        /// 120 DPI is 27.5 and becomes 28, while 10 at 120 DPI is 12.5 and becomes 12.
        /// </summary>
        internal int GetSizeFromDpiInt(float BaseSize)
        {
            if (this.ParentWellelinView != null && !this.ParentWellelinView.EnableDPIScaling)
            {
                return (Convert.ToInt32(BaseSize));
            }
            if (this.ParentRibbonView != null && !this.ParentRibbonView.EnableDPIScaling)
            {
                return (Convert.ToInt32(BaseSize));
            }
            Graphics g = this.CreateGraphics();
            float size = BaseSize * (g.DpiX / 96f);
            g.Dispose();
            g = null;
            return (Convert.ToInt32(size));
        }

        /// <summary>
        /// Only direct children are resized; deeper levels depend on each child's own
        /// SetControlSize. Called after a column's width has been zeroed, so its children recompute
        /// their widths against the new column.
        /// </summary>
        internal virtual void WellelinResetControlsWidth()
        {
            foreach (WellelinControl leftControl in this.LeftControls)
            {
                leftControl.SetControlSize();
            }
        }

        /// <summary>
        /// Largest MinimumSize.Width in this subtree, starting from this control's own value. With
        /// its own width at 50 and children at 80 and 120 (no wider grandchildren), the result is
        /// 120. Only LeftControls is walked.
        /// </summary>
        internal virtual int GetMinimumChildControlsWidth()
        {
            int minWidth = this.MinimumSize.Width;
            foreach (WellelinControl leftControl in this.LeftControls)
            {
                minWidth = Math.Max(minWidth, leftControl.GetMinimumChildControlsWidth());
            }
            return (minWidth);
        }

        /// <summary>
        /// Defaults for each element unless overridden. The listed content types can be shuffled
        /// among one another, and the group sections, group boxes and layout containers are the
        /// accepted parents.
        /// </summary>
        protected virtual void FillDragAndDropDefaultsLists()
        {
            this.DragAndDropShuffles.Add(typeof(WellelinCheckBox));
            this.DragAndDropShuffles.Add(typeof(WellelinComboBox));
            this.DragAndDropShuffles.Add(typeof(WellelinDropDown));
            this.DragAndDropShuffles.Add(typeof(WellelinEditBox));
            this.DragAndDropShuffles.Add(typeof(WellelinGroupBox));
            this.DragAndDropShuffles.Add(typeof(WellelinGroupButton));
            this.DragAndDropShuffles.Add(typeof(WellelinHyperlink));
            this.DragAndDropShuffles.Add(typeof(WellelinImageControl));
            this.DragAndDropShuffles.Add(typeof(WellelinLabelControl));
            this.DragAndDropShuffles.Add(typeof(WellelinLayoutContainer));
            this.DragAndDropShuffles.Add(typeof(WellelinRadioGroup));

            this.DragAndDropParents.Add(typeof(WellelinGroupBottomItems));
            this.DragAndDropParents.Add(typeof(WellelinGroupTopItems));
            this.DragAndDropParents.Add(typeof(WellelinGroupBox));
            this.DragAndDropParents.Add(typeof(WellelinLayoutContainer));
        }

        /// <summary>
        /// Releases the drag cursor, font, string format and image copy. The try/catch lets a
        /// failure in any of these still reach base.Dispose. Setting image to null goes through its
        /// setter, so that setter's layout steps also run here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (this.ControlDraggedCursor != null)
                {
                    this.ControlDraggedCursor.Dispose();
                }

                this.ControlDraggedCursor = null;
                if (this.ControlFont != null)
                {
                    this.ControlFont.Dispose();
                    this.ControlFont = null;
                }
                if (this.CurrFormat != null)
                {
                    this.CurrFormat.Dispose();
                    this.CurrFormat = null;
                }
                if (this.image != null)
                {
                    this.image.Dispose();
                    this.image = null;
                }
            }
            catch
            {
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the drag image. The embedded cursor PNG, looked up under the last prefix
        /// assigned, is made transparent and drawn on top of a snapshot of the control that
        /// ScaleByPercent scales at 50. The canvas takes the larger width and the larger height of
        /// the two, so a 100 × 20 snapshot and a 32 × 32 cursor give a 100 × 32 bitmap. The caller
        /// owns the result.
        /// </summary>
        internal Bitmap GetControlBitmap()
        {
            string resPngPath = "ObroVik.Design.";
            resPngPath = "ObroVik.SharePoint.Design.";
            Assembly myAssembly = Assembly.GetExecutingAssembly();
            System.IO.Stream myStream = myAssembly.GetManifestResourceStream(resPngPath + "resources.drag-drop-cursor.png");
            Bitmap CursorBmp = new Bitmap(myStream);
            CursorBmp.MakeTransparent();

            if (myStream != null)
            {
                myStream.Dispose();
            }

            Bitmap ControlBmp = new Bitmap(this.Width, this.Height);
            this.DrawToBmp = true;
            this.DrawToBitmap(ControlBmp, this.DisplayRectangle);
            this.DrawToBmp = false;
            ControlBmp = WellelinService.ScaleByPercent(ControlBmp, 50);

            int newWidth = Math.Max(ControlBmp.Width, CursorBmp.Width);
            int newHeight = Math.Max(ControlBmp.Height, CursorBmp.Height);

            Bitmap b = new Bitmap(newWidth, newHeight);
            Graphics g = Graphics.FromImage((Image)b);
            g.DrawImageUnscaled((Image)ControlBmp, new Point(0, 0));
            g.DrawImageUnscaled((Image)CursorBmp, new Point(0, 0));
            CursorBmp.Dispose();
            CursorBmp = null;

            ControlBmp.Dispose();
            ControlBmp = null;
            g.Dispose();
            return (b);
        }

        /// <summary>
        /// Only move feedback with a built cursor is changed. Copy or no-drop feedback, or a drag
        /// without a cursor, keeps the system cursors.
        /// </summary>
        void WellelinControl_GiveFeedback(object sender, System.Windows.Forms.GiveFeedbackEventArgs e)
        {
            if ((e.Effect & DragDropEffects.Move) == DragDropEffects.Move && this.ControlDraggedCursor != null)
            {
                e.UseDefaultCursors = false;
                Cursor.Current = this.ControlDraggedCursor;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            if (this.DrawToBmp)
            {
                return;
            }

            // A one-pixel black frame marks the control its owner view has selected. Width and
            // height are reduced by one because DrawRectangle covers width + 1 pixels. A second
            // column wider than 5 pixels is inset one pixel at left and right: for a 100 × 50 area
            // the frame is (1, 0, 98, 49) instead of (0, 0, 99, 49).
            Pen myPen = new Pen(Color.Black);
            if (this.ParentWellelinView != null && this.ParentWellelinView.SelectedControl == this ||
                this.ParentRibbonView != null && this.ParentRibbonView.SelectedControl == this ||
                this.ParentOfficeMenuView != null && this.ParentOfficeMenuView.SelectedControl == this ||
                this.ParentRibbonQATView != null && this.ParentRibbonQATView.SelectedControl == this ||
                this.ParentCommandBarView != null && this.ParentCommandBarView.SelectedControl == this ||
                this.ParentMainMenuView != null && this.ParentMainMenuView.SelectedControl == this ||
                this.ParentContextMenuView != null && this.ParentContextMenuView.SelectedControl == this ||
                (ParentRibbonTabView != null && ParentRibbonTabView.SelectedControl == this)
                )
            {
                if (this is WellelinSecondColumn && this.Width > 5)
                {
                    e.Graphics.DrawRectangle(myPen,
                    new Rectangle(this.DisplayRectangle.X + 1,
                                    this.DisplayRectangle.Y,
                                 this.DisplayRectangle.Width - 2,
                                 this.DisplayRectangle.Height - 1));
                }
                else
                {
                    e.Graphics.DrawRectangle(myPen,
                    new Rectangle(this.DisplayRectangle.X,
                                this.DisplayRectangle.Y,
                                 this.DisplayRectangle.Width - 1,
                                 this.DisplayRectangle.Height - 1));
                }
            }
            if (myPen != null)
            {
                myPen.Dispose();
                myPen = null;
            }
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            // Disabled controls ignore hover: IsMouseOver is left as it is and nothing repaints.
            if (!this.EnabledState)
            {
                return;
            }

            this.IsMouseOver = true;
            if (this.IsMouseOverInvalidate)
            {
                this.Invalidate();
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            if (!this.EnabledState)
            {
                return;
            }

            this.IsMouseOver = false;

            if (!this.IsMouseOverInvalidate)
            {
                return;
            }

            // Views never repaint on leave. Tasks and the listed check and toggle items always
            // repaint. Any other control repaints only when it is not checked.
            if (!(this is WellelinView))
            {
                if (this is WellelinTaskFormGroupTask)
                {
                    this.Invalidate();
                }
                else if (this is WellelinCheckBox ||
                    this is WellelinMenuCheckBox ||
                    this is WellelinMenuToggleButton ||
                    this is RibbonMenuCheckBox ||
                    this is RibbonMenuButton ||
                     this is RibbonOfficeMenuCheckBox ||
                    this is RibbonOfficeMenuButton ||
                    this is RibbonQATButton ||
                        this is RibbonTabToggleButton ||
                        this is RibbonTabCheckBox ||
                        this is RibbonTabGalleryButton)
                {
                    this.Invalidate();
                }
                else if (!this.Checked)
                {
                    this.Invalidate();
                }
            }
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            // Forwards the double-click to the first owner view that is set, testing WellelinView
            // first and RibbonTabView last.
            WellelinControlDoubleClickedEventArgs args = new WellelinControlDoubleClickedEventArgs(this);
            if (this.ParentWellelinView != null)
            {
                this.ParentWellelinView.RaiseWellelinControlDoubleClicked(args);
            }
            else if (this.ParentRibbonView != null)
            {
                this.ParentRibbonView.RaiseWellelinControlDoubleClicked(args);
            }
            else if (this.ParentOfficeMenuView != null)
            {
                this.ParentOfficeMenuView.RaiseWellelinControlDoubleClicked(args);
            }
            else if (this.ParentRibbonQATView != null)
            {
                this.ParentRibbonQATView.RaiseWellelinControlDoubleClicked(args);
            }
            else if (this.ParentCommandBarView != null)
            {
                this.ParentCommandBarView.RaiseWellelinControlDoubleClicked(args);
            }
            else if (this.ParentMainMenuView != null)
            {
                this.ParentMainMenuView.RaiseWellelinControlDoubleClicked(args);
            }
            else if (this.ParentContextMenuView != null)
            {
                this.ParentContextMenuView.RaiseWellelinControlDoubleClicked(args);
            }
            else if (this.ParentRibbonTabView != null)
            {
                this.ParentRibbonTabView.RaiseWellelinControlDoubleClicked(args);
            }
        }

        /// <summary>
        /// Empty override. base.OnMouseClick is not called, so MouseClick handlers on these
        /// controls are not raised.
        /// </summary>
        protected override void OnMouseClick(MouseEventArgs e)
        {
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            // Only a single right-click reports the event. The point is converted to screen
            // coordinates before it reaches the owner view.
            if (e.Button == MouseButtons.Right && e.Clicks == 1)
            {
                WellelinControlRightMouseButtonUpEventArgs args = new WellelinControlRightMouseButtonUpEventArgs(this, this.PointToScreen(e.Location));
                if (this.ParentWellelinView != null)
                {
                    this.ParentWellelinView.RaiseWellelinControlRightMouseButtonUp(args);
                }
                else if (this.ParentRibbonView != null)
                {
                    this.ParentRibbonView.RaiseWellelinControlRightMouseButtonUp(args);
                }
                else if (this.ParentOfficeMenuView != null)
                {
                    this.ParentOfficeMenuView.RaiseWellelinControlRightMouseButtonUp(args);
                }
                else if (this.ParentRibbonQATView != null)
                {
                    this.ParentRibbonQATView.RaiseWellelinControlRightMouseButtonUp(args);
                }
                else if (this.ParentCommandBarView != null)
                {
                    this.ParentCommandBarView.RaiseWellelinControlRightMouseButtonUp(args);
                }
                else if (this.ParentMainMenuView != null)
                {
                    this.ParentMainMenuView.RaiseWellelinControlRightMouseButtonUp(args);
                }
                else if (this.ParentContextMenuView != null)
                {
                    this.ParentContextMenuView.RaiseWellelinControlRightMouseButtonUp(args);
                }
                else if (this.ParentRibbonTabView != null)
                {
                    this.ParentRibbonTabView.RaiseWellelinControlRightMouseButtonUp(args);
                }
            }
            base.OnMouseUp(e);
        }
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // A single left click selects the control, then possibly starts a drag. The drag part
            // is reached only when the owning view allows drag-and-drop, or when no owner field is
            // set at all.
            if (e.Button == MouseButtons.Left && e.Clicks == 1)
            {
                if (this.IsSelectedAllowed)
                {
                    if (this.ParentWellelinView != null)
                    {
                        this.ParentWellelinView.SelectedControl = this;
                        // In a WellelinView, selecting also sets Checked, which for a tab switches
                        // the displayed tab and for a task shows its items. Check boxes, menu
                        // check boxes and menu toggle buttons are excluded, so selecting them does
                        // not toggle them.
                        if (!(this is WellelinCheckBox) &&
                            !(this is WellelinMenuCheckBox) &&
                            !(this is WellelinMenuToggleButton))
                        {
                            if (!this.Checked)
                            {
                                this.Checked = true;
                            }
                        }
                        if (!this.ParentWellelinView.EnableDragAndDrop)
                        {
                            return;
                        }
                    }
                    else if (this.ParentRibbonView != null)
                    {
                        this.ParentRibbonView.SelectedControl = this;
                        if (!this.ParentRibbonView.EnableDragAndDrop)
                        {
                            return;
                        }
                    }
                    else if (this.ParentOfficeMenuView != null)
                    {
                        this.ParentOfficeMenuView.SelectedControl = this;
                        if (!this.ParentOfficeMenuView.EnableDragAndDrop)
                        {
                            return;
                        }
                    }
                    else if (this.ParentRibbonQATView != null)
                    {
                        this.ParentRibbonQATView.SelectedControl = this;
                        if (!this.ParentRibbonQATView.EnableDragAndDrop)
                        {
                            return;
                        }
                    }
                    else if (this.ParentCommandBarView != null)
                    {
                        this.ParentCommandBarView.SelectedControl = this;
                        if (!this.ParentCommandBarView.EnableDragAndDrop)
                        {
                            return;
                        }
                    }
                    else if (this.ParentMainMenuView != null)
                    {
                        this.ParentMainMenuView.SelectedControl = this;
                        if (!this.ParentMainMenuView.EnableDragAndDrop)
                        {
                            return;
                        }
                    }
                    else if (this.ParentContextMenuView != null)
                    {
                        this.ParentContextMenuView.SelectedControl = this;
                        if (!this.ParentContextMenuView.EnableDragAndDrop)
                        {
                            return;
                        }
                    }
                    else if (this.ParentRibbonTabView != null)
                    {
                        this.ParentRibbonTabView.SelectedControl = this;
                        if (!this.ParentRibbonTabView.EnableDragAndDrop)
                        {
                            return;
                        }
                    }
                    // The cursor is rebuilt for each drag from a fresh snapshot. DoDragDrop blocks
                    // until the drop or cancel is finished, so HideDragDropLine runs after the
                    // whole drag. The data is the control itself, which OnDragDrop gets back
                    // through the owner view.
                    if (this.IsDragAndDropAllowed)
                    {
                        if (this.ControlDraggedCursor != null)
                        {
                            this.ControlDraggedCursor.Dispose();
                        }
                        this.ControlDraggedCursor = null;
                        Bitmap b = this.GetControlBitmap();
                        if (b != null)
                        {
                            this.ControlDraggedCursor = WinAPI.CreateCursor(b, 0, 0);
                            b.Dispose();
                            b = null;
                        }
                        this.DoDragDrop(this, DragDropEffects.Move);
                        this.HideDragDropLine();
                    }
                }
            }
            else if (e.Button == MouseButtons.Right)
            {
                // With the right button, a WellelinView that has a custom context menu shows it at
                // the click point, given in this control's client coordinates.
                if (this.ParentWellelinView != null && this.ParentWellelinView.CustomContextMenu != null)
                {
                    this.ParentWellelinView.CustomContextMenu.ShowMenu(this, new Point(e.X, e.Y));
                }
            }
        }
        internal void HideDragDropLine()
        {
            // Only WellelinView and RibbonTabView have a preview line, and only when their preview
            // option is on. Both are checked, not just the first one found.
            if (this.ParentWellelinView != null && this.ParentWellelinView.EnableDragAndDropPreviewLine)
            {
                this.ParentWellelinView.DragDropLine.Close();
            }
            if (this.ParentRibbonTabView != null && this.ParentRibbonTabView.EnableDragAndDropPreviewLine)
            {
                this.ParentRibbonTabView.DragDropLine.Close();
            }
        }

        /// <summary>
        /// The nearest WellelinGroup ancestor supplies the colour. Outside any group the background
        /// is white.
        /// </summary>
        internal Color GetBackgroundColor()
        {
            List<Type> Incl = new List<Type>();
            Incl.Add(typeof(WellelinGroup));
            WellelinControl parent = WellelinService.GetFirstIncludeParentType(this, Incl);
            if (parent != null)
            {
                return ((parent as WellelinGroup).GetGroupBackgroundColor());
            }
            return (Color.White);
        }

        /// <summary>
        /// Repaints this control and the descendants of its fixed sub-containers: both tab columns,
        /// a task's item list, and a group's primary item, nested primary item, top section and
        /// bottom section.
        /// </summary>
        private void InvalidateControlWithChilds()
        {
            this.Invalidate();
            if (this is WellelinTab)
            {
                (this as WellelinTab).FirstColumn.InvalidateChildControls();
                (this as WellelinTab).SecondColumn.InvalidateChildControls();
            }
            if (this is WellelinTaskFormGroupTask)
            {
                (this as WellelinTaskFormGroupTask).ControlsList.InvalidateChildControls();
            }
            if (this is WellelinGroup)
            {
                if ((this as WellelinGroup).PrimaryItem != null)
                {
                    (this as WellelinGroup).PrimaryItem.InvalidateChildControls();
                    if ((this as WellelinGroup).PrimaryItem.PrimaryItem != null)
                    {
                        (this as WellelinGroup).PrimaryItem.PrimaryItem.InvalidateChildControls();
                    }
                }
                (this as WellelinGroup).TopItems.InvalidateChildControls();
                (this as WellelinGroup).BottomItems.InvalidateChildControls();
            }
        }
        /// <summary>
        /// Recursive repaint of the whole subtree. It covers this control and its fixed parts, a
        /// primary menu's list, and then each non-null LeftControls child together with that
        /// child's fixed parts.
        /// </summary>
        internal void InvalidateChildControls()
        {
            this.InvalidateControlWithChilds();
            if (this is WellelinPrimaryMenu)
            {
                (this as WellelinPrimaryMenu).ControlsList.InvalidateControlWithChilds();
            }
            foreach (WellelinControl leftControl in this.LeftControls)
            {
                if (leftControl != null)
                {
                    leftControl.InvalidateChildControls();
                    if (leftControl is WellelinTab)
                    {
                        (leftControl as WellelinTab).FirstColumn.InvalidateChildControls();
                        (leftControl as WellelinTab).SecondColumn.InvalidateChildControls();
                    }
                    if (leftControl is WellelinTaskFormGroupTask)
                    {
                        (leftControl as WellelinTaskFormGroupTask).ControlsList.InvalidateChildControls();
                    }
                    if (leftControl is WellelinGroup)
                    {
                        if ((leftControl as WellelinGroup).PrimaryItem != null)
                        {
                            (leftControl as WellelinGroup).PrimaryItem.InvalidateChildControls();
                            if ((leftControl as WellelinGroup).PrimaryItem.PrimaryItem != null)
                            {
                                (leftControl as WellelinGroup).PrimaryItem.PrimaryItem.InvalidateChildControls();
                            }
                        }
                        (leftControl as WellelinGroup).TopItems.InvalidateChildControls();
                        (leftControl as WellelinGroup).BottomItems.InvalidateChildControls();
                    }
                }
            }
        }

        protected override void OnDragLeave(EventArgs e)
        {
            this.HideDragDropLine();
            base.OnDragLeave(e);
        }

        protected override void OnDragOver(DragEventArgs drgevent)
        {
            base.OnDragOver(drgevent);
            // Only WellelinView and RibbonTabView decide the drop effect. Under any other owner
            // the effect stays None, so no drop happens there.
            DragDropEffects currEffect = DragDropEffects.None;
            if (this.ParentWellelinView != null)
            {
                currEffect = this.ParentWellelinView.DragOverMoveEffect(this, drgevent);
            }
            else if (this.ParentRibbonTabView != null)
            {
                currEffect = this.ParentRibbonTabView.DragOverMoveEffect(this, drgevent);
            }

            drgevent.Effect= currEffect;
        }
        /// <summary>
        /// Returns the first child whose bottom edge lies below point.Y, which is the child under
        /// the point when LeftControls is in top-to-bottom order. With bottoms at 20, 45 and 70, Y
        /// = 30 gives the second child and Y = 80 gives null. X is not checked.
        /// </summary>
        internal WellelinControl GetControlByPoint(Point point)
        {
            foreach (WellelinControl leftControl in this.LeftControls)
            {
                if (leftControl.Bottom > point.Y)
                {
                    {
                        return (leftControl);
                    }
                }
            }
            return (null);
        }

        /// <summary>
        /// Called on the control being moved, with NewControl as the target. The owner view
        /// performs the move and receives newIndex unchanged.
        /// </summary>
        internal  void WellelinChangeControlPosition(WellelinControl NewControl,
            Point NewPoint,
            int newIndex)
        {
            if (this.ParentWellelinView != null)
            {
                this.ParentWellelinView.WellelinChangeControlPos(this, NewControl, NewPoint, newIndex);
            }
            else if (this.ParentRibbonView != null)
            {
                this.ParentRibbonView.WellelinChangeControlPos(this, NewControl, NewPoint, newIndex);
            }
            else if (this.ParentRibbonQATView != null)
            {
                this.ParentRibbonQATView.WellelinChangeControlPos(this, NewControl, NewPoint, newIndex);
            }
            else if (this.ParentOfficeMenuView != null)
            {
                this.ParentOfficeMenuView.WellelinChangeControlPos(this, NewControl, NewPoint, newIndex);
            }
            else if (this.ParentCommandBarView != null)
            {
                this.ParentCommandBarView.WellelinChangeControlPos(this, NewControl, NewPoint, newIndex);
            }
            else if (this.ParentMainMenuView != null)
            {
                this.ParentMainMenuView.WellelinChangeControlPos(this, NewControl, NewPoint, newIndex);
            }
            else if (this.ParentContextMenuView != null)
            {
                this.ParentContextMenuView.WellelinChangeControlPos(this, NewControl, NewPoint, newIndex);
            }
            else if (this.ParentRibbonTabView != null)
            {
                this.ParentRibbonTabView.WellelinChangeControlPos(this, NewControl, NewPoint, newIndex);
            }
        }
        /// <summary>
        /// Lets other code run this control's drop handling with an existing DragEventArgs.
        /// </summary>
        internal void RaizeOnDragDrop( DragEventArgs drgevent)
        {
            this.OnDragDrop(drgevent);
        }
        protected override void OnDragDrop(DragEventArgs drgevent)
        {
            base.OnDragDrop(drgevent);

            this.HideDragDropLine();

            // Only data in the designer's own format is handled. The dragged control asks its
            // owner to move it onto this control at the drop point, which DragEventArgs gives in
            // screen coordinates, passing -555 as the index argument.
            if (drgevent.Data != null)
            {
                if (WellelinService.IsWellelinDataType(drgevent.Data.GetFormats()))
                {
                    WellelinControl DraggedControl = null;
                    
                    if (this.ParentWellelinView != null)
                    {
                        DraggedControl = this.ParentWellelinView.GetDraggedControlFromData(drgevent);
                    }
                    else if (this.ParentRibbonTabView != null)
                    {
                        DraggedControl = this.ParentRibbonTabView.GetDraggedControlFromData(drgevent);
                    }
                    if (DraggedControl != null)
                    {
                        DraggedControl.WellelinChangeControlPosition(this, new Point(drgevent.X, drgevent.Y), -555);
                    }
                }
            }
        }
        /// <summary>
        /// Moves this control one place earlier in its parent's LeftControls after the owner view's
        /// before-moved event, unless a handler cancels. With [A, B, C] and C moving, the index
        /// becomes 1, so C is removed and reinserted there, giving [A, C, B]. The first item yields
        /// -1 and stays put.
        /// </summary>
        internal void WellelinControlUp()
        {
            try
            {
                WellelinBeforeControlMovedEventArgs args = new WellelinBeforeControlMovedEventArgs(this, WellelinMoveAvenues.Up);

                if (this.ParentWellelinView != null)
                {
                    this.ParentWellelinView.RaiseWellelinBeforeControlMoved(args);
                }
                else if (this.ParentRibbonView != null)
                {
                    this.ParentRibbonView.RaiseWellelinBeforeControlMoved(args);
                }
                else if (this.ParentOfficeMenuView != null)
                {
                    this.ParentOfficeMenuView.RaiseWellelinBeforeControlMoved(args);
                }
                else if (this.ParentRibbonQATView != null)
                {
                    this.ParentRibbonQATView.RaiseWellelinBeforeControlMoved(args);
                }
                else if (this.ParentCommandBarView != null)
                {
                    this.ParentCommandBarView.RaiseWellelinBeforeControlMoved(args);
                }
                else if (this.ParentMainMenuView != null)
                {
                    this.ParentMainMenuView.RaiseWellelinBeforeControlMoved(args);
                }
                else if (this.ParentContextMenuView != null)
                {
                    this.ParentContextMenuView.RaiseWellelinBeforeControlMoved(args);
                }
                else if (this.ParentRibbonTabView != null)
                {
                    this.ParentRibbonTabView.RaiseWellelinBeforeControlMoved(args);
                }
                if (!args.Cancel)
                {
                    // A parent that is not a WellelinControl gives null here. The exception that
                    // follows is caught, and no move takes place.
                    WellelinControl parentControl = this.Parent as WellelinControl;
                    int i = parentControl.LeftControls.IndexOf(this);
                    i = i - 1;
                    if (i >= 0 && i < parentControl.LeftControls.Count)
                    {
                        parentControl.LeftControls.Remove(this);
                        parentControl.LeftControls.Insert(i, this);
                        // Only LeftControls changes. The parent's recalculation places the
                        // controls in the new order, then its minimum size follows and, for a
                        // view, the left panel width.
                        parentControl.WellelinRecalcControls();
                        parentControl.SetControlMinimumSize();
                        if (parentControl is WellelinView)
                        {
                            (parentControl as WellelinView).RecalcLeftPanelWidth();
                        }
                    }

                }
            }
            catch
            {
            }
        }
 
        /// <summary>
        /// Mirror of WellelinControlUp. The last item is left in place.
        /// </summary>
        internal void WellelinControlDown()
        {
            try
            {
                WellelinBeforeControlMovedEventArgs args = new WellelinBeforeControlMovedEventArgs(this, WellelinMoveAvenues.Down);

                if (this.ParentWellelinView != null)
                {
                    this.ParentWellelinView.RaiseWellelinBeforeControlMoved(args);
                }
                else if (this.ParentRibbonView != null)
                {
                    this.ParentRibbonView.RaiseWellelinBeforeControlMoved(args);
                }
                else if (this.ParentOfficeMenuView != null)
                {
                    this.ParentOfficeMenuView.RaiseWellelinBeforeControlMoved(args);
                }
                else if (this.ParentRibbonQATView != null)
                {
                    this.ParentRibbonQATView.RaiseWellelinBeforeControlMoved(args);
                }
                else if (this.ParentCommandBarView != null)
                {
                    this.ParentCommandBarView.RaiseWellelinBeforeControlMoved(args);
                }
                else if (this.ParentMainMenuView != null)
                {
                    this.ParentMainMenuView.RaiseWellelinBeforeControlMoved(args);
                }
                else if (this.ParentContextMenuView != null)
                {
                    this.ParentContextMenuView.RaiseWellelinBeforeControlMoved(args);
                }
                else if (this.ParentRibbonTabView != null)
                {
                    this.ParentRibbonTabView.RaiseWellelinBeforeControlMoved(args);
                }
                if (!args.Cancel)
                {
                    WellelinControl parentControl = this.Parent as WellelinControl;
                    int i = parentControl.LeftControls.IndexOf(this);
                    // With [A, B, C] and A moving, the index becomes 1. Removing A leaves [B, C],
                    // and inserting at 1 gives [B, A, C].
                    i = i + 1;
                    if (i >= 0 && i < parentControl.LeftControls.Count)
                    {
                        parentControl.LeftControls.Remove(this);
                        parentControl.LeftControls.Insert(i, this);
                        parentControl.WellelinRecalcControls();
                        parentControl.SetControlMinimumSize();
                        if (parentControl is WellelinView)
                        {
                            (parentControl as WellelinView).RecalcLeftPanelWidth();
                        }
                    }
                }
            }
            catch
            {
            }
        }
 
        /// <summary>
        /// The nearest first-column or second-column ancestor leads to its tab. A control outside
        /// any column returns null.
        /// </summary>
        public WellelinTab GetParentTab()
        {
            WellelinTab tab = null;
            List<Type> Incl = new List<Type>();
            Incl.Add(typeof(WellelinFirstColumn));
            Incl.Add(typeof(WellelinSecondColumn));
            WellelinControl column = WellelinService.GetFirstIncludeParentType(this, Incl);
            if (column is WellelinFirstColumn)
            {
                tab = (column as WellelinFirstColumn).ParentWellelinTab;
            }
            else if (column is WellelinSecondColumn)
            {
                tab = (column as WellelinSecondColumn).ParentWellelinTab;
            }
            return (tab);
        }

        /// <summary>
        /// The nearest WellelinTaskFormGroupTaskControls ancestor leads to its task. Outside any
        /// task the result is null.
        /// </summary>
        internal WellelinTaskFormGroupTask GetParentTaskFormGroupTask()
        {
            WellelinTaskFormGroupTask task = null;
            List<Type> Incl = new List<Type>();
            Incl.Add(typeof(WellelinTaskFormGroupTaskControls));
            WellelinControl controls = WellelinService.GetFirstIncludeParentType(this, Incl);
            if (controls != null)
            {
                task = (controls as WellelinTaskFormGroupTaskControls).ParentWellelinTaskFormGroupTask;
            }
            return (task);
        }

        internal void WellelinControlRemove()
        {
            // Removal starts with the owner view's before-removed event, and a handler can cancel
            // it. Views themselves are never removed by this method.
            WellelinBeforeControlRemovedEventArgs args = new WellelinBeforeControlRemovedEventArgs(this);

            if (this.ParentWellelinView != null)
            {
                this.ParentWellelinView.RaiseWellelinBeforeControlRemoved(args);
            }
            else if (this.ParentRibbonView != null)
            {
                this.ParentRibbonView.RaiseWellelinBeforeControlRemoved(args);
            }
            else if (this.ParentOfficeMenuView != null)
            {
                this.ParentOfficeMenuView.RaiseWellelinBeforeControlRemoved(args);
            }
            else if (this.ParentRibbonQATView != null)
            {
                this.ParentRibbonQATView.RaiseWellelinBeforeControlRemoved(args);
            }
            else if (this.ParentCommandBarView != null)
            {
                this.ParentCommandBarView.RaiseWellelinBeforeControlRemoved(args);
            }
            else if (this.ParentMainMenuView != null)
            {
                this.ParentMainMenuView.RaiseWellelinBeforeControlRemoved(args);
            }
            else if (this.ParentContextMenuView != null)
            {
                this.ParentContextMenuView.RaiseWellelinBeforeControlRemoved(args);
            }
            else if (this.ParentRibbonTabView != null)
            {
                this.ParentRibbonTabView.RaiseWellelinBeforeControlRemoved(args);
            }
            if (args.Cancel)
            {
                return;
            }
            try
            {
                if (!(this is WellelinView ||
                    this is RibbonMenuView ||
                    this is RibbonQATView ||
                    this is RibbonOfficeMenuView ||
                    this is CommandBarView||
                    this is MainMenuView ||
                    this is ContextMenuView || 
                    this is RibbonTabView ))
                {
                    WellelinControl parentControl = this.Parent as WellelinControl;
                    // The tab is captured before detaching, because GetParentTab walks the parent
                    // chain and that chain is cut once the control leaves its parent's Controls.
                    WellelinTab Tab = null;
                    if (this is WellelinPrimaryMenu ||
                        this is WellelinRegularButton ||
                        this is WellelinGroupButton)
                    {
                        Tab = this.GetParentTab();
                    }
                    // The control is taken out of both child lists, its handle is destroyed and
                    // the object disposed. The steps after this only read this control's fields,
                    // such as ParentWellelinView, and work on the saved parentControl.
                    parentControl.LeftControls.Remove(this);
                    parentControl.Controls.Remove(this);
                    this.DestroyHandle();
                    this.Dispose();
                    parentControl.WellelinRecalcControls();
                    parentControl.SetControlMinimumSize();
                    if (parentControl is WellelinView)
                    {
                        (parentControl as WellelinView).RecalcLeftPanelWidth();
                    }
                    // A tab column left empty collapses to zero size and zero
                    // MinimumChildControlsWidth, and its tab lays out both columns again.
                    if (parentControl.ControlsCount == 0)
                    {
                        if (parentControl is WellelinFirstColumn || parentControl is WellelinSecondColumn)
                        {
                            parentControl.MinimumSize = new Size(0, 0);
                            parentControl.Size = parentControl.MinimumSize;
                            (parentControl as WellelinControl).MinimumChildControlsWidth = 0;
                            if (parentControl is WellelinFirstColumn)
                            {
                                (parentControl as WellelinFirstColumn).ParentWellelinTab.ResizeColums();
                            }
                            else if (parentControl is WellelinSecondColumn)
                            {
                                (parentControl as WellelinSecondColumn).ParentWellelinTab.ResizeColums();
                            }
                        }
                    }

                    // Removing a primary menu, a regular button or a large group button empties a
                    // primary-item section's slot. It also recomputes primary item sizes across
                    // the tab. ResetActivated guards that recompute: while it is already true no
                    // second one starts, and it is cleared again afterwards.
                    if (this is WellelinPrimaryMenu ||
                        this is WellelinRegularButton ||
                        (this is WellelinGroupButton && (this as WellelinGroupButton).Style == WellelinGroupButtonStyles.Large))
                    {
                        if (parentControl is WellelinGroupPrimaryItem)
                        {
                            (parentControl as WellelinGroupPrimaryItem).PrimaryItem = null;
                        }
                        if (Tab != null && !this.ParentWellelinView.ResetActivated)
                        {
                            this.ParentWellelinView.ResetActivated = true;
                            Tab.ReSetPrimaryItemsMinimumSize();
                            this.ParentWellelinView.ResetActivated = false;
                        }
                        parentControl.SetControlSize();
                        (parentControl.Parent as WellelinControl).SetControlSize();
                        parentControl.Parent.Invalidate();
                    }

                    // Content types collapse and rebuild their enclosing column, the same steps
                    // the MinimumSize setter uses.
                    if (this is WellelinCheckBox ||
                        this is WellelinComboBox ||
                        this is WellelinDropDown ||
                        this is WellelinEditBox ||
                        this is WellelinGroupBox ||
                        this is WellelinGroupButton ||
                        this is WellelinHyperlink ||
                        this is WellelinImageControl ||
                        this is WellelinLabelControl ||
                        this is WellelinLayoutContainer ||
                        this is WellelinRadioGroup ||
                        this is WellelinRadioGroupItem)
                    {
                        WellelinControl column = WellelinService.GetFirstIncludeColumn(parentControl);
                        if (column != null)
                        {
                            column.MinimumSize = new Size(0, 0);
                            column.Width = 0;
                            column.WellelinResetControlsWidth();
                            if (column is WellelinSecondColumn)
                            {
                                (column as WellelinSecondColumn).ParentWellelinTab.ResizeColums();
                            }
                            else if (column is WellelinFirstColumn)
                            {
                                (column as WellelinFirstColumn).ParentWellelinTab.ResizeColums();
                            }
                        }
                    }

                    // A ribbon tab group parent runs its full relayout sequence and then the tab
                    // view lays out. A menu section parent only asks its own parent to lay out.
                    if (parentControl is RibbonTabGroup)
                    {
                        (parentControl as RibbonTabGroup).SetControlsLocationsToNull();
                        (parentControl as RibbonTabGroup).SetControlMinimumSize();
                        (parentControl as RibbonTabGroup).WellelinRecalcControls();
                        if (this.ParentRibbonTabView != null)
                        {
                            this.ParentRibbonTabView.WellelinRecalcControls();
                        }
                    }
                    else if (parentControl is RibbonTabMenuSection)
                    {
                        if (parentControl.Parent != null)
                        {
                            (parentControl.Parent as WellelinControl).WellelinRecalcControls();
                        }
                    }
                }
            }
            catch
            {
            }
        }

 
        /// <summary>
        /// Widest primary item among these controls and their subtrees. A group contributes its
        /// nested primary item's MinimumSize.Width, a large group button its own width, and each
        /// child is also searched through GetMaximumPrimaryItemWidth. An empty list gives 0;
        /// primary items of 90 and 120 plus a large button of 100 give 120.
        /// </summary>
        private int GetMaxPrimaryItemFromLeftControls(List<WellelinControl> InLeftControls)
        {
            int maxWidth = 0;
            WellelinControl primaryItem;
            foreach (WellelinControl leftControl in InLeftControls)
            {
                if (leftControl is WellelinGroup)
                {
                    if ((leftControl as WellelinGroup).PrimaryItem != null &&
                        (leftControl as WellelinGroup).PrimaryItem.PrimaryItem != null)
                    {
                        primaryItem = (leftControl as WellelinGroup).PrimaryItem.PrimaryItem as WellelinControl;
                        if (primaryItem != null)
                        {
                            if (primaryItem.MinimumSize.Width > maxWidth)
                            {
                                maxWidth = primaryItem.MinimumSize.Width;
                            }
                        }
                    }
                }
                else if (leftControl is WellelinGroupButton)
                {
                    if ((leftControl as WellelinGroupButton).Style == WellelinGroupButtonStyles.Large)
                    {
                        maxWidth = Math.Max(maxWidth, leftControl.MinimumSize.Width);
                    }
                }
                maxWidth = Math.Max(maxWidth, leftControl.GetMaximumPrimaryItemWidth());
            }
            return (maxWidth);
        }
        /// <summary>
        /// Chooses which lists hold primary items for this type: both columns of a tab, a task's
        /// item list, a group's top and bottom sections, or LeftControls for anything else.
        /// </summary>
        internal int GetMaximumPrimaryItemWidth()
        {
            int maxWidth = 0;
            if (this is WellelinTab)
            {
                maxWidth = Math.Max(maxWidth, this.GetMaxPrimaryItemFromLeftControls((this as WellelinTab).FirstColumn.LeftControls));
                maxWidth = Math.Max(maxWidth, this.GetMaxPrimaryItemFromLeftControls((this as WellelinTab).SecondColumn.LeftControls));
            }
            else if (this is WellelinTaskFormGroupTask)
            {
               maxWidth= Math.Max(maxWidth, 
                    this.GetMaxPrimaryItemFromLeftControls((this as WellelinTaskFormGroupTask).ControlsList.LeftControls));
            }
            else if (this is WellelinGroup)
            {
                maxWidth = Math.Max(maxWidth, this.GetMaxPrimaryItemFromLeftControls((this as WellelinGroup).TopItems.LeftControls));
                maxWidth = Math.Max(maxWidth, this.GetMaxPrimaryItemFromLeftControls((this as WellelinGroup).BottomItems.LeftControls));
            }
            else
            {
                maxWidth = Math.Max(maxWidth, this.GetMaxPrimaryItemFromLeftControls(this.LeftControls));
            }
            return (maxWidth);
        }

        /// <summary>
        /// Walks the same items as GetMaxPrimaryItemFromLeftControls but applies sizes instead of
        /// measuring them. Each group's nested primary item and each large group button runs
        /// SetControlSize, groups lay out and repaint, and each child repeats the walk for its own
        /// lists.
        /// </summary>
        private void SetMaxPrimaryItemFromLeftControls(List<WellelinControl> InLeftControls)
        {
            WellelinControl primaryItem;
            foreach (WellelinControl leftControl in InLeftControls)
            {
                if (leftControl is WellelinGroup)
                {
                    if ((leftControl as WellelinGroup).PrimaryItem != null &&
                        (leftControl as WellelinGroup).PrimaryItem.PrimaryItem != null)
                    {
                        primaryItem = (leftControl as WellelinGroup).PrimaryItem.PrimaryItem as WellelinControl;
                        if (primaryItem != null)
                        {
                            primaryItem.SetControlSize();
                        }
                    }
                    leftControl.WellelinRecalcControls();
                    leftControl.SetControlSize();
                    leftControl.Invalidate();
                }
                else if (leftControl is WellelinGroupButton)
                {
                    if ((leftControl as WellelinGroupButton).Style == WellelinGroupButtonStyles.Large)
                    {
                        leftControl.SetControlSize();
                    }
                }
                leftControl.ReSetPrimaryItemsMinimumSize();
            }
        }

        /// <summary>
        /// Same type dispatch as GetMaximumPrimaryItemWidth, but applying sizes through
        /// SetMaxPrimaryItemFromLeftControls.
        /// </summary>
        internal void ReSetPrimaryItemsMinimumSize()
        {
            if (this is WellelinTab)
            {
                this.SetMaxPrimaryItemFromLeftControls((this as WellelinTab).FirstColumn.LeftControls);
                this.SetMaxPrimaryItemFromLeftControls((this as WellelinTab).SecondColumn.LeftControls);
            }
            else if (this is WellelinTaskFormGroupTask)
            {
                this.SetMaxPrimaryItemFromLeftControls(
                     (this as WellelinTaskFormGroupTask).ControlsList.LeftControls);
            }
            else if (this is WellelinGroup)
            {
                this.SetMaxPrimaryItemFromLeftControls((this as WellelinGroup).TopItems.LeftControls);
                this.SetMaxPrimaryItemFromLeftControls((this as WellelinGroup).BottomItems.LeftControls);
            }
            else
            {
                this.SetMaxPrimaryItemFromLeftControls(this.LeftControls);
            }
        }
        protected override void OnClientSizeChanged(EventArgs e)
        {
            // Controls owned by a WellelinView repaint fully after a client-size change. Others
            // rely on the default repaint.
            if (this.ParentWellelinView != null)
            {
                this.Invalidate();
            }
            base.OnClientSizeChanged(e);
        }

        /// <summary>
        /// Resolves ids stored earlier: UpdateControlProperty writes SelectedItemID or
        /// DefaultUnitID when the referenced control does not exist yet. When ChangedControl's id
        /// matches a stored id, the control object is assigned. Spinners only accept spinner units.
        /// The walk recurses into each LeftControls descendant.
        /// </summary>
        protected virtual void SetSelectedItemPropertyByID(WellelinControl ChangedControl)
        {
            foreach (WellelinControl leftControl in this.LeftControls)
            {
                if (leftControl is RibbonTabComboBox)
                {
                    if ((leftControl as RibbonTabComboBox).SelectedItemID == ChangedControl.ID)
                    {
                        (leftControl as RibbonTabComboBox).SelectedItem = ChangedControl;
                    }
                }
                else if (leftControl is RibbonTabDropDown)
                {
                    if ((leftControl as RibbonTabDropDown).SelectedItemID == ChangedControl.ID)
                    {
                        (leftControl as RibbonTabDropDown).SelectedItem = ChangedControl;
                    }
                }
                else if (leftControl is RibbonTabMRUSplitButton)
                {
                    if ((leftControl as RibbonTabMRUSplitButton).SelectedItemID == ChangedControl.ID)
                    {
                        (leftControl as RibbonTabMRUSplitButton).SelectedItem = ChangedControl;
                    }
                }
                else  if (leftControl is RibbonTabSpinner)
                {
                    if (ChangedControl is RibbonTabSpinnerUnit)
                    {
                        if ((leftControl as RibbonTabSpinner).DefaultUnitID == ChangedControl.ID)
                        {
                            (leftControl as RibbonTabSpinner).DefaultUnit = ChangedControl as RibbonTabSpinnerUnit;
                        }
                    }
                }
                leftControl.SetSelectedItemPropertyByID(ChangedControl);
            }
        }

        /// <summary>
        /// Depth-first lookup in which the first match wins, so with duplicate ids the one reached
        /// earlier is returned. The order is: this control, a view's AddedControls, menu and
        /// gallery containers, drop-down style item lists, then each child and its fixed parts.
        /// Returns null when nothing matches.
        /// </summary>
        public WellelinControl GetControlByID(int controlId)
        {
            if (this.ID == controlId)
            {
                return (this);
            }
            WellelinControl ret = null;
            // AddedControls holds controls created by AddControl(type, id) that have no parent
            // yet, so they can still be found by id.
            if (this is WellelinView)
            {
                foreach (WellelinControl leftControl in (this as WellelinView).AddedControls)
                {
                    ret = leftControl.GetControlByID(controlId);
                    if (ret != null)
                    {
                        return (ret);
                    }
                }
            }
            else if (this is RibbonMenuView)
            {
                foreach (WellelinControl leftControl in (this as RibbonMenuView).AddedControls)
                {
                    ret = leftControl.GetControlByID(controlId);
                    if (ret != null)
                    {
                        return (ret);
                    }
                }
            }
            else if (this is RibbonOfficeMenuView)
            {
                foreach (WellelinControl leftControl in (this as RibbonOfficeMenuView).AddedControls)
                {
                    ret = leftControl.GetControlByID(controlId);
                    if (ret != null)
                    {
                        return (ret);
                    }
                }
            }
            else if (this is RibbonQATView)
            {
                foreach (WellelinControl leftControl in (this as RibbonQATView).AddedControls)
                {
                    ret = leftControl.GetControlByID(controlId);
                    if (ret != null)
                    {
                        return (ret);
                    }
                }
            }
            else if (this is CommandBarView)
            {
                foreach (WellelinControl leftControl in (this as CommandBarView).AddedControls)
                {
                    ret = leftControl.GetControlByID(controlId);
                    if (ret != null)
                    {
                        return (ret);
                    }
                }
            }
            else if (this is MainMenuView)
            {
                foreach (WellelinControl leftControl in (this as MainMenuView).AddedControls)
                {
                    ret = leftControl.GetControlByID(controlId);
                    if (ret != null)
                    {
                        return (ret);
                    }
                }
            }
            else if (this is ContextMenuView)
            {
                foreach (WellelinControl leftControl in (this as ContextMenuView).AddedControls)
                {
                    ret = leftControl.GetControlByID(controlId);
                    if (ret != null)
                    {
                        return (ret);
                    }
                }
            }
            else if (this is RibbonTabView)
            {
                foreach (WellelinControl leftControl in (this as RibbonTabView).AddedControls)
                {
                    ret = leftControl.GetControlByID(controlId);
                    if (ret != null)
                    {
                        return (ret);
                    }
                }
            }
            // Ribbon and Office menu containers are searched only when the matching owner field is
            // set. A RibbonMenuView without ParentRibbonView skips its MainItems here.
            if (this.ParentRibbonView != null)
            {
                if (this is RibbonMenuView)
                {
                    ret = (this as RibbonMenuView).MainItems.GetControlByID(controlId);
                    if (ret != null)
                    {
                        return (ret);
                    }
                }
                if (this is RibbonMenuSplitButton)
                {
                    if ((this as RibbonMenuSplitButton).ControlsList != null)
                    {
                        ret = (this as RibbonMenuSplitButton).ControlsList.GetControlByID(controlId);
                        if (ret != null)
                        {
                            return (ret);
                        }
                    }
                }
                if (this is RibbonMenuItems)
                {
                    if ((this as RibbonMenuItems).ControlsList != null)
                    {
                        ret = (this as RibbonMenuItems).ControlsList.GetControlByID(controlId);
                        if (ret != null)
                        {
                            return (ret);
                        }
                    }
                }
                if (this is RibbonMenuGallery)
                {
                    if ((this as RibbonMenuGallery).ControlsList != null)
                    {
                        ret = (this as RibbonMenuGallery).ControlsList.GetControlByID(controlId);
                        if (ret != null)
                        {
                            return (ret);
                        }
                    }
                    if ((this as RibbonMenuGallery).ItemsContainer != null)
                    {
                        ret = (this as RibbonMenuGallery).ItemsContainer.GetControlByID(controlId);
                        if (ret != null)
                        {
                            return (ret);
                        }
                    }
                }
            }
            else if (this.ParentOfficeMenuView != null)
            {
                if (this is RibbonOfficeMenuView)
                {
                    ret = (this as RibbonOfficeMenuView).MainItems.GetControlByID(controlId);
                    if (ret != null)
                    {
                        return (ret);
                    }
                }
                if (this is RibbonOfficeMenuSplitButton)
                {
                    if ((this as RibbonOfficeMenuSplitButton).ControlsList != null)
                    {
                        ret = (this as RibbonOfficeMenuSplitButton).ControlsList.GetControlByID(controlId);
                        if (ret != null)
                        {
                            return (ret);
                        }
                    }
                }
                if (this is RibbonOfficeMenuItems)
                {
                    if ((this as RibbonOfficeMenuItems).ControlsList != null)
                    {
                        ret = (this as RibbonOfficeMenuItems).ControlsList.GetControlByID(controlId);
                        if (ret != null)
                        {
                            return (ret);
                        }
                    }
                }
                if (this is RibbonOfficeMenuGallery)
                {
                    if ((this as RibbonOfficeMenuGallery).ControlsList != null)
                    {
                        ret = (this as RibbonOfficeMenuGallery).ControlsList.GetControlByID(controlId);
                        if (ret != null)
                        {
                            return (ret);
                        }
                    }
                    if ((this as RibbonOfficeMenuGallery).ItemsContainer != null)
                    {
                        ret = (this as RibbonOfficeMenuGallery).ItemsContainer.GetControlByID(controlId);
                        if (ret != null)
                        {
                            return (ret);
                        }
                    }
                }
            }
            else if (this.ParentCommandBarView != null || this.ParentMainMenuView != null || this.ParentContextMenuView != null)
            {
                if (this is ContextMenuView)
                {
                    ret = (this as ContextMenuView).MainItems.GetControlByID(controlId);
                    if (ret != null)
                    {
                        return (ret);
                    }
                }
                else if (this is CommandBarPopup)
                {
                    if ((this as CommandBarPopup).ControlsList != null)
                    {
                        ret = (this as CommandBarPopup).ControlsList.GetControlByID(controlId);
                        if (ret != null)
                        {
                            return (ret);
                        }
                    }
                }
            }
            // Drop-down style controls keep their items in ControlsList, outside LeftControls, so
            // that list is searched separately.
            if (this is WellelinPrimaryMenu)
            {
                ret = (this as WellelinPrimaryMenu).ControlsList.GetControlByID(controlId);
                if (ret != null)
                {
                    return (ret);
                }
            }
            else if (this is WellelinSubMenu)
            {
                if ((this as WellelinSubMenu).ControlsList != null)
                {
                    ret = (this as WellelinSubMenu).ControlsList.GetControlByID(controlId);
                }
                if (ret != null)
                {
                    return (ret);
                }
            }
            else if (this is WellelinComboBox)
            {
                if ((this as WellelinComboBox).ControlsList != null)
                {
                    ret = (this as WellelinComboBox).ControlsList.GetControlByID(controlId);
                }
                if (ret != null)
                {
                    return (ret);
                }
            }
            else if (this is WellelinDropDown)
            {
                if ((this as WellelinDropDown).ControlsList != null)
                {
                    ret = (this as WellelinDropDown).ControlsList.GetControlByID(controlId);
                }
                if (ret != null)
                {
                    return (ret);
                }
            }
            else if (this is RibbonTabSplitButton)
            {
                if ((this as RibbonTabSplitButton).ControlsList != null)
                {
                    ret = (this as RibbonTabSplitButton).ControlsList.GetControlByID(controlId);
                }
                if (ret != null)
                {
                    return (ret);
                }
            }
            else if (this is RibbonTabMRUSplitButton)
            {
                if ((this as RibbonTabMRUSplitButton).ControlsList != null)
                {
                    ret = (this as RibbonTabMRUSplitButton).ControlsList.GetControlByID(controlId);
                }
                if (ret != null)
                {
                    return (ret);
                }
            }
            else if (this is RibbonTabDropDown)
            {
                if ((this as RibbonTabDropDown).ControlsList != null)
                {
                    ret = (this as RibbonTabDropDown).ControlsList.GetControlByID(controlId);
                }
                if (ret != null)
                {
                    return (ret);
                }
            }
            else if (this is RibbonTabComboBox)
            {
                if ((this as RibbonTabComboBox).ControlsList != null)
                {
                    ret = (this as RibbonTabComboBox).ControlsList.GetControlByID(controlId);
                }
                if (ret != null)
                {
                    return (ret);
                }
            }
            else if (this is RibbonTabFlyoutAnchor)
            {
                if ((this as RibbonTabFlyoutAnchor).ControlsList != null)
                {
                    ret = (this as RibbonTabFlyoutAnchor).ControlsList.GetControlByID(controlId);
                }
                if (ret != null)
                {
                    return (ret);
                }
            }
      
            // Each child is searched recursively, then its fixed parts: tab columns, a task's item
            // list, a group's primary item, nested primary item and sections, and a submenu's
            // list.
            foreach (WellelinControl leftControl in this.LeftControls)
            {
                if (leftControl != null)
                {
                    ret = leftControl.GetControlByID(controlId);
                    if (ret != null)
                    {
                        return (ret);
                    }
                    if (leftControl is WellelinTab)
                    {
                        ret = (leftControl as WellelinTab).FirstColumn.GetControlByID(controlId);
                        if (ret != null)
                        {
                            return (ret);
                        }
                        ret = (leftControl as WellelinTab).SecondColumn.GetControlByID(controlId);
                        if (ret != null)
                        {
                            return (ret);
                        }
                    }
                    if (leftControl is WellelinTaskFormGroupTask)
                    {
                        ret = (leftControl as WellelinTaskFormGroupTask).ControlsList.GetControlByID(controlId);
                    }
                    if (ret != null)
                    {
                        return (ret);
                    }
                    if (leftControl is WellelinGroup)
                    {
                        if ((leftControl as WellelinGroup).PrimaryItem != null)
                        {
                            ret = (leftControl as WellelinGroup).PrimaryItem.GetControlByID(controlId);
                            if (ret != null)
                            {
                                return (ret);
                            }
                            if ((leftControl as WellelinGroup).PrimaryItem.PrimaryItem != null)
                            {
                                ret = (leftControl as WellelinGroup).PrimaryItem.PrimaryItem.GetControlByID(controlId);
                                if (ret != null)
                                {
                                    return (ret);
                                }
                            }
                        }
                        ret = (leftControl as WellelinGroup).TopItems.GetControlByID(controlId);
                        if (ret != null)
                        {
                            return (ret);
                        }
                        ret = (leftControl as WellelinGroup).BottomItems.GetControlByID(controlId);
                        if (ret != null)
                        {
                            return (ret);
                        }
                    }
                    if (leftControl is WellelinSubMenu)
                    {
                        if ((leftControl as WellelinSubMenu).ControlsList != null)
                        {
                            ret = (leftControl as WellelinSubMenu).ControlsList.GetControlByID(controlId);
                        }
                        if (ret != null)
                        {
                            return (ret);
                        }
                    }
                }
            }
            return (null);
        }

        /// <summary>
        /// Reverse of GetControlByID. It returns the id of the given instance, matched by
        /// reference, or -1 when the instance is not in this subtree. The walk follows the same
        /// containers, but here the menu and gallery containers are searched without checking the
        /// owner fields.
        /// </summary>
        public int GetControlID(WellelinControl BackstageControl)
        {
            int ret = -1;
            if (this == BackstageControl)
            {
                return (this.ID);
            }
            if (this is WellelinView)
            {
                foreach (WellelinControl leftControl in (this as WellelinView).AddedControls)
                {
                    ret = leftControl.GetControlID(BackstageControl);
                    if (ret != -1)
                    {
                        return (ret);
                    }
                }
            }
            else if (this is RibbonMenuView)
            {
                foreach (WellelinControl leftControl in (this as RibbonMenuView).AddedControls)
                {
                    ret = leftControl.GetControlID(BackstageControl);
                    if (ret != -1)
                    {
                        return (ret);
                    }
                }
            }
            else if (this is RibbonOfficeMenuView)
            {
                foreach (WellelinControl leftControl in (this as RibbonOfficeMenuView).AddedControls)
                {
                    ret = leftControl.GetControlID(BackstageControl);
                    if (ret != -1)
                    {
                        return (ret);
                    }
                }
            }
            else if (this is RibbonQATView)
            {
                foreach (WellelinControl leftControl in (this as RibbonQATView).AddedControls)
                {
                    ret = leftControl.GetControlID(BackstageControl);
                    if (ret != -1)
                    {
                        return (ret);
                    }
                }
            }
            else if (this is CommandBarView)
            {
                foreach (WellelinControl leftControl in (this as CommandBarView).AddedControls)
                {
                    ret = leftControl.GetControlID(BackstageControl);
                    if (ret != -1)
                    {
                        return (ret);
                    }
                }
            }
            else if (this is MainMenuView)
            {
                foreach (WellelinControl leftControl in (this as MainMenuView).AddedControls)
                {
                    ret = leftControl.GetControlID(BackstageControl);
                    if (ret != -1)
                    {
                        return (ret);
                    }
                }
            }
            else if (this is ContextMenuView)
            {
                foreach (WellelinControl leftControl in (this as ContextMenuView).AddedControls)
                {
                    ret = leftControl.GetControlID(BackstageControl);
                    if (ret != -1)
                    {
                        return (ret);
                    }
                }
            }
            else if (this is RibbonTabView)
            {
                foreach (WellelinControl leftControl in (this as RibbonTabView).AddedControls)
                {
                    ret = leftControl.GetControlID(BackstageControl);
                    if (ret != -1)
                    {
                        return (ret);
                    }
                }
            }
            // Exactly one branch of this else-if chain can apply, chosen by this control's type.
            if (this is RibbonMenuView)
            {
                ret = (this as RibbonMenuView).MainItems.GetControlID(BackstageControl);
                if (ret != -1)
                {
                    return (ret);
                }
            }
            else if (this is RibbonMenuSplitButton)
            {
                if ((this as RibbonMenuSplitButton).ControlsList != null)
                {
                    ret = (this as RibbonMenuSplitButton).ControlsList.GetControlID(BackstageControl);
                    if (ret != -1)
                    {
                        return (ret);
                    }
                }
            }
            else if (this is RibbonMenuItems)
            {
                if ((this as RibbonMenuItems).ControlsList != null)
                {
                    ret = (this as RibbonMenuItems).ControlsList.GetControlID(BackstageControl);
                    if (ret != -1)
                    {
                        return (ret);
                    }
                }
            }
            else if (this is RibbonMenuGallery)
            {
                if ((this as RibbonMenuGallery).ControlsList != null)
                {
                    ret = (this as RibbonMenuGallery).ControlsList.GetControlID(BackstageControl);
                    if (ret != -1)
                    {
                        return (ret);
                    }
                }
                if ((this as RibbonMenuGallery).ItemsContainer != null)
                {
                    ret = (this as RibbonMenuGallery).ItemsContainer.GetControlID(BackstageControl);
                    if (ret != -1)
                    {
                        return (ret);
                    }
                }
            }
            else if (this is RibbonOfficeMenuView)
            {
                ret = (this as RibbonOfficeMenuView).MainItems.GetControlID(BackstageControl);
                if (ret != -1)
                {
                    return (ret);
                }
            }
            else if (this is RibbonOfficeMenuSplitButton)
            {
                if ((this as RibbonOfficeMenuSplitButton).ControlsList != null)
                {
                    ret = (this as RibbonOfficeMenuSplitButton).ControlsList.GetControlID(BackstageControl);
                    if (ret != -1)
                    {
                        return (ret);
                    }
                }
            }
            else if (this is RibbonOfficeMenuItems)
            {
                if ((this as RibbonOfficeMenuItems).ControlsList != null)
                {
                    ret = (this as RibbonOfficeMenuItems).ControlsList.GetControlID(BackstageControl);
                    if (ret != -1)
                    {
                        return (ret);
                    }
                }
            }
            else if (this is RibbonOfficeMenuGallery)
            {
                if ((this as RibbonOfficeMenuGallery).ControlsList != null)
                {
                    ret = (this as RibbonOfficeMenuGallery).ControlsList.GetControlID(BackstageControl);
                    if (ret != -1)
                    {
                        return (ret);
                    }
                }
                if ((this as RibbonOfficeMenuGallery).ItemsContainer != null)
                {
                    ret = (this as RibbonOfficeMenuGallery).ItemsContainer.GetControlID(BackstageControl);
                    if (ret != -1)
                    {
                        return (ret);
                    }
                }
            }
            else if (this is ContextMenuView)
            {
                ret = (this as ContextMenuView).MainItems.GetControlID(BackstageControl);
                if (ret != -1)
                {
                    return (ret);
                }
            }
            else if (this is CommandBarPopup)
            {
                if ((this as CommandBarPopup).ControlsList != null)
                {
                    ret = (this as CommandBarPopup).ControlsList.GetControlID(BackstageControl);
                    if (ret != -1)
                    {
                        return (ret);
                    }
                }
            }
            else if (this is RibbonTabSplitButton)
            {
                if ((this as RibbonTabSplitButton).ControlsList != null)
                {
                    ret = (this as RibbonTabSplitButton).ControlsList.GetControlID(BackstageControl);
                    if (ret != -1)
                    {
                        return (ret);
                    }
                }
            }
            else if (this is RibbonTabDropDown)
            {
                if ((this as RibbonTabDropDown).ControlsList != null)
                {
                    ret = (this as RibbonTabDropDown).ControlsList.GetControlID(BackstageControl);
                    if (ret != -1)
                    {
                        return (ret);
                    }
                }
            }

            else if (this is RibbonTabComboBox)
            {
                if ((this as RibbonTabComboBox).ControlsList != null)
                {
                    ret = (this as RibbonTabComboBox).ControlsList.GetControlID(BackstageControl);
                    if (ret != -1)
                    {
                        return (ret);
                    }
                }
            }
            else if (this is RibbonTabMRUSplitButton)
            {

                if ((this as RibbonTabMRUSplitButton).ControlsList != null)
                {
                    ret = (this as RibbonTabMRUSplitButton).ControlsList.GetControlID(BackstageControl);
                    if (ret != -1)
                    {
                        return (ret);
                    }
                }
            }
            else if (this is RibbonTabFlyoutAnchor)
            {
                if ((this as RibbonTabFlyoutAnchor).ControlsList != null)
                {
                    ret = (this as RibbonTabFlyoutAnchor).ControlsList.GetControlID(BackstageControl);
                    if (ret != -1)
                    {
                        return (ret);
                    }
                }
            }
            if (this is WellelinPrimaryMenu)
            {
                ret = (this as WellelinPrimaryMenu).ControlsList.GetControlID(BackstageControl);
                if (ret != -1)
                {
                    return (ret);
                }
            }
            else if (this is WellelinSubMenu)
            {
                if ((this as WellelinSubMenu).ControlsList != null)
                {
                    ret = (this as WellelinSubMenu).ControlsList.GetControlID(BackstageControl);
                }
                if (ret != -1)
                {
                    return (ret);
                }
            }
            else if (this is WellelinComboBox)
            {
                if ((this as WellelinComboBox).ControlsList != null)
                {
                    ret = (this as WellelinComboBox).ControlsList.GetControlID(BackstageControl);
                }
                if (ret != -1)
                {
                    return (ret);
                }
            }
            else if (this is WellelinDropDown)
            {
                if ((this as WellelinDropDown).ControlsList != null)
                {
                    ret = (this as WellelinDropDown).ControlsList.GetControlID(BackstageControl);
                }
                if (ret != -1)
                {
                    return (ret);
                }
            }
            // Children and their fixed parts are searched as in GetControlByID. The final ret is
            // -1 when nothing matched.
            foreach (WellelinControl leftControl in this.LeftControls)
            {
                ret = leftControl.GetControlID(BackstageControl);
                if (ret != -1)
                {
                    return (ret);
                }
                if (leftControl is WellelinTab)
                {
                    ret = (leftControl as WellelinTab).FirstColumn.GetControlID(BackstageControl);
                    if (ret != -1)
                    {
                        return (ret);
                    }
                    ret = (leftControl as WellelinTab).SecondColumn.GetControlID(BackstageControl);
                    if (ret != -1)
                    {
                        return (ret);
                    }
                }
                if (leftControl is WellelinTaskFormGroupTask)
                {
                    ret = (leftControl as WellelinTaskFormGroupTask).ControlsList.GetControlID(BackstageControl);
                }
                if (ret != -1)
                {
                    return (ret);
                }
                if (leftControl is WellelinGroup)
                {
                    if ((leftControl as WellelinGroup).PrimaryItem != null)
                    {
                        ret = (leftControl as WellelinGroup).PrimaryItem.GetControlID(BackstageControl);
                        if (ret != -1)
                        {
                            return (ret);
                        }
                        if ((leftControl as WellelinGroup).PrimaryItem.PrimaryItem != null)
                        {
                            ret = (leftControl as WellelinGroup).PrimaryItem.PrimaryItem.GetControlID(BackstageControl);
                            if (ret != -1)
                            {
                                return (ret);
                            }
                        }
                    }
                    ret = (leftControl as WellelinGroup).TopItems.GetControlID(BackstageControl);
                    if (ret != -1)
                    {
                        return (ret);
                    }
                    ret = (leftControl as WellelinGroup).BottomItems.GetControlID(BackstageControl);
                    if (ret != -1)
                    {
                        return (ret);
                    }
                }
                if (leftControl is WellelinSubMenu)
                {
                    if ((leftControl as WellelinSubMenu).ControlsList != null)
                    {
                        ret = (leftControl as WellelinSubMenu).ControlsList.GetControlID(BackstageControl);
                    }
                    if (ret != -1)
                    {
                        return (ret);
                    }
                }
            }
            return (ret);
        }
        /// <summary>
        /// Places a new control under the control with parentId. Passing -555 as controlId turns on
        /// events: the owner view's before-added event runs, a handler may cancel (Cancelled) and
        /// must set args.ControlID, otherwise the result is IDNotSelected. The same args go to the
        /// after-added event once the control exists.
        /// </summary>
        public WellelinResult AddControl(WellelinControlsTypes controlType, int controlId, int parentId)
        {
            Boolean raizeEvents = false;
            if (controlId == -555)
            {
                raizeEvents = true;
            }
            WellelinControlAddedEventArgs args = new WellelinControlAddedEventArgs(controlType,parentId);
            if (raizeEvents)
            {
                if (this.ParentWellelinView != null)
                {
                    this.ParentWellelinView.RaiseWellelinBeforeControlAdded(args);
                }
                else if (this.ParentRibbonView != null)
                {
                    this.ParentRibbonView.RaiseWellelinBeforeControlAdded(args);
                }
                else if (this.ParentOfficeMenuView != null)
                {
                    this.ParentOfficeMenuView.RaiseWellelinBeforeControlAdded(args);
                }
                else if (this.ParentRibbonQATView != null)
                {
                    this.ParentRibbonQATView.RaiseWellelinBeforeControlAdded(args);
                }
                else if (this.ParentCommandBarView != null)
                {
                    this.ParentCommandBarView.RaiseWellelinBeforeControlAdded(args);
                }
                else if (this.ParentMainMenuView != null)
                {
                    this.ParentMainMenuView.RaiseWellelinBeforeControlAdded(args);
                }
                else if (this.ParentContextMenuView != null)
                {
                    this.ParentContextMenuView.RaiseWellelinBeforeControlAdded(args);
                }
                else if (this.ParentRibbonTabView != null)
                {
                    this.ParentRibbonTabView.RaiseWellelinBeforeControlAdded(args);
                }
                if (args.Cancel)
                {
                    return (WellelinResult.Cancelled);
                }
                if (args.ControlID != -1)
                {
                    controlId = args.ControlID;
                }
                else
                {
                    return (WellelinResult.IDNotSelected);
                }
            }


            WellelinControl parentcontrol = this.GetControlByID(parentId);
            if (parentcontrol == null)
            {
                return (WellelinResult.ParentControlNotFound);
            }

            // Tab columns and group sections already exist with their parent, so asking for one
            // only assigns the id and returns OK. Any other type requested under a tab or group
            // falls through to creation.
            if (parentcontrol is WellelinTab)
            {
                if (controlType == WellelinControlsTypes.FirstColumn)
                {
                    (parentcontrol as WellelinTab).FirstColumn.ID = controlId;
                    return (WellelinResult.OK);
                }
                else if (controlType == WellelinControlsTypes.SecondColumn)
                {
                    (parentcontrol as WellelinTab).SecondColumn.ID = controlId;
                    return (WellelinResult.OK);
                }
            }
            else if (parentcontrol is WellelinGroup)
            {
                if (controlType == WellelinControlsTypes.PrimaryItem)
                {
                    (parentcontrol as WellelinGroup).PrimaryItem.ID = controlId;
                    return (WellelinResult.OK);
                }
                else if (controlType == WellelinControlsTypes.TopItems)
                {
                    (parentcontrol as WellelinGroup).TopItems.ID = controlId;
                    return (WellelinResult.OK);
                }
                else if (controlType == WellelinControlsTypes.BottomItems)
                {
                    (parentcontrol as WellelinGroup).BottomItems.ID = controlId;
                    return (WellelinResult.OK);
                }
            }
            // Gallery items are created in the gallery's items container rather than in the
            // gallery itself.
            if (parentcontrol is RibbonMenuGallery && controlType == WellelinControlsTypes.Item)
            {
                parentcontrol = (parentcontrol as RibbonMenuGallery).ItemsContainer;
            }
            if (parentcontrol is RibbonOfficeMenuGallery && controlType == WellelinControlsTypes.Item)
            {
                parentcontrol = (parentcontrol as RibbonOfficeMenuGallery).ItemsContainer;
            }
            WellelinControl CreatedControl = null;
            try
            {
                // Creation is by reflection. WellelinService maps the type to a method name, which
                // is invoked on the parent with one empty-string argument. Any exception, or a
                // result that is not a WellelinControl, leads to CanNotCreateControl.
                Type t = parentcontrol.GetType();
                string AddMethodName = WellelinService.GetAddStringFromEnum(controlType);
                CreatedControl = t.InvokeMember(AddMethodName,
                                                BindingFlags.InvokeMethod,
                                                null,
                                                parentcontrol,
                                                new object[1] { "" }) as WellelinControl;
            }
            catch
            {
            }

            if (CreatedControl == null)
            {
                return (WellelinResult.CanNotCreateControl);
            }
            // Assigning the id goes through the ID setter, so a new tab or group also takes fresh
            // ids for its sub-containers from the view's OccupiedID.
            CreatedControl.ID = controlId;
          
            if (raizeEvents)
            {
                if (this.ParentWellelinView != null)
                {
                    this.ParentWellelinView.RaiseWellelinAfterControlAdded(args);
                }
                else if (this.ParentRibbonView != null)
                {
                    this.ParentRibbonView.RaiseWellelinAfterControlAdded(args);
                }
                else if (this.ParentOfficeMenuView != null)
                {
                    this.ParentOfficeMenuView.RaiseWellelinAfterControlAdded(args);
                }
                else if (this.ParentRibbonQATView != null)
                {
                    this.ParentRibbonQATView.RaiseWellelinAfterControlAdded(args);
                }
                else if (this.ParentCommandBarView != null)
                {
                    this.ParentCommandBarView.RaiseWellelinAfterControlAdded(args);
                }
                else if (this.ParentMainMenuView != null)
                {
                    this.ParentMainMenuView.RaiseWellelinAfterControlAdded(args);
                }
                else if (this.ParentContextMenuView != null)
                {
                    this.ParentContextMenuView.RaiseWellelinAfterControlAdded(args);
                }
                else if (this.ParentRibbonTabView != null)
                {
                    this.ParentRibbonTabView.RaiseWellelinAfterControlAdded(args);
                }
            }
            return (WellelinResult.OK);
        }

        /// <summary>
        /// Creates a control without a parent. Its type and constructor arguments come from
        /// WellelinService for whichever owner view is set. The control is stored in that view's
        /// AddedControls, where GetControlByID, and through it SetParentControl, can find it by id.
        /// With no owner field set, nothing is created and CanNotCreateControl is returned.
        /// </summary>
        public WellelinResult AddControl(WellelinControlsTypes controlType, int controlId)
        {
            WellelinControl CreatedControl = null;
            try
            {
                if (this.ParentWellelinView != null)
                {
                    CreatedControl = Activator.CreateInstance(WellelinService.GetTypeFromControlType(controlType),
                          WellelinService.GetConstructorParemetersFromControlType(controlType,
                          this.ParentWellelinView))  as WellelinControl;
                }
                else if (this.ParentRibbonView != null)
                {
                    CreatedControl = Activator.CreateInstance(WellelinService.GetTypeFromControlType(controlType),
                         WellelinService.GetConstructorParemetersFromControlType(controlType,
                         this.ParentRibbonView))  as WellelinControl;
                }
                else if (this.ParentOfficeMenuView != null)
                {
                    CreatedControl = Activator.CreateInstance(WellelinService.GetTypeFromControlType(controlType),
                        WellelinService.GetConstructorParemetersFromControlType(controlType,
                        this.ParentOfficeMenuView))  as WellelinControl;
                }
                else if (this.ParentRibbonQATView != null)
                {
                    CreatedControl = Activator.CreateInstance(WellelinService.GetTypeFromControlType(controlType),
                        WellelinService.GetConstructorParemetersFromControlType(controlType,
                        this.ParentRibbonQATView))  as WellelinControl;
                }
                else if (this.ParentCommandBarView != null)
                {
                    CreatedControl = Activator.CreateInstance(WellelinService.GetTypeFromControlType(controlType),
                          WellelinService.GetConstructorParemetersFromControlType(controlType,
                          this.ParentCommandBarView))  as WellelinControl;
                    // A command-bar drop-down is created as a CommandBarComboBox and then switched
                    // to drop-down mode.
                    if (controlType == WellelinControlsTypes.CommandBarDropDown && CreatedControl != null)
                    {
                        (CreatedControl as CommandBarComboBox).IsDropDown = true;
                    }
                }
                else if (this.ParentMainMenuView != null)
                {
                    CreatedControl = Activator.CreateInstance(WellelinService.GetTypeFromControlType(controlType),
                        WellelinService.GetConstructorParemetersFromControlType(controlType,
                        this.ParentMainMenuView))  as WellelinControl;
                }
                else if (this.ParentContextMenuView != null)
                {
                    CreatedControl = Activator.CreateInstance(WellelinService.GetTypeFromControlType(controlType),
                        WellelinService.GetConstructorParemetersFromControlType(controlType,
                        this.ParentContextMenuView))  as WellelinControl;
                }
                else if (this.ParentRibbonTabView != null)
                {
                    CreatedControl = Activator.CreateInstance(WellelinService.GetTypeFromControlType(controlType),
                        WellelinService.GetConstructorParemetersFromControlType(controlType,
                        this.ParentRibbonTabView)) as WellelinControl;
                }
            }
            catch
            {
            }

            if (CreatedControl == null)
            {
                return (WellelinResult.CanNotCreateControl);
            }
            CreatedControl.ID = controlId;

            if (this.ParentWellelinView != null)
            {
                this.ParentWellelinView.AddedControls.Add(CreatedControl);
            }
            else if (this.ParentRibbonView != null)
            {
                this.ParentRibbonView.AddedControls.Add(CreatedControl);
            }
            else if (this.ParentOfficeMenuView != null)
            {
                this.ParentOfficeMenuView.AddedControls.Add(CreatedControl);
            }
            else if (this.ParentRibbonQATView != null)
            {
                this.ParentRibbonQATView.AddedControls.Add(CreatedControl);
            }
            else if (this.ParentCommandBarView != null)
            {
                this.ParentCommandBarView.AddedControls.Add(CreatedControl);
            }
            else if (this.ParentMainMenuView != null)
            {
                this.ParentMainMenuView.AddedControls.Add(CreatedControl);
            }
            else if (this.ParentContextMenuView != null)
            {
                this.ParentContextMenuView.AddedControls.Add(CreatedControl);
            }
            else if (this.ParentRibbonTabView != null)
            {
                this.ParentRibbonTabView.AddedControls.Add(CreatedControl);
            }
            return (WellelinResult.OK);
        }

        /// <summary>
        /// String form of the control type, converted by WellelinService before creating the unplaced
        /// control.
        /// </summary>
        public WellelinResult AddControl(string controlType,
            int controlId)
        {

            return (this.AddControl(WellelinService.GetControlTypeFromString(controlType),
                controlId));
        }

        public WellelinResult UpdateControlProperty(int controlId,
            string propName,
            object value)
        {
            // Maps the names callers use to this class's member names: Image to image, Description
            // to HelperText, Pressed to Checked, Enabled to EnabledState, Width to WidthInt and
            // Height to HeightInt. Matching trims whitespace; other names are passed on as given.
            if (propName.Trim() == "Image")
            {
                propName = "image";
            }
            else if (propName.Trim() == "Description")
            {
                propName = "HelperText";
            }
            else if (propName.Trim() == "Pressed")
            {
                propName = "Checked";
            }
            else if (propName.Trim() == "Enabled")
            {
                propName = "EnabledState";
            }
            else if (propName.Trim() == "Width")
            {
                propName = "WidthInt";
            }
            else if (propName.Trim() == "Height")
            {
                propName = "HeightInt";
            }

            WellelinControl control = this.GetControlByID(controlId);
            if (control == null)
            {
                return (WellelinResult.ControlNotFound);
            }
            // Item lists owned by split buttons report success for Visible without changing
            // anything.
            if (control is RibbonMenuItems && (control as RibbonMenuItems).ParentMenu is RibbonMenuSplitButton)
            {
                if (propName == "Visible")
                {
                    return (WellelinResult.OK);
                }
            }
            if (control is RibbonOfficeMenuItems && (control as RibbonOfficeMenuItems).ParentMenu is RibbonOfficeMenuSplitButton)
            {
                if (propName == "Visible")
                {
                    return (WellelinResult.OK);
                }
            }
            // Clears all items. Combo boxes, drop-downs and galleries keep their items in a
            // separate container, so that container is cleared. The items are copied first,
            // because WellelinControlRemove changes LeftControls during the loop.
            if (propName.Trim() == "DeleteItems")
            {
                try
                {
                    List<WellelinControl> ItemsToRemove = new List<WellelinControl>();
                    if (control is WellelinComboBox)
                    {
                        control = (control as WellelinComboBox).ControlsList;
                    }
                    else if (control is WellelinDropDown)
                    {
                        control = (control as WellelinDropDown).ControlsList;
                    }
                    else if (control is RibbonMenuGallery)
                    {
                        control = (control as RibbonMenuGallery).ItemsContainer;
                    }
                    else if (control is RibbonOfficeMenuGallery)
                    {
                        control = (control as RibbonOfficeMenuGallery).ItemsContainer;
                    }
                    foreach (WellelinControl leftControl in control.LeftControls)
                    {
                        ItemsToRemove.Add(leftControl);
                    }
                    foreach (WellelinControl leftControl in ItemsToRemove)
                    {
                        leftControl.WellelinControlRemove();
                    }
                    ItemsToRemove.Clear();
                }
                catch { }
                return (WellelinResult.OK);
            }
            else if (propName.Trim() == "AddItem")
            {
                if (control is WellelinRadioGroup)
                {
                    return (this.AddControl(WellelinControlsTypes.RadioGroupItem, Convert.ToInt32(value), control.ID));
                }
                else
                {
                    return (this.AddControl(WellelinControlsTypes.Item, Convert.ToInt32(value), control.ID));
                }
            }
            else if (propName.Trim() == "DefaultUnit")
            {
                if (Convert.ToInt32(value) == 0)
                {
                    value = null;
                }
                else
                {
                    WellelinControl UnitControl = this.GetControlByID(Convert.ToInt32(value));
                    if (UnitControl != null)
                    {
                        value = UnitControl;
                    }
                    else
                    {
                        propName = "DefaultUnitID";
                    }
                }
            }
            else if (propName.Trim() == "SelectedItem")
            {
                if (Convert.ToInt32(value) == 0)
                {
                    value = null;
                }
                else
                {
                    WellelinControl ItemControl = this.GetControlByID(Convert.ToInt32(value));
                    if (ItemControl != null)
                    {
                        value = ItemControl;
                    }
                    else
                    {
                        propName = "SelectedItemID";
                    }
                }
            }
            else if (propName.Trim() == "Value")
            {
                // Value is set as a double, so other numeric or string inputs are converted first.
                if (!(value is double))
                {
                    value = Convert.ToDouble(value);
                }
            }
            try
            {
                // The property is set by reflection on the control's runtime type. A missing
                // property, a value of the wrong type or an exception in the setter all lead to
                // CanNotSetControlPropery.
                Type t = control.GetType();
                t.InvokeMember(propName,
                                                BindingFlags.SetProperty,
                                                null,
                                                control,
                                                new object[1] { value });
                return (WellelinResult.OK);
            }
            catch
            {
            }

            return (WellelinResult.CanNotSetControlPropery);
        }

        /// <summary>
        /// Selects the control in the owner view of the control this is called on. In a
        /// WellelinView the enclosing tab and task are also checked, so the control becomes
        /// visible; in ribbon and Office menu views, choosing the menu view selects its MainItems.
        /// Exceptions are caught and OK is still reported.
        /// </summary>
        public WellelinResult SelectControl(int controlId)
        {
            try
            {
                WellelinControl control = this.GetControlByID(controlId);
                if (control == null)
                {
                    return (WellelinResult.ControlNotFound);
                }
                if (this.ParentWellelinView != null)
                {
                    this.ParentWellelinView.SelectedControl = control;
                    WellelinTab tab = control.GetParentTab();
                    if (tab != null && !tab.Checked)
                    {
                        tab.Checked = true;
                    }
                    WellelinTaskFormGroupTask taskFormGroupTask = control.GetParentTaskFormGroupTask();
                    if (taskFormGroupTask != null && !taskFormGroupTask.Checked)
                    {
                        taskFormGroupTask.Checked = true;
                    }
                }
                else if (this.ParentRibbonView != null)
                {
                    if (control is RibbonMenuView)
                    {
                        control = (control as RibbonMenuView).MainItems;
                    }
                    this.ParentRibbonView.SelectedControl = control;
                }
                else if (this.ParentOfficeMenuView != null)
                {
                    if (control is RibbonOfficeMenuView)
                    {
                        control = (control as RibbonOfficeMenuView).MainItems;
                    }
                    this.ParentOfficeMenuView.SelectedControl = control;
                }
                else if (this.ParentRibbonQATView != null)
                {
                    this.ParentRibbonQATView.SelectedControl = control;
                }
                else if (this.ParentCommandBarView != null)
                {
                    this.ParentCommandBarView.SelectedControl = control;
                }
                else if (this.ParentMainMenuView != null)
                {
                    this.ParentMainMenuView.SelectedControl = control;
                }
                else if (this.ParentContextMenuView != null)
                {
                    this.ParentContextMenuView.SelectedControl = control;
                }
                else if (this.ParentRibbonTabView != null)
                {

                    this.ParentRibbonTabView.SelectedControl = control;
                }
            }
            catch
            {
            }
            return (WellelinResult.OK);
        }

        /// <summary>
        /// CollectionName picks a tab's column or a group's section, and that part's id is
        /// selected. Other names, or other control types, select the control itself.
        /// </summary>
        public WellelinResult SelectControl(int controlId, string CollectionName)
        {
            try
            {
                WellelinControl control = this.GetControlByID(controlId);
                if (control == null)
                {
                    return (WellelinResult.ControlNotFound);
                }

                if (control is WellelinTab)
                {
                    if (CollectionName == "FirstColumn")
                    {
                        controlId = (control as WellelinTab).FirstColumn.ID;
                    }
                    else if (CollectionName == "SecondColumn")
                    {
                        controlId = (control as WellelinTab).SecondColumn.ID;
                    }
                }
                else if (control is WellelinGroup)
                {
                    if (CollectionName == "PrimaryItem")
                    {
                        controlId = (control as WellelinGroup).PrimaryItem.ID;
                    }
                    else if (CollectionName == "TopItems")
                    {
                        controlId = (control as WellelinGroup).TopItems.ID;
                    }
                    else if (CollectionName == "BottomItems")
                    {
                        controlId = (control as WellelinGroup).BottomItems.ID;
                    }
                }
            }
            catch
            {
            }

            return (this.SelectControl(controlId));
        }

        /// <summary>
        /// Selects an item by position in a control's item list. An index past the end selects the
        /// last item, so 5 on a three-item list selects index 2. An empty list or a negative index
        /// throws; the exception is caught and the control itself is selected instead.
        /// </summary>
        public WellelinResult SelectControl(int controlId, string CollectionName, int ItemIndex)
        {
            try
            {
                WellelinControl control = this.GetControlByID(controlId);
                if (control == null)
                {
                    return (WellelinResult.ControlNotFound);
                }

                if (CollectionName == "Items")
                {
                    if (control is WellelinRadioGroup)
                    {
                        if (ItemIndex >= control.LeftControls.Count)
                        {
                            ItemIndex = control.LeftControls.Count - 1;
                        }
                        controlId = control.LeftControls[ItemIndex].ID;
                    }
                    else if (control is WellelinComboBox)
                    {
                        if (ItemIndex >= (control as WellelinComboBox).ControlsList.LeftControls.Count)
                        {
                            ItemIndex = (control as WellelinComboBox).ControlsList.LeftControls.Count - 1;
                        }
                        controlId = (control as WellelinComboBox).ControlsList.LeftControls[ItemIndex].ID;
                    }
                    else if (control is WellelinDropDown)
                    {
                        if (ItemIndex >= (control as WellelinDropDown).ControlsList.LeftControls.Count)
                        {
                            ItemIndex = (control as WellelinDropDown).ControlsList.LeftControls.Count - 1;
                        }
                        controlId = (control as WellelinDropDown).ControlsList.LeftControls[ItemIndex].ID;
                    }
                    else if (control is RibbonMenuGallery)
                    {
                        if (ItemIndex >= (control as RibbonMenuGallery).ItemsContainer.LeftControls.Count)
                        {
                            ItemIndex = (control as RibbonMenuGallery).ItemsContainer.LeftControls.Count - 1;
                        }
                        controlId = (control as RibbonMenuGallery).ItemsContainer.LeftControls[ItemIndex].ID;
                    }
                    else if (control is RibbonOfficeMenuGallery)
                    {
                        if (ItemIndex >= (control as RibbonOfficeMenuGallery).ItemsContainer.LeftControls.Count)
                        {
                            ItemIndex = (control as RibbonOfficeMenuGallery).ItemsContainer.LeftControls.Count - 1;
                        }
                        controlId = (control as RibbonOfficeMenuGallery).ItemsContainer.LeftControls[ItemIndex].ID;
                    }
                }
            }
            catch
            {
            }

            return (this.SelectControl(controlId));
        }

        /// <summary>
        /// Removes through WellelinControlRemove, so the owner view's before-removed event and all
        /// the relayout steps apply. Any exception is caught and OK is returned.
        /// </summary>
        public WellelinResult DeleteControl(int controlId)
        {
            try
            {
                WellelinControl control = this.GetControlByID(controlId);
                if (control == null)
                {
                    return (WellelinResult.ControlNotFound);
                }

                control.WellelinControlRemove();
            }
            catch
            {
            }

            return (WellelinResult.OK);
        }

        /// <summary>
        /// Moves by one place among siblings. At the first position nothing changes, but OK is
        /// still returned.
        /// </summary>
        public WellelinResult MoveControlUp(int controlId)
        {
            WellelinControl control = this.GetControlByID(controlId);
            if (control == null)
            {
                return (WellelinResult.ControlNotFound);
            }
            control.WellelinControlUp();
            return (WellelinResult.OK);
        }

        /// <summary>
        /// Same as MoveControlUp, in the other direction. An item at the last position stays where
        /// it is.
        /// </summary>
        public WellelinResult MoveControlDown(int controlId)
        {
            WellelinControl control = this.GetControlByID(controlId);
            if (control == null)
            {
                return (WellelinResult.ControlNotFound);
            }
            control.WellelinControlDown();
            return (WellelinResult.OK);
        }
        /// <summary>
        /// Moves an existing control under a new parent at index. The parent id is first mapped to
        /// the container that actually holds items: menu views to MainItems, and split buttons,
        /// drop-downs, combo boxes, galleries, popups and flyout anchors to their ControlsList.
        /// </summary>
        public WellelinResult SetParentControl(int ParentId, int controlId, int index,string CollectionName)
        {
            try
            {
                WellelinControl control = this.GetControlByID(controlId);
                if (control == null)
                {
                    return (WellelinResult.ControlNotFound);
                }

                WellelinControl ParentControl = this.GetControlByID(ParentId);
                if (ParentControl is RibbonMenuView)
                {
                    ParentControl = (ParentControl as RibbonMenuView).MainItems;
                }
                // Only a menu item list with no owning menu is redirected to its ControlsList.
                if (ParentControl is RibbonMenuItems && (ParentControl as RibbonMenuItems).ParentMenu == null)
                {
                    ParentControl = (ParentControl as RibbonMenuItems).ControlsList;
                }
                if (ParentControl is RibbonMenuGallery)
                {
                    ParentControl = (ParentControl as RibbonMenuGallery).ControlsList;
                }
                if (ParentControl is RibbonOfficeMenuView)
                {
                    ParentControl = (ParentControl as RibbonOfficeMenuView).MainItems;
                }
                else if (ParentControl is RibbonOfficeMenuItems &&
                    (ParentControl as RibbonOfficeMenuItems).ParentMenu == null)
                {
                    ParentControl = (ParentControl as RibbonOfficeMenuItems).ControlsList;
                }
                else if (ParentControl is RibbonOfficeMenuGallery)
                {
                    ParentControl = (ParentControl as RibbonOfficeMenuGallery).ControlsList;
                }
                else if (ParentControl is ContextMenuView)
                {
                    ParentControl = (ParentControl as ContextMenuView).MainItems;
                }
                else if (ParentControl is CommandBarPopup )
                {
                    ParentControl = (ParentControl as CommandBarPopup).ControlsList;
                }
                else if (ParentControl is RibbonTabSplitButton)
                {
                    ParentControl = (ParentControl as RibbonTabSplitButton).ControlsList;
                }
                else if (ParentControl is RibbonTabDropDown)
                {
                    ParentControl = (ParentControl as RibbonTabDropDown).ControlsList;
                }
                else if (ParentControl is RibbonTabComboBox)
                {
                    ParentControl = (ParentControl as RibbonTabComboBox).ControlsList;
                }
                else if (ParentControl is RibbonTabMRUSplitButton)
                {
                    ParentControl = (ParentControl as RibbonTabMRUSplitButton).ControlsList;
                }
                else if (ParentControl is RibbonTabFlyoutAnchor)
                {
                    ParentControl = (ParentControl as RibbonTabFlyoutAnchor).ControlsList;
                }

                if (ParentControl == null)
                {
                    return (WellelinResult.ControlNotFound);
                }

                // CollectionName then picks a tab column or group section. Tasks, primary menus
                // and submenus use their ControlsList.
                if (ParentControl is WellelinTab)
                {
                    if (CollectionName == "FirstColumn")
                    {
                        ParentControl = (ParentControl as WellelinTab).FirstColumn;
                    }
                    else if (CollectionName == "SecondColumn")
                    {
                        ParentControl = (ParentControl as WellelinTab).SecondColumn;
                    }
                }
                else if (ParentControl is WellelinGroup)
                {
                    if (CollectionName == "PrimaryItem")
                    {
                        ParentControl = (ParentControl as WellelinGroup).PrimaryItem;
                    }
                    else if (CollectionName == "TopItems")
                    {
                        ParentControl = (ParentControl as WellelinGroup).TopItems;
                    }
                    else if (CollectionName == "BottomItems")
                    {
                        ParentControl = (ParentControl as WellelinGroup).BottomItems;
                    }
                }
                else if (ParentControl is WellelinTaskFormGroupTask)
                {
                    ParentControl = (ParentControl as WellelinTaskFormGroupTask).ControlsList;
                }
                else if (ParentControl is WellelinPrimaryMenu)
                {
                    ParentControl = (ParentControl as WellelinPrimaryMenu).ControlsList;
                }
                else if (ParentControl is WellelinSubMenu)
                {
                    ParentControl = (ParentControl as WellelinSubMenu).ControlsList;
                }

               
                // The move is performed by the moved control's owner view, with a zero point and
                // the caller's index. Exceptions are caught and OK is returned.
                control.WellelinChangeControlPosition(ParentControl,
                    new Point(0,0),
                    index);
            }
            catch
            {
            }

            return (WellelinResult.OK);
        }
        #endregion
    }
}
