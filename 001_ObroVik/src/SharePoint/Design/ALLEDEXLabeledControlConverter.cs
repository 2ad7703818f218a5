/*
 * Limits a reference property of a ribbon control to its input siblings in the same ribbon group:
 * visible drop-downs, combo boxes, text boxes and spinners, excluding the control itself.
 * ReferenceConverter builds its candidates from the designer and asks IsValueAllowed about each
 * one. That override rebuilds controlList from the context's instance every time. GetProperties
 * lets the chosen control expand in the grid to show its browsable properties.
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
    public class ALLEDEXLabeledControlConverter : ReferenceConverter
    {
        /// <summary>
        /// Holds the last ribbon control seen in a context. It is reassigned on every
        /// IsValueAllowed call that has one.
        /// </summary>
        private ALLEDEXRibbonCustomControl instance;
        /// <summary>
        /// Rebuilt on every IsValueAllowed call, so it reflects only the current instance's group.
        /// </summary>
        private List<ALLEDEXRibbonCustomControl> controlList = new List<ALLEDEXRibbonCustomControl>();

        /// <summary>
        /// This code supports the .NET Framework infrastructure and is not intended to be used directly from your code.
        /// Represents an instance of this converter class. 
        /// </summary>
        /// <param name="type">type.</param>
        public ALLEDEXLabeledControlConverter(Type type)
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
            if (value != null)
                return TypeDescriptor.GetProperties(value, new Attribute[] { new BrowsableAttribute(true) });
            // Null yields no properties, so an empty reference shows no expand arrow.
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
                // The control's own Collection is used here, not AsRibbon.Collection. Only a
                // control whose direct owner is a group gets candidates; a control nested in a
                // menu or split button gets none.
                if (instance.Collection != null && instance.Collection.Owner is ALLEDEXRibbonGroup)
                {
                    ALLEDEXRibbonGroup group = instance.Collection.Owner as ALLEDEXRibbonGroup;
                    foreach (ALLEDEXRibbonCustomControl control in group.Controls)
                    {
                        // Equals removes the edited control itself, so it cannot reference itself.
                        // Hidden siblings are also removed.
                        if (control.AsRibbon.Visible && !control.Equals(instance))
                        {
                            // Only these four input control types qualify. Buttons, labels and
                            // other siblings are never offered.
                            if (control is ALLEDEXRibbonDropDown || control is ALLEDEXRibbonComboBox || control is ALLEDEXRibbonTextBox || control is ALLEDEXRibbonSpinner)
                            {
                                controlList.Add(control);
                            }
                        }                        
                    }
                }
            }
            // A value that is not a ribbon control casts to null, which never matches, so only the
            // siblings collected above are allowed.
            if (controlList.Count > 0 && controlList.Contains(value as ALLEDEXRibbonCustomControl))
                return true;

            return false;
        }
    }
}
