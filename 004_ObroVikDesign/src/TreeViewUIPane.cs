/*
 * Builds a Windows Forms pane with a toolbar across the top, a tree panel on the left, a splitter,
 * and a designer panel filling the rest. The behavior lives in DesignerPaneBase; this class
 * connects control events to it. Tree selection, mouse, key and drag-and-drop events go to base
 * Do* methods. Toolbar clicks, menu items and double-clicks all call ProcessToolClick with a
 * string key. After construction, InitializePane must run to hide panels according to the virtual
 * Show* hooks and to apply renderers.
 */
namespace ObroVik.Design
{
    #region Using directives.

    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    #endregion

    internal class TreeViewUIPane : DesignerPaneBase
    {
        #region Fields

        /// <summary>
        /// Custom window message that WndProc answers by resizing the pane to its parent.
        /// </summary>
        private const int WM_DESIGNER_SIZE_CHANGED = 0x8B02;
      
        private System.ComponentModel.IContainer components;
        private TreeView TreeViewControl;
        protected ContextMenuStrip TreeContextMenu;
        protected Panel TreePanel;
        protected ImageList ImageList;
        protected Panel DesignerPanel;
        protected Splitter TreeViewSplitter;
        protected Panel AXPanel;
        protected ToolStrip MainToolStrip;

        #endregion


        #region .ctors

        public TreeViewUIPane()
        {
        
            this.InitializeComponent();
           
        }
      
        #endregion

        #region Properies

        /// <summary>
        /// Exposes the inner TreeView so base-class logic can work on the tree this pane builds.
        /// </summary>
        public override TreeView Tree
        {
            get { return TreeViewControl; }
        }

        #endregion

        /// <summary>
        /// Base initialization runs first, then the layout is adjusted. If both hooks return false,
        /// the tree panel first gets width 0 and then Dock Fill; Fill ignores width, so the tree
        /// still fills the pane. A null renderer leaves the System render mode set in
        /// InitializeComponent.
        /// </summary>
        public override void InitializePane(DesignerPaneManager designerPane)
        {
            base.InitializePane(designerPane);

            if (!ShowTreeView())
            {   
                TreePanel.Width = 0;
                TreeViewSplitter.Visible = false;
                
            }

            if (!ShowDesignerPane())
            {
                DesignerPanel.Visible = false;
                TreeViewSplitter.Visible = false;
                TreePanel.Dock = DockStyle.Fill;  
            }

            if(vsToolRenderer != null)
            {
                this.MainToolStrip.Renderer = (ToolStripRenderer)this.vsToolRenderer;    
            }

            if (vsCTXRenderer != null)
            {
                this.TreeContextMenu.Renderer = (ToolStripRenderer)this.vsCTXRenderer;
            }
 
        }

        #region Protected methods

        /// <summary>
        /// Gives every menu item a fixed size of 195x22 and a Fuchsia transparent color to match
        /// the ImageList. The handler is added with +=, so calling this twice on one item makes
        /// each click run the handler twice.
        /// </summary>
        protected void InitMenuItem(ToolStripMenuItem item, bool enabled, 
            Image image, string itemName, string text, string tooltip, 
            EventHandler eventHandler)
        {
            item.Enabled = enabled;
            item.Image = image;
            item.ImageTransparentColor = Color.Fuchsia;

            item.Name = itemName;
            item.Size = new System.Drawing.Size(195, 22);
            item.Text = text;
            item.ToolTipText = tooltip;
            item.Click += eventHandler;

        }

        /// <summary>
        /// The tooltip is the same as the text. InitToolButton2 differs only in taking a separate
        /// tooltip.
        /// </summary>
        protected void InitToolButton(ToolStripButton button, bool enabled,
            Image image, string buttonName, string text)
        {
            
            button.DisplayStyle = ToolStripItemDisplayStyle.Image;
            button.Enabled = enabled;
            button.Image = image;
            button.ImageTransparentColor = Color.Fuchsia;
            button.Name = buttonName;
            button.Size = new System.Drawing.Size(23, 22);
            button.Text = text;
            button.ToolTipText = text;

        }

        protected void InitToolButton2(ToolStripButton button, bool enabled,
            Image image, string buttonName, string text, string tooltip)
        {
            button.DisplayStyle = ToolStripItemDisplayStyle.Image;
            button.Enabled = enabled;
            button.Image = image;
            button.ImageTransparentColor = Color.Fuchsia;
            button.Name = buttonName;
            button.Size = new System.Drawing.Size(23, 22);
            button.Text = text;
            button.ToolTipText = tooltip;

        }

