/*
 * A placeholder control for a command bar view that paints nothing and stays at its minimum size.
 * The constructor gives it a one-pixel minimum, scaled by DPI, and turns off helper text, hover
 * repaint, enabled state and expansion. Later size passes reset the minimum to a 1×1 size and copy
 * it into Size.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Security.Permissions;

#pragma warning disable 0618

namespace ObroVik.Design.WellelinDesigner
{
    // ********************************************
    //   CommandBarEmpty
    // ********************************************
    public class CommandBarEmpty : WellelinControl
    {
        //**********************************************************************************************
        //
        //  Constructors
        //
        //**********************************************************************************************
        public CommandBarEmpty(CommandBarView ParentView)
        {
            ParentCommandBarView = ParentView;
            MinimumSize = new Size(GetSizeFromDpiInt(1), GetSizeFromDpiInt(1));
            HelperTextAllowed = false;
            IsMouseOverInvalidate = false;
            EnabledStateAllowed = false;
            ExpandAllowed = false;
        }

        //**********************************************************************************************
        //
        //  Methods
        //
        //**********************************************************************************************
        internal override void SetControlMinimumSize()
        {
            // The constructor's minimum goes through GetSizeFromDpiInt, but this one does not, so
            // after a size pass the minimum is a plain 1×1 at any DPI.
            MinimumSize = new Size(1, 1);
        }

        internal override void SetControlSize()
        {
            this.Size = MinimumSize;
        }

        /// <summary>
        /// Left empty on purpose: no background is filled, and base.OnPaint is not called, so Paint
        /// event handlers are not raised either.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
        }
    }
}
