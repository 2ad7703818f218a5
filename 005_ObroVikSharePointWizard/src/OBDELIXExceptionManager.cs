/*
 * Shows an error to the user: the message, then the exception's details.
 */
using System;
using System.Windows.Forms;

namespace ObroVik.SharePoint.Wizard
{
    internal static class OBDELIXExceptionManager
    {
        internal enum UserErrorDefaultButton
        {
            Default,
            Button1,
            Button2,
            Button3
        }

        internal static DialogResult ShowDialog(IWin32Window owner, string message, string caption, Exception e,
            MessageBoxButtons buttons, MessageBoxIcon icon, UserErrorDefaultButton defaultButton)
        {
            MessageBoxDefaultButton button = MessageBoxDefaultButton.Button1;
            if (defaultButton == UserErrorDefaultButton.Button2)
                button = MessageBoxDefaultButton.Button2;
            else if (defaultButton == UserErrorDefaultButton.Button3)
                button = MessageBoxDefaultButton.Button3;
            string text = message + Environment.NewLine + Environment.NewLine + "Details:" + Environment.NewLine + e.ToString();
            return MessageBox.Show(owner, text, caption, buttons, icon, button);
        }
    }
}
