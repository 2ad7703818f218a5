/*
 * Describes a ribbon split button that remembers a recent choice, and writes it as an
 * "MRUSplitButton" element. AddAttributes first lets the base class write the shared attributes,
 * then adds the three menu flags, an optional MenuAlt and the FullId of InitialItem. Its child
 * controls sit in Controls, which the IInnerControlsContainer interface names "Controls";
 * AddAttributes does not write them.
 */
using System.Collections.Generic;
using System.Xml.Linq;
namespace ObroVik.SharePoint
{
  internal class ADXSPMRUSplitButtonDescriptor : ALLEDEXVisualControlDescriptor, IInnerControlsContainer, IMenuContainer
  {
    private int menuMaxWidth = 0;
    public ALLEDEXRibbonCustomControl InitialItem = null;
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
      // Each flag is always written as the lowercase text "true" or "false", so the element
      // carries all three even at their false defaults.
      controlElement.Add(new XAttribute("CacheMenuVersions", this.CacheMenuVersions ? "true" : "false"));
      controlElement.Add(new XAttribute("PopulateDynamically", this.PopulateDynamically ? "true" : "false"));
      controlElement.Add(new XAttribute("PopulateOnlyOnce", this.PopulateOnlyOnce ? "true" : "false"));
      // A null or empty MenuAlt leaves the attribute out entirely instead of writing an empty
      // value.
      if (!string.IsNullOrEmpty(this.MenuAlt))
        controlElement.Add(new XAttribute("MenuAlt", this.MenuAlt));
      // InitialItem is written as the FullId of the selected control's descriptor. That descriptor
      // must be an ALLEDEXControlDescriptor, or the cast yields null and FullId throws.
      if (InitialItem != null)
      {
        controlElement.Add(new XAttribute("InitialItem", (InitialItem.Descriptor as ALLEDEXControlDescriptor).FullId));
      }
    }

    public override string Tag
    {
      get { return "MRUSplitButton"; }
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