        /// <summary>
        /// Attach this only to ToolStripMenuItem senders. The command key is the item's
        /// ToolTipText, not its Text, so the tooltip passed to InitMenuItem acts as the command
        /// name.
        /// </summary>
        protected void MainToolStripMenuItem_Click(object sender, EventArgs e)
        {
           ProcessToolClick((sender as ToolStripMenuItem).ToolTipText);
        }

        /// <summary>
        /// Sends the same "DefaultAction" key that a double-click on the tree sends.
        /// </summary>
        internal override void DoDefaultAction()
        {
            ProcessToolClick("DefaultAction");
        }

        protected override ImageList GetImages()
        {
            return ImageList;
        }

        /// <summary>
        /// Overrides returning false make InitializePane collapse the tree panel and hide the
        /// splitter.
        /// </summary>
        protected virtual bool ShowTreeView()
        {
            return true;
        }

        protected virtual bool ShowDesignerPane()
        {
            return true;
        }

        protected virtual bool AllowPostResize()
        {
            return true;
        }

        /// <summary>
        /// The size change is skipped in design mode. Every message, including this one, still goes
        /// on to base.WndProc.
        /// </summary>
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
             if (!this.DesignMode && m.Msg == TreeViewUIPane.WM_DESIGNER_SIZE_CHANGED)
             {
                 this.Size = this.Parent.Size;
             }
                 
            base.WndProc(ref m);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// While updates are locked, a selection still passes if firstStartDragDrop is set. The
        /// flag is then cleared, so only that one selection gets through until the flag is set
        /// again.
        /// </summary>
        private void TreeViewControl_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (e.Node != null)
            {
                if (!base.lockUpdates || base.firstStartDragDrop)
                {
                    SelectiontChanged(e.Node);
                    firstStartDragDrop = false;
                }
            }
        }

