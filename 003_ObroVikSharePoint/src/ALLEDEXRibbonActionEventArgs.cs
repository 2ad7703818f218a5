/*
 * Event data for a ribbon action: the action id and custom data passed by the caller, both
 * read-only, plus a Result string that handlers set.
 */
using System;
using System.Runtime.InteropServices;

namespace ObroVik.SharePoint {
    [ComVisibleAttribute(false)]
    public class ALLEDEXRibbonActionEventArgs : EventArgs {
        private string actionId;
        private string customData = null;
        private string result = string.Empty;

        internal ALLEDEXRibbonActionEventArgs(string customData, string actionId) {
            this.actionId = actionId;
            this.customData = customData;
        }

        /// <summary>
        /// Read-only, so a handler can check which action fired but cannot change it.
        /// </summary>
        public string ActionId {
            get { return actionId; }
        }

        public string CustomData {
            get {
                return customData;
            }
        }

        public string Result {
            get { return result; }
            // Null and empty are stored as they are; otherwise each CRLF becomes a space and each
            // double quote a single quote.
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
