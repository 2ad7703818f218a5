/*
 * What the bottom pane knows of one control: its type name (or, for a collection item, the
 * collection's name), its id, its parent, its children's ids, the tree node that shows it, how
 * many children it may hold and which child types it takes.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace ObroVik.Design
{
    /// <summary>
    /// One entry of DesignerPaneManager.ControlList. A collection item gets no id from the host,
    /// so it takes its own hash code, the key the manager files it under.
    /// </summary>
    internal class ControlInfo : IDisposable
    {
        private string typeName;
        private int id;
        private int parentId;
        private int controlsRestricted;
        private string supportedTypes;
        private string defaultCollectionName;
        private bool movable;
        private bool isCollectionItem;
        private ArrayList controls = new ArrayList();
        private TreeNode node;

        public ControlInfo(string typeName, int controlId, int controlsRestricted,
            string supportedTypes, string defaultCollectionName, bool movable)
        {
            this.typeName = typeName;
            this.id = controlId;
            this.controlsRestricted = controlsRestricted;
            this.supportedTypes = supportedTypes;
            this.defaultCollectionName = defaultCollectionName;
            this.movable = movable;
        }

        public ControlInfo(string typeName, bool isCollectionItem, int controlId,
            string supportedTypes, bool movable)
            : this(typeName, controlId, 0, supportedTypes, null, movable)
        {
            this.isCollectionItem = isCollectionItem;
            if (isCollectionItem)
                this.id = this.GetHashCode();
        }

        public string TypeName
        {
            get { return this.typeName; }
        }

        public int Id
        {
            get { return this.id; }
        }

        public int ParentId
        {
            get { return this.parentId; }
            set { this.parentId = value; }
        }

        /// <summary>
        /// 0 means no limit on the number of children.
        /// </summary>
        public int ControlsRestricted
        {
            get { return this.controlsRestricted; }
        }

        public string DefaultCollectionName
        {
            get { return this.defaultCollectionName; }
        }

        public bool IsMovable
        {
            get { return this.movable; }
        }

        public bool IsCollectionItem
        {
            get { return this.isCollectionItem; }
        }

        /// <summary>
        /// Ids of the children, in their order.
        /// </summary>
        public ArrayList Controls
        {
            get { return this.controls; }
        }

        public TreeNode Node
        {
            get { return this.node; }
            set { this.node = value; }
        }

        /// <summary>
        /// The supported types are type names separated by ';', as VisualDesigner builds them.
        /// </summary>
        public bool IsTypeSupported(string typeName)
        {
            if (string.IsNullOrEmpty(this.supportedTypes) || string.IsNullOrEmpty(typeName))
                return false;
            return Array.IndexOf(this.supportedTypes.Split(';'), typeName) >= 0;
        }

        public void Dispose()
        {
            this.controls.Clear();
            this.node = null;
        }
    }
}
