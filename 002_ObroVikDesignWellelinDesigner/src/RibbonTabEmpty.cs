using System.Windows.Forms;
using System.Drawing;

namespace ObroVik.Design.WellelinDesigner {
    /// <summary>
    /// Represents the invisible dragged WellelinControl.
    /// </summary>
    public class RibbonTabEmpty : WellelinControl {
        /// <summary>
        /// Initializes a new instance of the RibbonTabEmpty object.
        /// </summary>
        /// <param name="ParentView">Specifies the RibbonTabView object that owns the RibbonTabEmpty control.</param>
        public RibbonTabEmpty(RibbonTabView ParentView) : base() {
            // Kept at a 1×1 minimum so it can hold a position while dragging without taking any
            // space.
            ParentRibbonTabView = ParentView;
            MinimumSize = new Size(GetSizeFromDpiInt(1), GetSizeFromDpiInt(1));
            HelperTextAllowed = false;
            IsMouseOverInvalidate = false;
            EnabledStateAllowed = false;
            ExpandAllowed = false;
        }

        internal override void SetControlMinimumSize() {
            MinimumSize = new Size(1, 1);
        }
        internal override void SetControlSize() {
            this.Size = MinimumSize;
        }

        /// <summary>
        /// Painting is suppressed on purpose so the placeholder stays invisible.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e) {
        }
    }
}
