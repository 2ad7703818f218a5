/*
 * A placeholder entry for an office menu view that draws nothing and opts out of helper text,
 * hover repaint, enabled-state handling and expanding. Its size always equals its minimum size.
 */
namespace ObroVik.Design.WellelinDesigner
{
    using System.Drawing;
    using System.Windows.Forms;

    public class RibbonOfficeMenuEmpty : WellelinControl
    {
        // Methods
        public RibbonOfficeMenuEmpty(RibbonOfficeMenuView ParentView) {
            base.ParentOfficeMenuView = ParentView;
            // The constructor scales the one-pixel minimum through GetSizeFromDpiInt, while
            // SetControlMinimumSize later sets a plain 1 by 1.
            base.MinimumSize = new Size(this.GetSizeFromDpiInt(1f), this.GetSizeFromDpiInt(1f));
            base.HelperTextAllowed = false;
            base.IsMouseOverInvalidate = false;
            base.EnabledStateAllowed = false;
            base.ExpandAllowed = false;
        }
        
        internal override void SetControlMinimumSize() {
            base.MinimumSize = new Size(1, 1);
        }
        
        internal override void SetControlSize() {
            this.Size = base.MinimumSize;
        }
        
        protected override void OnPaint(PaintEventArgs e) {
        }
    }
}
