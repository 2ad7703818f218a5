/*
 * Event data for a combo-box action: the selected control and the entered text, both of which
 * handlers may change, the caller's custom data, and a Result string.
 */
using System;
using System.Runtime.InteropServices;

namespace ObroVik.SharePoint {
    [ComVisibleAttribute(false)]
    public class ALLEDEXComboBoxActionEventArgs : EventArgs {
        private string customData = null;
        private string result = string.Empty;
        private ALLEDEXRibbonCustomControl control = null;
        /// <summary>
        /// Backs the Text property; in the Text setter the field has to be written as this.value,
        /// because there the plain word value means the incoming argument.
        /// </summary>
        private string value;

        internal ALLEDEXComboBoxActionEventArgs(string customData, ALLEDEXRibbonCustomControl control, string value) {
            this.control = control;
            this.value = value;
            this.customData = customData;
        }

        public ALLEDEXRibbonCustomControl SelectedItem {
            get { return control; }
            set { control = value; }
        }

        public string Text {
            get { return value; }
            set { this.value = value; }
        }

        public string CustomData {
            get {
                return customData;
            }
        }

        public string Result {
            get { return result; }
            // Null and empty are kept; any other value has each CRLF replaced by a space and each
            // double quote by a single quote, so the stored text is always one line.
            set {
                result = value;
                if (!string.IsNullOrEmpty(result)) {
                    result = result.Replace("\r\n", " ");
                    result = result.Replace("\"", "'");
                }
            }
        }
    }
}
