/*
 * A drop-down property-grid editor that offers a fixed, categorised catalogue of list and
 * content-type names as a tree. The tree is built, sorted and expanded only on the first EditValue
 * call and kept for later edits; every call then preselects the node matching the current value.
 * Mouse and Enter handlers record a leaf in selectedNode and close the drop-down, and EditValue
 * returns that leaf's text. FindParentControlData is a separate recursive, depth-first lookup by
 * Id through nested RibbonControlUIData collections.
 */
namespace ObroVik.SharePoint.Design
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Drawing;
    using System.Drawing.Design;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using System.Windows.Forms.Design;

    [ComVisible(false)]
    public class ALLEDEXRibbonItemTypeEditor : UITypeEditor
    {
        private IWindowsFormsEditorService edSvc = null;
        private TreeView treeView;
        /// <summary>
        /// Guards the one-time build in PopulateList; later edits reuse the same nodes and only
        /// change the selection.
        /// </summary>
        private bool populated = false;
        /// <summary>
        /// Holds the leaf chosen in the drop-down; if it is still null on close, EditValue keeps
        /// the old value.
        /// </summary>
        private TreeNode selectedNode = null;
        /// <summary>
        /// Set on a press over a leaf and cleared on the following release, which is what closes
        /// the drop-down.
        /// </summary>
        private bool clicked = false;

        public ALLEDEXRibbonItemTypeEditor()
            : base()
        {
            this.treeView = new TreeView();
            this.treeView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            // Unlike the flat event list, this tree keeps the default expanders and root lines
            // because it has category parents.
            this.treeView.MouseUp += new MouseEventHandler(this.treeView_MouseUp);
            this.treeView.MouseDown += new MouseEventHandler(this.treeView_MouseDown);
            this.treeView.PreviewKeyDown += new PreviewKeyDownEventHandler(this.treeView_PreviewKeyDown);
        }

        private void treeView_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // Enter
            if (e.KeyValue == 13)
            {
                TreeNode node = this.treeView.SelectedNode;
                if (node != null)
                {
                    // Enter on a category picks its first child, which after Sort is the
                    // alphabetically first entry. For example, Enter on "Folder Content Types"
                    // yields "Discussion", ahead of "Folder" and "Summary Task".
                    if (node.Nodes.Count == 0)
                        this.selectedNode = node;
                    else
                        this.selectedNode = node.Nodes[0];
                    if (this.edSvc != null)
                    {
                        this.edSvc.CloseDropDown();
                    }
                }
            }
        }

        private void treeView_MouseDown(object sender, MouseEventArgs e)
        {
            if (!this.clicked)
            {
                TreeNode node = this.treeView.GetNodeAt(e.Location);
                // Pressing on a category header arms nothing; only leaves can be picked with the
                // mouse.
                if (node != null && node.Nodes.Count == 0)
                {
                    this.selectedNode = node;
                    this.clicked = true;
                }
            }
        }

        private void treeView_MouseUp(object sender, MouseEventArgs e)
        {
            // The release after an armed press closes the drop-down, so EditValue resumes with
            // selectedNode set.
            if (this.clicked)
            {
                this.clicked = false;
                if (this.edSvc != null)
                {
                    this.edSvc.CloseDropDown();
                }
            }
        }
         
        #region Imports

        [DllImport("gdi32.dll", CharSet = CharSet.Auto)]
        private static extern bool GetTextExtentPoint32(IntPtr hdc, string lpString, int cbString, ref SIZE lpSize);

        [DllImport("User32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr ReleaseDC(IntPtr hWnd, IntPtr hDC);

        #endregion

        private System.Drawing.Size GetTextWidth(Control parent, string text)
        {
            // Mono has no gdi32 GetTextExtentPoint32 (nor user32 ReleaseDC): the managed measure of
            // the text, on the control's window, in place of the call.
            using (Graphics graphics = Graphics.FromHwnd(parent.Handle))
            {
                // Measures one unwrapped line with no padding; the result becomes the tree's
                // width.
                return TextRenderer.MeasureText(graphics, text, parent.Font, System.Drawing.Size.Empty, TextFormatFlags.NoPadding);
            }
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // Without an instance or a provider, the value is returned untouched.
            if (context != null && context.Instance != null && provider != null)
            {
                try
                {
                    // Access the Property Browser's UI display service.
                    this.edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
                    if (this.edSvc != null)
                    {
                        // The editor instance and its tree are reused across edits, so the last
                        // choice is cleared before showing again.
                        this.clicked = false;
                        this.selectedNode = null;
                        this.PopulateList(context, (string)value);
                        // Blocks until the drop-down closes, whether by a pick or by dismissal.
                        this.edSvc.DropDownControl(this.treeView);
                        if (this.selectedNode != null)
                        {
                            // A leaf's text is the stored value, e.g. picking "Wiki Page" returns
                            // "Wiki Page"; categories are never picked directly.
                            value = this.selectedNode.Text;
                        }
                    }                    
                }
                catch (Exception ex)
                {
                    // Any failure is reported in a message box, and the value as it stood is
                    // returned.
                    MessageBox.Show(ex.Message, ex.Source, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            return value;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // The drop-down style is reported only when an instance is being edited; otherwise the
            // base style applies.
            if (context != null && context.Instance != null)
                return UITypeEditorEditStyle.DropDown;
            return base.GetEditStyle(context);
        }

        private void PopulateList(ITypeDescriptorContext context, string value)
        {
            // The catalogue is built only on the first call; afterwards only the selection step
            // below runs.
            if (!this.populated)
            {
                this.treeView.BeginUpdate();
                try
                {
                    // Categories are added by text alone, while each leaf is added with its text
                    // as the key too, so Nodes.Find matches leaves by name.
                    TreeNode nodeList = this.treeView.Nodes.Add("Lists");
                    nodeList.Nodes.Add("GenericList", "GenericList");
                    nodeList.Nodes.Add("GenericLibrary", "GenericLibrary");
                    nodeList.Nodes.Add("SurveysList", "SurveysList");
                    nodeList.Nodes.Add("LinksList", "LinksList");
                    nodeList.Nodes.Add("AnnouncementsList", "AnnouncementsList");
                    nodeList.Nodes.Add("ContactsList", "ContactsList");
                    nodeList.Nodes.Add("Events", "Events");
                    nodeList.Nodes.Add("TasksList", "TasksList");
                    nodeList.Nodes.Add("DiscussionsList", "DiscussionsList");
                    nodeList.Nodes.Add("PictureLibrary", "PictureLibrary");
                    nodeList.Nodes.Add("DataSourceLibrary", "DataSourceLibrary");
                    nodeList.Nodes.Add("SiteTemplateGallery", "SiteTemplateGallery");
                    nodeList.Nodes.Add("UserInformationList", "UserInformationList");
                    nodeList.Nodes.Add("WebPartGallery", "WebPartGallery");
                    nodeList.Nodes.Add("ListTemplateGallery", "ListTemplateGallery");
                    nodeList.Nodes.Add("XmlFormLibrary", "XmlFormLibrary");
                    nodeList.Nodes.Add("MasterPagesGallery", "MasterPagesGallery");
                    nodeList.Nodes.Add("NoCodeWorkflowLibrary", "NoCodeWorkflowLibrary");
                    nodeList.Nodes.Add("WorkflowProcessLibrary", "WorkflowProcessLibrary");
                    nodeList.Nodes.Add("WikiPageLibrary", "WikiPageLibrary");
                    nodeList.Nodes.Add("GridList", "GridList");
                    nodeList.Nodes.Add("DataConnectionLibrary", "DataConnectionLibrary");
                    nodeList.Nodes.Add("WorkflowHistory", "WorkflowHistory");
                    nodeList.Nodes.Add("GanttTasks", "GanttTasks");
                    nodeList.Nodes.Add("MeetingSeries", "MeetingSeries");
                    nodeList.Nodes.Add("MeetingAgenda", "MeetingAgenda");
                    nodeList.Nodes.Add("MeetingAttendees", "MeetingAttendees");
                    nodeList.Nodes.Add("MeetingDecisions", "MeetingDecisions");
                    nodeList.Nodes.Add("MeetingObjectives", "MeetingObjectives");
                    nodeList.Nodes.Add("MeetingTextBox", "MeetingTextBox");
                    nodeList.Nodes.Add("MeetingThingsToBring", "MeetingThingsToBring");
                    nodeList.Nodes.Add("MeetingWorkspacePages", "MeetingWorkspacePages");
                    nodeList.Nodes.Add("PortalSites", "PortalSites");
                    nodeList.Nodes.Add("BlogPosts", "BlogPosts");
                    nodeList.Nodes.Add("BlogComments", "BlogComments");
                    nodeList.Nodes.Add("BlogCategories", "BlogCategories");
                    nodeList.Nodes.Add("IssuesList", "IssuesList");
                    nodeList.Nodes.Add("AdministratorTasks", "AdministratorTasks");
                    nodeList.Nodes.Add("PersonalDocumentLibrary", "PersonalDocumentLibrary");
                    nodeList.Nodes.Add("PrivateDocumentLibrary", "PrivateDocumentLibrary");

                    TreeNode nodeSiteCT = this.treeView.Nodes.Add("Site Content Types");
                    nodeSiteCT.Nodes.Add("System", "System");
                    nodeSiteCT.Nodes.Add("Health Analyzer Rule Definition", "Health Analyzer Rule Definition");
                    nodeSiteCT.Nodes.Add("Health Analyzer Report", "Health Analyzer Report");
                    nodeSiteCT.Nodes.Add("Office Data Connection File", "Office Data Connection File");
                    nodeSiteCT.Nodes.Add("Universal Data Connection File", "Universal Data Connection File");
                    nodeSiteCT.Nodes.Add("User Workflow Document", "User Workflow Document");
                    nodeSiteCT.Nodes.Add("Workflow Task", "Workflow Task");
                    nodeSiteCT.Nodes.Add("Administrative Task", "Administrative Task");
                    // "Workflow History" also appears under List Content Types, so Find can return
                    // two nodes; the first one found is selected, and both give the same text as
                    // the value.
                    nodeSiteCT.Nodes.Add("Workflow History", "Workflow History");
                    nodeSiteCT.Nodes.Add("Person", "Person");
                    nodeSiteCT.Nodes.Add("SharePointGroup", "SharePointGroup");
                    nodeSiteCT.Nodes.Add("DomainGroup", "DomainGroup");
                    nodeSiteCT.Nodes.Add("RootOfList", "RootOfList");
                    nodeSiteCT.Nodes.Add("Document Collection Folder", "Document Collection Folder");

                    TreeNode nodeDocCT = this.treeView.Nodes.Add("Document Content Types");
                    nodeDocCT.Nodes.Add("Document", "Document");
                    nodeDocCT.Nodes.Add("List View Style", "List View Style");
                    nodeDocCT.Nodes.Add("Form", "Form");
                    nodeDocCT.Nodes.Add("Picture", "Picture");
                    nodeDocCT.Nodes.Add("Master Page", "Master Page");
                    nodeDocCT.Nodes.Add("Wiki Page", "Wiki Page");
                    nodeDocCT.Nodes.Add("Basic Page", "Basic Page");
                    nodeDocCT.Nodes.Add("Web Part Page", "Web Part Page");
                    nodeDocCT.Nodes.Add("Link to a Document", "Link to a Document");
                    nodeDocCT.Nodes.Add("Dublin Core Columns", "Dublin Core Columns");

                    TreeNode nodeFolderCT = this.treeView.Nodes.Add("Folder Content Types");
                    nodeFolderCT.Nodes.Add("Folder", "Folder");
                    nodeFolderCT.Nodes.Add("Discussion", "Discussion");
                    nodeFolderCT.Nodes.Add("Summary Task", "Summary Task");

                    TreeNode nodeGeminiCT = this.treeView.Nodes.Add("Group Work Content Types");
                    nodeGeminiCT.Nodes.Add("Circulation", "Circulation");
                    nodeGeminiCT.Nodes.Add("New Word", "New Word");
                    nodeGeminiCT.Nodes.Add("Resource", "Resource");
                    nodeGeminiCT.Nodes.Add("Official Notice", "Official Notice");
                    nodeGeminiCT.Nodes.Add("Phone Call Memo", "Phone Call Memo");
                    nodeGeminiCT.Nodes.Add("Holiday", "Holiday");
                    nodeGeminiCT.Nodes.Add("What's New Notification", "What's New Notification");
                    nodeGeminiCT.Nodes.Add("Timecard", "Timecard");
                    nodeGeminiCT.Nodes.Add("Resource Group", "Resource Group");
                    nodeGeminiCT.Nodes.Add("Users", "Users");

                    TreeNode nodeListCT = this.treeView.Nodes.Add("List Content Types");
                    nodeListCT.Nodes.Add("Item", "Item");
                    nodeListCT.Nodes.Add("Event", "Event");
                    nodeListCT.Nodes.Add("Issue", "Issue");
                    nodeListCT.Nodes.Add("Announcement", "Announcement");
                    nodeListCT.Nodes.Add("Link", "Link");
                    nodeListCT.Nodes.Add("Contact", "Contact");
                    nodeListCT.Nodes.Add("Message", "Message");
                    nodeListCT.Nodes.Add("Task", "Task");
                    nodeListCT.Nodes.Add("Workflow History", "Workflow History");
                    nodeListCT.Nodes.Add("Post", "Post");
                    nodeListCT.Nodes.Add("Comment", "Comment");
                    nodeListCT.Nodes.Add("East Asia Contact", "East Asia Contact");
                    nodeListCT.Nodes.Add("Reservations", "Reservations");
                    nodeListCT.Nodes.Add("Schedule and Reservations", "Schedule and Reservations");
                    nodeListCT.Nodes.Add("Schedule", "Schedule");

                    TreeNode nodeAppCT = this.treeView.Nodes.Add("Special Content Types");
                    nodeAppCT.Nodes.Add("Unknown Document Type", "Unknown Document Type");

                    // Sort orders the categories and each category's leaves alphabetically, so the
                    // display does not follow insertion order; ExpandAll shows every leaf at once.
                    this.treeView.Sort();
                    this.treeView.ExpandAll();
                    
                    // The catalogue always has far more than 15 rows, so the height is fixed at 15
                    // rows + 30 px and the tree scrolls.
                    this.treeView.Height = (this.treeView.ItemHeight * 15) + 30;
                    
                    // Width comes from the longest leaf label plus three wide characters, so the
                    // measured width exceeds that label.
                    System.Drawing.Size size = this.GetTextWidth(this.treeView, "Health Analyzer Rule DefinitionWWW");
                    this.treeView.Width = size.Width;
                }
                finally
                {
                    // In finally, the flag is set and EndUpdate runs even if building throws, so a
                    // partly built tree is not rebuilt on a later edit.
                    this.populated = true;
                    this.treeView.EndUpdate();
                }
            }
            // Runs on every call: the trimmed current value selects its leaf and scrolls it into
            // view.
            value = (value ?? string.Empty).Trim();
            if (!string.IsNullOrEmpty(value))
            {
                TreeNode[] nodes = this.treeView.Nodes.Find(value, true);
                if (nodes.Length > 0)
                {
                    this.treeView.SelectedNode = nodes[0];
                    this.treeView.SelectedNode.EnsureVisible();
                }
                else
                    this.treeView.SelectedNode = null;
            }
        }

        /// <summary>
        /// Walks the collection in order, checking each item's Id before descending into its
        /// Controls, and returns the first item at any depth whose Id equals controlId. It returns
        /// the matching item itself, not its container, or null if none matches.
        /// </summary>
        private SPModuleDesigner.RibbonControlUIData FindParentControlData(string controlId, List<SPModuleDesigner.RibbonControlUIData> collection)
        {
            SPModuleDesigner.RibbonControlUIData findedData;
            foreach (SPModuleDesigner.RibbonControlUIData data in collection)
            {
                if (data.Id == controlId)
                    return data;
                if (data.Controls.Count > 0)
                {
                    // Recursion into a child list returns as soon as a nested match is found;
                    // otherwise the scan continues with the next sibling.
                    findedData = this.FindParentControlData(controlId, data.Controls);
                    if (findedData != null)
                        return findedData;
                }
            }
            return null;
        }
        
    }
}
