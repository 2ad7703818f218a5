using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.InteropServices;

namespace ObroVik.SharePoint.Design {
    /// <summary>
    /// Shows a controls collection as "(Collection)" in the grid, like the framework's
    /// collections; its items are added and removed in the designer's pane.
    /// </summary>
    [ComVisible(false)]
    public class ALLEDEXRibbonControlCollectionConverter : TypeConverter {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) {
            if (destinationType == typeof(string) && value is ALLEDEXRibbonControlCollection) {
                return "(Collection)";
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
