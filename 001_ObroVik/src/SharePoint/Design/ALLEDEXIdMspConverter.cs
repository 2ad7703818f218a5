/*
 * Suggests IdMsp values for ribbon items, using the layout data held by the root SPModuleDesigner
 * in CMDUITabs, a tree of tabs, groups and nested controls. A tab is offered every tab id in that
 * data. A group is offered the group ids of the tab matching its parent tab's IdMsp. Other
 * controls are offered the ids of controls with the same XmlType found under their owner in the
 * data. Ids that siblings already use are left out of the suggestions. The list is not exclusive,
 * and values convert as plain strings with empty text stored as null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;

namespace ObroVik.SharePoint.Design {
	[System.Runtime.InteropServices.ComVisible(false)]
	public class ALLEDEXIdMspConverter : TypeConverter {

		public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) {
            // Holds the IdMsp values already set on the owner's controls. It is used only to
            // filter suggestions and is never returned; fullIdList is the result.
            List<string> ret = new List<string>();
            List<string> fullIdList = new List<string>();
            IDesignerHost host = context.GetService(typeof(IDesignerHost)) as IDesignerHost;
            if (context != null && host != null) {
                SPModuleDesigner designer = host.GetDesigner(host.RootComponent) as SPModuleDesigner;
                if (designer != null) {
                    if (context.Instance is ALLEDEXRibbonTab) {
                        foreach (SPModuleDesigner.RibbonTabUIData tab in designer.CMDUITabs) {
                            fullIdList.Add(tab.Id);
                        }
                    } else if (context.Instance is ALLEDEXRibbonGroup) {
                        ALLEDEXRibbonGroup group = context.Instance as ALLEDEXRibbonGroup;
                        // Groups are offered choices only when their owning collection belongs to
                        // a tab.
                        if (((ALLEDEXRibbonCustomControl)group).AsRibbon.Collection != null && ((ALLEDEXRibbonCustomControl)group).AsRibbon.Collection.Owner is ALLEDEXRibbonTab) {
                            ALLEDEXRibbonTab tab = ((ALLEDEXRibbonCustomControl)group).AsRibbon.Collection.Owner as ALLEDEXRibbonTab;
                            foreach (IADXSPRibbonComponent g in tab.Controls) {
                                if (!string.IsNullOrEmpty(g.IdMsp)) {
                                    ret.Add(g.IdMsp);
                                }
                            }
                            // If the parent tab has no IdMsp there is no tab data to match, so no
                            // groups are suggested.
                            if (!string.IsNullOrEmpty(tab.IdMsp)) {
                                foreach (SPModuleDesigner.RibbonTabUIData utab in designer.CMDUITabs) {
                                    if (utab.Id == tab.IdMsp) {
                                        foreach (SPModuleDesigner.RibbonGroupUIData g in utab.Groups) {
                                            if (!ret.Contains(g.Id)) {
                                                fullIdList.Add(g.Id);
                                            }
                                        }
                                        // Stops at the first tab whose id matches, so a duplicate
                                        // tab id in the data is never read.
                                        break;
                                    }
                                }
                            }
                        }
                    } else if (context.Instance is ALLEDEXRibbonCustomControl) {
                        ALLEDEXRibbonCustomControl customControl = context.Instance as ALLEDEXRibbonCustomControl;
                        if (customControl.AsRibbon.Collection != null) {
                            ALLEDEXRibbonCustomControl collOwner = customControl.AsRibbon.Collection.Owner;
                            // The owner's IdMsp is the key used to locate the owner inside the
                            // layout data.
                            string ownerControlId = collOwner.AsRibbon.IdMsp;
                            foreach (IADXSPRibbonComponent g in collOwner.AsRibbon.Controls) {
                                if (!string.IsNullOrEmpty(g.IdMsp)) {
                                    ret.Add(g.IdMsp);
                                }
                            }
                            // When the owner is a group, every tab's groups are searched. The
                            // break below exits only the group loop, so a matching group id in a
                            // later tab also contributes ids.
                            if (collOwner is ALLEDEXRibbonGroup) {
                                foreach (SPModuleDesigner.RibbonTabUIData utab in designer.CMDUITabs) {
                                    foreach (SPModuleDesigner.RibbonGroupUIData g in utab.Groups) {
                                        if (g.Id == ownerControlId) {
                                            foreach (SPModuleDesigner.RibbonControlUIData rcd in g.Controls) {
                                                // Only entries with the same XmlType as the edited
                                                // control are offered, so a control sees ids of its
                                                // own kind.
                                                if (!ret.Contains(rcd.Id) && rcd.XmlType == customControl.AsRibbon.XmlType) {
                                                    fullIdList.Add(rcd.Id);
                                                }
                                            }
                                            break;
                                        }
                                    }
                                }
                            } else {
                                // For controls nested below another control, the tab is the item's
                                // root, and its IdMsp selects the tab data to search.
                                ALLEDEXRibbonTab tab = customControl.AsRibbon.Root as ALLEDEXRibbonTab;
                                if (!string.IsNullOrEmpty(tab.IdMsp) && customControl.AsRibbon.Collection != null) {
                                    foreach (SPModuleDesigner.RibbonTabUIData utab in designer.CMDUITabs) {
                                        if (utab.Id == tab.IdMsp) {
                                            collOwner = customControl.AsRibbon.Collection.Owner;
                                            // Walks up through owning controls until it reaches a
                                            // group or the chain ends; the group's IdMsp then
                                            // picks the group data.
                                            while (collOwner != null && !(collOwner is ALLEDEXRibbonGroup) && collOwner.AsRibbon.Collection != null) {
                                                collOwner = collOwner.AsRibbon.Collection.Owner;
                                            }
                                            if (collOwner is ALLEDEXRibbonGroup) {
                                                foreach (SPModuleDesigner.RibbonGroupUIData g in utab.Groups) {
                                                    if (g.Id == collOwner.AsRibbon.IdMsp) {
                                                        // Searches the matched group's control tree for the
                                                        // immediate owner, and its children become the
                                                        // candidate ids.
                                                        SPModuleDesigner.RibbonControlUIData ownerData = FindParentControlData(ownerControlId, g.Controls);
                                                        // If the owner is not in the layout data, nothing is
                                                        // added for this tab.
                                                        if (ownerData == null) { break; }
                                                        foreach (SPModuleDesigner.RibbonControlUIData rcd in ownerData.Controls) {
                                                            if (!ret.Contains(rcd.Id) && rcd.XmlType == customControl.AsRibbon.XmlType) {
                                                                fullIdList.Add(rcd.Id);
                                                            }
                                                        }
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return new TypeConverter.StandardValuesCollection(fullIdList);
		}

        /// <summary>
        /// Depth-first search that returns the first control with the given Id, checking each entry
        /// before its children, or null if no entry in the collection or its descendants matches.
        /// For example, with A containing B and B containing C, looking up "C" visits A, then B,
        /// then C and returns C.
        /// </summary>
        private SPModuleDesigner.RibbonControlUIData FindParentControlData(string controlId, List<SPModuleDesigner.RibbonControlUIData> collection) {
            SPModuleDesigner.RibbonControlUIData ret = null;
            foreach (SPModuleDesigner.RibbonControlUIData controlData in collection) {
                if (controlData.Id == controlId) {
                    ret = controlData;
                    break;
                } else if (controlData.Controls.Count > 0) {
                    SPModuleDesigner.RibbonControlUIData tmp = FindParentControlData(controlId, controlData.Controls);
                    if (tmp != null) {
                        ret = tmp;
                        break;
                    }
                }
            }
            return ret;
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) {
            return (sourceType == typeof(string)) || base.CanConvertFrom(context, sourceType);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) {
            return (destinationType == typeof(string)) || base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        /// Null comes back as null, empty text becomes null and other strings come back unchanged.
        /// Values that are not strings go to the base converter.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value) {
            if (value != null) {
                string tmp = value as string;
                if (tmp == null) {
                    return base.ConvertFrom(context, culture, value);
                } else if (tmp.Length == 0) {
                    return null;
                }
            }
            return value;
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType) {
            if (destinationType == typeof(string)) {
                // A null value is shown as empty text, and any other value is returned as it is.
                return value ?? string.Empty;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// Not exclusive, so the user may type an id that is not in the suggestion list.
        /// </summary>
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context) {
			return false;
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context) {
			return true;
		}
	}
}
