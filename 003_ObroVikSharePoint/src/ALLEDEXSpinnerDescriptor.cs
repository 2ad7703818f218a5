/*
 * Writes a "Spinner" element: the base attributes, then its stepping, arrow, default value and
 * input options, then one Unit child for each non-null entry in Units. Each Unit child is filled
 * by ALLEDEXUnitDescriptor.AddAttributes, which returns the element so it can be added in the same
 * call.
 */
using System.Collections.Generic;
using System.Xml.Linq;
namespace ObroVik.SharePoint
{
  internal class ALLEDEXSpinnerDescriptor : ALLEDEXVisualControlDescriptor
  {
    public List<ALLEDEXUnitDescriptor> Units = null;
    public int AccelerationInterval = 1;
    public string AltDownArrow = string.Empty;
    public string AltUpArrow = string.Empty;
    public string DefaultUnit = string.Empty;
    public decimal DefaultValue = 0;
    public bool ImeEnabled = false;
    public int MultiplierInterval = 10;

    public override void AddAttributes(XElement controlElement)
    {
      base.AddAttributes(controlElement);
      controlElement.Add(new XAttribute("AccelerationInterval", AccelerationInterval.ToString()));
      // The arrow texts and DefaultUnit are optional and are skipped when null or empty, while the
      // numeric and boolean options are always written.
      if (!string.IsNullOrEmpty(AltDownArrow))
        controlElement.Add(new XAttribute("AltDownArrow", AltDownArrow));
      if (!string.IsNullOrEmpty(AltUpArrow))
        controlElement.Add(new XAttribute("AltUpArrow", AltUpArrow));
      if (!string.IsNullOrEmpty(DefaultUnit))
        controlElement.Add(new XAttribute("DefaultUnit", DefaultUnit));
      controlElement.Add(new XAttribute("DefaultValue", DefaultValue.ToString()));
      controlElement.Add(new XAttribute("ImeEnabled", ImeEnabled ? "true" : "false"));
      controlElement.Add(new XAttribute("MultiplierInterval", MultiplierInterval.ToString()));

      if (Units != null)
      {
        foreach (ALLEDEXUnitDescriptor d in Units)
        {
          // Null entries in Units are skipped, and a null Units list writes no Unit children at
          // all.
          if (d != null)
          {
            controlElement.Add(d.AddAttributes(new XElement("Unit")));
          }
        }
      }
    }

    public override string Tag
    {
      get { return "Spinner"; }
    }

  }
}
