/*
 * A string list tied to an owner that raises an internal event after each insertion and each
 * removal made through its own Add, AddRange, Insert, RemoveAt and Clear. These methods hide the
 * StringCollection ones with new, so calls made through a variable typed as StringCollection go to
 * the base methods and raise no event. Subscribers are kept in two delegate fields, and both are
 * updated with a compare-and-swap loop rather than a lock. ToString joins the entries with CRLF,
 * and the designer attributes refer to editor and converter types by name.
 */
using System;
using System.Threading;
using System.ComponentModel;
using System.Drawing.Design;
using System.Runtime.InteropServices;
using System.Collections.Specialized;

namespace ObroVik.SharePoint {
    [Editor("System.Windows.Forms.Design.StringCollectionEditor, System.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
    [TypeConverter("ObroVik.SharePoint.Design.ALLEDEXUnitAbbreviationCollectionConverter, ObroVik.SharePoint.Design")]
    [ComVisibleAttribute(false)]
    public sealed class ALLEDEXUnitAbbreviationCollection :
        System.Collections.Specialized.StringCollection {
        #region With Events
        internal delegate void OBDELIXOnInsertComplete_EventHandler(int index, string value);

        private OBDELIXOnInsertComplete_EventHandler OBDELIXOnInsertComplete_Event;

        /// <summary>
        /// Lock-free subscribe: take the current delegate, build a combined one, and install it
        /// only if the field still holds the value that was read; if another thread changed it in
        /// the meantime, CompareExchange returns that newer value and the loop retries with it, so
        /// no concurrent subscription is lost.
        /// </summary>
        internal event OBDELIXOnInsertComplete_EventHandler OnInsertComplete {
            add {
                OBDELIXOnInsertComplete_EventHandler Old_OBDELIXOnInsertComplete_Event = this.OBDELIXOnInsertComplete_Event;
                OBDELIXOnInsertComplete_EventHandler Prev_OBDELIXOnInsertComplete_Event;
                do {
                    Prev_OBDELIXOnInsertComplete_Event = Old_OBDELIXOnInsertComplete_Event;
                    OBDELIXOnInsertComplete_EventHandler New_OBDELIXOnInsertComplete_Event = (OBDELIXOnInsertComplete_EventHandler)System.Delegate.Combine(Prev_OBDELIXOnInsertComplete_Event, value);
                    Old_OBDELIXOnInsertComplete_Event = Interlocked.CompareExchange(ref this.OBDELIXOnInsertComplete_Event, New_OBDELIXOnInsertComplete_Event, Prev_OBDELIXOnInsertComplete_Event);
                } while ((object)Old_OBDELIXOnInsertComplete_Event != (object)Prev_OBDELIXOnInsertComplete_Event);
            }
            // Same retry loop with Delegate.Remove; removing a handler that was never added leaves
            // the list unchanged, and when the last handler goes the field becomes null.
            remove {
                OBDELIXOnInsertComplete_EventHandler Old_OBDELIXOnInsertComplete_Event = this.OBDELIXOnInsertComplete_Event;
                OBDELIXOnInsertComplete_EventHandler Prev_OBDELIXOnInsertComplete_Event;
                do {
                    Prev_OBDELIXOnInsertComplete_Event = Old_OBDELIXOnInsertComplete_Event;
                    OBDELIXOnInsertComplete_EventHandler New_OBDELIXOnInsertComplete_Event = (OBDELIXOnInsertComplete_EventHandler)System.Delegate.Remove(Prev_OBDELIXOnInsertComplete_Event, value);
                    Old_OBDELIXOnInsertComplete_Event = Interlocked.CompareExchange(ref this.OBDELIXOnInsertComplete_Event, New_OBDELIXOnInsertComplete_Event, Prev_OBDELIXOnInsertComplete_Event);
                } while ((object)Old_OBDELIXOnInsertComplete_Event != (object)Prev_OBDELIXOnInsertComplete_Event);
            }
        }

        internal delegate void OBDELIXOnRemoveComplete_EventHandler(int index);

        private OBDELIXOnRemoveComplete_EventHandler OBDELIXOnRemoveComplete_Event;

        /// <summary>
        /// Subscription for removals works like OnInsertComplete: read, build the new delegate,
        /// compare-and-swap, and retry until no other thread has changed the field in between.
        /// </summary>
        internal event OBDELIXOnRemoveComplete_EventHandler OnRemoveComplete {
            add {
                OBDELIXOnRemoveComplete_EventHandler Old_OBDELIXOnRemoveComplete_Event = this.OBDELIXOnRemoveComplete_Event;
                OBDELIXOnRemoveComplete_EventHandler Prev_OBDELIXOnRemoveComplete_Event;
                do {
                    Prev_OBDELIXOnRemoveComplete_Event = Old_OBDELIXOnRemoveComplete_Event;
                    OBDELIXOnRemoveComplete_EventHandler New_OBDELIXOnRemoveComplete_Event = (OBDELIXOnRemoveComplete_EventHandler)System.Delegate.Combine(Prev_OBDELIXOnRemoveComplete_Event, value);
                    Old_OBDELIXOnRemoveComplete_Event = Interlocked.CompareExchange(ref this.OBDELIXOnRemoveComplete_Event, New_OBDELIXOnRemoveComplete_Event, Prev_OBDELIXOnRemoveComplete_Event);
                } while ((object)Old_OBDELIXOnRemoveComplete_Event != (object)Prev_OBDELIXOnRemoveComplete_Event);
            }
            remove {
                OBDELIXOnRemoveComplete_EventHandler Old_OBDELIXOnRemoveComplete_Event = this.OBDELIXOnRemoveComplete_Event;
                OBDELIXOnRemoveComplete_EventHandler Prev_OBDELIXOnRemoveComplete_Event;
                do {
                    Prev_OBDELIXOnRemoveComplete_Event = Old_OBDELIXOnRemoveComplete_Event;
                    OBDELIXOnRemoveComplete_EventHandler New_OBDELIXOnRemoveComplete_Event = (OBDELIXOnRemoveComplete_EventHandler)System.Delegate.Remove(Prev_OBDELIXOnRemoveComplete_Event, value);
                    Old_OBDELIXOnRemoveComplete_Event = Interlocked.CompareExchange(ref this.OBDELIXOnRemoveComplete_Event, New_OBDELIXOnRemoveComplete_Event, Prev_OBDELIXOnRemoveComplete_Event);
                } while ((object)Old_OBDELIXOnRemoveComplete_Event != (object)Prev_OBDELIXOnRemoveComplete_Event);
            }
        }
        #endregion
        private bool disposed = false;
        private object owner = null;

        /// <summary>
        /// The owner is only stored and handed back through Owner.
        /// </summary>
        public ALLEDEXUnitAbbreviationCollection(object owner) {
            this.owner = owner;
        }

        /// <summary>
        /// Only sets a flag and suppresses finalization; the strings stay in the list.
        /// </summary>
        public void Dispose() {
            if (!disposed) {
                disposed = true;
            }
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The base Add returns the index of the new entry, which is the old count, and the event
        /// receives that same index.
        /// </summary>
        public new int Add(string value) {
            int r = base.Add(value);
            if (r >= 0)
                InsertComplete(r, value);
            return r;
        }

        /// <summary>
        /// Adds one element at a time, so each string raises its own insert event in order; a null
        /// array throws as soon as foreach starts.
        /// </summary>
        public new void AddRange(string[] value) {
            foreach (string s in value) {
                int r = base.Add(s);
                if (r >= 0)
                    InsertComplete(r, s);
            }
        }

        /// <summary>
        /// Out-of-range indexes are clamped instead of throwing: with two entries, -3 becomes 0 and
        /// 7 becomes 2, which appends. The event receives the clamped index.
        /// </summary>
        public new void Insert(int index, string value) {
            if (index < 0)
                index = 0;
            else if (index >= this.Count)
                index = this.Count;
            base.Insert(index, value);
            InsertComplete(index, value);
        }

        /// <summary>
        /// Removes entries from the front one by one through RemoveAt, so with three entries
        /// subscribers get three remove events, each with index 0.
        /// </summary>
        public new void Clear() {
            while (this.Count > 0)
                this.RemoveAt(0);
        }

        /// <summary>
        /// The base RemoveAt throws for a bad index before any event fires; the event gets the
        /// index the entry had.
        /// </summary>
        public new void RemoveAt(int index) {
            base.RemoveAt(index);
            RemoveComplete(index);
        }

        public object Owner {
            get { return this.owner; }
        }
        /// <summary>
        /// Does nothing when no handler is subscribed; otherwise calls every subscriber with the
        /// index and string.
        /// </summary>
        private void InsertComplete(int index, string value) {
            if (OBDELIXOnInsertComplete_Event != null)
                OBDELIXOnInsertComplete_Event(index, value);
        }

        private void RemoveComplete(int index) {
            if (OBDELIXOnRemoveComplete_Event != null)
                OBDELIXOnRemoveComplete_Event(index);
        }
        /// <summary>
        /// Joins the entries with CRLF and returns an empty string for an empty list; the entries m
        /// and kg give m, CRLF, kg.
        /// </summary>
        public override string ToString() {
            string s = string.Empty;
            if (this.Count > 0) {
                for (int i = 0; i < this.Count; i++) {
                    if (i > 0)
                        s += "\r\n";
                    s += this[i];
                }
            }
            return s;
        }

    }
}
