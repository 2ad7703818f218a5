/*
 * Ribbon check box descriptor named "CheckBox" whose AddAttributes adds nothing beyond what the
 * base class writes.
 */
using System.Xml.Linq;
namespace ObroVik.SharePoint
{
  internal class ALLEDEXCheckBoxDescriptor : ALLEDEXVisualControlDescriptor
  {
    public override void AddAttributes(XElement controlElement)
    {
      base.AddAttributes(controlElement);
    }
    public override string Tag
    {
      get { return "CheckBox"; }
    }

  }
}
