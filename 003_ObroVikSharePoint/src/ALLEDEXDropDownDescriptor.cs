/*
 * Describes a ribbon drop-down, written as a "DropDown" element: the base attributes first, then
 * the three menu flags, an optional AltArrow, the FullId of InitialItem and the Width. Its items
 * are held in Controls and named "Controls" for IInnerControlsContainer; AddAttributes does not
 * write them.
 */
using System.Collections.Generic;
using System.Xml.Linq;
namespace ObroVik.SharePoint
{
  internal class ALLEDEXDropDownDescriptor : ALLEDEXVisualControlDescriptor, IInnerControlsContainer, IMenuContainer
  {
    private int menuMaxWidth = 0;
    /// <summary>
    /// Width defaults to 100 and, unlike AltArrow, is always written, even when left unchanged.
    /// </summary>
    public int Width = 100;
    public string AltArrow = string.Empty;
    public ALLEDEXRibbonCustomControl InitialItem = null;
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
      // All three flags appear on every element as "true" or "false".
      controlElement.Add(new XAttribute("CacheMenuVersions", this.CacheMenuVersions ? "true" : "false"));
      controlElement.Add(new XAttribute("PopulateDynamically", this.PopulateDynamically ? "true" : "false"));
      controlElement.Add(new XAttribute("PopulateOnlyOnce", this.PopulateOnlyOnce ? "true" : "false"));
      if (!string.IsNullOrEmpty(this.AltArrow))
        controlElement.Add(new XAttribute("AltArrow", this.AltArrow));

      // InitialItem must wrap an ALLEDEXControlDescriptor; its FullId is written as the initial
      // selection.
      if (InitialItem != null)
      {
        controlElement.Add(new XAttribute("InitialItem", (InitialItem.Descriptor as ALLEDEXControlDescriptor).FullId));
      }
      controlElement.Add(new XAttribute("Width", Width.ToString()));
    }

    public override string Tag
    {
      get { return "DropDown"; }
    }

    public int MenuMaxWidth
    {
      get { return menuMaxWidth; }
      set { menuMaxWidth = value; }
    }

    /// <summary>
    /// Explicitly implemented, so the name is visible only when the object is used as an
    /// IInnerControlsContainer.
    /// </summary>
    string IInnerControlsContainer.CollectionName
    {
      get { return "Controls"; }
    }

  }
}
