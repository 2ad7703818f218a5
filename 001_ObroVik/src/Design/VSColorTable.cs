/*
 * The colours of Visual Studio's tool-window renderer, with the tool-window border colour for the
 * strips' borders and separators.
 */
using System.Drawing;
using System.Windows.Forms;

namespace ObroVik.Design
{
    internal class VSColorTable : ProfessionalColorTable
    {
        private ProfessionalColorTable vsColors;
        private Color borderColor;

        public VSColorTable(ProfessionalColorTable vsColors, Color borderColor)
        {
            this.vsColors = vsColors;
            this.borderColor = borderColor;
        }

        public override Color ToolStripBorder { get { return this.borderColor; } }
        public override Color MenuBorder { get { return this.borderColor; } }
        public override Color SeparatorDark { get { return this.borderColor; } }
        public override Color ToolStripGradientBegin { get { return this.vsColors.ToolStripGradientBegin; } }
        public override Color ToolStripGradientMiddle { get { return this.vsColors.ToolStripGradientMiddle; } }
        public override Color ToolStripGradientEnd { get { return this.vsColors.ToolStripGradientEnd; } }
        public override Color ToolStripDropDownBackground { get { return this.vsColors.ToolStripDropDownBackground; } }
        public override Color MenuItemBorder { get { return this.vsColors.MenuItemBorder; } }
        public override Color MenuItemSelected { get { return this.vsColors.MenuItemSelected; } }
        public override Color ImageMarginGradientBegin { get { return this.vsColors.ImageMarginGradientBegin; } }
        public override Color ImageMarginGradientMiddle { get { return this.vsColors.ImageMarginGradientMiddle; } }
        public override Color ImageMarginGradientEnd { get { return this.vsColors.ImageMarginGradientEnd; } }
        public override Color ButtonSelectedHighlight { get { return this.vsColors.ButtonSelectedHighlight; } }
        public override Color ButtonSelectedBorder { get { return this.vsColors.ButtonSelectedBorder; } }
        public override Color ButtonSelectedGradientBegin { get { return this.vsColors.ButtonSelectedGradientBegin; } }
        public override Color ButtonSelectedGradientMiddle { get { return this.vsColors.ButtonSelectedGradientMiddle; } }
        public override Color ButtonSelectedGradientEnd { get { return this.vsColors.ButtonSelectedGradientEnd; } }
        public override Color ButtonPressedGradientBegin { get { return this.vsColors.ButtonPressedGradientBegin; } }
        public override Color ButtonPressedGradientMiddle { get { return this.vsColors.ButtonPressedGradientMiddle; } }
        public override Color ButtonPressedGradientEnd { get { return this.vsColors.ButtonPressedGradientEnd; } }
        public override Color ButtonCheckedGradientBegin { get { return this.vsColors.ButtonCheckedGradientBegin; } }
        public override Color ButtonCheckedGradientMiddle { get { return this.vsColors.ButtonCheckedGradientMiddle; } }
        public override Color ButtonCheckedGradientEnd { get { return this.vsColors.ButtonCheckedGradientEnd; } }
    }
}
