/*
 * Describes a flyout anchor that opens a menu of inner controls, written as a "FlyoutAnchor"
 * element. AddAttributes adds only the three menu flags after the base attributes; the menu items
 * held in Controls are not written here.
 */
using System.Collections.Generic;
using System.Xml.Linq;
namespace ObroVik.SharePoint
{
  internal class ALLEDEXFlyoutAnchorDescriptor : ALLEDEXVisualControlDescriptor, IInnerControlsContainer, IMenuContainer
  {
    private int menuMaxWidth = 0;
    public bool CacheMenuVersions = false;
    public bool PopulateDynamically = false;
    public bool PopulateOnlyOnce = false;

    private IList<ALLEDEXControlDescriptor> controls = null;
    public IList<ALLEDEXControlDescriptor> Controls
    {
      get { return controls; }
      set { controls = value; }
    }
    public override void AddAttributes(XElement controlElement)
    {
      base.AddAttributes(controlElement);
      // Each flag is always present as lowercase "true" or "false", so a flyout at its defaults
      // still carries three false attributes.
      controlElement.Add(new XAttribute("CacheMenuVersions", this.CacheMenuVersions ? "true" : "false"));
      controlElement.Add(new XAttribute("PopulateDynamically", this.PopulateDynamically ? "true" : "false"));
      controlElement.Add(new XAttribute("PopulateOnlyOnce", this.PopulateOnlyOnce ? "true" : "false"));
    }

    public override string Tag
    {
      get { return "FlyoutAnchor"; }
    }

    public int MenuMaxWidth
    {
      get { return menuMaxWidth; }
      set { menuMaxWidth = value; }
    }

    string IInnerControlsContainer.CollectionName
    {
      get { return "Controls"; }
    }

  }
}
