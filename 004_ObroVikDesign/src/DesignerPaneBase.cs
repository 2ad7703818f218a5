/*
 * A base user control for designer panes that show a tree of controls, which it keeps in step with
 * a second presentation view (DesignerImpl). The manager (designerPane) drives changes through
 * AddControl, SetParent, DeleteControl, SelectControl and UpdateControlProperty; each updates the
 * tree node stored on the ControlInfo, then forwards the same change to the view. User actions run
 * the other way. Arrow keys, tool clicks passed to ProcessToolClick, and tree drag and drop are
 * turned into control ids through a scan of designerPane.ControlList and sent back to the manager
 * as DoOn* calls. The lockUpdates flag holds back selection feedback while a move or drag is
 * running. InitializePane must run before most members, because it stores designerPane and sets up
 * drag and layout state.
 */
using ObroVik.Projects.Common;
using ObroVik.SharePoint.Design;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Microsoft.Win32;

namespace ObroVik.Design
{
    // ***********************************************
    //   class DesignerPaneBase
    //
    // ***********************************************
    internal class DesignerPaneBase : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Stored by InitializePane. Every id lookup through ControlList and every DoOn* call goes
        /// through this reference, so those members cannot work until InitializePane has run.
        /// </summary>
        protected DesignerPaneManager designerPane;
        /// <summary>
        /// srcNode is the node being dragged, set in DoItemDrag. destNode is the drop target that
        /// DragDropComponent reads; this class reads it but never assigns it.
        /// </summary>
        protected TreeNode srcNode;
        protected TreeNode destNode;
        /// <summary>
        /// The node last highlighted during DoDragOver, so the tree selection only changes when the
        /// pointer reaches a different node.
        /// </summary>
        protected TreeNode tempDropNode;
        private Timer dropTimer;
        protected ImageList imageListDrag;
        /// <summary>
        /// While true, SelectiontChanged(TreeNode) returns early unless firstStartDragDrop is also
        /// set. Keyboard moves and drags raise it so that the tree rebuilding during a reparent
        /// does not send selection changes back to the manager.
        /// </summary>
        protected bool lockUpdates;
        /// <summary>
        /// Set at the start of an item drag and cleared on drop, so selection changes still reach
        /// the manager while lockUpdates is held for the drag.
        /// </summary>
        protected bool firstStartDragDrop;
        bool disposed;
        bool firstStart;
        protected enum MovingDirection { Up, Down, Left, Right };
        protected ToolStripProfessionalRenderer vsToolRenderer;
        protected ToolStripProfessionalRenderer vsCTXRenderer;

