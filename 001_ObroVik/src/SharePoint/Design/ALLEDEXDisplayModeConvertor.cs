/*
 * Presents an ALLEDEXControlDisplayMode property in the designer. When the value is shown as text,
 * a ribbon component inside a menu section shows the section's mode rather than its own, and one
 * inside a gallery always shows "(Not Supported)". Parsing maps the four mode names back to enum
 * values. The drop-down is built per control type, and only for components not placed in a menu
 * section. The list is exclusive, so the property grid allows only the listed entries.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;

using ObroVik.Projects.Common;

namespace ObroVik.SharePoint.Design {
    [System.Runtime.InteropServices.ComVisible(false)]
	public class ALLEDEXDisplayModeConvertor : TypeConverter {
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) {
			return true;
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) {
			// A null context, a value of another type or a non-string destination falls through to
			// the base converter.
			if (context != null && value is ALLEDEXControlDisplayMode && destinationType == typeof(string)) {
                // An instance that is not a ribbon component shows its plain mode text.
                IADXSPRibbonComponent component = context.Instance as IADXSPRibbonComponent;
                if (component != null && component.Collection != null) {
                    if (component.Collection.Owner is ALLEDEXRibbonMenuSection) {
                        // The owning section's mode decides the text. For example, a section set
                        // to Image32AndCaption holding a component that rejects that mode displays
                        // "(Not Supported)".
                        if (component.IsDisplayModeSupported((component.Collection.Owner as ALLEDEXRibbonMenuSection).DisplayMode)) {
                            return (component.Collection.Owner as ALLEDEXRibbonMenuSection).DisplayMode.ToString();
                        } else {
                            return "(Not Supported)";
                        }
                    } else if (component.Collection.Owner is ALLEDEXRibbonGallery) {
                        return "(Not Supported)";
                    }
                }

				ALLEDEXControlDisplayMode r = (ALLEDEXControlDisplayMode)value;
				return r.ToString();
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) {
			return true;
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) {
			if (value is string) {
				string s = (string)value;
				// Text matching none of the four names returns the enum's zero value instead of
				// failing.
				ALLEDEXControlDisplayMode ret = 0;
				if (Utilities.CompareOBDELIXStrings(s, "Image16Only")) {
					ret = ALLEDEXControlDisplayMode.Image16Only;
				} else if (Utilities.CompareOBDELIXStrings(s, "Image16AndCaption")) {
					ret = ALLEDEXControlDisplayMode.Image16AndCaption;
				} else if (Utilities.CompareOBDELIXStrings(s, "Image32AndCaption")) {
					ret = ALLEDEXControlDisplayMode.Image32AndCaption;
				} else if (Utilities.CompareOBDELIXStrings(s, "CaptionOnly")) {
					ret = ALLEDEXControlDisplayMode.CaptionOnly;
				}

				return ret;
			}
			// Values that are not strings are handed to the base TypeConverter.
			return base.ConvertFrom(context, culture, value);
		}

		public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) {
			ArrayList v = new ArrayList();
			// The list stays empty when there is no instance, no designer host or no owning
			// collection, or when the owner is a menu section, so the grid then offers nothing to
			// pick.
			if (context.Instance != null) {
                System.ComponentModel.Design.IDesignerHost host = context.GetService(typeof(System.ComponentModel.Design.IDesignerHost)) as System.ComponentModel.Design.IDesignerHost;
				if (host != null) {
                    PropertyDescriptorCollection props = TypeDescriptor.GetProperties(host.RootComponent);
                    IADXSPRibbonComponent component = context.Instance as IADXSPRibbonComponent;
                    // Components in a menu section get no choices, because ConvertTo shows the
                    // section's mode for them instead of their own.
                    if (component != null && component.Collection != null && !(component.Collection.Owner is ALLEDEXRibbonMenuSection)) {
                        // Each control type gets the display modes listed for it here. For
                        // example, a check box offers only Image16Only and Image16AndCaption,
                        // while a color picker offers CaptionOnly alone.
                        if (context.Instance is ALLEDEXRibbonButton) {
                            v.Add(ALLEDEXControlDisplayMode.Image16Only);
                            v.Add(ALLEDEXControlDisplayMode.Image16AndCaption);
                            v.Add(ALLEDEXControlDisplayMode.Image32AndCaption);
                        } else if (context.Instance is ALLEDEXRibbonCheckBox) {
                            v.Add(ALLEDEXControlDisplayMode.Image16Only);
                            v.Add(ALLEDEXControlDisplayMode.Image16AndCaption);
                        } else if (context.Instance is ALLEDEXRibbonColorPicker) {
                            v.Add(ALLEDEXControlDisplayMode.CaptionOnly);
                        } else if (context.Instance is ALLEDEXRibbonComboBox) {
                            v.Add(ALLEDEXControlDisplayMode.Image16AndCaption);
                        } else if (context.Instance is ALLEDEXRibbonDropDown) {
                            v.Add(ALLEDEXControlDisplayMode.Image16AndCaption);
                        } else if (context.Instance is ALLEDEXRibbonFlyoutAnchor) {
                            v.Add(ALLEDEXControlDisplayMode.Image16Only);
                            v.Add(ALLEDEXControlDisplayMode.Image16AndCaption);
                            v.Add(ALLEDEXControlDisplayMode.Image32AndCaption);
                        } else if (context.Instance is ALLEDEXRibbonGalleryButton) {
                            v.Add(ALLEDEXControlDisplayMode.Image32AndCaption);
                        } else if (context.Instance is ALLEDEXRibbonInsertTable) {
                            v.Add(ALLEDEXControlDisplayMode.CaptionOnly);
                        } else if (context.Instance is ALLEDEXRibbonLabel) {
                            v.Add(ALLEDEXControlDisplayMode.Image16Only);
                            v.Add(ALLEDEXControlDisplayMode.Image16AndCaption);
                        }
                        // A menu section being edited itself offers CaptionOnly, Image16AndCaption
                        // and Image32AndCaption.
                        if (context.Instance is ALLEDEXRibbonMenuSection) {
                            v.Add(ALLEDEXControlDisplayMode.CaptionOnly);
                            v.Add(ALLEDEXControlDisplayMode.Image16AndCaption);
                            v.Add(ALLEDEXControlDisplayMode.Image32AndCaption);
                        } else if (context.Instance is ALLEDEXRibbonMRUSplitButton) {
                            v.Add(ALLEDEXControlDisplayMode.Image16Only);
                            v.Add(ALLEDEXControlDisplayMode.Image16AndCaption);
                            v.Add(ALLEDEXControlDisplayMode.Image32AndCaption);
                        } else if (context.Instance is ALLEDEXRibbonSpinner) {
                            v.Add(ALLEDEXControlDisplayMode.Image16AndCaption);
                        } else if (context.Instance is ALLEDEXRibbonSplitButton) {
                            v.Add(ALLEDEXControlDisplayMode.Image16Only);
                            v.Add(ALLEDEXControlDisplayMode.Image16AndCaption);
                            v.Add(ALLEDEXControlDisplayMode.Image32AndCaption);
                        } else if (context.Instance is ALLEDEXRibbonTextBox) {
                            v.Add(ALLEDEXControlDisplayMode.Image16AndCaption);
                        } else if (context.Instance is ALLEDEXRibbonToggleButton) {
                            v.Add(ALLEDEXControlDisplayMode.Image16Only);
                            v.Add(ALLEDEXControlDisplayMode.Image16AndCaption);
                            v.Add(ALLEDEXControlDisplayMode.Image32AndCaption);
                        }
                    }
				}
			}

			TypeConverter.StandardValuesCollection vals = new TypeConverter.StandardValuesCollection(v);
			return vals;
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context) {
			return true;
		}

		/// <summary>
		/// Exclusive standard values stop the user from typing a mode that is not in the list built
		/// above.
		/// </summary>
		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context) {
			return true;
		}
	}
}
