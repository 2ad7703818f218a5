/*
 * Event data for a check-box action: the checked state and custom data from the caller, plus a
 * Result string that handlers set.
 */
using System;
using System.Runtime.InteropServices;

namespace ObroVik.SharePoint {
    [ComVisibleAttribute(false)]
    public class ALLEDEXCheckBoxActionEventArgs : EventArgs {
        private bool checked_;
        private string customData = null;
        private string result = string.Empty;

        internal ALLEDEXCheckBoxActionEventArgs(string customData, bool checked_) {
            this.checked_ = checked_;
            this.customData = customData;
        }

        /// <summary>
        /// Starts as the state passed to the constructor, and handlers may overwrite it.
        /// </summary>
        public bool Checked {
            get { return checked_; }
            set { checked_ = value; }
        }

        public string CustomData {
            get {
                return customData;
            }
        }

        public string Result {
            get { return result; }
            // Null and empty stay as given; otherwise each CRLF becomes a space and each double
            // quote a single quote, so "a"\r\nb is stored as 'a' b.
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
