/*
 * Describes one button inside a gallery; when written, it takes its size from the owning gallery
 * if one is set, and adds InnerHTML only when that is non-empty.
 */
using System.Xml.Linq;
namespace ObroVik.SharePoint
{
  internal class ALLEDEXGalleryButtonDescriptor : ALLEDEXVisualControlDescriptor
  {
    public ALLEDEXRibbonGalleryElementSize ElementDimensions = ALLEDEXRibbonGalleryElementSize.Size48by48;
    public string InnerHTML = string.Empty;
    public ALLEDEXGalleryDescriptor Gallery = null;

    public override void AddAttributes(XElement controlElement)
    {
      base.AddAttributes(controlElement);

      // ALLEDEXGalleryDescriptor.AddAttributes sets Gallery before calling this method, so all of
      // a gallery's buttons share its size; this class's own ElementDimensions is used only when
      // Gallery is null.
      if (Gallery != null)
        controlElement.Add(new XAttribute("ElementDimensions", Gallery.ElementDimensions.ToString()));
      else
        controlElement.Add(new XAttribute("ElementDimensions", ElementDimensions.ToString()));
      if (!string.IsNullOrEmpty(InnerHTML))
        controlElement.Add(new XAttribute("InnerHTML", InnerHTML));
      
    }
    public override string Tag
    {
      get { return "GalleryButton"; }
    }

  }
}
