/*
 * Writes a "Label" element whose optional ForId is qualified with the label's NameSpace: NameSpace
 * "Grp" and ForId "Box1" give "Grp.Box1".
 */
using System.Xml.Linq;
namespace ObroVik.SharePoint
{
  internal class ALLEDEXLabelDescriptor : ALLEDEXVisualControlDescriptor
  {
    public string ForId = string.Empty;

    public override void AddAttributes(XElement controlElement)
    {
      if (!string.IsNullOrEmpty(ForId))
        controlElement.Add(new XAttribute("ForId", NameSpace + "." + ForId));
      base.AddAttributes(controlElement);
    }

    public override string Tag
    {
      get { return "Label"; }
    }

  }
}
