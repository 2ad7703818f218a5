/*
 * The parts of OBDELIXListView: columns, rows (items) and cells (sub-items), and their
 * collections. Each part tells its list of a change through the ChangedEvent, and the list
 * repaints.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;

namespace ObroVik.Design
{
    /// <summary>
    /// Which row (and cell) a click selected.
    /// </summary>
    internal class ClickEventArgs : EventArgs
    {
        private int itemIndex;
        private int columnIndex;

        public ClickEventArgs(int itemIndex, int columnIndex)
        {
            this.itemIndex = itemIndex;
            this.columnIndex = columnIndex;
        }

        public int ItemIndex { get { return this.itemIndex; } }
        public int ColumnIndex { get { return this.columnIndex; } }
    }

    [TypeConverter(typeof(OBDELIXListViewColumnConverter))]
    internal class OBDELIXListViewColumn
    {
        private string name = string.Empty;
        private string text = string.Empty;
        private int width = 100;
        private ContentAlignment textAlignment = ContentAlignment.MiddleLeft;
        private OBDELIXListViewActivatedEmbeddedTypes activatedEmbeddedType = OBDELIXListViewActivatedEmbeddedTypes.None;

        public event OBDELIXChangedEventHandler ChangedEvent;

        public OBDELIXListViewColumn()
        {
        }

        public OBDELIXListViewColumn(string name)
        {
            this.name = name;
        }

        public string Name { get { return this.name; } set { this.name = value; } }
        public string Text { get { return this.text; } set { this.text = value; this.OnChanged(); } }
        public int Width { get { return this.width; } set { this.width = value; this.OnChanged(); } }
        public ContentAlignment TextAlignment { get { return this.textAlignment; } set { this.textAlignment = value; this.OnChanged(); } }

        /// <summary>
        /// The editor a click on one of this column's cells opens (None: the cell is not editable).
        /// </summary>
        public OBDELIXListViewActivatedEmbeddedTypes ActivatedEmbeddedType
        {
            get { return this.activatedEmbeddedType; }
            set { this.activatedEmbeddedType = value; }
        }

        private void OnChanged()
        {
            if (this.ChangedEvent != null)
                this.ChangedEvent(this, new OBDELIXListviewChangedEventArgs(OBDELIXListViewChangedTypes.ColumnChanged, this, null, null));
        }
    }

    internal class OBDELIXListViewColumnCollection : CollectionBase
    {
        public event OBDELIXChangedEventHandler ChangedEvent;

        public OBDELIXListViewColumn this[int index]
        {
            get { return (OBDELIXListViewColumn)this.List[index]; }
        }

        public int Add(OBDELIXListViewColumn column)
        {
            return this.List.Add(column);
        }

        protected override void OnInsertComplete(int index, object value)
        {
            ((OBDELIXListViewColumn)value).ChangedEvent += new OBDELIXChangedEventHandler(this.Column_Changed);
            this.OnChanged(null);
        }

        protected override void OnRemoveComplete(int index, object value)
        {
            ((OBDELIXListViewColumn)value).ChangedEvent -= new OBDELIXChangedEventHandler(this.Column_Changed);
            this.OnChanged(null);
        }

        protected override void OnClearComplete()
        {
            this.OnChanged(null);
        }

        private void Column_Changed(object source, OBDELIXListviewChangedEventArgs e)
        {
            if (this.ChangedEvent != null)
                this.ChangedEvent(source, e);
        }

        private void OnChanged(OBDELIXListViewColumn column)
        {
            if (this.ChangedEvent != null)
                this.ChangedEvent(this, new OBDELIXListviewChangedEventArgs(OBDELIXListViewChangedTypes.ColumnCollectionChanged, column, null, null));
        }
    }

    internal class OBDELIXListViewSubItem
    {
        private string text = string.Empty;

        public event OBDELIXChangedEventHandler ChangedEvent;

        public string Text
        {
            get { return this.text; }
            set
            {
                this.text = value;
                if (this.ChangedEvent != null)
                    this.ChangedEvent(this, new OBDELIXListviewChangedEventArgs(OBDELIXListViewChangedTypes.SubItemChanged, null, null, this));
            }
        }
    }

    /// <summary>
    /// A row's cells, one per column. Reading a cell past the end adds the missing empty cells,
    /// so a row has a cell for each column as soon as it is asked for.
    /// </summary>
    internal class OBDELIXListViewSubItemCollection : CollectionBase
    {
        public event OBDELIXChangedEventHandler ChangedEvent;

        public int IndexOf(OBDELIXListViewSubItem subItem)
        {
            return this.List.IndexOf(subItem);
        }

        public OBDELIXListViewSubItem this[int index]
        {
            get
            {
                while (this.List.Count <= index)
                    this.List.Add(new OBDELIXListViewSubItem());
                return (OBDELIXListViewSubItem)this.List[index];
            }
        }

        protected override void OnInsertComplete(int index, object value)
        {
            ((OBDELIXListViewSubItem)value).ChangedEvent += new OBDELIXChangedEventHandler(this.SubItem_Changed);
        }

        private void SubItem_Changed(object source, OBDELIXListviewChangedEventArgs e)
        {
            if (this.ChangedEvent != null)
                this.ChangedEvent(source, e);
        }
    }

    internal class OBDELIXListViewItem
    {
        private OBDELIXListViewSubItemCollection subItems = new OBDELIXListViewSubItemCollection();
        private bool selected;

        public event OBDELIXChangedEventHandler ChangedEvent;

        public OBDELIXListViewItem(string text)
        {
            this.subItems.ChangedEvent += new OBDELIXChangedEventHandler(this.SubItem_Changed);
            this.subItems[0].Text = text;
        }

        public OBDELIXListViewSubItemCollection SubItems
        {
            get { return this.subItems; }
        }

        public string Text
        {
            get { return this.subItems[0].Text; }
            set { this.subItems[0].Text = value; }
        }

        public bool Selected
        {
            get { return this.selected; }
            set
            {
                this.selected = value;
                if (this.ChangedEvent != null)
                    this.ChangedEvent(this, new OBDELIXListviewChangedEventArgs(OBDELIXListViewChangedTypes.SelectionChanged, null, this, null));
            }
        }

        private void SubItem_Changed(object source, OBDELIXListviewChangedEventArgs e)
        {
            if (this.ChangedEvent != null)
                this.ChangedEvent(this, new OBDELIXListviewChangedEventArgs(e.ChangedType, null, this, e.SubItem));
        }
    }

    internal class OBDELIXListViewItemCollection : CollectionBase
    {
        public event OBDELIXChangedEventHandler ChangedEvent;

        public OBDELIXListViewItem this[int index]
        {
            get { return (OBDELIXListViewItem)this.List[index]; }
        }

        public int IndexOf(OBDELIXListViewItem item)
        {
            return this.List.IndexOf(item);
        }

        /// <summary>
        /// Adds a row whose first cell holds the text, and returns it.
        /// </summary>
        public OBDELIXListViewItem Add(string text)
        {
            OBDELIXListViewItem item = new OBDELIXListViewItem(text);
            this.List.Add(item);
            return item;
        }

        protected override void OnInsertComplete(int index, object value)
        {
            ((OBDELIXListViewItem)value).ChangedEvent += new OBDELIXChangedEventHandler(this.Item_Changed);
            this.Item_Changed(this, new OBDELIXListviewChangedEventArgs(OBDELIXListViewChangedTypes.ItemCollectionChanged, null, (OBDELIXListViewItem)value, null));
        }

        private void Item_Changed(object source, OBDELIXListviewChangedEventArgs e)
        {
            if (this.ChangedEvent != null)
                this.ChangedEvent(source, e);
        }
    }
}
