/*
 * The arrow at the right of the bottom pane's header: it shows whether a click minimizes or
 * restores the pane, in a normal and a hot (mouse over) look.
 */
using System.Drawing;
using System.Windows.Forms;

namespace ObroVik.Design
{
    /// <summary>
    /// A label whose Image DesignerPaneManager switches between the four arrows.
    /// </summary>
    internal class TopHeader : Label
    {
        private static Image LoadArrow(string name)
        {
            using (System.IO.Stream stream = typeof(TopHeader).Assembly.GetManifestResourceStream(
                "ObroVik.Design.resources.TopHeader." + name + ".png"))
            {
                return stream == null ? null : new Bitmap(stream);
            }
        }

        private readonly Image normalArrowDown = LoadArrow("ArrowDown");
        private readonly Image normalArrowDownHot = LoadArrow("ArrowDownHot");
        private readonly Image normalArrowUp = LoadArrow("ArrowUp");
        private readonly Image normalArrowUpHot = LoadArrow("ArrowUpHot");

        public Image NormalArrowDown
        {
            get { return this.normalArrowDown; }
        }

        public Image NormalArrowDownHot
        {
            get { return this.normalArrowDownHot; }
        }

        public Image NormalArrowUp
        {
            get { return this.normalArrowUp; }
        }

        public Image NormalArrowUpHot
        {
            get { return this.normalArrowUpHot; }
        }
    }
}
