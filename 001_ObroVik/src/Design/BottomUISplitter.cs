/*
 * The splitter between Visual Studio's designer view and the bottom pane.
 */
using System.Windows.Forms;

namespace ObroVik.Design
{
    /// <summary>
    /// DesignerSurface docks it at the bottom and sets MinSize/MinExtra from the pane's heights.
    /// </summary>
    public class BottomUISplitter : Splitter
    {
    }
}
