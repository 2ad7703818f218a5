/*
 * Plain data for a ribbon group: title, description, template, controls, command scripts, parent
 * id, image and sequence, with no serialization code of its own.
 */
using System.Collections.Generic;
namespace ObroVik.SharePoint
{
  internal class ALLEDEXGroupDescriptor : ALLEDEXRibbonDescriptor
  {
    public string Title = string.Empty;
    public string Description = string.Empty;
    public ALLEDEXGroupTemplateDescriptor Template = null;
    public IList<ALLEDEXControlDescriptor> Controls = null;
    public string CommandJavaScript = string.Empty;
    public string EnableCommandJavaScript = string.Empty;
    public string ParentId = string.Empty;
    public ALLEDEXImageDescriptor Image = null;
    public int Sequence = 1001;    
  }
}
