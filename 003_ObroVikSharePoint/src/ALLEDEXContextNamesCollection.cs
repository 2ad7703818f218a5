/*
 * A string list tied to an owner object that adds a lookup which ignores case, using the shared
 * comparison in Utilities.
 */
using System.Runtime.InteropServices;
using System.Collections.Specialized;

namespace ObroVik.SharePoint {
    [ComVisibleAttribute(false)]
    internal sealed class ALLEDEXContextNamesCollection :
        System.Collections.Specialized.StringCollection {
        private bool disposed = false;
        private object owner = null;

        public ALLEDEXContextNamesCollection(object owner) {
            this.owner = owner;
        }

        public void Dispose() {
            if (!disposed) {
                disposed = true;
            }
            System.GC.SuppressFinalize(this);
        }

        public object Owner {
            get { return this.owner; }
        }
        /// <summary>
        /// Scans from the start and returns the first index whose entry matches case-insensitively,
        /// or -1 if none does; for entries Alpha and beta, searching BETA returns 1.
        /// </summary>
        public int IndexOfString(string str) {
            for (int i = 0; i < this.Count; i++) {
                if (Utilities.CompareOBDELIXStrings(this[i], str))
                    return i;

            }
            return -1;
        }
    }
}
