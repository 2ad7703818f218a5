/*
 * The About box of the ribbon designer: product name, version and the licence status the caller
 * passes in.
 */
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace ObroVik.SharePoint.Design
{
    internal class About : Form
    {
        private Label productLabel;
        private Label versionLabel;
        private Label statusLabel;
        private Button okButton;

        public About()
        {
            this.InitializeComponent();
            this.versionLabel.Text = "Version: " + Assembly.GetExecutingAssembly().GetName().Version.ToString(3);
        }

        /// <summary>
        /// The licence status shown under the version.
        /// </summary>
        public string Status
        {
            get { return this.statusLabel.Text; }
            set { this.statusLabel.Text = value; }
        }

        private void InitializeComponent()
        {
            this.productLabel = new Label();
            this.versionLabel = new Label();
            this.statusLabel = new Label();
            this.okButton = new Button();
            this.SuspendLayout();
            this.productLabel.AutoSize = true;
            this.productLabel.Font = new Font(SystemFonts.MessageBoxFont, FontStyle.Bold);
            this.productLabel.Location = new Point(12, 12);
            this.productLabel.Text = "Ribbon Designer for SharePoint and Office 365";
            this.versionLabel.AutoSize = true;
            this.versionLabel.Location = new Point(12, 40);
            this.statusLabel.AutoSize = true;
            this.statusLabel.Location = new Point(12, 62);
            this.okButton.DialogResult = DialogResult.OK;
            this.okButton.Location = new Point(237, 92);
            this.okButton.Text = "OK";
            this.AcceptButton = this.okButton;
            this.CancelButton = this.okButton;
            this.ClientSize = new Size(324, 127);
            this.Controls.Add(this.productLabel);
            this.Controls.Add(this.versionLabel);
            this.Controls.Add(this.statusLabel);
            this.Controls.Add(this.okButton);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "About";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
