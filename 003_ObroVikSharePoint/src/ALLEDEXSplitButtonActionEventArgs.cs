/*
 * Event data for a split-button action: the caller's read-only custom data and a Result string
 * that handlers set.
 */
using System;
using System.Runtime.InteropServices;

namespace ObroVik.SharePoint {
    [ComVisibleAttribute(false)]
    public class ALLEDEXSplitButtonActionEventArgs : EventArgs {
        private string customData = null;
        private string result = string.Empty;

        internal ALLEDEXSplitButtonActionEventArgs(string customData) {
            this.customData = customData;
        }

        public string CustomData {
            get {
                return customData;
            }
        }

        public string Result {
            get { return result; }
            // Null and empty stay as given; other values have each CRLF turned into a space and
            // each double quote into a single quote, so the text stays on one line.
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
