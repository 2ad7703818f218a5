/*
 * Passes a script string to handlers before it is loaded; the public Script setter lets a handler
 * replace the text.
 */
using System;
using System.Runtime.InteropServices;

namespace ObroVik.SharePoint {
    [ComVisibleAttribute(false)]
    public class ALLEDEXBeforeScriptLoadEventArgs : EventArgs {
        private string script;
        internal ALLEDEXBeforeScriptLoadEventArgs(string script) {
            this.script = script;
        }
        public string Script {
            get { return script; }
            set { script = value; }
        }
    }
}
