/*
 * Holds one entry of a color picker and writes its title, style and color as attributes; the
 * picker calls AddAttributes once per entry.
 */
using System.Drawing;
using System.Xml.Linq;
namespace ObroVik.SharePoint
{
  internal class ALLEDEXColorDescriptor : ALLEDEXControlDescriptor
  {
    public string Title = string.Empty;
    public string Style = string.Empty;
    public Color DisplayColor = Color.White;

    public override void AddAttributes(XElement controlElement)
    {
      controlElement.Add(new XAttribute("Title", this.Title));
      controlElement.Add(new XAttribute("Style", this.Style));
      // Each channel becomes two uppercase hex digits: "{0,2:X}" pads with a space and Replace
      // turns it into a zero, so R=10, G=255, B=0 gives "#0AFF00", and the default white gives
      // "#FFFFFF".
      string colorText = "#" +
                string.Format("{0,2:X}", DisplayColor.R).Replace(" ", "0") +
                string.Format("{0,2:X}", DisplayColor.G).Replace(" ", "0") +
                string.Format("{0,2:X}", DisplayColor.B).Replace(" ", "0");
      controlElement.Add(new XAttribute("Color", colorText));
      controlElement.Add(new XAttribute("DisplayColor", colorText));
    }

    public override string Tag
    {
      get { return "Color"; }
    }
  }
}
