// A stand-in for SharePoint user custom actions (Microsoft.SharePoint), not the real thing.
// An action added to the collection is stored only when Update is called, and removed by Delete.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.SharePoint
{
    public enum SPUserCustomActionRegistrationType
    {
        None,
        List,
        ContentType,
        ProgId,
        FileType
    }

    public class SPUserCustomAction
    {
        private readonly SPUserCustomActionCollection owner;
        internal SPUserCustomAction(SPUserCustomActionCollection owner)
        {
            this.owner = owner;
            Id = Guid.NewGuid();
        }

        public Guid Id { get; private set; }
        public string Name { get; set; }
        public string Title { get; set; }
        public string Location { get; set; }
        public int Sequence { get; set; }
        public SPUserCustomActionRegistrationType RegistrationType { get; set; }
        public string RegistrationId { get; set; }
        public string CommandUIExtension { get; set; }
        public string ScriptBlock { get; set; }
        public string ScriptSrc { get; set; }

        public void Update() { owner.Store(this); }
        public void Delete() { owner.Remove(this); }
    }

    public class SPUserCustomActionCollection : IEnumerable<SPUserCustomAction>
    {
        private readonly List<SPUserCustomAction> actions = new List<SPUserCustomAction>();

        public int Count { get { return actions.Count; } }

        /// <summary>The new action is not in the collection until its Update is called.</summary>
        public SPUserCustomAction Add() { return new SPUserCustomAction(this); }

        internal void Store(SPUserCustomAction action)
        {
            if (!actions.Contains(action)) actions.Add(action);
        }
        internal void Remove(SPUserCustomAction action)
        {
            if (!actions.Remove(action)) throw new ArgumentException("The custom action is not stored.");
        }

        public IEnumerator<SPUserCustomAction> GetEnumerator() { return actions.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}
