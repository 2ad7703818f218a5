/*
 * Lists the template alias names that a ribbon control being edited in a property grid may use,
 * taken from the ribbon group that contains it. GetStandardValues reaches the module designer
 * through the designer host and finds the group's UI data in the designer's CMDUITabs. If the
 * control's direct owner is a group, it searches for that group's IdMsp. Otherwise it takes the
 * tab whose id matches the root tab and searches for the nearest group found by walking up the
 * owners. It then splits that group's semicolon-separated "alias=mode" text and keeps the aliases
 * whose mode the control supports. The list is non-exclusive and conversions pass text through
 * unchanged, turning an empty string into null, so a typed alias is also accepted.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.ComponentModel.Design;
using System.Globalization;

namespace ObroVik.SharePoint.Design
{
    /// <summary>
    /// Provides the template aliases available for a ribbon control.
    /// </summary>
    [ComVisible(false)]
    public class ALLEDEXTemplateAliasConverter : TypeConverter
    {
        /// <summary>
        /// This code supports the .NET Framework infrastructure and is not intended to be used directly from your code.
        /// Gets a collection that contains the set of standard values for the data type.
        /// </summary>
        /// <param name="context">context.</param>
        /// <returns>table of standard values.</returns>
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            List<string> controlNames = new List<string>();
            // Collects the alias names that are returned. It stays empty whenever a lookup step
            // below finds nothing, so the grid shows an empty list instead of failing.
            List<string> tmplNames = new List<string>();

            // The host comes from the context's service provider. Without a context, host is null
            // and the empty list is returned.
            IDesignerHost host = context != null ? context.GetService(typeof(IDesignerHost)) as IDesignerHost : null;
            if (context != null && host != null)
            {
                // Only the module designer holds CMDUITabs, the tab and group UI data that carries
                // the template aliases. If the root component has any other designer, the result
                // is null and no aliases are listed.
                SPModuleDesigner desModule = (host.GetDesigner(host.RootComponent) as SPModuleDesigner);

                if (desModule != null && context.Instance is ALLEDEXRibbonCustomControl)
                {
                    ALLEDEXRibbonCustomControl instance = (context.Instance as ALLEDEXRibbonCustomControl);
                    // A control that is not in a collection has no owner to search from, so
                    // nothing is listed for it.
                    if (instance.AsRibbon.Collection != null)
                    {
                        // The direct container of the edited control. Its IdMsp is the group id
                        // searched for when this owner is itself a group.
                        ALLEDEXRibbonCustomControl owner = instance.AsRibbon.Collection.Owner;
                        string idMsp = owner.AsRibbon.IdMsp;

                        foreach (IADXSPRibbonComponent componentGroup in owner.AsRibbon.Controls)
                        {
                            if (!String.IsNullOrEmpty(componentGroup.IdMsp))
                                controlNames.Add(componentGroup.IdMsp);
                        }

                        SPModuleDesigner.RibbonGroupUIData dataGroup = null;

                        // When the owner is a group, its id is matched against the groups of every
                        // tab. Otherwise only the tab matching the root tab is searched, and the
                        // group is found by climbing the chain of owners.
                        if (owner is ALLEDEXRibbonGroup)
                        {
                            foreach (SPModuleDesigner.RibbonTabUIData dataTab in desModule.CMDUITabs)
                            {
                                foreach (SPModuleDesigner.RibbonGroupUIData dataGr in dataTab.Groups)
                                {
                                    if (dataGr.Id == idMsp)
                                    {
                                        dataGroup = dataGr;
                                        // The break leaves only the inner group loop and the outer
                                        // tab loop keeps running. If several tabs contain a group
                                        // with this id, the last match found is kept.
                                        break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // The root of the control tree is taken as a tab. Its IdMsp selects
                            // the single tab whose groups are searched.
                            ALLEDEXRibbonTab tabRoot = instance.AsRibbon.Root as ALLEDEXRibbonTab;

                            if (!String.IsNullOrEmpty(tabRoot.IdMsp) && instance.AsRibbon.Collection != null)
                            {
                                foreach (SPModuleDesigner.RibbonTabUIData dataTab in desModule.CMDUITabs)
                                {
                                    if (dataTab.Id == tabRoot.IdMsp)
                                    {
                                        ALLEDEXRibbonCustomControl ownerGroup = instance.AsRibbon.Collection.Owner;
                                        // Each step moves to the owner of the current control's
                                        // collection. Climbing stops at the first group or, when a
                                        // control has no collection, with null. For example, a
                                        // button in a menu in a split button in a group resolves
                                        // to that group.
                                        while (ownerGroup != null && !(ownerGroup is ALLEDEXRibbonGroup))
                                        {
                                            if (ownerGroup.AsRibbon.Collection != null)
                                                ownerGroup = ownerGroup.AsRibbon.Collection.Owner;
                                            else
                                                ownerGroup = null;
                                        }
                                        if (ownerGroup is ALLEDEXRibbonGroup)
                                        {
                                            foreach (SPModuleDesigner.RibbonGroupUIData dataGr in dataTab.Groups)
                                            {
                                                if (dataGr.Id == ownerGroup.AsRibbon.IdMsp)
                                                {
                                                    dataGroup = dataGr;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // If no matching group was found, dataGroup stays null and the returned
                        // list is empty.
                        if (dataGroup != null)
                        {
                            // The aliases text holds entries separated by ';', each written as
                            // alias=DisplayMode. For example, "a=Large; b=Menu" splits into
                            // "a=Large" and " b=Menu".
                            string[] tmplNameAndTypes = dataGroup.TemplateAliases.Split(';');

                            if (tmplNameAndTypes.Length > 0)
                            {
                                string tmp;
                                int idx;
                                foreach (string tmplNameAndType in tmplNameAndTypes)
                                {
                                    // Trimming removes spaces around the whole entry. Empty
                                    // pieces, such as the one after a trailing ';', are skipped.
                                    tmp = tmplNameAndType.Trim();
                                    if (!String.IsNullOrEmpty(tmp))
                                    {
                                        // idx > 0 requires at least one character before '='.
                                        // Entries with no '=' or starting with '=' are dropped.
                                        idx = tmp.IndexOf('=');
                                        // The text after the first '=' becomes a display mode, and
                                        // the alias is kept only if the edited control supports
                                        // that mode. Tracing "a=Large": idx is 1, the mode text is
                                        // "Large" and the alias is "a".
                                        if (idx > 0 && instance.AsRibbon.IsDisplayModeSupported(GetControlDisplayMode(tmp.Substring(idx + 1, tmp.Length - idx - 1))))
                                        {
                                            tmplNames.Add(tmp.Substring(0, idx));
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return new StandardValuesCollection(tmplNames);
        }

        private String GetRibbonDisplayMode(ALLEDEXControlDisplayMode controlMode)
        {
            switch (controlMode)
            {
                case ALLEDEXControlDisplayMode.Image16Only:
                    return "Small";
                case ALLEDEXControlDisplayMode.Image16AndCaption:
                    return "Medium";
                case ALLEDEXControlDisplayMode.Image32AndCaption:
                    return "Large";
                case ALLEDEXControlDisplayMode.CaptionOnly:
                    return "Menu";
                default:
                    return String.Empty;
            }
        }

        /// <summary>
        /// Matching is exact and case-sensitive. "large" or " Large" map to None; the second case
        /// comes from an entry like "a= Large", because only the whole entry is trimmed.
        /// </summary>
        private ALLEDEXControlDisplayMode GetControlDisplayMode(String displayMode)
        {
            switch (displayMode)
            {
                case "Small":
                    return ALLEDEXControlDisplayMode.Image16Only;
                case "Medium":
                    return ALLEDEXControlDisplayMode.Image16AndCaption;
                case "Large":
                    return ALLEDEXControlDisplayMode.Image32AndCaption;
                case "Menu":
                    return ALLEDEXControlDisplayMode.CaptionOnly;
                default:
                    return ALLEDEXControlDisplayMode.None;
            }
        }

        /// <summary>
        /// This code supports the .NET Framework infrastructure and is not intended to be used directly from your code.
        /// Determines if this converter can convert an object from a certain status.
        /// </summary>
        /// <param name="context">context.</param>
        /// <param name="sourceType">source Type.</param>
        /// <returns>can convert or not.</returns>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // Accepting String lets text typed in the grid be passed to ConvertFrom.
            return sourceType == typeof(String) || base.CanConvertFrom(context, sourceType);
        }

        /// <summary>
        /// This code supports the .NET Framework infrastructure and is not intended to be used directly from your code.
        /// Determines if this converter can convert an object from a certain status.
        /// </summary>
        /// <param name="context">context.</param>
        /// <param name="destinationType">target Type.</param>
        /// <returns>can convert or not.</returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return (destinationType == typeof(String)) || base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        /// This code supports the .NET Framework infrastructure and is not intended to be used directly from your code.
        /// Converts an object (from string).
        /// </summary>
        /// <param name="context">context.</param>
        /// <param name="culture">Culture info.</param>
        /// <param name="value">object.</param>
        /// <returns>converted object.</returns>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // A non-string value goes to the base converter. An empty string becomes null, which
            // clears the property. Any other string is returned as typed, without being checked
            // against the alias list.
            if (value != null)
            {
                String strValue = value as String;

                if (strValue == null)
                {
                    return base.ConvertFrom(context, culture, value);
                }
                else if (strValue.Length == 0)
                {
                    return null;
                }
            }
            return value;
        }

        /// <summary>
        /// This code supports the .NET Framework infrastructure and is not intended to be used directly from your code.
        /// Converts an object.
        /// </summary>
        /// <param name="context">context.</param>
        /// <param name="culture">Culture info.</param>
        /// <param name="value">object.</param>
        /// <param name="destinationType">target Type.</param>
        /// <returns>converted object.</returns>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType != typeof(String))
            {
                return base.ConvertTo(context, culture, value, destinationType);
            }

            // Null is shown as empty text. Any other value is returned as the same object rather
            // than through ToString.
            return value == null ? String.Empty : value;
        }

        /// <summary>
        /// This code supports the .NET Framework infrastructure and is not intended to be used directly from your code.
        /// Determines if the <see cref="StandardValuesCollection">standard values</see> returned from <see cref="GetStandardValues"/>.
        /// Is an exclusive list or not.
        /// </summary>
        /// <param name="context">context.</param>
        /// <returns>Does the <see cref="StandardValuesCollection"/> returned from <see cref="GetStandardValues"/>
        /// constitute an exclusive list of values?</returns>
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            // Returning false keeps the field editable, so an alias missing from the list can
            // still be typed. This matches the pass-through in ConvertFrom.
            return false;
        }

        /// <summary>
        /// This code supports the .NET Framework infrastructure and is not intended to be used directly from your code.
        /// Determines if this converter supports a standard set of values that can be picked from a choice list using context.
        /// </summary>
        /// <param name="context">context.</param>
        /// <returns>Does this converter support a standard set of values that can be picked from a choice list?</returns>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            // Returning true makes the grid show a drop-down filled by GetStandardValues.
            return true;
        }
    }
}
