/*
 * Offers as reference values only the controls held directly by the edited ribbon control. A value
 * expands in the grid only when it is a spinner unit. IsValueAllowed rebuilds its candidate list
 * from the context's instance on each call, with no filter on visibility or control type.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Runtime.InteropServices;
using System.Reflection;

namespace ObroVik.SharePoint.Design
{
    /// <summary>
    /// Controls the conversion between custom properties you create in derived custom controls.
    /// </summary>
    [ComVisible(false)]
    public class ALLEDEXDefaultUnitConverter : ReferenceConverter
    {
        /// <summary>
        /// Set to the context's ribbon control on each IsValueAllowed call. It keeps the last one
        /// seen.
        /// </summary>
        private ALLEDEXRibbonCustomControl instance;
        /// <summary>
        /// Emptied first on each IsValueAllowed call, so only the current instance's children
        /// count.
        /// </summary>
        private List<ALLEDEXRibbonCustomControl> controlList = new List<ALLEDEXRibbonCustomControl>();

        /// <summary>
        /// This code supports the .NET Framework infrastructure and is not intended to be used directly from your code.
        /// Represents an instance of this converter class. 
        /// </summary>
        /// <param name="type">type.</param>
        public ALLEDEXDefaultUnitConverter(Type type)
            : base(type)
        {
        }

        /// <summary>
        /// This code supports the .NET Framework infrastructure and is not intended to be used directly from your code.
        /// Gets a value indicating if properties supported
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// This code supports the .NET Framework infrastructure and is not intended to be used directly from your code.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="value"></param>
        /// <param name="attributes"></param>
        /// <returns></returns>
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            // Only spinner units expose their browsable properties. Any other value, and null,
            // returns null, so nothing expands.
            if (value is ALLEDEXRibbonSpinnerUnit)
                return TypeDescriptor.GetProperties(value, new Attribute[] { new BrowsableAttribute(true) });
            return null;
        }

        /// <summary>
        /// This code supports the .NET Framework infrastructure and is not intended to be used directly from your code.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="value"></param>
        protected override bool IsValueAllowed(ITypeDescriptorContext context, object value)
        {
            controlList.Clear();
            if (context != null && context.Instance is ALLEDEXRibbonCustomControl)
            {
                instance = context.Instance as ALLEDEXRibbonCustomControl;
                // Every direct child qualifies, whatever its type or visibility. Children of
                // children are not added.
                foreach (ALLEDEXRibbonCustomControl ctrl in instance.AsRibbon.Controls)
                {
                    controlList.Add(ctrl);
                }
            }
            // A value that is not a ribbon control becomes null through 'as' and is never found,
            // so it is refused.
            if (controlList.Count > 0 && controlList.Contains(value as ALLEDEXRibbonCustomControl))
                return true;

            return false;
        }
    }
}
