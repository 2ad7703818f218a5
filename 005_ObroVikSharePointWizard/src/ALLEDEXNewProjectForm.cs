/*
 * The new-project form: the site used for debugging and whether the project is a sandboxed solution.
 * The last choices are kept in the user's settings key and offered again next time.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ObroVik.Projects.Common;

namespace ObroVik.SharePoint.Wizard
{
    internal class ALLEDEXNewProjectForm : Form
    {
        /// <summary>The wizard's key under the product's user settings.</summary>
        private const string settingsRegKey = @"SOFTWARE\ObroVik\User Settings\Ribbon Designer for SharePoint and Office 365\Wizard";

        internal Label labelSite;
        internal TextBox textSite;
        internal CheckBox sandbox;
        internal Label labelHint;
        internal Button buttonOK;
        internal Button buttonCancel;

        public ALLEDEXNewProjectForm()
        {
            InitializeComponent();
            LoadSettings();
        }

        private void InitializeComponent()
        {
            this.labelSite = new Label();
            this.textSite = new TextBox();
            this.sandbox = new CheckBox();
            this.labelHint = new Label();
            this.buttonOK = new Button();
            this.buttonCancel = new Button();
            this.SuspendLayout();
            this.labelSite.AutoSize = true;
            this.labelSite.Location = new Point(12, 15);
            this.labelSite.Name = "labelSite";
            this.labelSite.Text = "What local site do you want to use for debugging?";
            this.textSite.Location = new Point(12, 35);
            this.textSite.Name = "textSite";
            this.textSite.Size = new Size(410, 20);
            this.textSite.TextChanged += new EventHandler(this.textSite_TextChanged);
            this.sandbox.AutoSize = true;
            this.sandbox.Location = new Point(12, 65);
            this.sandbox.Name = "sandbox";
            this.sandbox.Text = "Deploy as a sandboxed solution";
            this.labelHint.Location = new Point(12, 90);
            this.labelHint.Name = "labelHint";
            this.labelHint.Size = new Size(410, 30);
            this.labelHint.Text = "Enter the full address of the site, for example http://server/site. OK is available once the address is valid.";
            this.buttonOK.DialogResult = DialogResult.OK;
            this.buttonOK.Location = new Point(266, 128);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Text = "OK";
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Location = new Point(347, 128);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Text = "Cancel";
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(434, 163);
            this.Controls.AddRange(new Control[] { this.labelSite, this.textSite, this.sandbox, this.labelHint, this.buttonOK, this.buttonCancel });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ALLEDEXNewProjectForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "SharePoint Customization Wizard";
            this.ResumeLayout(false);
            this.PerformLayout();
            this.buttonOK.Enabled = false;
        }

        /// <summary>
        /// The wizard turns the address into an absolute URI, so OK stays disabled while the
        /// address is empty or not absolute.
        /// </summary>
        private void textSite_TextChanged(object sender, EventArgs e)
        {
            Uri uri;
            this.buttonOK.Enabled = Uri.TryCreate(this.textSite.Text, UriKind.Absolute, out uri);
        }

        private void LoadSettings()
        {
            using (OBDELIXRegistry regKey = OBDELIXRegistry.CurrentUser.OpenKey(settingsRegKey, false))
            {
                if (regKey.CurrentKey != null)
                {
                    this.textSite.Text = (string)regKey.CurrentKey.GetValue("SiteUrl", string.Empty);
                    this.sandbox.Checked = (int)regKey.CurrentKey.GetValue("Sandboxed", 0) != 0;
                }
            }
        }

        internal void SaveSettings()
        {
            using (OBDELIXRegistry regKey = OBDELIXRegistry.CurrentUser.CreateKey(settingsRegKey))
            {
                if (regKey.CurrentKey != null)
                {
                    regKey.CurrentKey.SetValue("SiteUrl", this.textSite.Text);
                    regKey.CurrentKey.SetValue("Sandboxed", this.sandbox.Checked ? 1 : 0);
                }
            }
        }
    }
}
