/*
 * A component that records a parent component and a name string given at construction, exposing
 * both read-only afterward.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;

namespace ObroVik.Design
{
    internal class PretenderComponent : Component
    {
        private IComponent parent;
        private string nameId = string.Empty;

        public PretenderComponent(IComponent parent, string nameId)
        {
            this.parent = parent;
            // A null name is stored as an empty string, so NameId never returns null.
            this.nameId = nameId ?? string.Empty;
        }

        public string NameId
        {
            get { return this.nameId; }
        }

        public IComponent Parent
        {
            get { return this.parent; }
        }
    }
}
