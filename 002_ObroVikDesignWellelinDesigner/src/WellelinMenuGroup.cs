using System;
using System.Drawing;
using System.Windows.Forms;

namespace ObroVik.Design.WellelinDesigner
{
    // ********************************************
    //   WellelinMenuGroup
    // ********************************************
    /// <summary>
    /// A captioned group of a Backstage menu panel: it stacks its menu buttons, check boxes,
    /// toggle buttons and submenus under the caption strip, all of its ItemSize.
    /// </summary>
    public class WellelinMenuGroup : WellelinControl
    {
        private ItemSizesEnum itemSize = ItemSizesEnum.Normal;

        internal int CaptionHeight
        {
            get
            {
                if ((this.Caption != null) && this.Caption.Trim().Equals(string.Empty) == false)
                    return GetSizeFromDpiInt(24);
                return GetSizeFromDpiInt(10);
            }
        }

        public ItemSizesEnum ItemSize
        {
            get { return itemSize; }
            set
            {
                itemSize = value;
                WellelinResetItemSizes();
            }
        }

        // Drag&Drop
        protected override void FillDragAndDropDefaultsLists()
        {
            DragAndDropShuffles.Add(typeof(WellelinMenuGroup));
            DragAndDropParents.Add(typeof(WellelinPrimaryMenuItems));
        }

        public WellelinMenuGroup(WellelinView ParentView)
        {
            ParentWellelinView = ParentView;
            MinimumSize = new Size(0, 0);
            ControlFont = new Font("Segoe UI", GetFontSizeFromDpi(8f), FontStyle.Bold);
            CurrFormat = new StringFormat();
            CurrFormat.Alignment = StringAlignment.Near;
            CurrFormat.LineAlignment = StringAlignment.Center;
            CurrFormat.FormatFlags = StringFormatFlags.NoWrap;
            CaptionLeftInterspace = 7;
            IsMouseOverInvalidate = false;
            IsDragAndDropAllowed = true;
            AllowedCloseMenuIfSelected = false;
            SetControlMinimumSize();
        }

        /// <summary>
        /// Items remeasure after the group's item size changed.
        /// </summary>
        internal void WellelinResetItemSizes()
        {
            foreach (WellelinControl GroupItem in this.LeftControls)
                GroupItem.SetControlMinimumSize();
            this.WellelinRecalcControls();
        }

        /// <summary>
        /// True when the control is the menu panel of one of this group's submenus, or lies in one.
        /// </summary>
        internal bool IsIncludeParent(WellelinControl IncludedParent)
        {
            foreach (WellelinControl GroupItem in this.LeftControls)
                if (GroupItem is WellelinSubMenu && (GroupItem as WellelinSubMenu).ControlsList != null &&
                    (GroupItem as WellelinSubMenu).ControlsList.IsIncludeParent(IncludedParent))
                    return true;
            return false;
        }

        private WellelinControl AddItem(WellelinControl NewControl)
        {
            LeftControls.Add(NewControl);
            this.Controls.Add(NewControl);
            NewControl.SetControlMinimumSize();
            WellelinRecalcControls();
            SetControlMinimumSize();
            return NewControl;
        }

        public WellelinControl AddWellelinMenuButton(string newCaption)
        {
            return AddItem(new WellelinMenuButton(this.ParentWellelinView, this));
        }

        public WellelinControl AddWellelinMenuCheckBox(string newCaption)
        {
            return AddItem(new WellelinMenuCheckBox(this.ParentWellelinView, this));
        }

        public WellelinControl AddWellelinMenuToggleButon(string newCaption)
        {
            return AddItem(new WellelinMenuToggleButton(this.ParentWellelinView, this));
        }

        public WellelinControl AddWellelinSubMenu(string newCaption)
        {
            return AddItem(new WellelinSubMenu(this.ParentWellelinView, this));
        }

        internal override void SetControlMinimumSize()
        {
            Graphics gr = CreateGraphics();
            SizeF TextSizeFloat = new SizeF();
            if (this.Caption != null)
                TextSizeFloat = gr.MeasureString(this.Caption, ControlFont);
            gr.Dispose();
            this.MinimumSize = new Size(Convert.ToInt32(TextSizeFloat.Width) + GetSizeFromDpiInt(CaptionLeftInterspace) * 2,
                this.CaptionHeight);
            this.SetControlSize();
            this.WellelinResetControlsWidth();
        }

        internal override void SetControlSize()
        {
            int NewWidth = 0;
            if (this.Parent != null)
                NewWidth = (this.Parent as WellelinControl).MinimumChildControlsWidth;
            this.Size = new Size(NewWidth, Math.Max(this.CaptionHeight, WellelinService.GetLatestBottomPosition(this)));
            this.Invalidate();
        }

        internal override int GetMinimumChildControlsWidth()
        {
            int MinimumItemWidth = this.MinimumSize.Width;
            foreach (WellelinControl GroupItem in this.LeftControls)
                MinimumItemWidth = Math.Max(MinimumItemWidth, GroupItem.GetMinimumChildControlsWidth());
            return MinimumItemWidth;
        }

        internal override void WellelinResetControlsWidth()
        {
            this.MinimumChildControlsWidth = this.GetMinimumChildControlsWidth();
            if (this.Parent != null)
                this.MinimumChildControlsWidth = Math.Max(this.MinimumChildControlsWidth,
                    (this.Parent as WellelinControl).MinimumChildControlsWidth);
            foreach (WellelinControl GroupItem in this.LeftControls)
                GroupItem.SetControlSize();
        }

        internal override void WellelinRecalcControls()
        {
            // Items stack from just below the caption strip; hidden items take no space.
            int ItemTop = this.CaptionHeight;
            foreach (WellelinControl GroupItem in this.LeftControls)
            {
                if (GroupItem.Visible)
                {
                    GroupItem.Location = new Point(this.DisplayRectangle.X, ItemTop);
                    ItemTop += GroupItem.Size.Height;
                }
            }
            SetControlSize();
            if (this.Parent != null)
                (this.Parent as WellelinControl).WellelinRecalcControls();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            using (SolidBrush Background = new SolidBrush(Color.White))
                e.Graphics.FillRectangle(Background, this.DisplayRectangle);
            Rectangle CaptionRect = new Rectangle(this.DisplayRectangle.X, this.DisplayRectangle.Y,
                this.DisplayRectangle.Width, this.CaptionHeight);
            using (SolidBrush CaptionBrush = new SolidBrush(Color.FromArgb(240, 242, 245)))
                e.Graphics.FillRectangle(CaptionBrush, CaptionRect);
            Rectangle TextRect = new Rectangle(CaptionRect.X + GetSizeFromDpiInt(CaptionLeftInterspace), CaptionRect.Y,
                CaptionRect.Width - GetSizeFromDpiInt(CaptionLeftInterspace), CaptionRect.Height);
            using (SolidBrush TextBrush = new SolidBrush(this.Enabled ? Color.FromArgb(76, 83, 92) : WellelinService.NotEnabledColor))
                e.Graphics.DrawString(this.Caption, ControlFont, TextBrush, TextRect, CurrFormat);
            using (Pen BorderPen = new Pen(Color.FromArgb(226, 228, 231)))
                e.Graphics.DrawLine(BorderPen, CaptionRect.X, CaptionRect.Bottom - 1, CaptionRect.Right, CaptionRect.Bottom - 1);
            base.OnPaint(e);
        }
    }
}
