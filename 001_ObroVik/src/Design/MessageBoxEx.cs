/*
 * A message box with buttons given by the caller (MessageBoxExButton), an icon, and an optional
 * "don't ask me again" check box. Show returns the Value of the button pressed; a response saved
 * under the box's name is returned without showing it when UseSavedResponse is set.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ObroVik.Projects.Common;

namespace ObroVik.Design
{
    internal class MessageBoxEx : IDisposable
    {
        private string name;
        private string caption = string.Empty;
        private string text = string.Empty;
        private Font font = SystemFonts.MessageBoxFont;
        private FormStartPosition startPosition = FormStartPosition.CenterParent;
        private IntPtr mainWindowHandle = IntPtr.Zero;
        private MessageBoxExIcon icon = MessageBoxExIcon.None;
        private string saveResponseText = string.Empty;
        private bool allowSaveResponse;
        private bool useSavedResponse = true;
        private bool saveResponse;
        private List<MessageBoxExButton> buttons = new List<MessageBoxExButton>();

        internal MessageBoxEx(string name)
        {
            this.name = name;
        }

        public string Name { get { return this.name; } }
        public string Caption { get { return this.caption; } set { this.caption = value; } }
        public string Text { get { return this.text; } set { this.text = value; } }
        public Font Font { get { return this.font; } set { this.font = value; } }
        public FormStartPosition StartPosition { get { return this.startPosition; } set { this.startPosition = value; } }

        /// <summary>
        /// With StartPosition Manual the box is centred on the screen of this window.
        /// </summary>
        public IntPtr MainWindowHandle { get { return this.mainWindowHandle; } set { this.mainWindowHandle = value; } }
        public MessageBoxExIcon Icon { get { return this.icon; } set { this.icon = value; } }
        public string SaveResponseText { get { return this.saveResponseText; } set { this.saveResponseText = value; } }
        public bool AllowSaveResponse { get { return this.allowSaveResponse; } set { this.allowSaveResponse = value; } }
        public bool UseSavedResponse { get { return this.useSavedResponse; } set { this.useSavedResponse = value; } }

        /// <summary>
        /// After Show: whether the user checked the save-response box.
        /// </summary>
        public bool SaveResponse { get { return this.saveResponse; } }

        public void AddButton(MessageBoxExButton button)
        {
            if (button != null)
                this.buttons.Add(button);
        }

        public string Show()
        {
            return this.Show(null);
        }

        public string Show(IWin32Window owner)
        {
            string saved;
            if (this.useSavedResponse && this.name != null && MessageBoxExManager.TryGetSavedResponse(this.name, out saved))
                return saved;

            if (this.buttons.Count == 0)
            {
                MessageBoxExButton ok = new MessageBoxExButton();
                ok.Text = MessageBoxExResult.Ok;
                ok.Value = MessageBoxExResult.Ok;
                ok.IsCancelButton = true;
                this.buttons.Add(ok);
            }

            string result = null;
            using (Form form = this.CreateForm())
            {
                CheckBox saveBox = form.Tag as CheckBox;
                form.ShowDialog(owner);
                result = form.DialogResult == DialogResult.OK ? (string)form.AccessibleDescription : this.GetCancelValue();
                this.saveResponse = saveBox != null && saveBox.Checked;
            }
            if (this.saveResponse && this.name != null)
                MessageBoxExManager.SetSavedResponse(this.name, result);
            return result;
        }

        private string GetCancelValue()
        {
            foreach (MessageBoxExButton button in this.buttons)
            {
                if (button.IsCancelButton)
                    return button.Value;
            }
            return MessageBoxExResult.Cancel;
        }

        private Icon GetSystemIcon()
        {
            switch (this.icon)
            {
                case MessageBoxExIcon.Asterisk: return SystemIcons.Asterisk;
                case MessageBoxExIcon.Error: return SystemIcons.Error;
                case MessageBoxExIcon.Exclamation: return SystemIcons.Exclamation;
                case MessageBoxExIcon.Hand: return SystemIcons.Hand;
                case MessageBoxExIcon.Information: return SystemIcons.Information;
                case MessageBoxExIcon.Question: return SystemIcons.Question;
                case MessageBoxExIcon.Stop: return SystemIcons.Hand;
                case MessageBoxExIcon.Warning: return SystemIcons.Warning;
                default: return null;
            }
        }

        private Form CreateForm()
        {
            Form form = new Form();
            form.Text = this.caption;
            form.Font = this.font;
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
            form.MinimizeBox = false;
            form.MaximizeBox = false;
            form.ShowInTaskbar = false;
            form.StartPosition = this.startPosition;

            int left = 12;
            Icon sysIcon = this.GetSystemIcon();
            if (sysIcon != null)
            {
                PictureBox picture = new PictureBox();
                picture.Image = sysIcon.ToBitmap();
                picture.SizeMode = PictureBoxSizeMode.AutoSize;
                picture.Location = new Point(12, 12);
                form.Controls.Add(picture);
                left = picture.Right + 12;
            }

            Label message = new Label();
            message.AutoSize = true;
            message.MaximumSize = new Size(400, 0);
            message.Text = this.text;
            message.Location = new Point(left, 16);
            form.Controls.Add(message);
            int top = Math.Max(message.Bottom, 44) + 16;

            if (this.allowSaveResponse)
            {
                CheckBox saveBox = new CheckBox();
                saveBox.AutoSize = true;
                saveBox.Text = this.saveResponseText;
                saveBox.Location = new Point(left, top);
                form.Controls.Add(saveBox);
                form.Tag = saveBox;
                top = saveBox.Bottom + 12;
            }

            int x = 12;
            foreach (MessageBoxExButton item in this.buttons)
            {
                Button button = new Button();
                button.Text = item.Text;
                button.Location = new Point(x, top);
                button.Tag = item;
                button.Click += new EventHandler(this.Button_Click);
                if (!string.IsNullOrEmpty(item.HelpText))
                    new ToolTip().SetToolTip(button, item.HelpText);
                if (item.IsCancelButton)
                    form.CancelButton = button;
                if (item.IsDefaultButton)
                    form.AcceptButton = button;
                form.Controls.Add(button);
                x = button.Right + 8;
            }
            form.ClientSize = new Size(Math.Max(x + 4, message.Right + 12), top + 23 + 12);

            if (this.startPosition == FormStartPosition.Manual)
            {
                Rectangle area = Screen.FromHandle(this.mainWindowHandle).WorkingArea;
                form.Location = new Point(area.Left + (area.Width - form.Width) / 2, area.Top + (area.Height - form.Height) / 2);
            }
            return form;
        }

        private void Button_Click(object sender, EventArgs e)
        {
            Button button = (Button)sender;
            Form form = button.FindForm();
            form.AccessibleDescription = ((MessageBoxExButton)button.Tag).Value;
            form.DialogResult = DialogResult.OK;
        }

        public void Dispose()
        {
            this.buttons.Clear();
        }
    }
}
