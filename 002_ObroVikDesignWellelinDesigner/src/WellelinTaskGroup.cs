/*
 * A task-pane group for the designer: it draws a caption with a dashed underline and optional
 * helper text, and stacks its category children below them. ResizeBaseRectangle derives three
 * stacked rectangles (caption, helper text, controls) from text measurements.
 * WellelinRecalcControls places the visible children from the top of the controls rectangle, sets
 * the group height and then relays out the parent. CurrentTaskSizes pushes one task height into
 * every task of every category. SetCurrentTaskSizesToTaskSizes picks the largest allowed size and
 * steps down while the last category reaches the view's bottom edge. Setting MinimumSize also
 * makes the enclosing column recompute its width through its tab.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using WinFormsApplication = System.Windows.Forms.Application;
namespace ObroVik.Design.WellelinDesigner
{
    /// <summary>
    /// Hidden from the toolbox and from COM.
    /// </summary>
    [ToolboxItem(false), ComVisible(false)]
    public class WellelinTaskGroup : WellelinControl
    {
        private bool showCaption = true;
        /// <summary>
        /// These rectangles are rebuilt by ResizeBaseRectangle on every paint and relayout, so
        /// values assigned elsewhere do not last.
        /// </summary>
        internal Rectangle CaptionRectangle;
        internal Rectangle HelperTextRectangle;
        private Rectangle controlsRectangle;
        private AllowedTaskSizesEnum allowedTaskSizes;
        private TaskSizesHeight currentTaskSizes;

        internal Rectangle ControlsRectangle
        {
            get { return controlsRectangle; }
            set { controlsRectangle = value; }
        }
        /// <summary>
        /// There is no equality check, so every assignment repaints and relays out. When false, the
        /// helper text moves to the top, but the measured caption height is still subtracted from
        /// the controls height.
        /// </summary>
        public bool ShowCaption
        {
            get { return showCaption; }
            set
            {
                showCaption = value;
                this.Invalidate();
                WellelinRecalcControls();
            }
        }
        /// <summary>
        /// Flag set; a change immediately reselects CurrentTaskSizes through
        /// SetCurrentTaskSizesToTaskSizes.
        /// </summary>
        public AllowedTaskSizesEnum AllowedTaskSizes
        {
            get { return allowedTaskSizes; }
            set
            {
                if (allowedTaskSizes != value)
                {
                    allowedTaskSizes = value;
                    SetCurrentTaskSizesToTaskSizes();
                }
            }
        }
        /// <summary>
        /// The enum value itself, cast to int and DPI-scaled, becomes each task's height. The
        /// foreach casts mean every child must be a WellelinTaskGroupCategory and every category
        /// child a WellelinTaskGroupTask, or an InvalidCastException is thrown.
        /// </summary>
        public TaskSizesHeight CurrentTaskSizes
        {
            get { return currentTaskSizes; }
            set
            {
                if (currentTaskSizes != value)
                {
                    currentTaskSizes = value;
                    // Layout is suspended while every task height changes, then each category and
                    // the group are resized once.
                    this.SuspendLayout();
                    foreach (WellelinTaskGroupCategory wellelinCategory in LeftControls)
                    {
                        foreach (WellelinTaskGroupTask wellelinTask in wellelinCategory.LeftControls)
                        {
                            wellelinTask.Height = Convert.ToInt32((GetSizeFromDpi((int)currentTaskSizes)));
                        }
                        wellelinCategory.WellelinRecalcControls();
                    }
                    SetControlSize();
                    this.ResumeLayout();
                }
            }
        }
        /// <summary>
        /// Small gives 223, Medium 260, and any other value 360, all DPI-scaled.
        /// </summary>
        internal int GetMaxItemWidthFromCurrentTaskSizes()
        {
            // This method must be used when Add or Remove control to group
            if (CurrentTaskSizes == TaskSizesHeight.Small)
            {
                return GetSizeFromDpiInt(223);
            }
            else if (CurrentTaskSizes == TaskSizesHeight.Medium)
            {
                return GetSizeFromDpiInt(260);
            }
            else
            {
                return GetSizeFromDpiInt(360);
            }
        }
        protected override void FillDragAndDropDefaultsLists()
        {
            // If this control dropped on this control then shuffle all controls
            DragAndDropShuffles.Add(typeof(WellelinGroup));
            DragAndDropShuffles.Add(typeof(WellelinTaskGroup));

            // This control can be dropped only on these controls
            DragAndDropParents.Add(typeof(WellelinFirstColumn));
            DragAndDropParents.Add(typeof(WellelinSecondColumn));

            // This control cannot be dropped on these controls 
            DragAndDropForbiddenParents.Add(typeof(WellelinTaskFormGroupTaskControls));
            DragAndDropForbiddenParents.Add(typeof(WellelinTaskFormGroup));
        }
        public WellelinTaskGroup(WellelinView ParentView)
        {
            ParentWellelinView = ParentView;
            HelperTextAllowed = true;
            ControlFont =
                new Font("Segoe UI", GetFontSizeFromDpi(10f), FontStyle.Bold);
            AllowedTaskSizes = AllowedTaskSizesEnum.Small | AllowedTaskSizesEnum.Medium | AllowedTaskSizesEnum.Large;
            // With no children yet, IsOutOfSize returns false, so the AllowedTaskSizes setter
            // above already selects Large whenever it runs, and this assignment then changes
            // nothing.
            CurrentTaskSizes = TaskSizesHeight.Large;
        }
        internal override void SetControlMinimumSize()
        {
            // If new control is selected from ToolBox
            Graphics g = CreateGraphics();
            // Set control minimum size width
            int minwidth = WellelinService.GetMaxWordLength(Caption, g, ControlFont);
            // The 223 floor is not DPI-scaled, unlike the widths in
            // GetMaxItemWidthFromCurrentTaskSizes.
            minwidth = Math.Max(223, minwidth);
            Font minTextFont = new Font("Segoe UI", GetFontSizeFromDpi(9f));
            // Text is wrapped at the current Width, so a narrower group measures taller.
            SizeF captionSize = g.MeasureString(Caption, ControlFont, this.Width);
            SizeF helperSize = new SizeF(0, 0);
            if (HelperText != null)
            {
                helperSize = g.MeasureString(HelperText, minTextFont, this.Width);
            }
            // An empty measurement falls back to 15 px, so a group without helper text still
            // reserves that row. Example: caption 19 px, no helper text gives a minimum height of
            // 15 + 19 + 10 = 44.
            if (helperSize.Height == 0)
            {
                helperSize.Height = 15;
            }
            minTextFont.Dispose();
            g.Dispose();
            MinimumSize = new Size(minwidth, Convert.ToInt32(helperSize.Height + captionSize.Height + 10));
        }

        /// <summary>
        /// After storing the value, the first enclosing column gets a zero minimum size and width
        /// and recomputes its children's widths; its tab then resizes the columns. The column width
        /// is therefore rebuilt from its contents and can shrink as well as grow.
        /// </summary>
        public override Size MinimumSize
        {
            get
            {
                return base.MinimumSize;
            }
            set
            {
                base.MinimumSize = value;
                WellelinControl firstWellelinControl = WellelinService.GetFirstIncludeColumn(this);
                if (firstWellelinControl != null)
                {
                    firstWellelinControl.MinimumSize = new Size(0, 0);
                    firstWellelinControl.Width = 0;
                    firstWellelinControl.WellelinResetControlsWidth();
                    if (firstWellelinControl is WellelinSecondColumn)
                    {
                        ((firstWellelinControl as WellelinSecondColumn).ParentWellelinTab).ResizeColums();
                    }
                    else if (firstWellelinControl is WellelinFirstColumn)
                    {
                        ((firstWellelinControl as WellelinFirstColumn).ParentWellelinTab).ResizeColums();
                    }
                }
            }
        }

        #region SetControlSize
        /// <summary>
        /// Width comes from the parent's MinimumChildControlsWidth, or from this group's own
        /// minimum width when there is no parent.
        /// </summary>
        internal override void SetControlSize()
        {
            if (this.Parent != null)
            {
                MinimumChildControlsWidth = ((this.Parent as WellelinControl)).MinimumChildControlsWidth;
            }
            else
            {
                MinimumChildControlsWidth = MinimumSize.Width;
            }
            // Set height to content size
            int groupheight = MinimumSize.Height;
            // With no children the current height is kept; otherwise the group ends 3 px below the
            // last child, matching WellelinRecalcControls.
            if (LeftControls.Count == 0)
            {
                groupheight = this.Height;
            }
            else
            {
                groupheight = (LeftControls[LeftControls.Count - 1].Bottom + 3);
            }
            this.Size = new Size(MinimumChildControlsWidth, groupheight);
            // Passes the new width on to the children.
            WellelinResetControlsWidth();
        }
        #endregion

        /// <summary>
        /// Hidden children are skipped and take no vertical space; visible ones are stacked one
        /// pixel in from the controls rectangle.
        /// </summary>
        internal override void WellelinRecalcControls()
        {
            // Sets ControlsRectangle and LeftRightDelta - Offset to complete recalc
            ResizeBaseRectangle();
            // Locate controls
            int y;
            y = ControlsRectangle.Top;
            foreach (WellelinControl Control in LeftControls)
            {
                if (Control.Visible)
                {
                    Control.Location = new Point(ControlsRectangle.X +1, y);
                    y += Control.Size.Height;
                }
            }
            // The group ends 3 px below the last visible child. The parent is then relaid out, so
            // every call climbs the parent chain.
            this.Height = y + 3;
            if (this.Parent != null)
            {
                ((this.Parent as WellelinControl)).WellelinRecalcControls();
            }
        }
        /// <summary>
        /// Caption sits at the top. Helper text sits 10 px below it, or at the top when the caption
        /// is hidden, and controls start 10 px below the helper text. Example with DisplayRectangle
        /// at the origin, caption 19 and helper 15: helper text covers 29 to 44 and controls start
        /// at 54.
        /// </summary>
        internal void ResizeBaseRectangle()
        {
            Graphics g = CreateGraphics();
            Font minTextFont = new Font("Segoe UI", GetFontSizeFromDpi(9f));
            SizeF captionSize = g.MeasureString(Caption, ControlFont, this.Width);
            SizeF helperSize = g.MeasureString(HelperText, minTextFont, this.Width);
            g.Dispose();
            minTextFont.Dispose();
            if (helperSize.Height == 0)
            {
                helperSize.Height = 15;
            }
            CaptionRectangle = new Rectangle(this.DisplayRectangle.X, this.DisplayRectangle.Y, this.Width,
                Convert.ToInt32(captionSize.Height));
            if (ShowCaption)
            {
                HelperTextRectangle = new Rectangle(CaptionRectangle.X, CaptionRectangle.Bottom + 10, this.Width,
                    Convert.ToInt32(helperSize.Height));
            }
            else
            {
                HelperTextRectangle = new Rectangle(this.DisplayRectangle.X, this.DisplayRectangle.Y, this.Width,
                    Convert.ToInt32(helperSize.Height));
            }
            ControlsRectangle = new Rectangle(HelperTextRectangle.X, HelperTextRectangle.Bottom + 10,
                HelperTextRectangle.Width, this.DisplayRectangle.Height - CaptionRectangle.Height - HelperTextRectangle.Height - 25);
        }
        /// <summary>
        /// Each call rebuilds the layout rectangles and finally calls WellelinRecalcControls, so
        /// every paint also relays out the group and its parents.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            SolidBrush brush = new SolidBrush(Color.White);
            StringFormat currFormat = new StringFormat();
            currFormat.Alignment = StringAlignment.Near;
            currFormat.LineAlignment = StringAlignment.Near;
            Pen objCollision = null;
            Font minTextFont = new Font("Segoe UI", GetFontSizeFromDpi(9f));
            // Resize CaptionRectangle, HelperTextRectangle and ControlsRectangle to fit actual size
            ResizeBaseRectangle();
            // Paint background
            e.Graphics.FillRectangle(brush, DisplayRectangle);
            // Paint Caption
            if (ShowCaption)
            {
                // Each brush is disposed before it is replaced, so only the last one is left for
                // the final Dispose.
                brush.Dispose();
                brush = new SolidBrush(Color.FromArgb(94,94,94));
                e.Graphics.DrawString(Caption,
                    ControlFont,
                    brush,
                    CaptionRectangle, currFormat);
                objCollision = new Pen(Color.FromArgb(215, 215, 215));
                // Two pixels on, two off, drawn 2 px below the caption and stopping 7 px short of
                // its right edge.
                float[] dashValues = new float[] { 2f, 2f };
                objCollision.DashPattern = dashValues;
                e.Graphics.DrawLine(objCollision, CaptionRectangle.Left, CaptionRectangle.Bottom + 2, CaptionRectangle.Right - 7, CaptionRectangle.Bottom + 2);
            }
            // Paint helperText
            if (HelperText != null && HelperText != "")
            {
                brush.Dispose();
                brush = new SolidBrush(Color.Black);
                e.Graphics.DrawString(HelperText,
                    minTextFont,
                    brush,
                    HelperTextRectangle, currFormat);
            }
            brush.Dispose();
            if (objCollision != null)
            {
                objCollision.Dispose();
            }
            objCollision = null;
            if (currFormat != null)
            {
                currFormat.Dispose();
            }
            currFormat = null;
            if (minTextFont != null)
            {
                minTextFont.Dispose();
            }
            minTextFont = null;
            base.OnPaint(e); //For partially visible controls                     
            // В конце перерисовка контролов, иначе группу начинает перемещать на 1-2 пикселя вверх при перемещении
            WellelinRecalcControls();
        }
        // For Add
        // Add new Category from ToolBox
        public WellelinControl AddWellelinTaskGroupCategory(string newCaption)
        {
            // The category starts 2 px narrower than the group and 35 px tall. It is added to both
            // Controls and LeftControls, because layout walks only LeftControls while WinForms
            // parenting uses Controls.
            int objWidth = this.Width - 2;
            WellelinTaskGroupCategory obj = new WellelinTaskGroupCategory(ParentWellelinView, this);
            obj.Size = new Size(objWidth, 35);
            obj.Left = 0;
            obj.Caption = newCaption;
            this.Controls.Add(obj);
            LeftControls.Add(obj);
            // width will be set from ParentWellelinSection
            WellelinRecalcControls();
            WellelinResetControlsWidth();
            return obj;
        }
        
        // If AllowedTaskSizes set changed
        internal void SetCurrentTaskSizesToTaskSizes()
        {
            // Current task size must be the widest as possible for current view
            if ((AllowedTaskSizes & AllowedTaskSizesEnum.Large) == AllowedTaskSizesEnum.Large)
            {
                this.SuspendLayout();
                CurrentTaskSizes = TaskSizesHeight.Large;

                if (IsOutOfSize())
                {
                    if ((AllowedTaskSizes & AllowedTaskSizesEnum.Medium) == AllowedTaskSizesEnum.Medium)
                    {
                        CurrentTaskSizes = TaskSizesHeight.Medium;
                    }

                    if (IsOutOfSize() && (AllowedTaskSizes & AllowedTaskSizesEnum.Small) == AllowedTaskSizesEnum.Small)
                    {
                        CurrentTaskSizes = TaskSizesHeight.Small;
                    }
                }
                this.ResumeLayout();
                return;
            }
            else if ((AllowedTaskSizes & AllowedTaskSizesEnum.Medium) == AllowedTaskSizesEnum.Medium)
            {
                this.SuspendLayout();
                CurrentTaskSizes = TaskSizesHeight.Medium;
                if (IsOutOfSize())
                {
                    if ((AllowedTaskSizes & AllowedTaskSizesEnum.Small) == AllowedTaskSizesEnum.Small)
                    {
                        CurrentTaskSizes = TaskSizesHeight.Small;
                    }
                }
                this.ResumeLayout();
                return;
            }
            else if ((AllowedTaskSizes & AllowedTaskSizesEnum.Small) == AllowedTaskSizesEnum.Small)
            {
                CurrentTaskSizes = TaskSizesHeight.Small;
            }
            this.ResumeLayout();
        }
        // Checks if there is any WellelinCategory that out of TaskPane bounds
        public bool IsOutOfSize()
        {
            // Only the last child is checked, and only when it is a category. Its bottom is
            // converted to screen coordinates and compared with the bottom of the view's client
            // area; touching that edge counts as out of size.
            if (LeftControls.Count != 0)
            {
                WellelinTaskGroupCategory lastCategory = LeftControls[LeftControls.Count - 1] as WellelinTaskGroupCategory;
                if (lastCategory != null)
                {
                    if (this.PointToScreen(new Point(0, lastCategory.Bottom)).Y >= ParentWellelinView.RectangleToScreen(ParentWellelinView.ClientRectangle).Bottom)
                    {
                        return true;
                    }
                }
            }
            return false;

        }
    }
}
