/*
 * A designer container that stacks its child Wellelin controls in a column (left, centred or right
 * aligned) or lays them out in a row. It sizes itself from its parent's expand setting or from how
 * far its children reach. Children are tracked in LeftControls. Each Add method creates a control
 * for the same view, adds it to both Controls and LeftControls, then reruns WellelinRecalcControls
 * so the children are repositioned. Changing the layout or alignment reruns minimum size, size and
 * positioning in a fixed order. Each MinimumSize assignment also resets the enclosing column and
 * asks its tab to resize its columns.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ObroVik.Design.WellelinDesigner
{
    public class WellelinLayoutContainer : WellelinControl
    {
        #region Properties

        private ChildrenLayoutEnum childrenLayout;

        public ChildrenLayoutEnum ChildrenLayout
        {
            get
            {
                return childrenLayout;
            }
            set
            {
                if (childrenLayout != value)
                {
                    // The order matters. The minimum is reset first so SetControlSize works
                    // against it. Then the children are repositioned for the new layout. Finally
                    // the minimum is assigned again, so its setter resets the enclosing column
                    // after the children have moved.
                    childrenLayout = value;
                    SetControlMinimumSize();
                    SetControlSize();
                    WellelinRecalcControls();
                    SetControlMinimumSize();
                }
            }
        }

        private ChildrenAlignEnum childrenAlign;

        public ChildrenAlignEnum ChildrenAlign
        {
            get
            {
                return childrenAlign;
            }
            set
            {
                if (childrenAlign != value)
                {
                    // This is the same sequence as ChildrenLayout. Alignment only affects
                    // horizontal positions in vertical layout (see WellelinRecalcControls).
                    childrenAlign = value;
                    SetControlMinimumSize();
                    SetControlSize();
                    WellelinRecalcControls();
                    SetControlMinimumSize();
                }
            }
        }

        #endregion

        #region Methods

        public WellelinLayoutContainer(WellelinView ParentView)
        {
            this.ParentWellelinView = ParentView;

            // The minimum is set before Size so the initial 10 by 10 scaled size is not clamped
            // against an unset minimum.
            SetControlMinimumSize();
            this.Size = new Size(GetSizeFromDpiInt(10), GetSizeFromDpiInt(10));
            // The field is written directly, which skips the setter's resize and recalculation;
            // there are no children yet to position.
            childrenLayout = ChildrenLayoutEnum.Vertical;
            // The first child is placed one pixel below the top edge.
            TopControlsInterspace = 1;
            ExpandAllowed = true;
            this.Expand = ExpandEnum.Neither;
        }


        protected override void OnPaint(PaintEventArgs e)
        {
            // The whole display area is filled with the background colour before base painting
            // draws anything on top.
            using (SolidBrush whiteBrush = new SolidBrush(GetBackgroundColor()))
            {
                e.Graphics.FillRectangle(whiteBrush, this.DisplayRectangle);
            }
            base.OnPaint(e);
        }
        public override Size MinimumSize
        {
            get
            {
                return base.MinimumSize;
            }
            set
            {
                base.MinimumSize = value;
                // After storing the value, the setter finds the enclosing column. It zeroes that
                // column's minimum size and width and resets its control widths. For a first or
                // second column, it then asks the owning tab to resize its columns. Other column
                // types only get the reset.
                WellelinControl ParentColumn = WellelinService.GetFirstIncludeColumn(this);

                if (ParentColumn != null)
                {
                    ParentColumn.MinimumSize = new Size(0, 0);
                    ParentColumn.Width = 0;
                    ParentColumn.WellelinResetControlsWidth();
                    if (ParentColumn is WellelinSecondColumn)
                    {
                        (ParentColumn as WellelinSecondColumn).ParentWellelinTab.ResizeColums();
                    }
                    else
                        if (ParentColumn is WellelinFirstColumn)
                        {
                            (ParentColumn as WellelinFirstColumn).ParentWellelinTab.ResizeColums();
                        }
                }
            }
        }

        internal override void SetControlMinimumSize()
        {
            int Width = GetSizeFromDpiInt(10);
            int Height = GetSizeFromDpiInt(10);

            this.MinimumSize = new Size(Width, Height);
        }

        /// <summary>
        /// The result depends on the layout. In horizontal layout it is just the rightmost child
        /// edge from WellelinService, and the container's own minimum is ignored. In vertical
        /// layout it is the largest of the own minimum width and each child's requirement. For
        /// example, a minimum of 10 with children needing 40 and 25 gives 40.
        /// </summary>
        internal override int GetMinimumChildControlsWidth()
        {
            int MinimumChildControlsWidth = this.MinimumSize.Width;
            if (ChildrenLayout == ChildrenLayoutEnum.Horizontal)
            {
                MinimumChildControlsWidth = WellelinService.GetLatestRightPosition(this);
            }
            else
            {
                foreach (WellelinControl Ctrl in LeftControls)
                {
                    MinimumChildControlsWidth =
                        Math.Max(MinimumChildControlsWidth, Ctrl.GetMinimumChildControlsWidth());
                }
            }
            return MinimumChildControlsWidth;
        }
        internal override void SetControlSize()
        {
            if (this.Parent != null)
                MinimumChildControlsWidth = (this.Parent as WellelinControl).MinimumChildControlsWidth - this.Location.X - 2;
            if ((this.Expand == ExpandEnum.Both || this.Expand == ExpandEnum.Horizontal) && this.Parent != null)
            {
                if (this.Parent != null)
                {
                    // Inside a horizontal layout container, an expanding child still keeps its
                    // minimum size, so rows do not stretch.
                    if (this.Parent != null && this.Parent is WellelinLayoutContainer && (this.Parent as WellelinLayoutContainer).ChildrenLayout == ChildrenLayoutEnum.Horizontal)
                    {
                        this.Size = MinimumSize;
                    }
                    else
                    {
                        if (
                            (this.Parent != null)
                            && (this.Parent is WellelinGroupBox || this.Parent is WellelinLayoutContainer)
                            && ((this.Parent as WellelinControl).Expand != ExpandEnum.Both)
                            && ((this.Parent as WellelinControl).Expand != ExpandEnum.Horizontal)

                            )
                        {
                            // This branch handles a non-expanding group box or container parent.
                            // The container fills the parent's width minus its X offset and 3
                            // pixels, but never drops below its minimum width. For example, a
                            // parent 200 wide at X 1 gives 196. The height floor of 10 is not
                            // DPI-scaled.
                            this.Size = new Size(Math.Max(MinimumSize.Width, this.Parent.Width - this.Location.X - 3), Math.Max(MinimumSize.Height, 10));

                        }
                        else
                        {
                            // Otherwise the width follows the parent's inherited
                            // MinimumChildControlsWidth less 2.
                            this.Size = new Size((this.Parent as WellelinControl).MinimumChildControlsWidth - 2, Math.Max(MinimumSize.Height, 10));
                        }
                    }
                }
            }
            else
            {
                // A non-expanding container shrinks to its minimum when it is empty. Otherwise it
                // sizes to the farthest right and bottom child edges reported by WellelinService.
                if (LeftControls.Count == 0)
                {
                    this.Size = MinimumSize;
                }
                else
                {
                    this.Size = new Size(WellelinService.GetLatestRightPosition(this), WellelinService.GetLatestBottomPosition(this));
                }
            }
            // Child widths are reset after every resize, whichever branch set the size.
            WellelinResetControlsWidth();
        }

        /// <summary>
        /// This shrinks the container to its minimum and then recursively does the same for every
        /// child in LeftControls.
        /// </summary>
        internal override void SetMinimumControlSize()
        {
            this.Size = MinimumSize;
            foreach (WellelinControl Ctrl in LeftControls)
            {
                Ctrl.SetMinimumControlSize();
            }
        }

        protected override void OnClientSizeChanged(EventArgs e)
        {
            base.OnClientSizeChanged(e);
            // The parent is re-laid out because this container's new size moves the siblings after
            // it.
            if (this.Parent != null)
            {
                (this.Parent as WellelinControl).WellelinRecalcControls();
            }
            // Right and centre alignment compute child positions from this container's Width, so a
            // size change must reposition its own children too.
            if (Convert.ToInt32(ChildrenAlign) == (int)ChildrenAlignEnum.TopRight || Convert.ToInt32(ChildrenAlign) == (int)ChildrenAlignEnum.TopCenter)
            {
                this.WellelinRecalcControls();
            }
        }

        internal override void WellelinRecalcControls()
        {
            // NewTop and NewLeft act as a moving cursor. Hidden children are skipped and take up
            // no space.
            int NewTop = TopControlsInterspace;
            int NewLeft = 1;

            foreach (WellelinControl Ctrl in LeftControls)
            {
                if (Ctrl.Visible == false)
                    continue;
                if ((int)ChildrenLayout == (int)ChildrenLayoutEnum.Vertical)
                {
                    if (Convert.ToInt32(ChildrenAlign) == (int)ChildrenAlignEnum.TopRight)
                    {
                        // Right alignment leaves a 3-pixel margin, so with Width 100 and a child
                        // 40 wide, Left is 57.
                        NewLeft = this.Width - Ctrl.Width - 3;
                    }
                    else
                        if (Convert.ToInt32(ChildrenAlign) == (int)ChildrenAlignEnum.TopCenter)
                        {
                            // This is integer division that truncates, so with Width 100 and a
                            // child 41 wide, Left is 29.
                            NewLeft = Convert.ToInt32((this.Width - Ctrl.Width)/2);
                        }
                        else
                        {
                            NewLeft = 1;
                        }
                    Ctrl.Location = new Point(NewLeft, NewTop);
                    // Children are stacked with a 1-pixel gap, so a child 20 high at top 1 puts
                    // the next one at 22.
                    NewTop += Ctrl.Size.Height + 1;
                }
                else if (ChildrenLayout == ChildrenLayoutEnum.Horizontal)
                {
                    // In horizontal layout every child shares the same top and ChildrenAlign is
                    // ignored. Each step advances by the child's width plus a 9-pixel gap.
                    Ctrl.Location = new Point(NewLeft, NewTop);
                    NewLeft += Ctrl.Size.Width + 9;
                }
            }
        }
        /// <summary>
        /// Add methods follow one pattern. The new control shares this container's view, is added
        /// to Controls so WinForms shows it, and is added to LeftControls so layout sees it. Only
        /// positions are recomputed; this container's own size is not updated here.
        /// </summary>
        public WellelinControl AddWellelinGroupButton(string newCaption)
        {
            WellelinGroupButton NewControl = new WellelinGroupButton(ParentWellelinView);

            NewControl.Caption = newCaption;

            this.Controls.Add(NewControl);

            this.LeftControls.Add(NewControl);
            WellelinRecalcControls();

            return NewControl;
        }

        public WellelinControl AddWellelinCheckBox(string newCaption)
        {
            WellelinCheckBox NewControl = new WellelinCheckBox(ParentWellelinView);

            NewControl.Caption = newCaption;

            this.Controls.Add(NewControl);

            this.LeftControls.Add(NewControl);
            WellelinRecalcControls();

            return NewControl;
        }

        public WellelinControl AddWellelinEditBox(string newCaption)
        {
            WellelinEditBox NewControl = new WellelinEditBox(ParentWellelinView);

            NewControl.Caption = newCaption;

            this.Controls.Add(NewControl);

            this.LeftControls.Add(NewControl);
            WellelinRecalcControls();

            return NewControl;
        }

        public WellelinControl AddWellelinComboBox(string newCaption)
        {
            WellelinComboBox NewControl = new WellelinComboBox(ParentWellelinView);

            NewControl.Caption = newCaption;

            this.Controls.Add(NewControl);

            this.LeftControls.Add(NewControl);
            WellelinRecalcControls();

            return NewControl;
        }

        public WellelinControl AddWellelinDropDown(string newCaption)
        {
            WellelinDropDown NewControl = new WellelinDropDown(ParentWellelinView);

            NewControl.Caption = newCaption;

            this.Controls.Add(NewControl);

            this.LeftControls.Add(NewControl);
            WellelinRecalcControls();
            return NewControl;
        }

        public WellelinControl AddWellelinRadioGroup(string newCaption)
        {
            WellelinRadioGroup NewControl = new WellelinRadioGroup(ParentWellelinView);

            NewControl.Caption = newCaption;

            this.Controls.Add(NewControl);

            this.LeftControls.Add(NewControl);
            WellelinRecalcControls();

            return NewControl;
        }

        public WellelinControl AddWellelinHyperlink(string newCaption)
        {
            WellelinHyperlink NewControl = new WellelinHyperlink(ParentWellelinView);

            NewControl.Caption = newCaption;

            this.Controls.Add(NewControl);

            this.LeftControls.Add(NewControl);
            WellelinRecalcControls();

            return NewControl;
        }

        public WellelinControl AddWellelinLabelControl(string newCaption)
        {
            WellelinLabelControl NewControl = new WellelinLabelControl(ParentWellelinView);

            NewControl.Caption = newCaption;

            this.Controls.Add(NewControl);

            this.LeftControls.Add(NewControl);
            WellelinRecalcControls();
            return NewControl;
        }

        /// <summary>
        /// The caption argument is not used for an image control.
        /// </summary>
        public WellelinControl AddWellelinImageControl(string newCaption)
        {
            WellelinImageControl NewControl = new WellelinImageControl(ParentWellelinView);

            this.Controls.Add(NewControl);

            this.LeftControls.Add(NewControl);
            WellelinRecalcControls();
            return NewControl;
        }

        public WellelinControl AddWellelinGroupBox(string newCaption)
        {
            WellelinGroupBox NewControl = new WellelinGroupBox(ParentWellelinView);

            NewControl.Caption = newCaption;

            this.Controls.Add(NewControl);

            this.LeftControls.Add(NewControl);
            WellelinRecalcControls();

            return NewControl;
        }

        /// <summary>
        /// The caption argument is not used here. The nested container starts in vertical layout
        /// with its own 10 by 10 scaled size.
        /// </summary>
        public WellelinControl AddWellelinLayoutContainer(string newCaption)
        {
            WellelinLayoutContainer NewControl = new WellelinLayoutContainer(ParentWellelinView);

            this.Controls.Add(NewControl);

            this.LeftControls.Add(NewControl);
            WellelinRecalcControls();

            return NewControl;
        }

        #endregion
    }
}