        /// <summary>
        /// Toolbar buttons are keyed by Text, unlike menu items, which are keyed by tooltip.
        /// </summary>
        private void toolStrip_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            ProcessToolClick(e.ClickedItem.Text);
        }

        private void TreeViewControl_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            ArrowKeyDown(e);

        }

        /// <summary>
        /// A right-click selects the node under the cursor so the context menu acts on it. Setting
        /// SelectedNode also raises AfterSelect.
        /// </summary>
        private void TreeViewControl_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                TreeNode node = this.Tree.GetNodeAt(e.X, e.Y);
                if (node != null)
                {
                    this.Tree.SelectedNode = node;
                }
            }
        }

        private void TreeViewControl_MouseUp(object sender, MouseEventArgs e)
        {
            DoMouseUp(sender, e);
        }

        private void TreeViewControl_DragOver(object sender, DragEventArgs e)
        {
            DoDragOver(sender, e);
        }

        private void TreeViewControl_DragEnter(object sender, DragEventArgs e)
        {
            DoDragEnter(sender, e);
        }

        private void TreeViewControl_ItemDrag(object sender, ItemDragEventArgs e)
        {
            DoItemDrag(sender, e);
        }

        private void TreeViewControl_DragLeave(object sender, EventArgs e)
        {
            DoDragLeave(sender, e);
        }

        private void TreeViewControl_DragDrop(object sender, DragEventArgs e)
        {
            DoDragDrop(sender, e);
        }

        private void TreeViewControl_GiveFeedback(object sender, GiveFeedbackEventArgs e)
        {
            DoGiveFeedback(sender, e);
        }

        private void PaneFontChanged(object sender, EventArgs e)
        {
            // Raised after the font has changed, so the adjustment sees the new font.
            AdjustListBoxItemHeight();
        }

        /// <summary>
        /// Saves the splitter position after every drag.
        /// </summary>
        private void TreeViewSplitterMoved(object sender, SplitterEventArgs e)
        {
            SaveSplitterPosition();
        }

        #endregion

        private void TreeViewControl_DoubleClick(object sender, EventArgs e)
        {
            ProcessToolClick("DefaultAction");  
        }

        #region Designer generated code

        /// <summary>
        /// components owns the context menu and the ImageList. Child controls are disposed through
        /// the base class.
        /// </summary>
        protected override void Dispose(bool disposing)
        { 
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The order of Controls.Add sets docking. The control added last docks first, so the
        /// toolbar takes the top edge, the tree panel and splitter take the left, and DesignerPanel
        /// fills what remains.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TreeViewUIPane));
            this.TreeViewControl = new System.Windows.Forms.TreeView();
            this.TreeContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.ImageList = new System.Windows.Forms.ImageList(this.components);
            this.TreePanel = new System.Windows.Forms.Panel();
            this.DesignerPanel = new System.Windows.Forms.Panel();
            this.TreeViewSplitter = new System.Windows.Forms.Splitter();
            this.MainToolStrip = new System.Windows.Forms.ToolStrip();
            this.TreePanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // TreeViewControl
            // 
            this.TreeViewControl.AllowDrop = true;
            this.TreeViewControl.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.TreeViewControl.ContextMenuStrip = this.TreeContextMenu;
            this.TreeViewControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TreeViewControl.HideSelection = false;
            this.TreeViewControl.ImageIndex = 0;
            this.TreeViewControl.ImageList = this.ImageList;
            this.TreeViewControl.Location = new System.Drawing.Point(5, 5);
            this.TreeViewControl.Name = "TreeViewControl";
            this.TreeViewControl.SelectedImageIndex = 0;
            this.TreeViewControl.Size = new System.Drawing.Size(231, 218);
            this.TreeViewControl.TabIndex = 0;
            this.TreeViewControl.TabStop = false;
            this.TreeViewControl.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.TreeViewControl_ItemDrag);
            this.TreeViewControl.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.TreeViewControl_AfterSelect);
            this.TreeViewControl.DragDrop += new System.Windows.Forms.DragEventHandler(this.TreeViewControl_DragDrop);
            this.TreeViewControl.DragEnter += new System.Windows.Forms.DragEventHandler(this.TreeViewControl_DragEnter);
            this.TreeViewControl.DragOver += new System.Windows.Forms.DragEventHandler(this.TreeViewControl_DragOver);
            this.TreeViewControl.DragLeave += new System.EventHandler(this.TreeViewControl_DragLeave);
            this.TreeViewControl.GiveFeedback += new System.Windows.Forms.GiveFeedbackEventHandler(this.TreeViewControl_GiveFeedback);
            this.TreeViewControl.DoubleClick += new System.EventHandler(this.TreeViewControl_DoubleClick);
            this.TreeViewControl.MouseDown += new System.Windows.Forms.MouseEventHandler(this.TreeViewControl_MouseDown);
            this.TreeViewControl.MouseUp += new System.Windows.Forms.MouseEventHandler(this.TreeViewControl_MouseUp);
            this.TreeViewControl.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.TreeViewControl_PreviewKeyDown);
            // 
            // TreeContextMenu
            // 
            this.TreeContextMenu.Name = "contextMenuStrip1";
            this.TreeContextMenu.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.TreeContextMenu.Size = new System.Drawing.Size(61, 4);
            // 
            // ImageList
            // 
            this.ImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageList.ImageStream")));
            this.ImageList.TransparentColor = System.Drawing.Color.Fuchsia;
            this.ImageList.Images.SetKeyName(0, "");
            this.ImageList.Images.SetKeyName(1, "");
            this.ImageList.Images.SetKeyName(2, "");
            this.ImageList.Images.SetKeyName(3, "");
            this.ImageList.Images.SetKeyName(4, "");
            this.ImageList.Images.SetKeyName(5, "");
            this.ImageList.Images.SetKeyName(6, "");
            this.ImageList.Images.SetKeyName(7, "del_icon.ico");
            this.ImageList.Images.SetKeyName(8, "");
            this.ImageList.Images.SetKeyName(9, "arrow_down.ico");
            this.ImageList.Images.SetKeyName(10, "CommandBar2.bmp");
            this.ImageList.Images.SetKeyName(11, "props.ico");
            this.ImageList.Images.SetKeyName(12, "MainMenu.bmp");
            this.ImageList.Images.SetKeyName(13, "ContextMenu.bmp");
            this.ImageList.Images.SetKeyName(14, "Group.bmp");
            this.ImageList.Images.SetKeyName(15, "Box.bmp");
            this.ImageList.Images.SetKeyName(16, "ButtonGroup.bmp");
            this.ImageList.Images.SetKeyName(17, "Button.bmp");
            this.ImageList.Images.SetKeyName(18, "SplitButton.bmp");
            this.ImageList.Images.SetKeyName(19, "Label.bmp");
            this.ImageList.Images.SetKeyName(20, "CheckBox.bmp");
            this.ImageList.Images.SetKeyName(21, "EditBox.bmp");
            this.ImageList.Images.SetKeyName(22, "ComboBox.bmp");
            this.ImageList.Images.SetKeyName(23, "DropDown.bmp");
            this.ImageList.Images.SetKeyName(24, "Gallery.bmp");
            this.ImageList.Images.SetKeyName(25, "Menu.bmp");
            this.ImageList.Images.SetKeyName(26, "Separator.bmp");
            this.ImageList.Images.SetKeyName(27, "MenuSeparator.bmp");
            this.ImageList.Images.SetKeyName(28, "DialogBoxLauncher.bmp");
            this.ImageList.Images.SetKeyName(29, "Tab.bmp");
            this.ImageList.Images.SetKeyName(30, "OfficeMenu.bmp");
            this.ImageList.Images.SetKeyName(31, "qat1.bmp");
            this.ImageList.Images.SetKeyName(32, "RibbonContextMenu16.bmp");
            this.ImageList.Images.SetKeyName(33, "image3.bmp");
            this.ImageList.Images.SetKeyName(34, "image4.bmp");
            this.ImageList.Images.SetKeyName(35, "image5.bmp");
            this.ImageList.Images.SetKeyName(36, "image6.bmp");
            this.ImageList.Images.SetKeyName(37, "image7.bmp");
            this.ImageList.Images.SetKeyName(38, "image8.bmp");
            this.ImageList.Images.SetKeyName(39, "image9.bmp");
            this.ImageList.Images.SetKeyName(40, "image10.bmp");
            this.ImageList.Images.SetKeyName(41, "image11.bmp");
            this.ImageList.Images.SetKeyName(42, "image12.bmp");
            this.ImageList.Images.SetKeyName(43, "image13.bmp");
            this.ImageList.Images.SetKeyName(44, "image14.bmp");
            this.ImageList.Images.SetKeyName(45, "image15.bmp");
            this.ImageList.Images.SetKeyName(46, "image16.bmp");
            this.ImageList.Images.SetKeyName(47, "image17.bmp");
            this.ImageList.Images.SetKeyName(48, "image18.bmp");
            this.ImageList.Images.SetKeyName(49, "image19.bmp");
            this.ImageList.Images.SetKeyName(50, "image20.bmp");
            this.ImageList.Images.SetKeyName(51, "image21.bmp");
            this.ImageList.Images.SetKeyName(52, "image22.bmp");
            this.ImageList.Images.SetKeyName(53, "image23.bmp");
            this.ImageList.Images.SetKeyName(54, "image24.bmp");
            this.ImageList.Images.SetKeyName(55, "image25.bmp");
            this.ImageList.Images.SetKeyName(56, "image26.bmp");
            this.ImageList.Images.SetKeyName(57, "image27.bmp");
            this.ImageList.Images.SetKeyName(58, "image28.bmp");
            this.ImageList.Images.SetKeyName(59, "image29.bmp");
            this.ImageList.Images.SetKeyName(60, "image30.bmp");
            this.ImageList.Images.SetKeyName(61, "image31.bmp");
            this.ImageList.Images.SetKeyName(62, "image32.bmp");
            this.ImageList.Images.SetKeyName(63, "image33.bmp");
            this.ImageList.Images.SetKeyName(64, "image34.bmp");
            this.ImageList.Images.SetKeyName(65, "image35.bmp");
            this.ImageList.Images.SetKeyName(66, "");
            this.ImageList.Images.SetKeyName(67, "");
            this.ImageList.Images.SetKeyName(68, "");
            this.ImageList.Images.SetKeyName(69, "");
            this.ImageList.Images.SetKeyName(70, "");
            this.ImageList.Images.SetKeyName(71, "");
            this.ImageList.Images.SetKeyName(72, "");
            this.ImageList.Images.SetKeyName(73, "");
            this.ImageList.Images.SetKeyName(74, "add.ico");
            this.ImageList.Images.SetKeyName(75, "3.ico");
            this.ImageList.Images.SetKeyName(76, "4.ico");
            this.ImageList.Images.SetKeyName(77, "ExcelCategory.ico");
            this.ImageList.Images.SetKeyName(78, "OlExplorerCommandBar.ico");
            this.ImageList.Images.SetKeyName(79, "OlExplorerMainMenu.ico");
            this.ImageList.Images.SetKeyName(80, "OlInspectorCommandBar.ico");
            this.ImageList.Images.SetKeyName(81, "OlInspectorMainMenu.ico");
            this.ImageList.Images.SetKeyName(82, "01.bmp");
            this.ImageList.Images.SetKeyName(83, "02.bmp");
            this.ImageList.Images.SetKeyName(84, "03.bmp");
            this.ImageList.Images.SetKeyName(85, "04.bmp");
            this.ImageList.Images.SetKeyName(86, "05.bmp");
            this.ImageList.Images.SetKeyName(87, "06.bmp");
            this.ImageList.Images.SetKeyName(88, "07.bmp");
            this.ImageList.Images.SetKeyName(89, "08.bmp");
            this.ImageList.Images.SetKeyName(90, "09.bmp");
            this.ImageList.Images.SetKeyName(91, "10.bmp");
            this.ImageList.Images.SetKeyName(92, "11.bmp");
            this.ImageList.Images.SetKeyName(93, "12.bmp");
            this.ImageList.Images.SetKeyName(94, "13.bmp");
            this.ImageList.Images.SetKeyName(95, "14.bmp");
            this.ImageList.Images.SetKeyName(96, "15.bmp");
            this.ImageList.Images.SetKeyName(97, "16.bmp");
            this.ImageList.Images.SetKeyName(98, "17.bmp");
            this.ImageList.Images.SetKeyName(99, "18.bmp");
            this.ImageList.Images.SetKeyName(100, "19.bmp");
            this.ImageList.Images.SetKeyName(101, "20.bmp");
            this.ImageList.Images.SetKeyName(102, "OBDELIX-SP-tab-16.png");
            // 
            // TreePanel
            // 
            this.TreePanel.BackColor = System.Drawing.SystemColors.Window;
            this.TreePanel.Controls.Add(this.TreeViewControl);
            this.TreePanel.Dock = System.Windows.Forms.DockStyle.Left;
            this.TreePanel.Location = new System.Drawing.Point(0, 25);
            this.TreePanel.Margin = new System.Windows.Forms.Padding(0);
            this.TreePanel.Name = "TreePanel";
            this.TreePanel.Padding = new System.Windows.Forms.Padding(5);
            this.TreePanel.Size = new System.Drawing.Size(241, 228);
            this.TreePanel.TabIndex = 2;
            // 
            // DesignerPanel
            // 
            this.DesignerPanel.BackColor = System.Drawing.SystemColors.Window;
            this.DesignerPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DesignerPanel.Location = new System.Drawing.Point(245, 25);
            this.DesignerPanel.Margin = new System.Windows.Forms.Padding(0);
            this.DesignerPanel.Name = "DesignerPanel";
            this.DesignerPanel.Padding = new System.Windows.Forms.Padding(5);
            this.DesignerPanel.Size = new System.Drawing.Size(556, 228);
            this.DesignerPanel.TabIndex = 4;
            // 
            // TreeViewSplitter
            // 
            this.TreeViewSplitter.BackColor = System.Drawing.SystemColors.Control;
            this.TreeViewSplitter.Location = new System.Drawing.Point(241, 25);
            this.TreeViewSplitter.Name = "TreeViewSplitter";
            this.TreeViewSplitter.Size = new System.Drawing.Size(4, 228);
            this.TreeViewSplitter.TabIndex = 8;
            this.TreeViewSplitter.TabStop = false;
            this.TreeViewSplitter.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.TreeViewSplitterMoved);
            // 
            // MainToolStrip
            // 
            this.MainToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.MainToolStrip.Location = new System.Drawing.Point(0, 0);
            this.MainToolStrip.Name = "MainToolStrip";
            this.MainToolStrip.Padding = new System.Windows.Forms.Padding(10, 0, 1, 0);
            this.MainToolStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.MainToolStrip.Size = new System.Drawing.Size(801, 25);
            this.MainToolStrip.TabIndex = 10;
            this.MainToolStrip.Text = "toolStrip1";
            this.MainToolStrip.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.toolStrip_ItemClicked);
            // 
            // TreeViewUIPane
            // 
            this.Controls.Add(this.DesignerPanel);
            this.Controls.Add(this.TreeViewSplitter);
            this.Controls.Add(this.TreePanel);
            this.Controls.Add(this.MainToolStrip);
            this.DoubleBuffered = true;
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "TreeViewUIPane";
            this.Size = new System.Drawing.Size(801, 253);
            this.FontChanged += new System.EventHandler(this.PaneFontChanged);
            this.TreePanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

     
    }
}
