/*
 * Event data for a toggle-button action: the pressed state, which handlers may change, the
 * caller's custom data, and a Result string.
 */
using System;
using System.Runtime.InteropServices;

namespace ObroVik.SharePoint {
    [ComVisibleAttribute(false)]
    public class ALLEDEXToggleButtonActionEventArgs : EventArgs {
        private bool pressed;
        private string customData = null;
        private string result = string.Empty;

        internal ALLEDEXToggleButtonActionEventArgs(string customData, bool pressed) {
            this.pressed = pressed;
            this.customData = customData;
        }

        /// <summary>
        /// Starts as the state passed in; handlers may flip it.
        /// </summary>
        public bool Pressed {
            get { return pressed; }
            set { pressed = value; }
        }

        public string CustomData {
            get {
                return customData;
            }
        }

        public string Result {
            get { return result; }
            // Null and empty stay as given; otherwise each CRLF becomes a space and each double
            // quote a single quote, keeping the text on one line.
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
