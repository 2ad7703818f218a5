/*
 * Holds what a handler sees before ribbon XML is loaded: the component, the target ribbon and the
 * XML text, which a handler may replace through the Xml setter.
 */
using System;
using System.Runtime.InteropServices;

namespace ObroVik.SharePoint {
    [ComVisibleAttribute(false)]
    public class ALLEDEXBeforeRibbonLoadEventArgs : EventArgs {
        private string xml;
        private IADXSPRibbonComponent control;
        private ALLEDEXRibbons ribbon;

        internal ALLEDEXBeforeRibbonLoadEventArgs(IADXSPRibbonComponent control, string xml, ALLEDEXRibbons ribbon) {
            this.xml = xml;
            this.control = control;
            this.ribbon = ribbon;
        }

        public IADXSPRibbonComponent Control {
            get { return control; }
            // Only code in this assembly can swap the component; handlers elsewhere can read it
            // but can change only Xml.
            internal set { control = value; }
        }

        public ALLEDEXRibbons Ribbon {
            get { return ribbon; }
        }

        public string Xml {
            get { return xml; }
            set { xml = value; }
        }
    }
}
