using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.InteropServices;

namespace ObroVik.SharePoint.Design {
    /// <summary>
    /// Shows a spinner unit's abbreviations as one line, e.g. "cm;centimeter"; "(None)" when
    /// there are none. The list itself is edited with the string collection editor.
    /// </summary>
    [ComVisible(false)]
    public class ALLEDEXUnitAbbreviationCollectionConverter : TypeConverter {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) {
            if (destinationType == typeof(string) && value is ALLEDEXUnitAbbreviationCollection) {
                ALLEDEXUnitAbbreviationCollection abbreviations = (ALLEDEXUnitAbbreviationCollection)value;
                if (abbreviations.Count == 0) {
                    return "(None)";
                }
                string[] items = new string[abbreviations.Count];
                abbreviations.CopyTo(items, 0);
                return string.Join(";", items);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
