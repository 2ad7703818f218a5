/*
 * A drop-down property-grid editor for a JavaScript event property. EditValue looks up the root
 * SPModuleDesigner and fills a flat TreeView with one command entry plus the designer's compatible
 * handler names. It then shows the tree through the editor service and blocks until the drop-down
 * closes. The mouse and Enter handlers only record selectedNode and close the drop-down. EditValue
 * then acts on that node: it opens the handler source, generates a new unique handler name, or
 * takes the chosen handler name as the value.
 */
namespace ObroVik.SharePoint.Design
{
    using System;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Drawing;
    using System.Drawing.Design;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using System.Windows.Forms.Design;

    [ComVisible(false)]
    public class ALLEDEXJavaScriptEventEditor : UITypeEditor
    {
        /// <summary>
        /// Kept from the current EditValue call so the tree's mouse and key handlers can close the
        /// drop-down.
        /// </summary>
        private IWindowsFormsEditorService edSvc = null;
        private TreeView treeView;
        /// <summary>
        /// Set by the handlers; if it is still null after the drop-down closes, the user dismissed
        /// it and the value is returned unchanged.
        /// </summary>
        private TreeNode selectedNode = null;
        /// <summary>
        /// Pairs a press with its release: a press on a leaf arms it, and only the following
        /// release closes the drop-down.
        /// </summary>
        private bool clicked = false;

        public ALLEDEXJavaScriptEventEditor()
            : base()
        {
            this.treeView = new TreeView();
            this.treeView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            // The list is flat, so expanders and root lines are hidden and a click anywhere on a
            // row hits the node.
            this.treeView.ShowPlusMinus = false;
            this.treeView.ShowRootLines = false;
            this.treeView.FullRowSelect = true;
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
                // GetNodeAt returns null on empty space below the last row, so such clicks arm
                // nothing.
                if (node != null && node.Nodes.Count == 0)
                {
                    this.selectedNode = node;
                    this.clicked = true;
                }
            }
        }

