/*
 * Describes one measurement unit of a spinner. It fills the element it is given with the unit's
 * name, range, precision and step, plus one UnitAbbreviation child for each abbreviation.
 */
using System.Xml.Linq;
namespace ObroVik.SharePoint
{
  internal class ALLEDEXUnitDescriptor : ALLEDEXRibbonDescriptor
  {
    public string[] Abbreviations = null;
    public string Name = string.Empty;
    public decimal MinimumValue = 0;
    public decimal MaximumValue = 0;
    public int DecimalDigits = 0;
    public double Interval = 1;

    public XElement AddAttributes(XElement controlElement)
    {
      controlElement.Add(new XAttribute("Name", this.Name));
      controlElement.Add(new XAttribute("MinimumValue", this.MinimumValue.ToString()));
      controlElement.Add(new XAttribute("MaximumValue", this.MaximumValue.ToString()));
      controlElement.Add(new XAttribute("DecimalDigits", this.DecimalDigits.ToString()));
      controlElement.Add(new XAttribute("Interval", this.Interval.ToString()));
      // Abbreviations are numbered from 1 in array order: {"pt", "px"} yields Sequence 1 for "pt"
      // and Sequence 2 for "px". A null array adds no children.
      if (Abbreviations != null)
      {
        int i = 0;
        foreach (string a in Abbreviations)
        {
          i++;
          controlElement.Add(
            new XElement("UnitAbbreviation", 
                new XAttribute("Sequence", i.ToString()),
                 new XAttribute("Value", a)
            )
          );
        }
      }
      // Returning the same element lets ALLEDEXSpinnerDescriptor fill a new Unit element and add
      // it in a single call.
      return controlElement;
    }
  }
}
