/*
 * Ribbon toggle button descriptor that only sets the element name to "ToggleButton".
 */
namespace ObroVik.SharePoint
{
  internal class ALLEDEXToggleButtonDescriptor : ALLEDEXVisualControlDescriptor
  {
    public override string Tag
    {
      get { return "ToggleButton"; }
    }
  }
}
