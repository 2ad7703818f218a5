/*
 * Describes a menu section, a titled block of inner controls inside a menu, written as a
 * "MenuSection" element. It derives from ALLEDEXControlDescriptor rather than the visual
 * descriptor and does not call base.AddAttributes. It therefore writes its own Id from FullId,
 * along with the title, the scroll flag, the display mode and an optional MaxHeight.
 */
using System.Collections.Generic;
using System.Xml.Linq;
namespace ObroVik.SharePoint
{
  internal class ALLEDEXMenuSectionDescriptor : ALLEDEXControlDescriptor, IInnerControlsContainer
  {
    public enum MenuDisplayModes
    {
      Menu = 0,
      Menu16 = 1,
      Menu32 = 2
    }

    public string Title = string.Empty;
    public bool Scrollable = true;
    public int MaxHeight = 0;
    public MenuDisplayModes DisplayMode = MenuDisplayModes.Menu;
    public ALLEDEXGalleryDescriptor Gallery = null;

    private IList<ALLEDEXControlDescriptor> controls = null;
    public IList<ALLEDEXControlDescriptor> Controls 
    { 
      get { return controls; } 
      set { controls = value; } 
    }
    public override void AddAttributes(XElement controlElement)
    {
      controlElement.Add(new XAttribute("Id", FullId));
      controlElement.Add(new XAttribute("Title", this.Title));
      controlElement.Add(new XAttribute("Scrollable", this.Scrollable ? "true" : "false"));
      // The enum name is written, for example "Menu32" rather than 2.
      controlElement.Add(new XAttribute("DisplayMode", DisplayMode.ToString()));

      if (MaxHeight > 0)
        controlElement.Add(new XAttribute("MaxHeight", MaxHeight.ToString()));
    }

    public override string Tag
    {
      get { return "MenuSection"; }
    }

    string IInnerControlsContainer.CollectionName
    {
      get { return "Controls"; }
    }

  }
}
