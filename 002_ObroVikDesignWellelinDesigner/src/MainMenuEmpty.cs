/*
 * A blank placeholder control for a MainMenuView that turns off helper text, hover repaint, the
 * enabled state and expansion. It keeps its size at a DPI-scaled 1 by 1 and draws nothing.
 */
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;

namespace ObroVik.Design.WellelinDesigner
{
    public class MainMenuEmpty : WellelinControl
    {
        #region Methods

        public MainMenuEmpty(MainMenuView ParentView)
        {
            this.ParentMainMenuView = ParentView;
            // The constructor's minimum is DPI-scaled, and SetControlMinimumSize resets it to the
            // same DPI-scaled 1 by 1.
            MinimumSize = new Size(GetSizeFromDpiInt(1), GetSizeFromDpiInt(1));
            HelperTextAllowed = false;
            IsMouseOverInvalidate = false;
            EnabledStateAllowed = false;
            this.ExpandAllowed = false;
        }

        internal override void SetControlMinimumSize()
        {
            this.MinimumSize = new Size(GetSizeFromDpiInt(1), GetSizeFromDpiInt(1));
        }
        internal override void SetControlSize()
        {
            // SetControlSize copies MinimumSize as it stands, so the size only returns to one
            // scaled pixel after SetControlMinimumSize has run.
            this.Size = MinimumSize;
        }

        /// <summary>
        /// base.OnPaint is deliberately not called, so none of WellelinControl's painting runs for
        /// this control.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
        }
        #endregion
    }
}
