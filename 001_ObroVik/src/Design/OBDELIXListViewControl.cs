/*
 * OBDELIXListView: an owner-drawn list of rows and columns with an optional header, grid lines,
 * alternating row colours and full-row selection. A click selects a row and raises
 * SelectedIndexChanged; a click on a cell of a column with an embedded editor opens the editor in
 * the cell, and its text goes back into the cell when it closes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ObroVik.Design
{
    internal class OBDELIXListView : Control
    {
        public delegate void ClickedEventHandler(object source, ClickEventArgs e);

        public event ClickedEventHandler SelectedIndexChanged;

        private OBDELIXListViewColumnCollection columns = new OBDELIXListViewColumnCollection();
        private OBDELIXListViewItemCollection items = new OBDELIXListViewItemCollection();
        private OBDELIXListViewItem focusedItem;
        private OBDELIXListViewEmbeddedControl activeEditor;

        public OBDELIXListView()
        {
            this.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.Selectable, true);
            this.columns.ChangedEvent += new OBDELIXChangedEventHandler(this.List_Changed);
            this.items.ChangedEvent += new OBDELIXChangedEventHandler(this.List_Changed);
            this.ItemHeight = 17;
            this.HeaderHeight = 20;
            this.HeaderVisible = true;
            this.Selectable = true;
            this.GridColor = Color.LightGray;
            this.SelectionColor = SystemColors.Highlight;
            this.SelectedTextColor = SystemColors.HighlightText;
            this.AlternateBackground = Color.Gainsboro;
            this.HotTrackingColor = Color.LightGray;
            this.SuperFlatHeaderColor = Color.White;
        }

        #region Properties

        [Editor(typeof(CustomCollectionEditor), typeof(UITypeEditor))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public OBDELIXListViewColumnCollection Columns { get { return this.columns; } }

        public OBDELIXListViewItemCollection Items { get { return this.items; } }

        public OBDELIXListViewItem FocusedItem
        {
            get { return this.focusedItem; }
            set { this.focusedItem = value; this.Invalidate(); }
        }

        public bool ShowFocusRect { get; set; }
        public bool AllowColumnResize { get; set; }
        public bool AllowMultiselect { get; set; }
        public Color AlternateBackground { get; set; }
        public bool AlternatingColors { get; set; }
        public bool AutoHeight { get; set; }
        public bool BackgroundStretchToFit { get; set; }
        public OBDELIXListViewControlStyles ControlStyle { get; set; }
        public bool FullRowSelect { get; set; }
        public Color GridColor { get; set; }
        public OBDELIXListViewGridLines GridLines { get; set; }
        public OBDELIXListViewGridLineStyles GridLineStyle { get; set; }
        public OBDELIXListViewGridTypes GridTypes { get; set; }
        public int HeaderHeight { get; set; }
        public bool HeaderVisible { get; set; }
        public bool HeaderWordWrap { get; set; }
        public bool HotColumnTracking { get; set; }
        public bool HotItemTracking { get; set; }
        public Color HotTrackingColor { get; set; }
        public bool HoverEvents { get; set; }
        public int HoverTime { get; set; }
        public ImageList ImageList { get; set; }
        public int ItemHeight { get; set; }
        public bool ItemWordWrap { get; set; }
        public bool Selectable { get; set; }
        public Color SelectedTextColor { get; set; }
        public Color SelectionColor { get; set; }
        public bool ShowBorder { get; set; }
        public OBDELIXListViewSortTypes SortType { get; set; }
        public Color SuperFlatHeaderColor { get; set; }

        #endregion

        private int RowsTop
        {
            get { return this.HeaderVisible ? this.HeaderHeight : 0; }
        }

        private Rectangle GetCellRectangle(int row, int column)
        {
            int left = 0;
            for (int i = 0; i < column; i++)
                left += this.columns[i].Width;
            return new Rectangle(left, this.RowsTop + row * this.ItemHeight, this.columns[column].Width, this.ItemHeight);
        }

        private void List_Changed(object source, OBDELIXListviewChangedEventArgs e)
        {
            this.Invalidate();
        }

        #region Painting

        private static StringFormat GetFormat(ContentAlignment alignment)
        {
            StringFormat format = new StringFormat(StringFormatFlags.NoWrap);
            format.Trimming = StringTrimming.EllipsisCharacter;
            format.LineAlignment = StringAlignment.Center;
            switch (alignment)
            {
                case ContentAlignment.TopCenter:
                case ContentAlignment.MiddleCenter:
                case ContentAlignment.BottomCenter:
                    format.Alignment = StringAlignment.Center;
                    break;
                case ContentAlignment.TopRight:
                case ContentAlignment.MiddleRight:
                case ContentAlignment.BottomRight:
                    format.Alignment = StringAlignment.Far;
                    break;
                default:
                    format.Alignment = StringAlignment.Near;
                    break;
            }
            return format;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.Clear(this.BackColor);
            int width = 0;
            for (int c = 0; c < this.columns.Count; c++)
                width += this.columns[c].Width;

            if (this.HeaderVisible)
            {
                for (int c = 0; c < this.columns.Count; c++)
                {
                    Rectangle header = new Rectangle(this.GetCellRectangle(0, c).Left, 0, this.columns[c].Width, this.HeaderHeight);
                    ControlPaint.DrawButton(g, header, ButtonState.Normal);
                    using (StringFormat format = GetFormat(this.columns[c].TextAlignment))
                        g.DrawString(this.columns[c].Text, this.Font, SystemBrushes.ControlText, header, format);
                }
            }

            for (int r = 0; r < this.items.Count; r++)
            {
                OBDELIXListViewItem item = this.items[r];
                Rectangle row = new Rectangle(0, this.RowsTop + r * this.ItemHeight, this.FullRowSelect ? width : (this.columns.Count > 0 ? this.columns[0].Width : width), this.ItemHeight);
                if (this.AlternatingColors && r % 2 == 1)
                {
                    using (SolidBrush alternate = new SolidBrush(this.AlternateBackground))
                        g.FillRectangle(alternate, new Rectangle(0, row.Top, width, row.Height));
                }
                if (item.Selected)
                {
                    using (SolidBrush selection = new SolidBrush(this.SelectionColor))
                        g.FillRectangle(selection, row);
                }
                for (int c = 0; c < this.columns.Count; c++)
                {
                    Rectangle cell = this.GetCellRectangle(r, c);
                    bool selectedText = item.Selected && (this.FullRowSelect || c == 0);
                    using (SolidBrush text = new SolidBrush(selectedText ? this.SelectedTextColor : this.ForeColor))
                    using (StringFormat format = GetFormat(this.columns[c].TextAlignment))
                        g.DrawString(item.SubItems[c].Text, this.Font, text, cell, format);
                }
                if (this.ShowFocusRect && item == this.focusedItem && this.Focused)
                    ControlPaint.DrawFocusRectangle(g, row);
            }

            if (this.GridLineStyle != OBDELIXListViewGridLineStyles.gridNone)
            {
                int bottom = this.GridTypes == OBDELIXListViewGridTypes.gridOnExists
                    ? this.RowsTop + this.items.Count * this.ItemHeight : this.Height;
                using (Pen grid = new Pen(this.GridColor))
                {
                    if (this.GridLineStyle == OBDELIXListViewGridLineStyles.gridDashed)
                        grid.DashStyle = DashStyle.Dash;
                    if (this.GridLines != OBDELIXListViewGridLines.gridVertical)
                    {
                        for (int y = this.RowsTop + this.ItemHeight - 1; y < bottom; y += this.ItemHeight)
                            g.DrawLine(grid, 0, y, width, y);
                    }
                    if (this.GridLines != OBDELIXListViewGridLines.gridHorizontal)
                    {
                        int x = 0;
                        for (int c = 0; c < this.columns.Count; c++)
                        {
                            x += this.columns[c].Width;
                            g.DrawLine(grid, x - 1, this.RowsTop, x - 1, bottom);
                        }
                    }
                }
            }

            if (this.ShowBorder)
                ControlPaint.DrawBorder(g, this.ClientRectangle, SystemColors.ControlDark, ButtonBorderStyle.Solid);
            base.OnPaint(e);
        }

        #endregion

        #region Selection and editing

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            this.Focus();
            this.CloseEditor();
            if (!this.Selectable || e.Y < this.RowsTop)
                return;

            int row = (e.Y - this.RowsTop) / this.ItemHeight;
            if (row < 0 || row >= this.items.Count)
                return;
            int column = -1;
            for (int c = 0, left = 0; c < this.columns.Count; left += this.columns[c].Width, c++)
            {
                if (e.X >= left && e.X < left + this.columns[c].Width)
                    column = c;
            }

            OBDELIXListViewItem item = this.items[row];
            if (!this.AllowMultiselect || (Control.ModifierKeys & Keys.Control) == 0)
            {
                for (int r = 0; r < this.items.Count; r++)
                {
                    if (this.items[r] != item && this.items[r].Selected)
                        this.items[r].Selected = false;
                }
            }
            item.Selected = true;
            this.FocusedItem = item;
            if (this.SelectedIndexChanged != null)
                this.SelectedIndexChanged(this, new ClickEventArgs(row, column));

            if (column >= 0)
                this.OpenEditor(item, column);
        }

        private void OpenEditor(OBDELIXListViewItem item, int column)
        {
            Control editor;
            switch (this.columns[column].ActivatedEmbeddedType)
            {
                case OBDELIXListViewActivatedEmbeddedTypes.TextBox:
                    editor = new EmbeddedTextBox();
                    break;
                case OBDELIXListViewActivatedEmbeddedTypes.ComboBox:
                    editor = new EmbeddedComboBox();
                    break;
                default:
                    return;
            }
            editor.Bounds = this.GetCellRectangle(this.items.IndexOf(item), column);
            this.Controls.Add(editor);
            this.activeEditor = (OBDELIXListViewEmbeddedControl)editor;
            this.activeEditor.Load(item, item.SubItems[column], this);
            editor.Leave += new EventHandler(this.Editor_Leave);
            editor.Focus();
        }

        private void Editor_Leave(object sender, EventArgs e)
        {
            this.CloseEditor();
        }

        private void CloseEditor()
        {
            OBDELIXListViewEmbeddedControl editor = this.activeEditor;
            if (editor == null)
                return;
            this.activeEditor = null;
            editor.SubItem.Text = editor.ReturnText();
            editor.Unload();
        }

        /// <summary>
        /// The combo box offers the texts already in the cell's column, and takes any typed text.
        /// </summary>
        private class EmbeddedComboBox : ComboBox, OBDELIXListViewEmbeddedControl
        {
            public OBDELIXListViewItem Item { get; set; }
            public OBDELIXListViewSubItem SubItem { get; set; }
            public OBDELIXListView ListControl { get; set; }

            public string ReturnText()
            {
                return this.Text;
            }

            public bool Load(OBDELIXListViewItem item, OBDELIXListViewSubItem subItem, OBDELIXListView listctrl)
            {
                this.Item = item;
                this.SubItem = subItem;
                this.ListControl = listctrl;
                int column = item.SubItems.IndexOf(subItem);
                foreach (OBDELIXListViewItem row in listctrl.Items)
                {
                    string text = row.SubItems[column].Text;
                    if (!string.IsNullOrEmpty(text) && !this.Items.Contains(text))
                        this.Items.Add(text);
                }
                this.Text = subItem.Text;
                return true;
            }

            public void Unload()
            {
                this.Parent.Controls.Remove(this);
                this.Dispose();
            }
        }

        private class EmbeddedTextBox : TextBox, OBDELIXListViewEmbeddedControl
        {
            public OBDELIXListViewItem Item { get; set; }
            public OBDELIXListViewSubItem SubItem { get; set; }
            public OBDELIXListView ListControl { get; set; }

            public string ReturnText()
            {
                return this.Text;
            }

            public bool Load(OBDELIXListViewItem item, OBDELIXListViewSubItem subItem, OBDELIXListView listctrl)
            {
                this.Item = item;
                this.SubItem = subItem;
                this.ListControl = listctrl;
                this.Text = subItem.Text;
                return true;
            }

            public void Unload()
            {
                this.Parent.Controls.Remove(this);
                this.Dispose();
            }
        }

        #endregion
    }
}
