/*
 * Event data for a text-box action: the entered text, which handlers may replace, the caller's
 * custom data, and a Result string.
 */
using System;
using System.Runtime.InteropServices;

namespace ObroVik.SharePoint {
    [ComVisibleAttribute(false)]
    public class ALLEDEXTextBoxActionEventArgs : EventArgs {
        private string text;
        private string customData = null;
        private string result = string.Empty;

        internal ALLEDEXTextBoxActionEventArgs(string customData, string text) {
            this.text = text;
            this.customData = customData;
        }

        /// <summary>
        /// Starts as the text given to the constructor; a handler can rewrite it.
        /// </summary>
        public string Text {
            get { return text; }
            set { text = value; }
        }

        public string CustomData {
            get {
                return customData;
            }
        }

        public string Result {
            get { return result; }
            // Null and empty are kept; any other value has each CRLF replaced by a space and each
            // double quote by a single quote, so "a"\r\nb becomes 'a' b.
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
