/*
 * Writes a gallery as a "Gallery" element: the base attributes, its ElementDimensions and Width,
 * then one child element for each button in Controls, each numbered with a Sequence attribute.
 * Before writing a child it gives the child this gallery and this gallery's FullId as NameSpace,
 * so the child takes its size from the gallery.
 */
using System.Collections.Generic;
using System.Xml.Linq;
namespace ObroVik.SharePoint
{
  /// <summary>
  /// Gallery whose Controls must all be gallery buttons, since the loop casts each item to
  /// ALLEDEXGalleryButtonDescriptor.
  /// </summary>
  internal class ALLEDEXGalleryDescriptor : ALLEDEXVisualControlDescriptor, IInnerControlsContainer
  {
    public ALLEDEXRibbonGalleryElementSize ElementDimensions = ALLEDEXRibbonGalleryElementSize.Size16by16;
    public int Width = 10;
    
    private IList<ALLEDEXControlDescriptor> controls = null;
    public IList<ALLEDEXControlDescriptor> Controls
    {
      get { return controls; }
      set { controls = value; }
    }
    public override void AddAttributes(XElement controlElement)
    {
      base.AddAttributes(controlElement);
     
      controlElement.Add(new XAttribute("ElementDimensions", this.ElementDimensions.ToString()));
      controlElement.Add(new XAttribute("Width", Width.ToString()));
      int i = 0;
      XElement element = null;
      // Controls must be set before AddAttributes runs; an empty list writes no children.
      foreach (ALLEDEXGalleryButtonDescriptor descriptor in this.Controls)
      {
        i++;
        // These assignments must come before descriptor.AddAttributes, which reads Gallery to
        // choose its ElementDimensions.
        descriptor.Gallery = this;
        descriptor.NameSpace = FullId;
        element = new XElement(descriptor.Tag);
        descriptor.AddAttributes(element);
        // Sequence counts from 1 in list order, so three buttons get 1, 2 and 3.
        element.Add(new XAttribute("Sequence", i.ToString()));
        controlElement.Add(element);
      }
    }
    public override string Tag
    {
      get { return "Gallery"; }
    }
    string IInnerControlsContainer.CollectionName
    {
      get { return "Controls"; }
    }
  }
}
