/*
 * Event data for a color-picker action: the picked color, a style string and custom data are
 * captured by the constructor, and handlers answer through Result.
 */
using System;
using System.Runtime.InteropServices;

namespace ObroVik.SharePoint {
    [ComVisibleAttribute(false)]
    public class ALLEDEXColorPickerActionEventArgs : EventArgs {
        private System.Drawing.Color color;
        private string style;
        private string customData = null;
        private string result = string.Empty;

        internal ALLEDEXColorPickerActionEventArgs(string customData, System.Drawing.Color color, string style) {
            this.color = color;
            this.style = style;
            this.customData = customData;
        }

        /// <summary>
        /// The getter has no setter, so a handler can read the color but not replace it, unlike
        /// Result.
        /// </summary>
        public System.Drawing.Color Color {
            get { return color; }
        }

        public string CustomData {
            get {
                return customData;
            }
        }

        public string Result {
            get { return result; }
            // Null and empty stay as given; otherwise each CRLF pair becomes a space and each
            // double quote a single quote, keeping the result on one line.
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
