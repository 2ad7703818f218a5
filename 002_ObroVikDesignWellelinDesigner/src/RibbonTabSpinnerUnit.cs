/*
 * A zero-size control that paints nothing and carries a list of abbreviation strings. It can be
 * reordered among units and dropped only onto a RibbonTabSpinner.
 */
using System.Windows.Forms;
using System.Drawing;

namespace ObroVik.Design.WellelinDesigner
{
    public class RibbonTabSpinnerUnit : WellelinControl
    {
        private string[] abbreviations = new string[0];
        /// <summary>
        /// Setting the list stores the array as given and asks the parent, if there is one, to
        /// repaint. The default is an empty array rather than null.
        /// </summary>
        public string[] Abbreviations { get { return this.abbreviations; } set { this.abbreviations = value; if (this.Parent != null) { this.Parent.Invalidate(); } } }

        protected override void FillDragAndDropDefaultsLists()
        {
            DragAndDropShuffles.Add(typeof(RibbonTabSpinnerUnit));
            DragAndDropParents.Add(typeof(RibbonTabSpinner));
        }


        public RibbonTabSpinnerUnit(RibbonTabView ParentView)
            : base()
        {
            this.ParentRibbonTabView = ParentView;
            this.MinimumSize = new Size(0, 0);
            this.HelperTextAllowed = false;
            this.IsMouseOverInvalidate = false;
            this.EnabledStateAllowed = false;
            this.ExpandAllowed = false;
        }

        /// <summary>
        /// The minimum size and the actual size are both always 0×0.
        /// </summary>
        internal override void SetControlMinimumSize()
        {
            this.MinimumSize = new Size(0, 0);
        }

        internal override void SetControlSize()
        {
            this.Size = this.MinimumSize;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
        }
    }
}
