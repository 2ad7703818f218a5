/*
 * Writes a "TextBox" element, putting its own attributes before the ones the base class adds.
 */
using System.Xml.Linq;
namespace ObroVik.SharePoint
{
  internal class ALLEDEXTextBoxDescriptor : ALLEDEXVisualControlDescriptor
  {
    public bool ImeEnabled = false;
    public int MaxLength = 0;
    public bool ShowAsLabel = false;
    public int Width = 0;

    public override void AddAttributes(XElement controlElement)
    {
      controlElement.Add(new XAttribute("ImeEnabled", this.ImeEnabled ? "true" : "false"));
      controlElement.Add(new XAttribute("ShowAsLabel", this.ShowAsLabel ? "true" : "false"));
      // MaxLength and Width are written only when positive, so their default of 0 leaves both
      // attributes off; the two flags are always written as "true" or "false".
      if(this.MaxLength > 0)
        controlElement.Add(new XAttribute("MaxLength", this.MaxLength.ToString()));
      if (this.Width > 0)
        controlElement.Add(new XAttribute("Width", this.Width.ToString()));
      base.AddAttributes(controlElement);
    }

    public override string Tag
    {
      get { return "TextBox"; }
    }

  }
}
