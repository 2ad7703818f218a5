/*
 * Describes a ribbon combo box and writes it as a "ComboBox" element. AddAttributes writes the
 * base attributes first, then the menu flags, an optional AltArrow, the FullId of InitialItem, and
 * the width and typing options. The list items live in Controls, exposed through
 * IInnerControlsContainer under the name "Controls"; AddAttributes does not write them.
 */
using System.Collections.Generic;
using System.Xml.Linq;
namespace ObroVik.SharePoint
{
  internal class ALLEDEXComboBoxDescriptor : ALLEDEXVisualControlDescriptor, IInnerControlsContainer, IMenuContainer
  {
    private int menuMaxWidth = 0;
    /// <summary>
    /// Width defaults to 100 and is always written, even when left unchanged.
    /// </summary>
    public int Width = 100;
    public bool AllowFreeForm = false;
    public bool AutoComplete = true;
    public int AutoCompleteDelay = 100;
    public string AltArrow = string.Empty;
    public ALLEDEXRibbonCustomControl InitialItem = null;
    public bool CacheMenuVersions = false;
    public bool ImeEnabled = false;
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
      // Booleans are written as the lowercase strings "true" and "false" and are never omitted, so
      // false defaults still appear on the element.
      controlElement.Add(new XAttribute("CacheMenuVersions", this.CacheMenuVersions ? "true" : "false"));
      controlElement.Add(new XAttribute("PopulateDynamically", this.PopulateDynamically ? "true" : "false"));
      controlElement.Add(new XAttribute("PopulateOnlyOnce", this.PopulateOnlyOnce ? "true" : "false"));
      // AltArrow is optional: a null or empty value writes no attribute.
      if (!string.IsNullOrEmpty(this.AltArrow))
        controlElement.Add(new XAttribute("AltArrow", this.AltArrow));

      // InitialItem must wrap an ALLEDEXControlDescriptor, or the FullId access throws.
      if (InitialItem != null)
      {
        controlElement.Add(new XAttribute("InitialItem", (InitialItem.Descriptor as ALLEDEXControlDescriptor).FullId));
      }
      controlElement.Add(new XAttribute("Width", Width.ToString()));
      controlElement.Add(new XAttribute("AllowFreeForm", this.AllowFreeForm ? "true" : "false"));
      controlElement.Add(new XAttribute("AutoComplete", this.AutoComplete ? "true" : "false"));
      controlElement.Add(new XAttribute("AutoCompleteDelay", AutoCompleteDelay.ToString()));
      controlElement.Add(new XAttribute("ImeEnabled", this.ImeEnabled ? "true" : "false"));
    }
    public override string Tag
    {
      get { return "ComboBox"; }
    }
    public int MenuMaxWidth
    {
      get { return menuMaxWidth; }
      set { menuMaxWidth = value; }
    }

    /// <summary>
    /// Explicit interface member: it is reachable only through an IInnerControlsContainer
    /// reference, not on the class itself.
    /// </summary>
    string IInnerControlsContainer.CollectionName
    {
      get { return "Controls"; }
    }

  }
}
