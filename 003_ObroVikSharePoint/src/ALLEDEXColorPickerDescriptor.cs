/*
 * Writes a color picker: after the base attributes it fills a separate Color element for each
 * ALLEDEXColorDescriptor and puts them all under one Colors child.
 */
using System.Xml.Linq;
namespace ObroVik.SharePoint
{
  internal class ALLEDEXColorPickerDescriptor : ALLEDEXVisualControlDescriptor
  {
    public ALLEDEXColorDescriptor[] Colors = null;

    public override void AddAttributes(XElement controlElement)
    {
      base.AddAttributes(controlElement);
      // A null Colors array writes no Colors element, while an empty array still writes an empty
      // one.
      if (Colors != null)
      {
        XElement el;
        XElement colEl = new XElement("Colors");
        foreach (ALLEDEXColorDescriptor cd in Colors)
        {
          el= new XElement("Color");
          cd.AddAttributes(el);
          colEl.Add(el);
        }
        controlElement.Add(colEl);
      }
    }

    public override string Tag
    {
      get { return "ColorPicker"; }
    }

  }
}
