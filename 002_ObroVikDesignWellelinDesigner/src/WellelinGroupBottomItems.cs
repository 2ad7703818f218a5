/*
 * Holds a vertical stack of controls that belongs to a WellelinGroup. Each AddWellelin method
 * builds one kind of control for the group's view, sets its caption where that kind takes one, and
 * adds it to both Controls and LeftControls. It then calls WellelinRecalcControls, which restacks
 * the visible children from the top. SetControlSize takes its width from the parent's
 * MinimumChildControlsWidth, less this control's X and 2 pixels. It takes its height from
 * WellelinService.GetLatestBottomPosition, so it grows with the stack only when SetControlSize is
 * called again.
 */
using System.Windows.Forms;
using System.Drawing;

namespace ObroVik.Design.WellelinDesigner
{
    public class WellelinGroupBottomItems : WellelinControl
    {
        #region private-fields
        /// <summary>
        /// The owning group. It is set only by the constructor.
        /// </summary>
        internal WellelinGroup ParentWellelinGroup;
        #endregion

        #region public-fields
        /// <summary>
        /// The constructor adds this control to no parent. TopControlsInterspace of 1 is the Y
        /// where WellelinRecalcControls places the first visible child.
        /// </summary>
        internal WellelinGroupBottomItems(WellelinView ParentView, WellelinGroup ParentGroup)
        {
            IsDragAndDropAllowed = false;

            ParentWellelinView = ParentView;
            ParentWellelinGroup = ParentGroup;

            TopControlsInterspace = 1;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // The background is filled before base.OnPaint, so whatever the base draws lands on
            // top of it.
            using (SolidBrush bush = new SolidBrush(GetBackgroundColor()))
                e.Graphics.FillRectangle(bush, this.DisplayRectangle);

            base.OnPaint(e);
        }
        #endregion

        #region protected
        /// <summary>
        /// Nothing is registered here, so the drag-and-drop lists stay empty for this container.
        /// </summary>
        protected override void FillDragAndDropDefaultsLists()
        {

        }
        
        internal override void SetControlSize()
        {
            // Example: a parent MinimumChildControlsWidth of 200 with this control at X=5 gives a
            // width of 193. Without a parent, the previous MinimumChildControlsWidth is kept.
            if (this.Parent != null)
                MinimumChildControlsWidth = (this.Parent as WellelinControl).MinimumChildControlsWidth - this.Location.X - 2;
            this.Size = new Size(MinimumChildControlsWidth, WellelinService.GetLatestBottomPosition(this));
        }

        internal override void WellelinRecalcControls()
        {
            // Example: TopControlsInterspace 1 and visible children 20 and 30 high give tops of 1
            // and 24, leaving TopPosition at 57. Hidden children take no space, and each gap is 3
            // pixels.
            int TopPosition = TopControlsInterspace;
            foreach (WellelinControl ctr in LeftControls)
            {
                if (ctr.Visible)
                {
                    ctr.Location = new Point(this.DisplayRectangle.X + 1, TopPosition);
                    TopPosition += ctr.Size.Height + 3;
                }
            }
        }
        #endregion

        #region public
        /// <summary>
        /// Controls.Add makes the WinForms parent link, and LeftControls is the list the layout
        /// walks; both are needed for the child to show and be stacked. None of these methods calls
        /// SetControlSize, so this container's own size is not updated here.
        /// </summary>
        public WellelinControl AddWellelinGroupButton(string newCaption)
        {
            WellelinGroupButton newControl = new WellelinGroupButton(ParentWellelinView);
            newControl.Caption = newCaption;

            this.Controls.Add(newControl);
            LeftControls.Add(newControl);
            WellelinRecalcControls();
            return newControl;
        }

        public WellelinControl AddWellelinCheckBox(string newCaption)
        {
            WellelinCheckBox newControl = new WellelinCheckBox(ParentWellelinView);
            newControl.Caption = newCaption;

            this.Controls.Add(newControl);
            LeftControls.Add(newControl);
            WellelinRecalcControls();
            return newControl;
        }

        public WellelinControl AddWellelinEditBox(string newCaption)
        {
            WellelinEditBox newControl = new WellelinEditBox(ParentWellelinView);
            newControl.Caption = newCaption;

            this.Controls.Add(newControl);
            LeftControls.Add(newControl);
            WellelinRecalcControls();
            return newControl;
        }

        public WellelinControl AddWellelinComboBox(string newCaption)
        {
            WellelinComboBox newControl = new WellelinComboBox(ParentWellelinView);
            newControl.Caption = newCaption;

            this.Controls.Add(newControl);
            LeftControls.Add(newControl);
            WellelinRecalcControls();
            return newControl;
        }

        public WellelinControl AddWellelinDropDown(string newCaption)
        {
            WellelinDropDown newControl = new WellelinDropDown(ParentWellelinView);
            newControl.Caption = newCaption;

            this.Controls.Add(newControl);
            LeftControls.Add(newControl);
            WellelinRecalcControls();
            return newControl;
        }

        public WellelinControl AddWellelinRadioGroup(string newCaption)
        {
            WellelinRadioGroup newControl = new WellelinRadioGroup(ParentWellelinView);
            newControl.Caption = newCaption;

            this.Controls.Add(newControl);
            LeftControls.Add(newControl);
            WellelinRecalcControls();
            return newControl;
        }

        public WellelinControl AddWellelinHyperlink(string newCaption)
        {
            WellelinHyperlink newControl = new WellelinHyperlink(ParentWellelinView);
            newControl.Caption = newCaption;

            this.Controls.Add(newControl);
            LeftControls.Add(newControl);
            WellelinRecalcControls();
            return newControl;
        }

        public WellelinControl AddWellelinLabelControl(string newCaption)
        {
            WellelinLabelControl newControl = new WellelinLabelControl(ParentWellelinView);
            newControl.Caption = newCaption;

            this.Controls.Add(newControl);
            LeftControls.Add(newControl);
            WellelinRecalcControls();
            return newControl;
        }

        /// <summary>
        /// The image control is created with no caption, so newCaption is not used.
        /// </summary>
        public WellelinControl AddWellelinImageControl(string newCaption)
        {
            WellelinImageControl newControl = new WellelinImageControl(ParentWellelinView);
            
            this.Controls.Add(newControl);
            LeftControls.Add(newControl);
            WellelinRecalcControls();
            return newControl;
        }

        public WellelinControl AddWellelinGroupBox(string newCaption)
        {
            WellelinGroupBox newControl = new WellelinGroupBox(ParentWellelinView);
            newControl.Caption = newCaption;

            this.Controls.Add(newControl);
            LeftControls.Add(newControl);
            WellelinRecalcControls();
            return newControl;
        }

        /// <summary>
        /// newCaption is not used for the layout container either.
        /// </summary>
        public WellelinControl AddWellelinLayoutContainer(string newCaption)
        {
            WellelinLayoutContainer newControl = new WellelinLayoutContainer(ParentWellelinView);

            this.Controls.Add(newControl);
            LeftControls.Add(newControl);
            WellelinRecalcControls();
            return newControl;
        }
        #endregion
    }
}
