/*
 * Describes a split button whose menu items are held in Controls, written as a "SplitButton"
 * element: the base attributes, the three menu flags, then MenuAlt when it is non-empty.
 * AddAttributes does not write the child controls; the explicit IInnerControlsContainer member
 * names their collection "Controls".
 */
using System.Collections.Generic;
using System.Xml.Linq;
namespace ObroVik.SharePoint
{
  internal class ALLEDEXSplitButtonDescriptor : ALLEDEXVisualControlDescriptor, IInnerControlsContainer, IMenuContainer
  {
    private int menuMaxWidth = 0;
    public bool CacheMenuVersions = false;
    public string MenuAlt = string.Empty;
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
      // All three flags are always present as lowercase "true" or "false", even at their false
      // defaults.
      controlElement.Add(new XAttribute("CacheMenuVersions", this.CacheMenuVersions ? "true" : "false"));
      controlElement.Add(new XAttribute("PopulateDynamically", this.PopulateDynamically ? "true" : "false"));
      controlElement.Add(new XAttribute("PopulateOnlyOnce", this.PopulateOnlyOnce ? "true" : "false"));
      if (!string.IsNullOrEmpty(this.MenuAlt))
        controlElement.Add(new XAttribute("MenuAlt", this.MenuAlt));
    }

    public override string Tag
    {
      get { return "SplitButton"; }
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