        private void treeView_MouseUp(object sender, MouseEventArgs e)
        {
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
                // An empty proposed size and NoPadding measure one unwrapped line with no margins;
                // PopulateList uses this width directly as the drop-down width.
                return TextRenderer.MeasureText(graphics, text, parent.Font, System.Drawing.Size.Empty, TextFormatFlags.NoPadding);
            }
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // Without an instance, a provider, a designer host or an SPModuleDesigner root
            // designer, the value passes through untouched.
            if (context != null && context.Instance != null && provider != null)
            {
                try
                {
                    IDesignerHost dh = context.GetService(typeof(IDesignerHost)) as IDesignerHost;
                    if (dh == null)
                        return value;

                    SPModuleDesigner designer = dh.GetDesigner(dh.RootComponent) as SPModuleDesigner;
                    if (designer == null)
                        return value;

                    // Access the Property Browser's UI display service.
                    this.edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
                    if (this.edSvc != null)
                    {
                        // The same tree and fields are reused for every edit, so the state from
                        // the previous drop-down is cleared first.
                        this.clicked = false;
                        this.selectedNode = null;
                        this.PopulateList(context, designer, (string)value);
                        // DropDownControl returns only after CloseDropDown is called or the
                        // drop-down is dismissed, so selectedNode holds the final choice here.
                        this.edSvc.DropDownControl(this.treeView);
                        if (this.selectedNode != null)
                        {
                            // The command entries carry three leading spaces of indent, so the
                            // text is trimmed before it is compared.
                            if (this.selectedNode.Text.Trim() == "<View Code>")
                            {
                                // This entry is offered only when the property already holds a
                                // name; it opens that handler's source and keeps the property
                                // value as it was.
                                designer.ViewJSSource(context.Instance, (string)context.PropertyDescriptor.GetValue(context.Instance));
                                return value;
                            }
                            else if (this.selectedNode.Text.Trim() == "<Add Event Handler>")
                            {
                                int index = 0;
                                EnvDTE.DTE dte = null;
                                string eventName = (string)value;
                                Cursor saveCursor = Cursor.Current;
                                try
                                {
                                    dte = (designer.GetActiveProject() as EnvDTE.Project).DTE;
                                    Cursor.Current = Cursors.WaitCursor;
                                    dte.SuppressUI = true;

                                    string[] evHandlers = designer.GetCompatibleJSEventHandlers();

                                    // The base name joins the component's site name, the property
                                    // name and "_EventHandler", e.g. "button1" + "OnClick" gives
                                    // "button1OnClick_EventHandler". On a match the counter is
                                    // bumped and j = -1 restarts the scan at 0, so each new
                                    // candidate is checked against the whole list. If the base and
                                    // base_1 both exist, the result is base_2.
                                    string eventNameBase = (context.Instance as System.ComponentModel.IComponent).Site.Name + 
                                        context.PropertyDescriptor.Name + "_EventHandler";
                                    eventName = eventNameBase;
                                    for (int j = 0; j < evHandlers.Length; j++)
                                    {
                                        if (evHandlers[j] == eventName)
                                        {
                                            eventName = eventNameBase + "_" + (++index).ToString();
                                            j = -1;
                                        }
                                    }
                                }
                                finally
                                {
                                    // If getting the project or its DTE throws, dte stays null and
                                    // only the cursor is restored; the exception then reaches the
                                    // outer catch.
                                    if (dte != null)
                                        dte.SuppressUI = false;
                                    Cursor.Current = saveCursor;
                                }
                                // The generated unique name becomes the new property value.
                                return eventName;
                            }
                            else
                                value = this.selectedNode.Text;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any failure is shown in a message box, and the value as it stood is
                    // returned.
                    MessageBox.Show(ex.Message, ex.Source, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            return value;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // The drop-down is offered only when there is an instance to edit; otherwise the base
            // style applies.
            if (context != null && context.Instance != null)
                return UITypeEditorEditStyle.DropDown;
            return base.GetEditStyle(context);
        }

        private void PopulateList(ITypeDescriptorContext context, SPModuleDesigner designer, string value)
        {
            this.treeView.BeginUpdate();
            try
            {
                this.treeView.Nodes.Clear();
                // Starts from the longer of the two command labels, so the width always fits at
                // least the command entry.
                string longestNodeText = "   <Add Event Handler>";
                if (String.IsNullOrEmpty(value))
                    this.treeView.Nodes.Add("   <Add Event Handler>");
                else
                    this.treeView.Nodes.Add("   <View Code>");

                string[] evHandlers = designer.GetCompatibleJSEventHandlers();
                foreach (string eventHandler in evHandlers)
                {
                    // The key is the handler name, so Nodes.Find below can locate the current
                    // value.
                    this.treeView.Nodes.Add(eventHandler, eventHandler);
                    if (eventHandler.Length > longestNodeText.Length)
                        longestNodeText = eventHandler;
                }

                // Up to 15 rows, the height is ItemHeight plus 2 px per node, e.g. 4 nodes at
                // ItemHeight 16 give 64 + 8 = 72. Past 15 rows it is fixed at 15 rows + 30 px, and
                // the tree scrolls.
                if (this.treeView.Nodes.Count <= 15)
                    this.treeView.Height = (this.treeView.ItemHeight * this.treeView.Nodes.Count) + (this.treeView.Nodes.Count * 2);
                else
                    this.treeView.Height = (this.treeView.ItemHeight * 15) + 30;

                System.Drawing.Size size = this.GetTextWidth(this.treeView, longestNodeText);
                this.treeView.Width = size.Width;
            }
            finally
            {
                this.treeView.EndUpdate();
            }
            // After layout, the node keyed by the trimmed current value is preselected and
            // scrolled into view.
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
        
    }
}
