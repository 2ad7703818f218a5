/*
 * Event data for a button action: custom data from the caller, which is read-only, and a Result
 * string that handlers set.
 */
using System;
using System.Runtime.InteropServices;

namespace ObroVik.SharePoint {
    [ComVisibleAttribute(false)]
    public class ALLEDEXButtonActionEventArgs : EventArgs {
        private string customData = null;
        private string result = string.Empty;

        internal ALLEDEXButtonActionEventArgs(string customData) {
            this.customData = customData;
        }

        public string CustomData {
            get {
                return customData;
            }
        }

        public string Result {
            get { return result; }
            // Null and empty stay as given; any other value has each CRLF turned into a space and
            // each double quote into a single quote.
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
