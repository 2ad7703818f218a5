/*
 * Writes an "InsertTable" control, adding its two menu section titles after the base attributes.
 */
using System.Xml.Linq;
namespace ObroVik.SharePoint
{
  internal class ALLEDEXInsertTableDescriptor : ALLEDEXVisualControlDescriptor
  {
    public string MenuSectionInitialTitle = string.Empty;
    public string MenuSectionTitle = string.Empty;

    public override void AddAttributes(XElement controlElement)
    {
      base.AddAttributes(controlElement);
      // Both titles are always written, so a title that was never set appears as an empty
      // attribute value.
      controlElement.Add(new XAttribute("MenuSectionInitialTitle", this.MenuSectionInitialTitle));
      controlElement.Add(new XAttribute("MenuSectionTitle", this.MenuSectionTitle));
    }

    public override string Tag
    {
      get { return "InsertTable"; }
    }

  }
}
