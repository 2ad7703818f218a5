/*
 * Ribbon button descriptor that only sets the element name to "Button"; all attributes come from
 * the base class.
 */
namespace ObroVik.SharePoint
{
  internal class ALLEDEXButtonDescriptor : ALLEDEXVisualControlDescriptor
  {
    public override string Tag
    {
      get { return "Button"; }
    }
  }
}
