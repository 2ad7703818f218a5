/*
 * The bottom pane of a ribbon tab or the QAT: the component tree on the left, the drawn tab on the
 * right, and a toolbar and context menu that add, delete, move and show the selected component.
 */
using System;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using ObroVik.Design;

namespace ObroVik.SharePoint.Design
{
    internal class RibbonTabPane : TreeViewUIPane
    {
        /// <summary>
        /// The component types the toolbar adds, as ObroVik.SharePoint type names.
        /// </summary>
        private static readonly string[] AddTypes = new string[] {
            "ALLEDEXRibbonGroup", "ALLEDEXRibbonButton", "ALLEDEXRibbonToggleButton", "ALLEDEXRibbonCheckBox",
            "ALLEDEXRibbonLabel", "ALLEDEXRibbonTextBox", "ALLEDEXRibbonComboBox", "ALLEDEXRibbonDropDown",
            "ALLEDEXRibbonSplitButton", "ALLEDEXRibbonFlyoutAnchor", "ALLEDEXRibbonMenuSection", "ALLEDEXRibbonGallery",
            "ALLEDEXRibbonGalleryButton", "ALLEDEXRibbonColorPicker", "ALLEDEXRibbonColor", "ALLEDEXRibbonInsertTable",
            "ALLEDEXRibbonSpinner", "ALLEDEXRibbonSpinnerUnit", "ALLEDEXRibbonMRUSplitButton" };
        private static readonly string[] Commands = new string[] { "Delete", "Move Up", "Move Down", "Properties" };

        /// <summary>
        /// The pane's image list names its images after the kinds they show.
        /// </summary>
        private static readonly System.Collections.Generic.Dictionary<string, string> ImageKeys = new System.Collections.Generic.Dictionary<string, string>() {
            { "ALLEDEXRibbonTab", "Tab.bmp" }, { "ALLEDEXRibbonQuickAccessToolbar", "qat1.bmp" },
            { "ALLEDEXRibbonGroup", "Group.bmp" }, { "ALLEDEXRibbonButton", "Button.bmp" }, { "ALLEDEXRibbonToggleButton", "Button.bmp" },
            { "ALLEDEXRibbonCheckBox", "CheckBox.bmp" }, { "ALLEDEXRibbonLabel", "Label.bmp" }, { "ALLEDEXRibbonTextBox", "EditBox.bmp" },
            { "ALLEDEXRibbonComboBox", "ComboBox.bmp" }, { "ALLEDEXRibbonDropDown", "DropDown.bmp" }, { "ALLEDEXRibbonSplitButton", "SplitButton.bmp" },
            { "ALLEDEXRibbonMRUSplitButton", "SplitButton.bmp" }, { "ALLEDEXRibbonFlyoutAnchor", "Menu.bmp" }, { "ALLEDEXRibbonMenuSection", "MenuSeparator.bmp" },
            { "ALLEDEXRibbonGallery", "Gallery.bmp" }, { "Delete", "del_icon.ico" }, { "Move Down", "arrow_down.ico" }, { "Properties", "props.ico" } };

        private PresentationLayer presentationLayer;

        public override string DesignerName
        {
            get { return "RibbonTabPane"; }
        }

        protected override PresentationLayer DesignerImpl
        {
            get
            {
                if (this.presentationLayer == null)
                    this.presentationLayer = new PresentationLayer(this, this.DesignerPanel);
                return this.presentationLayer;
            }
        }

        protected override void CreateUIElements()
        {
            foreach (string typeName in AddTypes)
            {
                ToolStripButton button = new ToolStripButton();
                InitToolButton2(button, false, GetImage(typeName), typeName, typeName, "Add " + typeName.Substring("ALLEDEXRibbon".Length));
                this.MainToolStrip.Items.Add(button);
                ToolStripMenuItem item = new ToolStripMenuItem();
                InitMenuItem(item, false, GetImage(typeName), typeName, "Add " + typeName.Substring("ALLEDEXRibbon".Length), typeName,
                    new EventHandler(MainToolStripMenuItem_Click));
                this.TreeContextMenu.Items.Add(item);
            }
            this.MainToolStrip.Items.Add(new ToolStripSeparator());
            this.TreeContextMenu.Items.Add(new ToolStripSeparator());
            foreach (string command in Commands)
            {
                ToolStripButton button = new ToolStripButton();
                InitToolButton(button, false, GetImage(command), command, command);
                this.MainToolStrip.Items.Add(button);
                ToolStripMenuItem item = new ToolStripMenuItem();
                InitMenuItem(item, false, GetImage(command), command, command, command,
                    new EventHandler(MainToolStripMenuItem_Click));
                this.TreeContextMenu.Items.Add(item);
            }
        }

        private Image GetImage(string name)
        {
            int index = this.GetImageIndex(name);
            return index >= 0 ? this.ImageList.Images[index] : null;
        }

        private int GetImageIndex(string name)
        {
            string key;
            return ImageKeys.TryGetValue(name, out key) ? this.ImageList.Images.IndexOfKey(key) : -1;
        }

        protected override int SetImage(string typeName)
        {
            return Math.Max(0, this.GetImageIndex(typeName));
        }

        /// <summary>
        /// An add command is enabled where the selected component takes that type and has room;
        /// delete and move need a component below the root.
        /// </summary>
        protected override void UpdateUI(string typeName, SelectionTypes mode)
        {
            int id = GetControlInfoKey(this.Tree.SelectedNode);
            bool isChild = this.Tree.SelectedNode != null && this.Tree.SelectedNode.Parent != null;
            foreach (ToolStripItem item in this.MainToolStrip.Items)
                UpdateItem(item, item.Text, id, isChild);
            foreach (ToolStripItem item in this.TreeContextMenu.Items)
                UpdateItem(item, item.ToolTipText, id, isChild);
        }

        private void UpdateItem(ToolStripItem item, string command, int id, bool isChild)
        {
            if (item is ToolStripSeparator)
                return;
            if (Array.IndexOf(Commands, command) >= 0)
                item.Enabled = command == "Properties" ? id != 0 : isChild;
            else
                item.Enabled = IsControlAllowed(id, command) && !IsExceededControlsCount(id);
        }

        /// <summary>
        /// A dragged node may be dropped on a control that takes its type and has room (it becomes
        /// its last child), or on a child of such a control (it takes that child's place).
        /// </summary>
        protected override void DragOverCondition(TreeNode dropNode, DragEventArgs e)
        {
            if (GetDropParent(dropNode) != null)
                e.Effect = DragDropEffects.Move;
        }

        protected override void DragDropCondition(TreeNode dropNode, DragEventArgs e)
        {
            TreeNode parent = GetDropParent(dropNode);
            if (parent == null)
                return;
            this.destNode = parent;
            this.destIndex = parent == dropNode ? dropNode.Nodes.Count : dropNode.Index;
            ProcessToolClick("DragDrop");
        }

        private TreeNode GetDropParent(TreeNode dropNode)
        {
            string typeName = GetControlTypeName(this.srcNode);
            foreach (TreeNode node in new TreeNode[] { dropNode, dropNode == null ? null : dropNode.Parent })
            {
                if (node == null || node == this.srcNode)
                    continue;
                int id = GetControlInfoKey(node);
                if (IsControlAllowed(id, typeName) && (!IsExceededControlsCount(id) || node == this.srcNode.Parent))
                    return node;
            }
            return null;
        }

        internal override void DoControlSelect(string controlID, string collectionName, int index, SelectionTypes mode)
        {
            SelectiontChanged(Convert.ToInt32(controlID), collectionName, index, mode);
        }
    }
}
