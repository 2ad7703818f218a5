/*
 * Hosts one designer pane at a time below a header bar and keeps a SortedList of ControlInfo,
 * keyed by control id, that mirrors the tree of controls being designed. External callers build
 * and change that tree through AddControl, SetParent, DeleteControl, UpdateProp and the
 * BeginUpdate/EndUpdate pair. Each call changes the list first and then forwards the same
 * ControlInfo to the active designer, if one is open. The designer reports user actions back
 * through the internal DoOn* methods. Those methods turn synthesized collection-item nodes back
 * into a real parent id plus a collection name before raising the public events. The list is only
 * created when the control loads, and the header toggles an expanded or collapsed state that is
 * sent as a window message to the parent container.
 */
using System;
using IOleServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;
using System.Windows.Forms;
using System.Collections;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using System.Drawing;
using ObroVik.Projects.Common;

namespace ObroVik.Design
{
    /// <summary>
    /// This control hosts presentation layers of specific designers 
    /// </summary>
    [ComVisible(false)]
    public class DesignerPaneManager : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Only two distinct values exist: Normal and Show are equal to Expanded and Minimized is
        /// equal to Collapsed, so any comparison treats each alias exactly like its base value.
        /// </summary>
        public enum DPState { Expanded, Collapsed, Normal = Expanded, Minimized = Collapsed, Show = Expanded };
        #region user32
        [DllImport("User32.dll", CharSet = CharSet.Auto)]
        private static extern int SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);
        [DllImport("user32", CharSet = CharSet.Auto)]
        private static extern int PostMessage(IntPtr hWnd, int wMsg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Custom message ids are offsets from WM_USER (0x400) in steps of ten, for example
        /// WM_MINIMIZE = 0x400 + 100 = 0x464; ChangeState sends WM_MINIMIZE or WM_EXPAND to the
        /// parent container, and the ids are public so other code can match them.
        /// </summary>
        public const int WM_USER = 0x400;
        public const int WM_MINIMIZE = WM_USER + 100;
        public const int WM_EXPAND = WM_USER + 110;
        public const int WM_RESTORE = WM_USER + 120;
        public const int WM_REFRESH_INPLACE_DESIGNER = WM_USER + 130;
        public const int WM_UPDATE_DESIGNER_SIZE = WM_USER + 140;
        public const int WM_CLOSE_INPLACE_DESIGNER = WM_USER + 150;
        public const int WM_ADD_USING_SECTION = WM_USER + 160;
        public const int WM_NATIVE_WINDOW_RESIZED = WM_USER + 170;
        #endregion
        /// <summary>
        /// Not derived from WM_USER; backPanel_ClientSizeChanged sends this id to the active
        /// designer after the hosting panel has been resized.
        /// </summary>
        private const int WM_DESIGNER_SIZE_CHANGED = 0x8B02;

        #region fields
        /// <summary>
        /// Set on the first disposing call so the cleanup in Dispose runs at most once.
        /// </summary>
        private bool disposed;
        /// <summary>
        /// Holds both real controls and synthesized collection-item nodes. It stays null until the
        /// Load handler runs, and every public tree method checks for null and does nothing before
        /// then.
        /// </summary>
        private System.Collections.SortedList controlList;
        /// <summary>
        /// Receives every forwarded tree call; it is null when no designer is open, and then the
        /// list is still updated but nothing is forwarded.
        /// </summary>
        private DesignerPaneBase activeDesigner;
        /// <summary>
        /// Set by CloseDesigner(false) so the old view stays on screen until the next designer
        /// shows itself on its first EndUpdate. It is destroyed at that point or on the next
        /// CloseDesigner call.
        /// </summary>
        private DesignerPaneBase previousDesigner;
        private IOleServiceProvider services;
        private System.Windows.Forms.Control defaultView;
        private System.Windows.Forms.Splitter designerSplitter;
        private System.Windows.Forms.Control parentContainer;
        /// <summary>
        /// Its Image stays null until CurrentState is first assigned; the setter checks for that to
        /// force the first arrow and tooltip update.
        /// </summary>
        private TopHeader HeaderImage;
        /// <summary>
        /// Compared with "8.0" and "9.0" in UpdateHeaderColor to pick how much the header color is
        /// darkened.
        /// </summary>
        private String dteVersion = String.Empty;
        private System.Windows.Forms.Panel backPanel;
        private System.ComponentModel.Design.ISelectionService selectionService;
        /// <summary>
        /// Starts as Collapsed, but because HeaderImage.Image is still null the first assignment of
        /// any value still runs the full setter.
        /// </summary>
        private DPState currentState = DPState.Collapsed;
        private System.Windows.Forms.Label HeaderText;
        private System.Windows.Forms.ToolTip toolTip; 
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Its height is subtracted from this control's height to size a newly opened designer.
        /// </summary>
        public System.Windows.Forms.Panel HeaderPanel;
        #endregion

        #region delegates
        /// <summary>
        /// Each event is raised only from the matching DoOn* method, and only after a null check
        /// for subscribers.
        /// </summary>
        public event OnCreateDelegate OnCreate;
        public event OnRemoveDelegate OnRemove;
        public event OnChangeParentDelegate OnChangeParent;
        public event OnSelectDelegate OnSelect;
        public event OnShowPropertiesDelegate OnShowProperties;
        public event OnDefaultActionDelegate OnDefaultAction;
        public event OnBeforeStateChangeDelegate OnBeforeStateChange;
        #endregion

        #region constructor/destructor
        /// <summary>
        /// Leaves services, selectionService, designerSplitter and defaultView unset; ChangeState
        /// and UpdateHeaderColor use fields that only the other constructor fills.
        /// </summary>
        public DesignerPaneManager()
        {
            InitializeComponent();
        }

        /// <summary>
        /// backColor is applied only to backPanel, where designers are hosted. The header color is
        /// computed separately in UpdateHeaderColor, and the control list is created later in the
        /// Load handler, not here.
        /// </summary>
        public DesignerPaneManager(
            String dteVersion,
            Control defaultView,
            IOleServiceProvider services,
            System.ComponentModel.Design.ISelectionService selectionService,
            Splitter designerSplitter,
            Color backColor)
        {
            InitializeComponent();
            this.dteVersion = dteVersion;
            this.services = services;
            this.defaultView = defaultView;
            this.designerSplitter = designerSplitter;
            this.backPanel.BackColor = backColor;
            this.selectionService = selectionService;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Provides the parent UI container
        /// </summary>
        public Control ParentContainer
        {
            // Null until SetParentContainer is called; ChangeState sends its minimize and expand
            // messages to this control.
            get { return this.parentContainer; }
        }

        /// <summary>
        /// Returns the Version of the current DTE
        /// </summary>
        public String DTEVersion
        {
            get { return this.dteVersion; }
        }

        /// <summary>
        /// List of the ControlInfo
        /// </summary>
        public SortedList ControlList
        {
            // Returns the field itself, so changes made through it skip the forwarding to the
            // active designer that the public methods perform.
            get { return this.controlList; }
        }

        /// <summary>
        /// Provides access to native services
        /// </summary>
        public IOleServiceProvider Services
        {
            get { return this.services; }
        }

        /// <summary>
        /// Provides access to selection management services
        /// </summary>
        public System.ComponentModel.Design.ISelectionService SelectionService
        {
            get { return this.selectionService; }
        }

        /// <summary>
        /// Expanded or collapsed state of the InplaceDesignerPane
        /// </summary>
        public DPState CurrentState
        {
            get { return this.currentState; }
            set
            {
                // Runs when the value changes or when no arrow image has been set yet, so the
                // first assignment always sets the image and tooltip even if it equals the
                // Collapsed default.
                if (this.currentState != value || this.HeaderImage.Image == null)
                {
                    // Raised before the field changes, so handlers still read the old CurrentState
                    // and receive the new one as the argument.
                    if (this.OnBeforeStateChange != null)
                    {
                        this.OnBeforeStateChange(value);
                    }
                    this.currentState = value;
                    // Expanded shows the down arrow with a "Minimize" tooltip; Collapsed shows the
                    // up arrow with "Restore", which matches the hot images chosen on mouse enter.
                    if (this.currentState == DPState.Expanded)
                    {
                        this.HeaderImage.Image = this.HeaderImage.NormalArrowDown;
                        this.toolTip.SetToolTip(this.HeaderImage, "Minimize");
                    }
                    else
                    {
                        this.HeaderImage.Image = this.HeaderImage.NormalArrowUp;
                        this.toolTip.SetToolTip(this.HeaderImage, "Restore");
                    }
                }
            }
        }
        #endregion

        #region public methods
        /// <summary>
        /// Adds a control to the ControlList
        /// </summary>
        /// <param name="typeName">Control type name as it registered in the current umbrellas element manifest</param>
        /// <param name="controlId">Control unique Id</param>
        /// <param name="controlsRestricted">Value of the ControlsRestricted property</param>
        /// <param name="supportedTypes">The type of controls that the designer can host as children</param>
        /// <param name="defaultCollectionName">Default collection name</param>
        /// <param name="movable">A control whether can be changed its parend or 
        /// whether can be moved within the current collection</param>
        public void AddControl(String typeName, int controlId, int controlsRestricted,
            String supportedTypes, String defaultCollectionName, Boolean movable)
        {
            // Before Load the list is null and the call has no effect.
            if (null != this.controlList)
            {
                ControlInfo controlInfo = new ControlInfo(typeName, controlId, controlsRestricted,
                    supportedTypes, defaultCollectionName, movable);
                // The SortedList indexer replaces any entry with the same id instead of throwing.
                // The new entry has no parent until SetParent links it.
                this.controlList[controlId] = controlInfo;

                if (null != this.activeDesigner)
                {
                    // The designer gets the same ControlInfo instance that is stored in the list,
                    // so later changes made through the list are visible to it.
                    this.activeDesigner.AddControl(controlInfo);
                }
            }
        }

        /// <summary>
        /// Deletes a control from the ControlList
        /// </summary>
        /// <param name="controlId">ID of the control to be deleted</param>
        public void DeleteControl(int controlId)
        {
            // The SortedList indexer returns null for an unknown key, so deleting an id that is
            // not in the list does nothing.
            if(null != this.controlList)
            {
                ControlInfo controlInfo = this.controlList[controlId] as ControlInfo;
                if(null != controlInfo)
                {
                    // clean the parent>>Controls collection
                    ControlInfo parentControlInfo = this.controlList[controlInfo.ParentId] as ControlInfo;
                    // The control is unlinked from its parent's child list first, so no parent
                    // keeps an id whose entry is removed below.
                    if (null != parentControlInfo && parentControlInfo.Controls.Count > 0) 
                    {
                        int controlIndex = parentControlInfo.Controls.IndexOf(controlId);
                        if (controlIndex >= 0) 
                        {
                            parentControlInfo.Controls.RemoveAt(controlIndex);
                        }
                    }

                    // Children are deleted from the last to the first. Each recursive call removes
                    // that child from this control's Controls as its parent, so going backwards
                    // keeps the remaining indices valid. For example, with children [5,7,9] it
                    // deletes 9, then 7, then 5.
                    for (int i = controlInfo.Controls.Count - 1; i >= 0; i--)
                    {
                        DeleteControl((int)controlInfo.Controls[i]);
                    }

                    // The designer is told before the entry is removed and disposed, so it still
                    // gets a live ControlInfo.
                    if (null != this.activeDesigner)
                    {
                        this.activeDesigner.DeleteControl(controlInfo);
                    }

                    this.controlList.Remove(controlId);
                    controlInfo.Dispose();
                }
            }
        }

        /// <summary>
        /// Sets a control as child of another control
        /// </summary>
        /// <param name="newParentId">Id of the control that will be a parent</param>
        /// <param name="parentCollectionName">Name of the parent collection that will host the control</param>
        /// <param name="controlId">Id of the control that will be re-parented</param>
        /// <param name="index">Index of the control within the parent collection</param>
        /// <param name="supportedTypes">Type of child controls that the parent can host</param>
        public void SetParent(int newParentId, String parentCollectionName, int controlId, 
            int index, String supportedTypes)
        {
            // Works in two modes. A controlId of -1 creates a collection-item node under
            // newParentId. Any other id moves an existing control, detaching it from its old
            // parent and inserting it into the new parent or into one of that parent's collection
            // items.
            if (null != this.controlList)
            {
                if (-1 == controlId)
                {
                    ControlInfo parentControlInfo = this.controlList[newParentId] as ControlInfo;
                    if (null != parentControlInfo)
                    {
                        // The node's type name is the collection name and it is flagged as a
                        // collection item. The lookup methods and DoOn* methods later match on
                        // these two values.
                        ControlInfo collectionItemControlInfo =
                            new ControlInfo(parentCollectionName, true, 0, supportedTypes, false);
                        // The new node's own hash code becomes its key in the list, because the
                        // caller has no id for it.
                        controlId = collectionItemControlInfo.GetHashCode();
                        this.controlList[controlId] = collectionItemControlInfo;
                        if (null != this.activeDesigner)
                        {
                            this.activeDesigner.AddControl(collectionItemControlInfo);
                        }

                        // An index of -1, or one at or past the end, appends; any other index
                        // inserts. For example, index 5 with 3 children appends as the fourth
                        // child.
                        if (index >= parentControlInfo.Controls.Count || index == -1)
                        {
                            parentControlInfo.Controls.Add(controlId);
                        }
                        else
                        {
                            parentControlInfo.Controls.Insert(index, controlId);
                        }

                        collectionItemControlInfo.ParentId = newParentId;
                        if (null != this.activeDesigner)
                        {
                            // it's a collection item, do not move it
                            this.activeDesigner.SetParent(parentControlInfo, collectionItemControlInfo, index, false);
                        }
                    }
                }
                else
                {
                    ControlInfo controlInfo = this.controlList[controlId] as ControlInfo;
                    if (null != controlInfo)
                    {
                        ControlInfo prevParentControlInfo = 
                            this.controlList[controlInfo.ParentId] as ControlInfo;
                        if (null != prevParentControlInfo)
                        {
                            // The control is left with ParentId 0 while detached. If the new
                            // parent turns out to be unknown, it stays that way and the designer
                            // is not told.
                            controlInfo.ParentId = 0; ;
                            if (prevParentControlInfo.Controls.Count > 0) 
                            {
                                int controlIndex = prevParentControlInfo.Controls.IndexOf(controlId);
                                if (controlIndex >= 0) 
                                {
                                    prevParentControlInfo.Controls.RemoveAt(controlIndex);
                                }
                            }
                        }

                        ControlInfo parentControlInfo = this.controlList[newParentId] as ControlInfo;
                        if (null != parentControlInfo)
                        {
                            ControlInfo movedControlInfo = parentControlInfo;
                            // The control goes straight into the parent's Controls when no
                            // collection is named, or when the named one is the parent's default
                            // collection and the parent is not itself a collection item. Otherwise
                            // the target is a collection-item child.
                            if ((String.IsNullOrEmpty(parentCollectionName) ||
                                parentControlInfo.DefaultCollectionName == parentCollectionName) &&
                                !parentControlInfo.IsCollectionItem)
                            {
                                if (index >= parentControlInfo.Controls.Count || index == -1)
                                {
                                    parentControlInfo.Controls.Add(controlId);
                                }
                                else
                                {
                                    parentControlInfo.Controls.Insert(index, controlId);
                                }
                            }
                            else
                            {
                                // The search uses the first collection-item child whose TypeName
                                // equals the name. For example, SetParent(10, "Items", 42, 0, …)
                                // with item node 777 named "Items" under 10 inserts 42 at the
                                // front of 777's Controls and makes 777 the parent. If no item
                                // matches, the control is inserted nowhere, but ParentId and the
                                // designer call still use the requested parent.
                                for (int i = 0; i < parentControlInfo.Controls.Count; i++)
                                {
                                    ControlInfo collectionItemInfo = 
                                        this.controlList[(int)parentControlInfo.Controls[i]] as ControlInfo;
                                    if (collectionItemInfo.IsCollectionItem &&
                                        collectionItemInfo.TypeName.Equals(parentCollectionName))
                                    {
                                        if (index >= collectionItemInfo.Controls.Count || index == -1)
                                        {
                                            collectionItemInfo.Controls.Add(controlId);
                                        }
                                        else
                                        {
                                            collectionItemInfo.Controls.Insert(index, controlId);
                                        }

                                        newParentId = (int)parentControlInfo.Controls[i];
                                        movedControlInfo = collectionItemInfo;
                                        break;
                                    }
                                }
                            }

                            controlInfo.ParentId = newParentId;
                            if (null != this.activeDesigner)
                            {
                                this.activeDesigner.SetParent(movedControlInfo, controlInfo, index, true);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Updates a currnet designer control property
        /// </summary>
        /// <param name="controlId">Id of the control to update</param>
        /// <param name="propName">Name of the variable for which we want to update the value</param>
        /// <param name="value">New variable value</param>
        /// <param name="reset">When "true" the variable value is reset to the default value</param>
        public void UpdateProp(int controlId, string propName, object value, bool reset)
        {
            // Needs both a list and an open designer; otherwise the update is dropped.
            if (null != this.controlList && null != this.activeDesigner)
            {
                ControlInfo controlInfo = this.controlList[controlId] as ControlInfo;
                if (null != controlInfo)
                {
                    this.activeDesigner.UpdateControlProperty(controlInfo, propName, value, reset);
                }
                else //root
                {
                    // An id that is not in the list is treated as the root. A new ControlInfo is
                    // built around controlId for this call only and is not stored in the list.
                    this.activeDesigner.UpdateControlProperty(new ControlInfo(null, false, controlId, null, false), propName, value, reset);
                }
            }
        }

        /// <summary>
        /// Stops control repain progress of a control
        /// </summary>
        /// <param name="controlId">Id of the control in the ControlList</param>
        public void BeginUpdate(int controlId)
        {
            if (null != this.controlList)
            {
                ControlInfo controlInfo = this.controlList[controlId] as ControlInfo;
                if (null != controlInfo)
                {
                    if (null != this.activeDesigner)
                    {
                        // BeginUpdate and EndUpdate are forwarded as a pair for one control.
                        this.activeDesigner.BeginUpdate(controlInfo);
                    }
                }
                else
                {
                    if (null != this.activeDesigner)
                    {
                        // An unknown id still reaches the designer, but as a null ControlInfo,
                        // while EndUpdate ignores unknown ids entirely.
                        this.activeDesigner.BeginUpdate(null);
                    }
                }
            }
        }

        /// <summary>
        /// Starts control repaint progress of a currnet designer control
        /// </summary>
        /// <param name="controlId">Id of the control in the ControlList</param>
        public void EndUpdate(int controlId)
        {
            if (null != this.controlList)
            {
                ControlInfo controlInfo = this.controlList[controlId] as ControlInfo;
                if (null != controlInfo && null != this.activeDesigner)
                {
                    // Only ids found in the list are forwarded here.
                    this.activeDesigner.EndUpdate(controlInfo);

                    // Only when the first UpdateControl call has come 
                    // we make the active designer visible
                    if (this.activeDesigner.Visible == false)
                    {
                        // The designer is shown and brought in front of the old view before that
                        // view is destroyed, so the previous designer stays visible until the new
                        // one can replace it.
                        this.activeDesigner.Visible = true;
                        this.activeDesigner.BringToFront();
                        if (null != this.previousDesigner)
                        {
                            DesignerPaneBase.DestroyDesignerView(this.previousDesigner, false);
                            this.previousDesigner = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Changes a current designer SelectedIndex when a collection item has been selected
        /// </summary>
        /// <param name="controlId">Current designer control ID</param>
        /// <param name="collectionName">Collection name</param>
        /// <param name="itemIndex">New selected control index</param>
        public void SelectControl(int controlId, string collectionName, int itemIndex)
        {
            if (null != this.controlList)
            {
                ControlInfo controlInfo = this.controlList[controlId] as ControlInfo;
                // Unknown ids or a missing designer make this a no-op.
                if (null != controlInfo && null != this.activeDesigner)
                {
                    this.activeDesigner.SelectControl(controlInfo, collectionName, itemIndex);
                }
            }        
        }

        /// <summary>
        /// Closes the current designer
        /// </summary>
	    /// <param name="complete">Defines whether the designer has really closed</param>
        public void CloseDesigner(bool complete)
        {
            // Any view kept from an earlier non-complete close is destroyed first, so at most one
            // previous designer is ever retained.
            if(null != this.previousDesigner)
            {
                DesignerPaneBase.DestroyDesignerView(this.previousDesigner, complete);
                this.previousDesigner = null;
            }

            if (null != this.activeDesigner)
            {
                try
                {
                    // In a non-complete close the active designer is kept as previousDesigner, and
                    // below only its presentation layer is destroyed.
                    if (!complete)
                    {
                        this.previousDesigner = this.activeDesigner;
                    }

                    // Every ControlInfo is disposed and the list emptied in both modes, but only
                    // when a designer was open.
                    if (null != this.controlList)
                    {
                        for (int i = 0; i < this.controlList.Count; i++)
                        {
                            (this.controlList.GetValueList()[i] as ControlInfo).Dispose();
                        }
                        this.controlList.Clear();
                    }
                }
                finally
                {
                    // The finally block tears down the designer and clears activeDesigner even if
                    // disposing an entry throws.
                    if (complete)
                    {
                        DesignerPaneBase.DestroyDesignerView(this.activeDesigner, complete);
                    }
                    else
                    {
                        DesignerPaneBase.DestroyPresentationLayer(this.activeDesigner);
                    }
                    this.activeDesigner = null;
                }
            }
        }

        /// <summary>
        /// Activates a new designer
        /// </summary>
        /// <param name="typeName">Control type name as it registered in the current umbrellas element manifest</param>
        public void OpenDesigner(String typeName)
        {
            // Layout is suspended while the designer is sized and added. ResumeLayout(false) then
            // resumes without forcing an immediate layout pass.
            backPanel.SuspendLayout();
            try
            {
                // The current activeDesigner is overwritten without teardown, so callers close it
                // with CloseDesigner first.
                this.activeDesigner = DesignerPaneBase.GetDesignerByTypeName(typeName);
                // The height excludes the header before InitializePane runs. For example, 240
                // minus a 20-pixel header gives 220, while the width is kept until the designer is
                // inside backPanel.
                this.activeDesigner.Size = new System.Drawing.Size(this.activeDesigner.Width, this.Height - this.HeaderPanel.Height);
                this.activeDesigner.InitializePane(this);
                backPanel.Controls.Add(this.activeDesigner);
                // Once the designer is hosted, the width is set to this control's width. With the
                // default 658x240 size and a 20-pixel header, the designer is 658x220.
                this.activeDesigner.Size = new System.Drawing.Size(this.Width, this.Height - this.HeaderPanel.Height);
            }
            finally
            {
                backPanel.ResumeLayout(false);
            }
        }

        /// <summary>
        /// Hides an opened Designer
        /// </summary>
        /// <param name="backColor">Background color value</param>
        public void ShowEmptyPanel(Color backColor)
        {
        }

        /// <summary>
        /// Gets a number of childs in the given control's collection
        /// </summary>
        /// <param name="parentId">Id of the control in the ControlList whose childs we would like to get</param>
        /// <param name="collectionName">Name of the parenId-control's collection</param>
        /// <returns></returns>
        public int GetChildCount(int parentId, String collectionName)
        {
            // Resolves the collection in three steps. An empty name or the parent's default
            // collection counts the parent's own Controls. Any other name counts the first child
            // whose TypeName matches. An unknown parent, no match or no list all return 0.
            if (null != this.controlList)
            {
                ControlInfo controlInfo = this.controlList[parentId] as ControlInfo;
                if (null != controlInfo)
                {
                    if (!String.IsNullOrEmpty(collectionName))
                    {
                        if (collectionName.Equals(controlInfo.DefaultCollectionName))
                        {
                            return controlInfo.Controls.Count;
                        }
                        else 
                        {
                            for (int i = 0; i < controlInfo.Controls.Count; i++)
                            {
                                ControlInfo collectionItemInfo = 
                                    this.controlList[(int)controlInfo.Controls[i]] as ControlInfo;
                                if (null != collectionItemInfo)
                                {
                                    if (collectionItemInfo.TypeName.Equals(collectionName))
                                    {
                                        return collectionItemInfo.Controls.Count;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        return controlInfo.Controls.Count;
                    }
                }
            }            
            return 0;
        }

        /// <summary>
        /// Gets a child 
        /// </summary>
        /// <param name="parentId">Id of the control in the ControlList whose child we would like to get</param>
        /// <param name="collectionName">Name of the parenId-control's collection</param>
        /// <param name="index">Controrl index in the ControlList</param>
        /// <returns></returns>
        public int GetChildId(int parentId, String collectionName, int index)
        {
            // Uses the same collection resolution as GetChildCount. It returns 0 when nothing
            // matches, and index is not range checked here.
            if (null != this.controlList)
            {
                ControlInfo controlInfo = this.controlList[parentId] as ControlInfo;
                if (null != controlInfo)
                {
                    if (!String.IsNullOrEmpty(collectionName))
                    {
                        if (collectionName.Equals(controlInfo.DefaultCollectionName))
                        {
                            return (int)controlInfo.Controls[index];
                        }
                        else
                        {
                            for (int i = 0; i < controlInfo.Controls.Count; i++)
                            {
                                ControlInfo collectionItemInfo = 
                                    this.controlList[(int)controlInfo.Controls[i]] as ControlInfo;
                                if (null != collectionItemInfo)
                                {
                                    if (collectionItemInfo.TypeName.Equals(collectionName))
                                    {
                                        return (int)collectionItemInfo.Controls[index];
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        return (int)controlInfo.Controls[index];
                    }
                }
            }            
            return 0;
        }

        /// <summary>
        /// Gets a control index in the ControlList
        /// </summary>
        /// <param name="parentId">Parent control Id</param>
        /// <param name="collectionName">Name of the parenId-control's collection</param>
        /// <param name="controlId">Id of the control whose index we would like to get</param>
        /// <returns>Returns index of the given control in the ControlList</returns>
        public int GetChildIndex(int parentId, String collectionName, int controlId)
        {
            // Does a linear search with the same collection resolution and returns the position
            // inside that collection, or -1 when the parent, the collection or the control is not
            // found.
            if (null != this.controlList)
            {
                ControlInfo controlInfo = this.controlList[parentId] as ControlInfo;
                if (null != controlInfo)
                {
                    if (!String.IsNullOrEmpty(collectionName))
                    {
                        if (collectionName.Equals(controlInfo.DefaultCollectionName))
                        {
                            for (int i = 0; i < controlInfo.Controls.Count; i++)
                            {
                                if ((int)controlInfo.Controls[i] == controlId)
                                {
                                    return i;
                                }
                            }
                        }
                        else
                        {
                            for (int i = 0; i < controlInfo.Controls.Count; i++)
                            {
                                ControlInfo collectionItemInfo = 
                                    this.controlList[(int)controlInfo.Controls[i]] as ControlInfo;
                                if (null != collectionItemInfo)
                                {
                                    if (collectionItemInfo.TypeName.Equals(collectionName))
                                    {
                                        for (int j = 0; j < collectionItemInfo.Controls.Count; j++)
                                        {
                                            if ((int)collectionItemInfo.Controls[j] == controlId)
                                            {
                                                return j;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        for (int i = 0; i < controlInfo.Controls.Count; i++)
                        {
                            if ((int)controlInfo.Controls[i] == controlId)
                            {
                                return i;
                            }
                        }
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Sets the header text and default background of the designer
        /// </summary>
        /// <param name="componentName">Control name in the current umbrellas element manifest</param>
        /// <param name="supported">Defines whether the designer really exist</param>
        public void SetHeaderText(String componentName, Boolean supported)
        {
            // A non-empty name gets " [Design]" or " [Designer is not available]" appended
            // depending on supported; an empty or null name shows only "Designer is not
            // available".
            if (!String.IsNullOrEmpty(componentName))
            {
                if (supported)
                {
                    this.HeaderText.Text = componentName + " [Design]";
                }
                else
                {
                    this.HeaderText.Text = componentName + " [Designer is not available]";
                }
            }
            else
            {
                this.HeaderText.Text = "Designer is not available";
            }       
        }

        public void SetParentContainer(Control container)
        {
            // Needed before the header is toggled, because ChangeState sends its message to this
            // control.
            this.parentContainer = container;
        }
        #endregion

        #region private methods
        private void UpdateHeaderColor()
        {
            // Wraps the OLE service provider to query a managed IUIService, and the wrapper is
            // disposed when the block ends. If the service is not found, all colors are left
            // unchanged.
            using (ServiceProvider services = new ServiceProvider(this.services))
            {
                System.Windows.Forms.Design.IUIService service =
                    services.GetService(typeof(System.Windows.Forms.Design.IUIService))
                    as System.Windows.Forms.Design.IUIService;
                if (null != service)
                {
                    Color backColor;
                    // Falls back from the VsColorDesignerTray style to HighlightColor, and then to
                    // SystemColors.Info, whenever the style entry is not a Color.
                    if (service.Styles["VsColorDesignerTray"] is Color)
                    {
                        backColor = (Color)service.Styles["VsColorDesignerTray"];
                    }
                    else if (service.Styles["HighlightColor"] is Color)
                    {
                        backColor = (Color)service.Styles["HighlightColor"];
                    }
                    else
                    {
                        backColor = SystemColors.Info;
                    }

                    // The darkening is 20 per channel when the DTE version string is exactly "8.0"
                    // or "9.0", and 10 for any other value, including the empty default.
                    int colorValue = 20;
                    if (this.dteVersion != "8.0" && this.dteVersion != "9.0")
                    {
                        colorValue = 10;
                    }

                    byte A = backColor.A;
                    byte R = backColor.R;
                    byte G = backColor.G;
                    byte B = backColor.B;
                    // Each channel is lowered by colorValue with a floor at 0 so the byte cannot
                    // wrap. For example, (255,240,15) with 20 becomes (235,220,0), and alpha is
                    // kept as it was.
                    if (R > colorValue)
                    {
                        R = (byte)(R - colorValue);
                    }
                    else
                    {
                        R = 0;
                    }
                    if (G > colorValue)
                    {
                        G = (byte)(G - colorValue);
                    }
                    else
                    {
                        G = 0;
                    }
                    if (B > colorValue)
                    {
                        B = (byte)(B - colorValue);
                    }
                    else
                    {
                        B = 0;
                    }

                    // The darkened color goes to this control, the header panel, its text and its
                    // arrow image; backPanel keeps the color given to the constructor.
                    this.BackColor = Color.FromArgb(A, R, G, B);
                    this.HeaderPanel.BackColor = this.BackColor;
                    this.HeaderText.BackColor = this.BackColor;
                    this.HeaderImage.BackColor = this.BackColor;
                }
            }
        }

        /// <summary>
        /// The property is set first, so OnBeforeStateChange fires before the splitter changes. The
        /// splitter is disabled while collapsed so it cannot be dragged, and then the parent
        /// container is notified.
        /// </summary>
        private void ChangeState()
        {
            if (this.CurrentState == DPState.Expanded)
            {
                this.CurrentState = DPState.Collapsed;
                this.designerSplitter.Enabled = false;
                SendPaneMessage(this.parentContainer, WM_MINIMIZE);
            }
            else
            {
                this.CurrentState = DPState.Expanded;
                this.designerSplitter.Enabled = true;
                SendPaneMessage(this.parentContainer, WM_EXPAND);
            }
        }

        /// <summary>
        /// Mono has no user32 SendMessage/PostMessage: the pane's own messages go straight to the
        /// target control's window procedure (PostMessage: the same, queued with BeginInvoke).
        /// </summary>
        private static void SendPaneMessage(Control target, int msg)
        {
            // Reading Handle creates the window handle if it does not exist yet. OnMessage then
            // processes the message synchronously on the calling thread.
            Message m = Message.Create(target.Handle, msg, System.IntPtr.Zero, System.IntPtr.Zero);
            target.WindowTarget.OnMessage(ref m);
        }

        #region notifications
        /// <summary>
        /// A parent that is a collection item is reported as its real parent with the item's
        /// TypeName as the collection name. A normal parent is reported with its default
        /// collection, or with null if it has none, and an unknown parent raises nothing.
        /// </summary>
        internal void DoOnCreate(String controlType, int parentId)
        {
            if (null != this.OnCreate && null != this.controlList)
            {
                ControlInfo parentControlInfo = this.controlList[parentId] as ControlInfo;
                if(null != parentControlInfo)
                {
                    if (parentControlInfo.IsCollectionItem)
                    {
                        OnCreate(controlType, parentControlInfo.ParentId, parentControlInfo.TypeName);
                    }
                    else
                    {
                        if(!String.IsNullOrEmpty(parentControlInfo.DefaultCollectionName))
                        {
                            OnCreate(controlType, parentId, parentControlInfo.DefaultCollectionName);
                        }
                        else
                        {
                            OnCreate(controlType, parentId, null);
                        }
                    }
                }
            }
        }

        internal void DoOnRemove(int controlId)
        {
            // The id is passed through unchanged, and nothing is removed from the list here.
            if (null != this.OnRemove)
            {
                OnRemove(controlId);
            }
        }

        /// <summary>
        /// Reads the old parent from the control's current ParentId, so it reports the move
        /// correctly only while the list still holds the pre-move parent.
        /// </summary>
        internal void DoOnChangeParent(int controlId, int newParentId, int index)
        {
            if (null != this.OnChangeParent)
            {
                int parentId = 0;
                String parentCollectionName = null;
                String newParentCollectionName = null;

                if (null != controlList)
                {
                    ControlInfo controlInfo = controlList[controlId] as ControlInfo;
                    if (null != controlInfo)
                    {
                        // A collection-item parent is reported as its own parent plus the item's
                        // TypeName. An unknown control leaves parentId 0 and parentCollectionName
                        // null.
                        parentId = controlInfo.ParentId;
                        ControlInfo prevParentControlInfo = controlList[parentId] as ControlInfo;
                        if (null != prevParentControlInfo)
                        {
                            if(prevParentControlInfo.IsCollectionItem)
                            {
                                parentCollectionName = prevParentControlInfo.TypeName;
                                parentId = prevParentControlInfo.ParentId;
                            }
                            else if (!String.IsNullOrEmpty(prevParentControlInfo.DefaultCollectionName))
                            {
                                parentCollectionName = prevParentControlInfo.DefaultCollectionName;
                            }
                        }
                    }
                    
                    // The new parent is translated the same way, so subscribers never see a
                    // synthesized collection-item id; index is passed on unchanged.
                    controlInfo = controlList[newParentId] as ControlInfo;
                    if (null != controlInfo)
                    {
                        if (controlInfo.IsCollectionItem)
                        {
                            newParentCollectionName = controlInfo.TypeName;
                            newParentId = controlInfo.ParentId;
                        }
                        else if (!String.IsNullOrEmpty(controlInfo.DefaultCollectionName))
                        {
                            newParentCollectionName = controlInfo.DefaultCollectionName;
                        }
                    }

                    OnChangeParent(parentId, controlId, parentCollectionName, newParentId, 
                        newParentCollectionName, index);
                }
            }
        }

        /// <summary>
        /// Selecting a collection-item node selects its real parent instead, with an empty
        /// collection name and index -1 meaning no item.
        /// </summary>
        internal void DoOnSelect(int controlId, System.ComponentModel.Design.SelectionTypes mode)
        {
            if (null != this.OnSelect)
            {
                ControlInfo controlInfo = controlList[controlId] as ControlInfo;
                if (null != controlInfo)
                {
                    if (controlInfo.IsCollectionItem)
                    {
                        this.OnSelect(controlInfo.ParentId, String.Empty, -1, mode);
                    }
                    else
                    {
                        this.OnSelect(controlId, string.Empty, -1, mode);
                    }
                }
            }
        }

        /// <summary>
        /// Same translation as DoOnSelect, but the caller's collection name and item index are
        /// passed through.
        /// </summary>
        internal void DoOnItemSelect(int controlId, string collectionName, int index,
            System.ComponentModel.Design.SelectionTypes mode)
        {
            if (null != this.OnSelect)
            {
                ControlInfo controlInfo = controlList[controlId] as ControlInfo;
                if (null != controlInfo)
                {
                    if (controlInfo.IsCollectionItem)
                    {
                        this.OnSelect(controlInfo.ParentId, collectionName, index, mode);
                    }
                    else
                    {
                        this.OnSelect(controlId, collectionName, index, mode);
                    }
                }
            }
        }

        /// <summary>
        /// Raised with the raw id, without looking it up in the list.
        /// </summary>
        internal void DoOnShowProperties(int controlId)
        {
            if (null != this.OnShowProperties)
            {
                this.OnShowProperties(controlId);
            }
        }

        /// <summary>
        /// Also raised with the raw id, without looking it up.
        /// </summary>
        internal void DoOnDefaultAction(int controlId)
        {
            if (null != this.OnDefaultAction)
            {
                this.OnDefaultAction(controlId);
            }
        }
        #endregion

        #region event handlers
        /// <summary>
        /// Creating the list here, rather than in a constructor, is why public tree calls before
        /// Load have no effect. The handler added to the static SystemEvents keeps this control
        /// referenced until Dispose removes it.
        /// </summary>
        private void DesignerPane_Load(object sender, System.EventArgs e)
        {
            this.controlList = new SortedList();
            SystemEvents.UserPreferenceChanged +=
                new UserPreferenceChangedEventHandler(OnUserPreferenceChanged);
            this.UpdateHeaderColor();
        }

        /// <summary>
        /// The message is posted with BeginInvoke so it runs after the current resize finishes. The
        /// designer is captured in a local so the message reaches the one that was active when the
        /// resize happened.
        /// </summary>
        private void backPanel_ClientSizeChanged(object sender, System.EventArgs e)
        {
            if (this.activeDesigner != null)
            {
                Control target = this.activeDesigner;
                this.BeginInvoke((MethodInvoker)delegate { SendPaneMessage(target, WM_DESIGNER_SIZE_CHANGED); });
            }
        }
        /// <summary>
        /// Centers the label vertically in the header. For example, a 20-pixel header gives ch 10,
        /// and a 13-pixel font gives 6.5, which rounds away from zero to 7, so Top becomes 3.
        /// </summary>
        private void HeaderPanel_ClientSizeChanged(object sender, System.EventArgs e)
        {
            int ch = this.HeaderPanel.Height / 2;
            int t = ch - (int)System.Math.Round((double)this.HeaderText.Font.Height / 2, MidpointRounding.AwayFromZero);
            if (this.HeaderText.Top != t)
            {
                this.HeaderText.Top = t;
            }
        }
        /// <summary>
        /// The header and its children are repainted whenever this control's client area changes
        /// size.
        /// </summary>
        private void DesignerPaneManager_ClientSizeChanged(object sender, System.EventArgs e)
        {
            this.HeaderPanel.Invalidate(true);
        }
        #endregion
        private void OnUserPreferenceChanged(object sender, UserPreferenceChangedEventArgs e)
        {
            // Only color and visual-style changes recompute the header color; other preference
            // categories are ignored.
            if (e.Category == UserPreferenceCategory.Color ||
                e.Category == UserPreferenceCategory.VisualStyle)
            {
                this.UpdateHeaderColor();
            }
        }

        private void HeaderText_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Wired to double-clicks on both HeaderPanel and HeaderText, so either one toggles the
            // state.
            this.ChangeState();
        }
        private void HeaderImage_MouseEnter(object sender, System.EventArgs e)
        {
            // Shows the hot variant of whichever arrow the current state displays.
            if (this.currentState == DPState.Expanded)
            {
                this.HeaderImage.Image = this.HeaderImage.NormalArrowDownHot;
            }
            else
            {
                this.HeaderImage.Image = this.HeaderImage.NormalArrowUpHot;
            }
        }

        private void HeaderImage_MouseLeave(object sender, System.EventArgs e)
        {
            // Restores the normal arrow for the current state.
            if (this.currentState == DPState.Expanded)
            {
                this.HeaderImage.Image = this.HeaderImage.NormalArrowDown;
            }
            else
            {
                this.HeaderImage.Image = this.HeaderImage.NormalArrowUp;
            }
        }

        private void HeaderImage_Click(object sender, System.EventArgs e)
        {
            // A single click on the arrow toggles the state, just as a double-click on the header
            // does.
            this.ChangeState();
        }

        #region windows forms designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// <param name="disposing">
        /// true  if component must be disposed {it is called by user code};
        /// false if component must be finalized {it is called from ~Destructor}
        /// </param>
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Cleanup runs only on an explicit dispose and only once, while base.Dispose is always
            // called.
            if (disposing && !this.disposed)
            {
                this.disposed = true;

              if (null != this.components)
              {
                this.components.Dispose();
              }
              // The SystemEvents handler was only added in Load, which is also where the list was
              // created, so a non-null list marks that there is a subscription to remove.
              if (null != this.controlList)
              {
                SystemEvents.UserPreferenceChanged -= 
                  new UserPreferenceChangedEventHandler(OnUserPreferenceChanged);
                for (int i = 0; i < this.controlList.GetValueList().Count; i++)
                {
                  (this.controlList.GetValueList()[i] as ControlInfo).Dispose();
                }
                this.controlList.Clear();
              }
          }
          base.Dispose(disposing);
        }
        #endregion

        /// <summary>
        /// HeaderPanel is added after backPanel, so it is docked first at the top, 20 pixels tall,
        /// and the Fill panel takes the remaining area. Inside the header, the 20x20 arrow is
        /// docked right next to a 5-pixel right padding.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.backPanel = new System.Windows.Forms.Panel();
            this.HeaderImage = new ObroVik.Design.TopHeader();
            this.HeaderPanel = new System.Windows.Forms.Panel();
            this.HeaderText = new System.Windows.Forms.Label();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.HeaderPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // backPanel
            // 
            this.backPanel.BackColor = System.Drawing.SystemColors.Window;
            this.backPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.backPanel.Location = new System.Drawing.Point(0, 20);
            this.backPanel.Margin = new System.Windows.Forms.Padding(0);
            this.backPanel.Name = "backPanel";
            this.backPanel.Size = new System.Drawing.Size(658, 220);
            this.backPanel.TabIndex = 1;
            this.backPanel.ClientSizeChanged += new System.EventHandler(this.backPanel_ClientSizeChanged);
            // 
            // HeaderImage
            // 
            this.HeaderImage.Dock = System.Windows.Forms.DockStyle.Right;
            this.HeaderImage.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.HeaderImage.Location = new System.Drawing.Point(633, 0);
            this.HeaderImage.Margin = new System.Windows.Forms.Padding(0);
            this.HeaderImage.Name = "HeaderImage";
            this.HeaderImage.Size = new System.Drawing.Size(20, 20);
            this.HeaderImage.TabIndex = 0;
            this.HeaderImage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.toolTip.SetToolTip(this.HeaderImage, "Minimize");
            this.HeaderImage.MouseLeave += new System.EventHandler(this.HeaderImage_MouseLeave);
            this.HeaderImage.Click += new System.EventHandler(this.HeaderImage_Click);
            this.HeaderImage.MouseEnter += new System.EventHandler(this.HeaderImage_MouseEnter);
            // 
            // HeaderPanel
            // 
            this.HeaderPanel.Controls.Add(this.HeaderText);
            this.HeaderPanel.Controls.Add(this.HeaderImage);
            this.HeaderPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.HeaderPanel.Location = new System.Drawing.Point(0, 0);
            this.HeaderPanel.Name = "HeaderPanel";
            this.HeaderPanel.Padding = new System.Windows.Forms.Padding(0, 0, 5, 0);
            this.HeaderPanel.Size = new System.Drawing.Size(658, 20);
            this.HeaderPanel.TabIndex = 2;
            this.HeaderPanel.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.HeaderText_MouseDoubleClick);
            this.HeaderPanel.ClientSizeChanged += new System.EventHandler(this.HeaderPanel_ClientSizeChanged);
            // 
            // HeaderText
            // 
            this.HeaderText.AutoSize = true;
            this.HeaderText.Location = new System.Drawing.Point(-1, 3);
            this.HeaderText.Name = "HeaderText";
            this.HeaderText.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.HeaderText.Size = new System.Drawing.Size(72, 13);
            this.HeaderText.TabIndex = 1;
            this.HeaderText.Text = "Header text";
            this.HeaderText.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.HeaderText.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.HeaderText_MouseDoubleClick);
            // 
            // DesignerPaneManager
            // 
            this.Controls.Add(this.backPanel);
            this.Controls.Add(this.HeaderPanel);
            this.DoubleBuffered = true;
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "DesignerPaneManager";
            this.Size = new System.Drawing.Size(658, 240);
            this.Load += new System.EventHandler(this.DesignerPane_Load);
            this.ClientSizeChanged += new System.EventHandler(this.DesignerPaneManager_ClientSizeChanged);
            this.HeaderPanel.ResumeLayout(false);
            this.HeaderPanel.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
