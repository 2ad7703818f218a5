/*
 * Event data for a gallery-button action: the pressed state, which handlers may change, the
 * caller's custom data, and a Result string that handlers set.
 */
using System;
using System.Runtime.InteropServices;

namespace ObroVik.SharePoint {
    [ComVisibleAttribute(false)]
    public class ALLEDEXGalleryButtonActionEventArgs : EventArgs {
        private bool pressed;
        private string customData = null;
        private string result = string.Empty;

        internal ALLEDEXGalleryButtonActionEventArgs(string customData, bool pressed) {
            this.pressed = pressed;
            this.customData = customData;
        }

        /// <summary>
        /// Starts as the state given to the constructor; a handler may overwrite it.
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
            // quote a single quote, so the stored text never spans lines.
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