        /// <summary>
        /// Delays tool actions to the next timer tick. The Interval is left at the Windows Forms
        /// default of 100 ms.
        /// </summary>
        private Timer clickTimer;
        /// <summary>
        /// Guards clickTimer_Tick so that an action started from a tick cannot start another action
        /// while it is still running.
        /// </summary>
        private bool busy;
        /// <summary>
        /// The child position passed to DoOnChangeParent on a drop. SetParent treats -1 as "append
        /// after the last child".
        /// </summary>
        protected int destIndex = -1;
        /// <summary>
        /// Width in pixels used by RestoreSplitterPosition both as the smallest panel width and as
        /// the space left over for the rest of the pane.
        /// </summary>
        private int MinWidth = 25;
        private const int WM_CHANGE_SELECTION = 0x8B66;
        /// <summary>
        /// Holds Replace except while SelectiontChanged(int, ...) runs. That method sets the
        /// caller's mode and restores Replace in a finally block, so UpdateUI and DoOnSelect calls
        /// made during it see the caller's mode.
        /// </summary>
        private SelectionTypes currentSelectionMode = SelectionTypes.Replace;
        [DllImport("user32", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
		private static extern int PostMessage(IntPtr hWnd, int wMsg, IntPtr wParam, IntPtr lParam);
        /// <summary>
        /// The pending action name, written by ProcessToolClick and read by clickTimer_Tick. A
        /// second call before the tick replaces the first.
        /// </summary>
        private string targetAction = string.Empty;
        //-----------------------------------------------
        public DesignerPaneBase() : base()
        {
            // Created in the constructor rather than in InitializePane, so ProcessToolClick can
            // enable it on any instance.
            this.clickTimer = new System.Windows.Forms.Timer();
            this.clickTimer.Tick += new EventHandler(clickTimer_Tick);
        }
        //-----------------------------------------------
        protected override void Dispose(bool disposing)
        {
            if (disposing && !disposed)
            {
                disposed = true;
            }
            base.Dispose(disposing);
        }
        //-----------------------------------------------
        internal static DesignerPaneBase GetDesignerByTypeName(string typeName)
        {
            // The match is exact and case-sensitive. Only these two type names give a pane; any
            // other name gives null, which callers must handle, and a null typeName throws.
            if (typeName.Equals("ALLEDEXRibbonTab") || typeName.Equals("ALLEDEXRibbonQuickAccessToolbar"))
                return new ObroVik.SharePoint.Design.RibbonTabPane();
            else
                return null;
        }
        //-----------------------------------------------
        internal static void DestroyDesignerView(DesignerPaneBase view, bool complete)
        {
                // The view is hidden before teardown. With complete false, the presentation-layer
                // view is kept and DestroyPresentationLayer can remove it later. The control is
                // detached from its parent before Dispose.
                view.Visible = false;
                if (complete)
                    view.DesignerImpl.DestroyView();
                if (view.Parent != null)
                    view.Parent.Controls.Remove(view);
                view.Dispose();
        }
        //-----------------------------------------------
        internal static void DestroyPresentationLayer(DesignerPaneBase view)
        {
            // Tears down only the presentation-layer view; the control itself stays alive and
            // attached.
            view.DesignerImpl.DestroyView();
        }
        //-----------------------------------------------
        // Desinger Pane implementation
        // **********************

        //-----------------------------------------------
        // VS methods impl.
        public virtual void InitializePane(DesignerPaneManager designerPane)
        {
            // The order matters. designerPane is stored first because UpdateColorSchema reads its
            // Services and RestoreSplitterPosition reads its Width. RestoreSplitterPosition and
            // AdjustListBoxItemHeight also use Tree and Tree.Parent, so a subclass's Tree must
            // exist before CreateUIElements runs.
            this.designerPane = designerPane;
            
            // initialize variables
            this.dropTimer = new Timer();
            // The drop timer gets a 300 ms interval and a handler here but is not started in this
            // method.
            this.dropTimer.Interval = 300;
            this.dropTimer.Tick +=new EventHandler(dropTimer_Tick);
            this.imageListDrag = new ImageList();
            // 32-bit colour keeps the alpha of the drag image. The 16x16 size is only a starting
            // value; DoItemDrag resizes it to match the dragged node.
            this.imageListDrag.ColorDepth = ColorDepth.Depth32Bit;
            this.imageListDrag.ImageSize = new Size(16, 16);
            this.imageListDrag.TransparentColor = Color.Transparent;
            // The pane starts hidden, and ClientSizeChanged is hooked so the first resize while it
            // is visible can be detected.
            this.Visible = false;
            this.firstStart = true;
            this.Dock = DockStyle.None;
            this.ClientSizeChanged += new EventHandler(DesignerPaneBase_ClientSizeChanged);

            // The renderers are built before CreateUIElements so a subclass can assign
            // vsToolRenderer and vsCTXRenderer to the tool strips it creates.
            this.UpdateColorSchema();

            // restore splitters position
			RestoreSplitterPosition();

            // Calculate the ItemHeight
            AdjustListBoxItemHeight();

            // Create UI elements to view in Designer
            this.CreateUIElements();

            // Create a View
            DesignerImpl.CreateView();
        }

        //-----------------------------------------------
        #region implemented methods

        //-----------------------------------------------
        public DesignerPaneManager DesignerPane
        {
            get 
            {
                return this.designerPane;
            }
        }

        //-----------------------------------------------
        public virtual TreeView Tree
		{
			// The base returns null. Subclasses must override it, because almost every method here
			// dereferences Tree without a null check.
			get
			{
				return null;
			}
		}

        //-----------------------------------------------
        public virtual string DesignerName
		{
			// Used as the registry value name under which the splitter layout is saved and
			// restored, so each designer needs a distinct name.
			get
			{
				return "";
			}
		}

        //-----------------------------------------------
        public void BeginUpdate(ControlInfo controlInfo)
        {
            // Pair each call with EndUpdate. A null controlInfo sends id 0 to the view, but
            // EndUpdate dereferences controlInfo, so the closing call needs a real object.
            Tree.BeginUpdate();
            if (controlInfo == null)
                DesignerImpl.BeginUpdateView(0);
            else
                DesignerImpl.BeginUpdateView(controlInfo.Id);
        }

        //-----------------------------------------------
        public void EndUpdate(ControlInfo controlInfo)
        {
            // After drawing resumes, a root-level node expands the whole tree; any other node
            // expands only itself, which keeps the refreshed node's children in view.
            Tree.EndUpdate();
            DesignerImpl.EndUpdateView(controlInfo.Id);
            
            TreeNode node = controlInfo.Node;
            if (node != null)
            {
                if (node.Parent == null)
                    Tree.ExpandAll();
                else
                    node.Expand();
            }
        }

        //-----------------------------------------------
        public void AddControl(ControlInfo controlInfo)
        {
            // New nodes start at the tree root with the type name as text. SetParent moves them
            // under their parent, and UpdateControlProperty can rename them later.
            TreeNode node = Tree.Nodes.Add(controlInfo.TypeName);
            // SetImage is the subclass's icon lookup (the base returns 0), and the selected image
            // uses the same index so the icon does not change on selection.
            node.ImageIndex = SetImage(controlInfo.TypeName);
            node.SelectedImageIndex = node.ImageIndex;
            // Storing the node on the ControlInfo is what lets GetControlInfoKey and
            // GetControlTypeName find this control from a tree node later.
            controlInfo.Node = node;
            DesignerImpl.AddControlView(controlInfo.TypeName, controlInfo.Id);
        }

        //-----------------------------------------------
        public void SetParent(ControlInfo parentInfo, ControlInfo controlInfo,
            int index, bool refreshUI)
        {
            // Remove from old parent
            TreeNode parentNode = parentInfo.Node;
            // When the parent has no tree node, the tree is left unchanged, but the view below is
            // still told about the new parent.
            if (parentNode != null)
            {
                TreeNode controlNode = controlInfo.Node;

                // The node is removed from its current collection before it is inserted elsewhere.
                // Root-level nodes live in Tree.Nodes rather than in a parent's Nodes.
                if (controlNode.Parent == null)
                    Tree.Nodes.RemoveAt(controlNode.Index);
                else
                    controlNode.Parent.Nodes.RemoveAt(controlNode.Index);

                // Insert to new parent
                if (index >= parentNode.Nodes.Count || index == -1)
                    parentNode.Nodes.Add(controlNode);
                else
                    parentNode.Nodes.Insert(index, controlNode);

                if (!parentNode.IsExpanded)
                    parentNode.Expand();
            }
            // The UI refresh uses whichever node is selected, which is not necessarily the node
            // that just moved.
            if (Tree.SelectedNode != null)
            {
                if (refreshUI)
                {
                    string typeName = this.GetControlTypeName(Tree.SelectedNode);
                    if (!string.IsNullOrEmpty(typeName))
                        UpdateUI(typeName, this.currentSelectionMode);
                }
            }

            // For a parent that is a collection item, the view gets the grandparent's id and uses
            // the collection's TypeName as the collection name. Otherwise it gets the parent's own
            // id and its default collection name.
            if (parentInfo.IsCollectionItem)
                DesignerImpl.SetParentControlView(parentInfo.ParentId, controlInfo.Id, index, parentInfo.TypeName);
            else
                DesignerImpl.SetParentControlView(parentInfo.Id, controlInfo.Id, index, parentInfo.DefaultCollectionName);
        }

        //-----------------------------------------------
        public void DeleteControl(ControlInfo controlInfo)
        {
            TreeNode node = controlInfo.Node;
            // Removing the node also removes its child nodes from the tree. The view is told about
            // the parent so it can drop the control from that parent.
            if (node != null)
                node.Remove();
            DesignerImpl.DeleteControlView(controlInfo.Id, controlInfo.ParentId);
        }

        //-----------------------------------------------
        public void SelectControl(ControlInfo controlInfo, string collectionName, int itemIndex)
        {
			TreeNode node = controlInfo.Node;
			if (node != null)
			{
				// The node is revealed by expanding its parent, or the whole tree for a root node,
				// before it is selected and scrolled into view.
				TreeNode parentNode = node.Parent;
                if (parentNode == null)
                    this.Tree.ExpandAll();
                else
                    parentNode.Expand();
				this.Tree.SelectedNode = node;
				this.Tree.SelectedNode.EnsureVisible();
                this.UpdateUI(controlInfo.TypeName, this.currentSelectionMode);
			}
            // The view is asked to select the control even when it has no tree node.
            DesignerImpl.SelectControlView(controlInfo.Id, collectionName, itemIndex);
        }

        //-----------------------------------------------
        public void UpdateControlProperty(ControlInfo controlInfo, string propName, object value, bool reset)
        {
            // Update UI
            TreeNode node = controlInfo.Node;
            if (node != null)
            {
                // Only these properties change the node text, and their value is cast to string.
                // Any other property is only forwarded to the view.
                switch (propName)
                {
                    case "Caption":
                    case "CommandBarName":
                    case "CategoryName":
                    case "FunctionName":
                    case "ParameterName":
                        node.Text = (string)value;
                        break;
                }
            }
            // When reset is true, the view receives string.Empty in place of value.
            DesignerImpl.UpdateControlPropertyView(controlInfo.Id, propName, (reset == true) ? string.Empty : value);
        }

        //-----------------------------------------------
        public int GetControlInfoKey(object treeNode)
        {
            // Finds the id by scanning every ControlList entry and comparing each ControlInfo.Node
            // with treeNode; the first match wins. A null argument or no match returns 0, which
            // every caller treats as "no control", so 0 cannot be used as a real id.
            if (treeNode != null)
            {
                int key;
                object node;
                for (int i = 0; i < designerPane.ControlList.GetKeyList().Count; i++)
                {
                    key = (int)designerPane.ControlList.GetKeyList()[i];
                    node = (designerPane.ControlList[key] as ControlInfo).Node;
                    if (treeNode.Equals(node))
                        return key;
                }
            }
            return 0;
        }

        //-----------------------------------------------
        public string GetControlTypeName(object treeNode)
        {
            // The same scan as GetControlInfoKey, but it returns the matching entry's TypeName, or
            // string.Empty when nothing matches.
            if (treeNode != null)
            {
                int key;
                object node;
                for (int i = 0; i < designerPane.ControlList.GetKeyList().Count; i++)
                {
                    key = (int)designerPane.ControlList.GetKeyList()[i];
                    node = (designerPane.ControlList[key] as ControlInfo).Node;
                    if (treeNode.Equals(node))
                        return ((designerPane.ControlList[key] as ControlInfo).TypeName);
                }
            }
            return string.Empty;
        }

        //-----------------------------------------------
        public string GetControlTypeName(int controlId)
        {
            // An id whose entry is null or not a ControlInfo gives string.Empty.
            if ((this.designerPane.ControlList[controlId] as ControlInfo) != null)
                return (this.designerPane.ControlList[controlId] as ControlInfo).TypeName;
            else
                return string.Empty;
        }

        //-----------------------------------------------
        public bool IsExceededControlsCount(int controlId)
        {
            // A ControlsRestricted of 0 means there is no limit. For example, with a limit of 3,
            // three children give true (full) and two give false. An unknown id gives false.
            ControlInfo parentInfo = this.designerPane.ControlList[controlId] as ControlInfo;
            if (parentInfo != null)
            {
                if (parentInfo.ControlsRestricted == 0 || parentInfo.Controls.Count < parentInfo.ControlsRestricted)
                    return false;
                else
                    return true;
            }
            else
                return false;
        }

        //-----------------------------------------------
        public bool IsControlAllowed(int controlId, string typeName)
        {

            // An unknown id gives false, so nothing can be added under it.
            ControlInfo parentInfo = this.designerPane.ControlList[controlId] as ControlInfo;
            if (parentInfo != null)
                return parentInfo.IsTypeSupported(typeName);
            else
                return false;
        }
        //-----------------------------------------------
        #endregion

        #region virtual methods

        //-----------------------------------------------
        // Inherited designers must override this method for specific logic
        protected virtual void UpdateUI(string typeName, SelectionTypes mode)
        {
        }

        //-----------------------------------------------
        // Inherited designers must override this method for specific logic
		protected virtual void DragOverCondition(TreeNode dropNode, DragEventArgs e)
		{
		}

        //-----------------------------------------------
        // Inherited designers must override this method for specific logic
		protected virtual void DragDropCondition(TreeNode dropNode, DragEventArgs e)
		{
		}

        //-----------------------------------------------
        // Inherited designers must override this method
        // to fill the pane panel with controls
		protected virtual void CreateUIElements()
		{
		}

        //-----------------------------------------------
        // Inherited designers must override this method if they communicate with the pane in the special way
        internal virtual void DoBarResize(int width, int height)
        {
        }

        //-----------------------------------------------
        // Inherited designers must override this method if they communicate with the pane in the special way
        internal virtual void DoControlSelect(string controlID, string collectionName, int index, SelectionTypes mode)
        {
        }

        //-----------------------------------------------
        // Inherited designers must override this method if they communicate with the pane in the special way
        internal virtual void DoDefaultAction()
        {
        }

        //-----------------------------------------------
        internal virtual void DoShowContextMenu(Control parent, Point position)
        {
            // The position is passed to ContextMenuStrip.Show(int, int), which treats it as screen
            // coordinates.
            if (this.Tree != null && this.Tree.ContextMenuStrip != null)
                this.Tree.ContextMenuStrip.Show(position.X, position.Y);
        }

        //-----------------------------------------------
        // Inherited designers must override this method if they communicate with the pane in the special way
        internal virtual void DoMoveControl(int controlId, int parentId, int position)
        {
            // By default, a move requested from the other view is handed straight to the manager,
            // which decides the new parent and index.
            this.designerPane.DoOnChangeParent(controlId, parentId, position);
        }

        //-----------------------------------------------
        protected virtual PresentationLayer DesignerImpl
        {
            get
            {
                // The base returns null. Subclasses must override it, because InitializePane and
                // every sync method call into it.
                return null;
            }
        }

        #endregion
        // END_IMPL

        #region protected methods

        //-----------------------------------------------
        protected virtual int SetImage(string typeName)
        {
            return 0;
        }

        //-----------------------------------------------
        protected void SelectiontChanged(TreeNode selection)
        {
            // The handler bails out while lockUpdates is held for a keyboard move. During a drag,
            // firstStartDragDrop lets it through.
            if (this.lockUpdates && !this.firstStartDragDrop ) 
                return;

            int controlKey = GetControlInfoKey(selection);
            if (controlKey != 0)
            {
                ControlInfo info = this.designerPane.ControlList[controlKey] as ControlInfo;
                this.UpdateUI((this.designerPane.ControlList[controlKey] as ControlInfo).TypeName, this.currentSelectionMode);
                // A collection item is not selected on its own: the view and the manager receive
                // the parent's id, and the view also gets the item's TypeName as the collection
                // name, with index -1.
                if (info.IsCollectionItem)
                    controlKey = info.ParentId;
                if(info.IsCollectionItem)
                    DesignerImpl.SelectControlView(controlKey, info.TypeName, -1);
                else
                    DesignerImpl.SelectControlView(controlKey, string.Empty, -1);
                designerPane.DoOnSelect(controlKey, this.currentSelectionMode);
            }
        }
        //-----------------------------------------------
        protected void SelectiontChanged(int controlId, string collectionName, int index, SelectionTypes mode)
        {
            try
            {
                // The mode applies only for this call; the finally block puts back Replace even if
                // selecting throws.
                currentSelectionMode = mode;
                // Id 0 selects the tree's first visible node.
                if (controlId == 0)
                {
                    // if Designer1 is selected (could it be?)
                    this.Tree.SelectedNode = this.Tree.TopNode;
                }
                else
                {
                    ControlInfo item = this.designerPane.ControlList[controlId] as ControlInfo;
                    if (item != null)
                    {
                        
                        // A call with no collection name or with a real item index selects the
                        // control's own node.
                        if (string.IsNullOrEmpty(collectionName) || index >= 0)
                        {
                            // TreeView raises no selection change when the same node is selected
                            // again, so clearing the selection first makes the next assignment
                            // count as a change.
                            if (this.Tree.SelectedNode == item.Node)
                            {
                                this.Tree.SelectedNode = null;
                            }

                            this.Tree.SelectedNode = item.Node;
                            // A non-negative index also tells the manager which item in the
                            // collection was chosen.
                            if (index >= 0)
                                designerPane.DoOnItemSelect(controlId, collectionName, index, mode);                
                        }
                        else
                        {
                            // A collection name with a negative index selects the first child
                            // whose TypeName equals that name. If no child matches, the selection
                            // is left unchanged.
                            foreach (int key in item.Controls)
                            {
                                item = this.designerPane.ControlList[key] as ControlInfo;
                                if (item.TypeName == collectionName)
                                {
                                    this.Tree.SelectedNode = item.Node;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                currentSelectionMode = SelectionTypes.Replace;
            }
        }
        //-----------------------------------------------
        protected void ArrowKeyDown(PreviewKeyDownEventArgs e)
        {
            // Ctrl alone with an arrow key queues a move through ProcessToolClick. Without Shift,
            // the arrow keys browse the tree like a normal tree view. With Shift, nothing happens.
            if (Tree.SelectedNode != null)
			{
				if (e.KeyCode == Keys.Down)
				{
					if (e.Control && !e.Alt && !e.Shift)
						ProcessToolClick("Move Down");
					else if (!e.Shift)
					{
						TreeNode tNode = this.Tree.SelectedNode.NextVisibleNode;
						if (tNode != null)
						{
							this.Tree.SelectedNode = tNode;
						}
					}
				}
				else if (e.KeyCode == Keys.Up)
				{
					if (e.Control && !e.Alt && !e.Shift)
						ProcessToolClick("Move Up");
					else if (!e.Shift)
					{
						TreeNode tNode = this.Tree.SelectedNode.PrevVisibleNode;
						if (tNode != null)
						{
							this.Tree.SelectedNode = tNode;
						}
					}
				}
				else if (e.KeyCode == Keys.Right)
				{
					if (e.Control && !e.Alt && !e.Shift)
						ProcessToolClick("Move Right");
					else if (!e.Shift)
					{
						TreeNode node = this.Tree.SelectedNode;
						// Right expands a collapsed parent. On an already expanded parent,
						// NextVisibleNode is its first child, so the selection steps into it. On a
						// leaf, nothing happens.
						if (node.Nodes.Count > 0 && !node.IsExpanded)
							node.Expand();
						else if (node.Nodes.Count > 0)
						{
							this.Tree.SelectedNode = node.NextVisibleNode;
						}
					}
				}
				else if (e.KeyCode == Keys.Left)
				{
					if (e.Control && !e.Alt && !e.Shift)
						ProcessToolClick("Move Left");
					else if (!e.Shift)
					{
						TreeNode node = this.Tree.SelectedNode;
						// Left collapses an expanded parent; otherwise the selection moves up to
						// the parent node, if there is one.
						if (node.Nodes.Count > 0 && node.IsExpanded)
							node.Collapse();
						else
						{
							if (node.Parent != null)
							{
								this.Tree.SelectedNode = node.Parent;
							}
						}
					}
				}
			}
        }

        //-----------------------------------------------
		protected void CreateComponent(string typeName, bool takeParent)
		{
			// The new control goes under the selected node, or under its parent when takeParent is
			// true. A root-level selection has no parent, so its key is 0 and nothing is created.
			if (Tree.SelectedNode != null)
			{
                if (takeParent)
				{
					int id = GetControlInfoKey(Tree.SelectedNode.Parent);
					if (id != 0)
					{
						designerPane.DoOnCreate(typeName, id);
					}
				}
				else
				{
					int id = GetControlInfoKey(Tree.SelectedNode);
					if (id != 0)
					{
						designerPane.DoOnCreate(typeName, id);
					}
				}
			}
		}
        //-----------------------------------------------
		protected void DeleteComponent()
		{
			// Deletion is left to the manager, which is expected to call DeleteControl back to
			// update the tree and view.
			if (Tree.SelectedNode != null)
			{
				int id = GetControlInfoKey(Tree.SelectedNode);
				if (id != 0)
				{
					designerPane.DoOnRemove(id);
				}
			}
		}
        //-----------------------------------------------
		protected override void WndProc(ref Message m)
		{
		   base.WndProc(ref m);
		}

        //-----------------------------------------------
        protected void MoveComponent(MovingDirection direction)
        {
            // Up and Down reorder a control among its siblings, Left makes it a sibling of its
            // parent, and Right makes it a child of the sibling above it. Every direction requires
            // the control to be movable, and each move goes through DoOnChangeParent with
            // lockUpdates held.
            if (this.Tree.SelectedNode != null)
            {
                if (direction == MovingDirection.Up || direction == MovingDirection.Down)
                {
                    int id1 = this.GetControlInfoKey(Tree.SelectedNode);
                    if (id1 != 0)
                    {
                        ControlInfo info = (ControlInfo)this.designerPane.ControlList[id1];
                        if (info != null && info.IsMovable)
                        {
                            // A root-level node has no parent, so id2 is 0 and the node cannot be
                            // moved up or down.
                            int id2 = GetControlInfoKey(Tree.SelectedNode.Parent);
                            if (id2 != 0)
                            {
                                if (direction == MovingDirection.Up)
                                {
                                    // For example, a node at index 2 among 4 siblings moves to
                                    // index 1 with Up and to 3 with Down. At index 3, Down stops
                                    // because 4 is not less than 4.
                                    if (Tree.SelectedNode.Index - 1 >= 0)
                                    {
                                        TreeNode node = Tree.SelectedNode;
                                        try
                                        {
                                            this.lockUpdates = true;
                                            this.designerPane.DoOnChangeParent(id1, id2, Tree.SelectedNode.Index - 1);
                                        }
                                        finally
                                        {
                                            this.lockUpdates = false;
                                        }
                                        // The selection is restored after the manager has rebuilt
                                        // the node's position, because removing and reinserting
                                        // the node can change or clear the tree selection.
                                        Tree.SelectedNode = node;
                                    }
                                }
                                else
                                {
                                    if (Tree.SelectedNode.Index + 1 < Tree.SelectedNode.Parent.Nodes.Count)
                                    {
                                        TreeNode node = Tree.SelectedNode;
                                        try
                                        {
                                            this.lockUpdates = true;
                                            this.designerPane.DoOnChangeParent(id1, id2, Tree.SelectedNode.Index + 1);
                                        }
                                        finally
                                        {
                                            this.lockUpdates = false;
                                        }
                                        Tree.SelectedNode = node;
                                    }
                                }
                            }
                        }
                    }
                }
                else if (direction == MovingDirection.Left)
                {
                    int id1 = this.GetControlInfoKey(Tree.SelectedNode);
                    if (id1 != 0)
                    {
                        ControlInfo info = (ControlInfo)this.designerPane.ControlList[id1];
                        if (info != null && info.IsMovable)
                        {
                            TreeNode parentNode = Tree.SelectedNode.Parent;
                            if (parentNode != null)
                            {
                                ControlInfo info2 = (ControlInfo)this.designerPane.ControlList[this.GetControlInfoKey(parentNode)];
                                // Outdenting is refused when the parent is a collection item, and
                                // also when there is no grandparent that accepts the type and has
                                // room.
                                if (info2 != null && !info2.IsCollectionItem)
                                {
                                    // The control lands just after its old parent. For example, a
                                    // parent at index 1 under the grandparent puts the control at
                                    // index 2.
                                    int index = parentNode.Index + 1;
                                    if (parentNode.Parent != null)
                                    {
                                        int id2 = GetControlInfoKey(parentNode.Parent);
                                        if (id2 != 0)
                                        {
                                            ControlInfo info3 = (ControlInfo)this.designerPane.ControlList[id2];
                                            if (info3 != null && info3.IsTypeSupported(info.TypeName) &&
                                                (info3.ControlsRestricted == 0 || info3.Controls.Count < info3.ControlsRestricted))
                                            {
                                                TreeNode node = Tree.SelectedNode;
                                                try
                                                {
                                                    this.lockUpdates = true;
                                                    this.designerPane.DoOnChangeParent(id1, id2, index);
                                                }
                                                finally
                                                {
                                                    this.lockUpdates = false;
                                                }
                                                Tree.SelectedNode = node;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else if (direction == MovingDirection.Right)
                {
                    int id1 = this.GetControlInfoKey(Tree.SelectedNode);
                    if (id1 != 0)
                    {
                        ControlInfo info = (ControlInfo)this.designerPane.ControlList[id1];
                        if (info != null && info.IsMovable)
                        {
                            // Indenting needs a previous sibling that accepts the type and still
                            // has room.
                            TreeNode prevNode = Tree.SelectedNode.PrevNode;
                            if (prevNode != null)
                            {
                                ControlInfo info2 = (ControlInfo)this.designerPane.ControlList[this.GetControlInfoKey(prevNode)];
                                if (info2 != null && info2.IsTypeSupported(info.TypeName))
                                {
                                    if (info2.ControlsRestricted == 0 || info2.Controls.Count < info2.ControlsRestricted)
                                    {
                                        TreeNode node = Tree.SelectedNode;
                                        try
                                        {
                                            this.lockUpdates = true;
                                            // The index equals the sibling's current child count,
                                            // so the control is appended. For example, a sibling
                                            // with 2 children receives it at index 2.
                                            this.designerPane.DoOnChangeParent(id1, info2.Id, info2.Controls.Count);
                                        }
                                        finally
                                        {
                                            this.lockUpdates = false;
                                        }
                                        Tree.SelectedNode = node;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        //-----------------------------------------------
        protected void ShowComponentProperties()
        {
            if (Tree.SelectedNode != null)
            {
                int id = GetControlInfoKey(Tree.SelectedNode);
                if (id != 0)
                {
                    // Showing properties is left to the manager, keyed by the selected control's
                    // id.
                    designerPane.DoOnShowProperties(id);
                }
            }
        }
        //-----------------------------------------------
        protected void ProcessDefaultAction()
        {
            if (Tree.SelectedNode != null)
            {
                int id = GetControlInfoKey(Tree.SelectedNode);
                if (id != 0)
                {
                    // The selected control's default action is also left to the manager, keyed by
                    // its id.
                    designerPane.DoOnDefaultAction(id);
                }
            }
        }
        //-----------------------------------------------
        protected void DoDragOver(object sender, DragEventArgs e)
		{
			// The effect starts as None, so only DragOverCondition can allow a drop. There is
			// nothing to do without a node under the pointer or a drag source.
			e.Effect = DragDropEffects.None;

			// find Current Node-Kern
			Point pt = Tree.PointToClient(new Point(e.X, e.Y));
			
			TreeNode curNode = this.Tree.GetNodeAt(pt); 

			if (curNode == null || this.srcNode == null)
				return; // kein Knoten oder Root von Source

			// m_Ticks records the last auto-scroll. DateTime ticks are 100 ns units, so the 250 ms
			// checks below throttle scrolling in the slower zones.
			TimeSpan delta = new TimeSpan(System.DateTime.Now.Ticks - this.m_Ticks);

			// --- move (visual) drag image ---
			DragHelper.ImageList_DragMove(pt.X, pt.Y);          


			// --- show current (drop) node ---

			// if the mouse is at the top of TreeView -> scroll up
			if (pt.Y < this.Tree.ItemHeight)
			{
				{
					// The top zone has one row of height and scrolls on every drag-over event. For
					// example, with ItemHeight 18, any Y below 18 shows the previous node.
					if (curNode.PrevVisibleNode != null)
						curNode = curNode.PrevVisibleNode;


					if (curNode != null && ! curNode.IsVisible)
					{
						// The drag image is hidden around EnsureVisible and Refresh so that the
						// repaint does not draw over it, and it is shown again afterwards.
						DragHelper.ImageList_DragShowNolock(false);

						curNode.EnsureVisible();
						this.Tree.Refresh();

						// Reset timer
						this.m_Ticks = System.DateTime.Now.Ticks;

						DragHelper.ImageList_DragShowNolock(true);
					}
				
				}
			}// if at the almost top, scroll up with little little delay
			else if (pt.Y < ( this.Tree.ItemHeight + this.Tree.ItemHeight / 4 ))
			{
				// The band from one row to one and a quarter rows from the top scrolls only after
				// 250 ms and steps up to two nodes. With ItemHeight 18, this is Y from 18 to 21.
				if (delta.TotalMilliseconds > (250))
				{
					curNode = curNode.PrevVisibleNode;
					
					if (curNode.PrevVisibleNode != null)
						curNode = curNode.PrevVisibleNode;


					if (curNode != null && ! curNode.IsVisible)
					{
						DragHelper.ImageList_DragShowNolock(false);

						curNode.EnsureVisible();
						this.Tree.Refresh();

						// Reset timer
						this.m_Ticks = System.DateTime.Now.Ticks;

						DragHelper.ImageList_DragShowNolock(true);
					}							 
				}
			}			
			// if the mouse is at the bottom, scroll down
			else if (pt.Y > this.Tree.Height - (this.Tree.ItemHeight / 2)) 
			{                    
				{
					// The bottom zone scrolls at once when the pointer is within half a row of the
					// bottom. For example, with Height 200 and ItemHeight 18, this is Y above 191.
					if (curNode.NextVisibleNode != null)
						curNode = curNode.NextVisibleNode;

					if (curNode != null && ! curNode.IsVisible )
					{
						DragHelper.ImageList_DragShowNolock(false);

						curNode.EnsureVisible();
						this.Tree.Refresh();

						// Reset timer
						this.m_Ticks = System.DateTime.Now.Ticks;

						DragHelper.ImageList_DragShowNolock(true);
					}							 
				}
			}
			else if (pt.Y > this.Tree.Height - this.Tree.ItemHeight && delta.TotalMilliseconds > (250))
			{                    
				// Between one row and half a row from the bottom (Y 183 to 191 in the same
				// example), scrolling waits 250 ms and steps up to two nodes.
				curNode = curNode.NextVisibleNode;
					
				if (curNode.NextVisibleNode != null)
					curNode = curNode.NextVisibleNode;

				if (curNode != null && ! curNode.IsVisible )
				{
					DragHelper.ImageList_DragShowNolock(false);

					curNode.EnsureVisible();
					this.Tree.Refresh();

					// Reset timer
					this.m_Ticks = System.DateTime.Now.Ticks;

					DragHelper.ImageList_DragShowNolock(true);
				}							 
			}

			// in case of editor... it's actually not the node, check if it's moving
			// actually you could also check the bounds of the editor... it might be more accurate
			this.DragOverCondition( curNode, e );

			// Only a Move effect highlights a target. The highlight changes only when the pointer
			// reaches a different node, which avoids repainting the tree on every move.
			if (e.Effect == DragDropEffects.Move)
			{
				// select target node if has changed, therefore "Set node" in TreeView
				// to give user feedback where it is at
				if (this.tempDropNode != curNode)
				{
						
                    // Workaround: turn off while moving since tree-view does not update its visual content
					DragHelper.ImageList_DragShowNolock(false); 

					this.Tree.SelectedNode = curNode;

					DragHelper.ImageList_DragShowNolock(true); // turn back on

					this.tempDropNode = curNode;
				}
				

				// don't allow to add anything to anything that is not child type...
				TreeNode tNode = curNode;
				// The ancestors of the target are walked; if the dragged node is among them, the
				// drop is refused, so a control cannot be dropped into its own subtree.
				while (tNode.Parent != null)
				{
					if (tNode.Parent == this.srcNode)
					{
						e.Effect = DragDropEffects.None;
					}
						
					tNode = tNode.Parent;
				}  
			}          

		}

        //-----------------------------------------------
        protected void DoDragEnter(object sender, DragEventArgs e)
		{			
			// turn on the dragging highlight ...		
			DragHelper.ImageList_DragEnter(this.Tree.Handle, e.X - this.Tree.Left, e.Y - this.Tree.Top);                   
		
			// Selection changes are held back from the manager from the moment a drag enters the
			// tree.
			this.lockUpdates = true;
		}
        //-----------------------------------------------
        protected void DoMouseUp(object sender, MouseEventArgs e)
		{
		}

        //-----------------------------------------------
        // Inherited designers must override this method
        // to supply the images of the tree nodes
		protected virtual ImageList GetImages()
		{
			return null;
		}

        //-----------------------------------------------
        protected void DoItemDrag(object sender, ItemDragEventArgs e)
		{
			// Both flags are set so that SelectiontChanged still runs for the dragged node while
			// other updates stay locked.
			this.lockUpdates = true;
			this.firstStartDragDrop = true;

			// Set moveing node
			this.srcNode = (TreeNode)e.Item;

			// Highlight node (as we go)
			this.Tree.SelectedNode = this.srcNode;
				
			// --- Generate Drag Image from Treenode ---
 			this.imageListDrag.Images.Clear();
			// The drag image is the node's icon at x 0 and its text at x Indent. For example, node
			// bounds of 80 by 18 with Indent 19 give a 99 by 18 image. GetImages must return the
			// tree's image list, because the icon is read from it.
			this.imageListDrag.ImageSize = new Size(this.srcNode.Bounds.Size.Width + this.Tree.Indent,
				this.srcNode.Bounds.Height);
    
			// --- Build Drag Image ---
			Rectangle rect = this.srcNode.Bounds;
			Bitmap bitmap = new Bitmap(rect.Width + Tree.Indent, this.srcNode.Bounds.Height);

			// Prepare canvas for drawing
			Graphics gfx = Graphics.FromImage(bitmap);

			// Get Node Image (might have to check if it exists...)
			Image nodeImage = this.GetImages().Images[this.srcNode.ImageIndex];

			// Draw image and string
			gfx.DrawImage(nodeImage, 0, 0);
			gfx.DrawString(this.srcNode.Text, this.Tree.Font, new SolidBrush(this.Tree.ForeColor), this.Tree.Indent, 1);
        
			// Add to ListImage
			this.imageListDrag.Images.Add(bitmap);

			// Position of Mouse relative to the Node bounds, for better 
			// appeal if you drag far right
			Point pt = this.Tree.PointToClient(Control.MousePosition);
			// The hotspot keeps the pointer at the same place on the image as on the node. The
			// Indent is added because the image begins with the icon, before the node's text
			// bounds. For example, mouse X 60, node Left 40 and Indent 19 give dx 39.
			int dx = pt.X + this.Tree.Indent - this.srcNode.Bounds.Left;
			int dy = pt.Y - this.srcNode.Bounds.Top;

			if (DragHelper.ImageList_BeginDrag(this.imageListDrag, 0, dx, dy))
			{
				// DoDragDrop blocks until the drop or the cancel. The drag image is ended
				// afterwards either way.
				this.Tree.DoDragDrop(bitmap, DragDropEffects.Move);
				DragHelper.ImageList_EndDrag();
			}
		}    
    
        //-----------------------------------------------
        protected void DoDragLeave(object sender, System.EventArgs e)
		{			
			try
			{
				// The lock is released in the finally block, and selection handling then runs for
				// whatever node the drag-over highlighting left selected.
				DragHelper.ImageList_DragLeave(this.Tree.Handle);
			}
			finally
			{					
				this.lockUpdates = false;
					
				this.SelectiontChanged(this.Tree.SelectedNode);
			}
		}

        //-----------------------------------------------
        protected void DoDragDrop(object sender, DragEventArgs e)
		{
			// to make ImageList happy
			try
			{
				// The drag image is removed first. Dropping onto the source node itself is
				// ignored, and everything else is left to the subclass's DragDropCondition.
				DragHelper.ImageList_DragLeave(this.Tree.Handle);
                Point tPoint = Tree.PointToClient(new Point(e.X, e.Y));
                TreeNode dropNode = this.Tree.GetNodeAt(tPoint);

                // Dont need to do anything if we drag on the same position
				if (this.srcNode != dropNode)
				{
					this.DragDropCondition( dropNode, e ) ;
				}
			}
			finally
			{				
				// Both drag flags are cleared even if the drop handling throws.
				this.lockUpdates = false;

				this.firstStartDragDrop = false;
			}
		}
        //-----------------------------------------------
        protected void DoGiveFeedback(object sender, GiveFeedbackEventArgs e)
		{
			// Show Pointer while dragging
			if (e.Effect == DragDropEffects.Move)
			{
				// For Move, the default arrow replaces the system drag cursor; any other effect
				// keeps the system cursors.
				e.UseDefaultCursors = false;
				this.Tree.Cursor = Cursors.Default;
			}
			else
				e.UseDefaultCursors = true;
		}
        //-----------------------------------------------
        protected void AdjustListBoxItemHeight()
		{
			// The height is the font height plus two border widths, rounded up to an even number.
			// For example, Font.Height 15 and border 1 give 17; integer halving gives 16, which is
			// less than 17, so it becomes 18.
			this.Tree.ItemHeight = this.Font.Height + SystemInformation.BorderSize.Width*2;
			if ((this.Tree.ItemHeight / 2) * 2 < this.Tree.ItemHeight)
				this.Tree.ItemHeight += 1;
		}
        //-----------------------------------------------
        protected void DragDropComponent()
		{
			// Runs only through the "DragDrop" action on the click timer. It needs both nodes to
			// map to ids, and the source is then scrolled into view and selected again after the
			// reparent.
			if (this.srcNode != null && this.destNode != null)
			{
				int controlId = GetControlInfoKey(srcNode);
				if (controlId != 0)
				{
					int parentId = GetControlInfoKey(destNode);
					if (parentId != 0)
					{
						designerPane.DoOnChangeParent(controlId, parentId, this.destIndex);	
						this.srcNode.EnsureVisible();

                        this.Tree.SelectedNode = this.srcNode;

					}					
				}
			}            
		}
        //-----------------------------------------------
        protected void SaveSplitterPosition()
		{
            // The layout is saved under the value named DesignerName as "width,height,left,top" of
            // the tree's parent panel, for example "250,400,0,0". Only the first field is read
            // back on restore.
            bool defaultSize = false;
            using (OBDELIXRegistry reg = OBDELIXRegistry.CurrentUser.CreateKey("SOFTWARE\\ObroVik\\User Settings\\Ribbon Designer for SharePoint and Office 365\\"))
            {
				if (reg.CurrentKey != null)
				{
					if (defaultSize)
					{
						reg.CurrentKey.DeleteValue(this.DesignerName, false);
					}
					else
					{
                        reg.CurrentKey.SetValue(this.DesignerName, this.Tree.Parent.Width.ToString()
                            + "," + this.Tree.Parent.Height.ToString()
                            + "," + this.Tree.Parent.Left.ToString()
                            + "," + this.Tree.Parent.Top.ToString()); 
					}
				}
			}
		}
        //-----------------------------------------------
        #endregion


        //-----------------------------------------------

        //-----------------------------------------------
        internal void ProcessToolClick(string actionName)
        {
            // The action is queued rather than run at once. It runs on the next timer tick on the
            // UI thread, after the current event handler has returned.
            targetAction = actionName;
            this.clickTimer.Enabled = true;
        }
        //-----------------------------------------------
        protected virtual string GetTypeNamespace()
        {
            // Prefixed to the action name to build the full type name of a control created through
            // ProcessToolClick.
            return "ObroVik.SharePoint.";
        }
        //-----------------------------------------------
        protected virtual bool TakeParentWhenAdding()
        {
            // When a subclass returns true, new controls are added beside the selection instead of
            // inside it.
            return false;
        }
        //-----------------------------------------------
        private void clickTimer_Tick(object sender, EventArgs e)
        {
            // The timer fires only once per queued action. A tick that arrives while busy is
            // dropped and not retried, because the timer is already off.
            this.clickTimer.Enabled = false;
            if (!busy)
            {
                try
                {
                    busy = true;
                    // The action names are compared with exact, case-sensitive matches.
                    if (targetAction == "Delete")
                    {
                        DeleteComponent();
                    }
                    else if (targetAction == "Move Up")
                    {
                        MoveComponent(MovingDirection.Up);
                    }
                    else if (targetAction == "Move Down")
                    {
                        MoveComponent(MovingDirection.Down);
                    }
                    else if (targetAction == "Move Left")
                    {
                        MoveComponent(MovingDirection.Left);
                    }
                    else if (targetAction == "Move Right")
                    {
                        MoveComponent(MovingDirection.Right);
                    }
                    else if (targetAction == "Properties")
                    {
                        ShowComponentProperties();
                    }
                    else if (targetAction == "DragDrop")
                    {
                        DragDropComponent();
                    }
                    else if (targetAction == "DefaultAction")
                    {
                        this.ProcessDefaultAction();
                    }
                    else
                    {
                        // Any action name not matched above is taken as a type name to create,
                        // prefixed with the designer's namespace; for example "RibbonButton"
                        // becomes "ObroVik.SharePoint.RibbonButton".
                        CreateComponent(this.GetTypeNamespace() + targetAction, this.TakeParentWhenAdding());
                    }
                }
                finally
                {
                    busy = false;
                }
            }

        }

        //-----------------------------------------------
		private void RestoreSplitterPosition()
		{
			// A saved width is clamped to the range from MinWidth to the pane width minus
			// MinWidth, and a clamped value is written back. For example, in a 600-pixel pane, a
			// saved 590 becomes 575 and a saved 10 becomes 25. A value with fewer than four fields
			// leaves the panel unchanged. Only the width is applied; the panel keeps its current
			// height.
			using (OBDELIXRegistry reg = OBDELIXRegistry.CurrentUser.CreateKey("SOFTWARE\\ObroVik\\User Settings\\Ribbon Designer for SharePoint and Office 365\\"))
			{
				if (reg.CurrentKey != null)
				{
                    // Get size
                    string sizePanel = (string)reg.CurrentKey.GetValue(this.DesignerName, string.Empty);

					if (sizePanel != string.Empty)
					{
                        // Convert.ToInt32 throws FormatException when the first field is not a
                        // number.
                        string[] strH = sizePanel.Split(',');
                        if (strH.Length >= 4)
                        {
                            int newWidth = Convert.ToInt32(strH[0].Trim());
                            // The upper bound is checked first. In a pane narrower than twice
                            // MinWidth, a saved width can end up below MinWidth: in a 40-pixel
                            // pane, a saved 30 becomes 15.
                            if (newWidth > this.designerPane.Width - this.MinWidth)
                            {
                                newWidth = this.designerPane.Width - this.MinWidth;
                                this.Tree.Parent.Size = new Size(newWidth, this.Tree.Parent.Height);
                                this.SaveSplitterPosition();
                            }
                            else if (newWidth < this.MinWidth)
                            {
                                newWidth = this.MinWidth;
                                this.Tree.Parent.Size = new Size(newWidth, this.Tree.Parent.Height);
                                this.SaveSplitterPosition();
                            }
                            else
                                this.Tree.Parent.Size = new Size(newWidth, this.Tree.Parent.Height);
                        }
					}
					else
					{
						// 1/3 of avaliable width default
                        int newWidth = this.designerPane.Width/ 3;
                        // Without a saved value, the width is one third of the pane, clamped the
                        // same way but not saved. For example, a 600-pixel pane gives 200, and a
                        // 60-pixel pane gives 20, which is raised to 25.
                        if (newWidth > this.designerPane.Width - this.MinWidth)
                            newWidth = this.designerPane.Width - this.MinWidth;
                        else if (newWidth < this.MinWidth)
                            newWidth = this.MinWidth;

                        this.Tree.Parent.Size = new Size(newWidth, this.Tree.Parent.Height);
					}
				}
			}
		}

        //-----------------------------------------------
        private void DesignerPaneBase_ClientSizeChanged(object sender, EventArgs e)
        {
            // The firstStart flag is cleared on the first client-size change while the pane is
            // visible.
            if (this.Visible && this.firstStart)
            {
                this.firstStart = false;
            }
        }

        //-----------------------------------------------
        // DragOver and click support
        //-----------------------------------------------
        private long m_Ticks;

        //-----------------------------------------------
        private void UpdateColorSchema()
        {
            // Both renderers are built from the host's tool window renderer colours and border
            // colour, taken from the IUIService styles. If the service or the renderer style is
            // absent, the two fields stay null.
            using (ServiceProvider serviceProvider = new ServiceProvider(this.designerPane.Services))
            {
                IUIService uiService = serviceProvider.GetService(typeof(IUIService)) as IUIService;
                if (uiService != null)
                {
                    Color frameColor = (Color)uiService.Styles["VsColorToolWindowBorder"];
                    ToolStripProfessionalRenderer vsToolRenderer = uiService.Styles["VsToolWindowRenderer"] as ToolStripProfessionalRenderer;
                    if (vsToolRenderer != null)
                    {
                        ToolStripProfessionalRenderer renderer = new System.Windows.Forms.ToolStripProfessionalRenderer(
                            new VSColorTable(vsToolRenderer.ColorTable, frameColor));
                        // The renderer for tool windows draws square edges; the context renderer
                        // keeps the default rounded edges.
                        renderer.RoundedEdges = false;
                        this.vsToolRenderer = renderer;

                        this.vsCTXRenderer = new System.Windows.Forms.ToolStripProfessionalRenderer(
                            new VSColorTable(vsToolRenderer.ColorTable, frameColor));
                    }
                }
            }
        }

        //-----------------------------------------------
        private void dropTimer_Tick(object sender, System.EventArgs e) 
        {	
            // Each tick scrolls one node up when the pointer is within 20 pixels of the tree's
            // top, or one node down when it is within 30 pixels of the bottom.
            Point pt = Tree.PointToClient(Control.MousePosition);
			TreeNode node = Tree.GetNodeAt(pt);
            if (node == null)
                return;

			if (pt.Y < 20)
			{
				if (node.PrevVisibleNode != null)
				{
					node = node.PrevVisibleNode;
					DragHelper.ImageList_DragShowNolock(false);
					
					node.EnsureVisible();
					Tree.Refresh();

					DragHelper.ImageList_DragShowNolock(true);
				}
			}
            else if (pt.Y > (Tree.Size.Height - 30))
            {
                if (node.NextVisibleNode != null)
                {
                    node = node.NextVisibleNode;
                    DragHelper.ImageList_DragShowNolock(false);

                    node.EnsureVisible();
                    Tree.Refresh();

                    DragHelper.ImageList_DragShowNolock(true);
                }
            }
        }
        //-----------------------------------------------
    }
    //-----------------------------------------------
    // ============================================================================================================
}
