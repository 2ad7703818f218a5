/*
 * A fixed tool-window dialog with a headerless, single-select list above an OK/Cancel bar, where
 * Enter and Escape map to OK and Cancel. The form tracks the last selected row in currentItem.
 * When the list gets focus again it reselects that row, and when the list loses focus it clears
 * the highlight.
 */
namespace ObroVik.Design
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    internal class OBDELIXHostConfigForm : Form
    {
        private Panel panel1;
        private Button button2;
        private Button button1;
        private Splitter splitter1;
        public OBDELIXListView HostList;
        private Panel panel2;
        private Container components = null;
        /// <summary>
        /// -1 means no row has been picked yet, so on the first focus HostList_Enter falls back to
        /// row 0.
        /// </summary>
        private int currentItem = -1;

        public OBDELIXHostConfigForm()
        {
            this.InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.button2 = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.HostList = new ObroVik.Design.OBDELIXListView();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.button2);
            this.panel1.Controls.Add(this.button1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 195);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(254, 61);
            this.panel1.TabIndex = 1;
            // 
            // button2
            // 
            this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button2.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.button2.Location = new System.Drawing.Point(140, 19);
            this.button2.Name = "button2";
            this.button2.TabIndex = 1;
            this.button2.Text = "Cancel";
            // 
            // button1
            // 
            this.button1.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.button1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.button1.Location = new System.Drawing.Point(44, 19);
            this.button1.Name = "button1";
            this.button1.TabIndex = 0;
            this.button1.Text = "OK";
            // 
            // HostList
            // 
            this.HostList.ShowFocusRect = false;
            this.HostList.AllowColumnResize = false;
            this.HostList.AllowMultiselect = false;
            this.HostList.AlternateBackground = System.Drawing.Color.DarkGreen;
            this.HostList.AlternatingColors = false;
            this.HostList.AutoHeight = true;
            this.HostList.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.HostList.BackgroundStretchToFit = true;
            this.HostList.ControlStyle = ObroVik.Design.OBDELIXListViewControlStyles.Normal;
            this.HostList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.HostList.FullRowSelect = true;
            this.HostList.GridColor = System.Drawing.Color.LightGray;
            this.HostList.GridLines = ObroVik.Design.OBDELIXListViewGridLines.gridBoth;
            this.HostList.GridLineStyle = ObroVik.Design.OBDELIXListViewGridLineStyles.gridSolid;
            this.HostList.GridTypes = ObroVik.Design.OBDELIXListViewGridTypes.gridOnExists;
            this.HostList.HeaderHeight = 0;
            this.HostList.HeaderVisible = false;
            this.HostList.HeaderWordWrap = false;
            this.HostList.HotColumnTracking = false;
            this.HostList.HotItemTracking = false;
            this.HostList.HotTrackingColor = System.Drawing.Color.LightGray;
            this.HostList.HoverEvents = false;
            this.HostList.HoverTime = 1;
            this.HostList.ImageList = null;
            this.HostList.ItemHeight = 17;
            this.HostList.ItemWordWrap = false;
            this.HostList.Location = new System.Drawing.Point(0, 0);
            this.HostList.Name = "HostList";
            this.HostList.Selectable = true;
            this.HostList.SelectedTextColor = System.Drawing.Color.White;
            this.HostList.SelectionColor = System.Drawing.Color.DarkBlue;
            this.HostList.ShowBorder = false;
            this.HostList.Size = new System.Drawing.Size(250, 189);
            this.HostList.SortType = ObroVik.Design.OBDELIXListViewSortTypes.None;
            this.HostList.SuperFlatHeaderColor = System.Drawing.Color.White;
            this.HostList.TabIndex = 0;
            this.HostList.Text = "glacialList1";
            this.HostList.Enter += new System.EventHandler(this.HostList_Enter);
            this.HostList.Leave += new System.EventHandler(this.HostList_Leave);
            this.HostList.SelectedIndexChanged += new ObroVik.Design.OBDELIXListView.ClickedEventHandler(this.HostList_SelectedIndexChanged);
            // 
            // splitter1
            // 
            this.splitter1.BackColor = System.Drawing.SystemColors.ControlDark;
            this.splitter1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.splitter1.Enabled = false;
            this.splitter1.Location = new System.Drawing.Point(0, 193);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(254, 2);
            this.splitter1.TabIndex = 3;
            this.splitter1.TabStop = false;
            // 
            // panel2
            // 
            this.panel2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel2.Controls.Add(this.HostList);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(254, 193);
            this.panel2.TabIndex = 4;
            // 
            // OBDELIXHostConfigForm
            // 
            this.AcceptButton = this.button1;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.button2;
            this.ClientSize = new System.Drawing.Size(254, 256);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "OBDELIXHostConfigForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Host Configuration";
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private void HostList_Enter(object sender, EventArgs e)
        {
            if (this.currentItem == -1)
            {
                this.HostList.Items[0].Selected = true;
                this.HostList.FocusedItem = this.HostList.Items[0];
                this.currentItem = 0;
            }
            else
            {
                this.HostList.Items[this.currentItem].Selected = true;
                this.HostList.FocusedItem = this.HostList.Items[this.currentItem];
            }
        }

        private void HostList_SelectedIndexChanged(System.Object source, ClickEventArgs e)
        {
            // Records the clicked row so HostList_Enter can restore it after focus returns.
            this.currentItem = e.ItemIndex;
        }

        private void HostList_Leave(object sender, EventArgs e)
        {
            if (this.currentItem >= 0)
            {
                this.HostList.Items[this.currentItem].Selected = false;
            }
        }
       
    }
}
