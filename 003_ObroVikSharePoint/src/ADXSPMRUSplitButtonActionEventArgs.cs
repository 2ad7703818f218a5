/*
 * Carries the data for a split-button action: the caller's custom data string, a selected control
 * that handlers may replace, and a Result string that the setter flattens onto one line.
 */
using System;
using System.Runtime.InteropServices;

namespace ObroVik.SharePoint {
    [ComVisibleAttribute(false)]
    public class ADXSPMRUSplitButtonActionEventArgs : EventArgs {
        private string customData = null;
        private string result = string.Empty;
        private ALLEDEXRibbonCustomControl control = null;

        internal ADXSPMRUSplitButtonActionEventArgs(string customData, ALLEDEXRibbonCustomControl control) {
            this.control = control;
            this.customData = customData;
        }

        public ALLEDEXRibbonCustomControl SelectedItem {
            get { return control; }
            set { control = value; }
        }

        public string CustomData {
            get {
                return customData;
            }
        }

        public string Result {
            get { return result; }
            // Null and empty values are stored unchanged; otherwise each CRLF pair becomes a space
            // and each double quote a single quote, so a two-line value containing "x" is stored
            // as one line containing 'x'.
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
