/*
 * Converts the ALLEDEXRibbons flags value to and from a semicolon-separated list of the four
 * ribbon locations it names. Output lists the set flags in a fixed order: ListView, NewForm,
 * EditForm, DisplayForm. Parsing ORs together every recognized name, so the order of names in the
 * text does not matter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

using ObroVik.Projects.Common;

namespace ObroVik.SharePoint.Design {
	[System.Runtime.InteropServices.ComVisible(false)]
	public class ALLEDEXRibbonsConvertor : System.ComponentModel.TypeConverter {
		/// <summary>
		/// Returns true for every type, but only string is handled here; other destinations go to
		/// the base converter.
		/// </summary>
		public override bool CanConvertTo(System.ComponentModel.ITypeDescriptorContext context, System.Type sourceType) {
			return true;
		}

		public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, System.Type destinationType) {
			if (destinationType == typeof(string)) {
				// The displayed value is the value passed in, so no context is needed.
				ALLEDEXRibbons r = (ALLEDEXRibbons)value;
				// Each set flag appends its name plus a semicolon. For example, ListView|EditForm
				// builds "ListView;EditForm;", and the trailing semicolon is then removed to give
				// "ListView;EditForm".
				string result = ((int)(r & ALLEDEXRibbons.ListView) == (int)ALLEDEXRibbons.ListView ? "ListView;" : "") +
					((int)(r & ALLEDEXRibbons.NewForm) == (int)ALLEDEXRibbons.NewForm ? "NewForm;" : "") +
					((int)(r & ALLEDEXRibbons.EditForm) == (int)ALLEDEXRibbons.EditForm ? "EditForm;" : "") +
					((int)(r & ALLEDEXRibbons.DisplayForm) == (int)ALLEDEXRibbons.DisplayForm ? "DisplayForm;" : "");
				if (result.Length > 0) {
					if (result[result.Length - 1] == ';') {
						result = result.Remove(result.Length - 1, 1);
					}
				} else {
					// A value with none of the four flags shows as "(None)". Parsing that text
					// matches no name and returns zero, so the round trip is preserved.
					result = "(None)";
				}
				return result;
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}


		public override bool CanConvertFrom(System.ComponentModel.ITypeDescriptorContext context, System.Type sourceType) {
			return true;
		}

		public override object ConvertFrom(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value) {
			if (value is string) {
				ALLEDEXRibbons ret = 0;
				string s = (string)value;
				// Parts are trimmed before comparison, so spaces around semicolons are tolerated.
				// Parts matching no name are skipped, and a repeated name only sets the same flag
				// again.
				string[] ss = s.Split(';');

				if (ss.Length > 0) {
					for (int i = 0; i < ss.Length; i++) {
						if (Utilities.CompareOBDELIXStrings(ss[i].Trim(), "LISTVIEW")) {
							ret |= ALLEDEXRibbons.ListView;
						} else if (Utilities.CompareOBDELIXStrings(ss[i].Trim(), "NEWFORM")) {
							ret |= ALLEDEXRibbons.NewForm;
						} else if (Utilities.CompareOBDELIXStrings(ss[i].Trim(), "EDITFORM")) {
							ret |= ALLEDEXRibbons.EditForm;
						} else if (Utilities.CompareOBDELIXStrings(ss[i].Trim(), "DISPLAYFORM")) {
							ret |= ALLEDEXRibbons.DisplayForm;
						}
					}
				}
				return ret;
			}
			return base.ConvertFrom(context, culture, value);
		}
	}
}
