/*
 * Limits a reference-type property of a ribbon control to visible buttons or toggle buttons that
 * sit directly inside a menu section, where the section is a direct child of the edited control.
 * ReferenceConverter builds its drop-down from the designer's components of the property type and
 * calls IsValueAllowed for each candidate. That override rebuilds the candidate list from the
 * context's instance on every call and keeps it in the converter's fields. GetProperties exposes
 * the browsable properties of the chosen control, so it can be expanded in the grid.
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
    public class ALLEDEXSelectedItemConverter : ReferenceConverter
    {
        /// <summary>
        /// Reassigned from the context each time IsValueAllowed sees a ribbon control. It holds the
        /// last such instance.
        /// </summary>
        private ALLEDEXRibbonCustomControl instance;
        /// <summary>
        /// Cleared at the start of every IsValueAllowed call, so candidates from an earlier
        /// instance never carry over.
        /// </summary>
        private List<ALLEDEXRibbonCustomControl> controlList = new List<ALLEDEXRibbonCustomControl>();

        /// <summary>
        /// This code supports the .NET Framework infrastructure and is not intended to be used directly from your code.
        /// Represents an instance of this converter class. 
        /// </summary>
        /// <param name="type">type.</param>
        public ALLEDEXSelectedItemConverter(Type type)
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
            // Returning true lets the grid show an expand arrow for the referenced control.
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
            // Only properties marked browsable are returned. A null reference returns null, so
            // there is nothing to expand.
            if (value != null)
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
                if (instance.AsRibbon.Controls != null)
                {
                    foreach (ALLEDEXRibbonCustomControl ctrl in instance.AsRibbon.Controls)
                    {
                        // Only menu sections are searched. Other direct children are never
                        // candidates, and controls nested deeper than the section's own children
                        // are not reached.
                        if (ctrl is ALLEDEXRibbonMenuSection)
                        {
                            foreach (ALLEDEXRibbonCustomControl control in ctrl.AsRibbon.Controls)
                            {
                                // Hidden controls are skipped. A visible control must also be a
                                // button or a toggle button.
                                if (control.AsRibbon.Visible)
                                {
                                    if (control is ALLEDEXRibbonButton || control is ALLEDEXRibbonToggleButton)
                                    {
                                        controlList.Add(control);
                                    }
                                }
                            }
                        }

                    }

                }
            }
            // A value that is not a ribbon control becomes null through 'as', and null is never in
            // the list, so it is rejected. Example: a visible button in a section of the edited
            // control is allowed; the same button made invisible is not.
            if (controlList.Count > 0 && controlList.Contains(value as ALLEDEXRibbonCustomControl))
                return true;

            return false;
        }
    }
}
