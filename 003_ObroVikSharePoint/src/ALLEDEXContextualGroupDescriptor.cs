/*
 * Plain data for a contextual tab group: its title, tabs, color, command scripts, sequence and
 * location, with no serialization code of its own.
 */
using System.Collections.Generic;
namespace ObroVik.SharePoint
{
  internal class ALLEDEXContextualGroupDescriptor : ALLEDEXRibbonDescriptor
  {
    public string Title = string.Empty;
    public IList<ALLEDEXTabDescriptor> Tabs = null;
    public ALLEDEXContextualGroupColor Color = ALLEDEXContextualGroupColor.DarkBlue;
    public string CommandJavaScript = string.Empty;
    public string EnableCommandJavaScript = string.Empty;
    public int Sequence = 0;
    public ALLEDEXRibbons Location = ALLEDEXRibbons.None;
    public string ItemType = string.Empty;
  }
}
