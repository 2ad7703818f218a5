/*
 * Converts an image index property between its designer text and an int, where "(none)" or empty
 * text means -1. The image list is taken from the instance being edited, which is either an
 * ALLEDEXToolTip or an IADXSPRibbonComponent. That list is used to clamp typed indices and to
 * build the property grid's drop-down of every valid index plus -1. With no designer host or no
 * matching instance, nothing is clamped and the drop-down is empty.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Globalization;

using ObroVik.Projects.Common;

namespace ObroVik.SharePoint.Design {
    [System.Runtime.InteropServices.ComVisible(false)]
	public class ALLEDEXAdvancedImageIndexConverter : ImageIndexConverter {
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) {
			if (value is string) {
				if (Utilities.CompareOBDELIXStrings((string)value, "(none)") == false && (string)value != string.Empty)
				{
					// Text that int.Parse rejects, such as "abc", leaves this at -1 because the
					// exception is swallowed.
					int intValue = -1;

					try {
						intValue = int.Parse((string)value);
					} catch { }

					IDesignerHost host = context.GetService(typeof(IDesignerHost)) as IDesignerHost;
					if (host != null) {
						PropertyDescriptorCollection props = TypeDescriptor.GetProperties(host.RootComponent);
						ImageList imgL = null;

						if (context.Instance is ALLEDEXToolTip) {
							if ((context.Instance as ALLEDEXToolTip).ImageList != null) {
								imgL = (context.Instance as ALLEDEXToolTip).ImageList;
							}
						} else if (context.Instance is IADXSPRibbonComponent) {
							if ((context.Instance as IADXSPRibbonComponent).ImageList != null) {
								imgL = (context.Instance as IADXSPRibbonComponent).ImageList;
							}
						}

						if (imgL != null) {
							// Clamps the index into the list's range: with 4 images "9" becomes 3
							// and "-5" becomes -1. With an empty list any non-negative index
							// becomes Count - 1, which is -1.
							if (intValue >= imgL.Images.Count) {
								intValue = imgL.Images.Count - 1;
							} else if (intValue < 0) {
								intValue = -1;
							}
						}
					}
					return intValue;
				}
				else {
					return -1;
				}
			} else {
				return null;
			}
		}

		/// <summary>
		/// destinationType is not checked. Non-negative ints become their digits, negative ints
		/// become "(none)", and anything that is not an int gives null.
		/// </summary>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) {
			if (value is int) {
				if ((int)value >= 0) {
					return ((int)value).ToString();
				} else {
					return "(none)";
				}
			} else {
				return null;
			}
		}

		public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) {
			ArrayList values = new ArrayList();
			ImageList imgL = null;

			if (context.Instance != null) {
				IDesignerHost host = context.GetService(typeof(IDesignerHost)) as IDesignerHost;
				if (host != null) {
					PropertyDescriptorCollection props = TypeDescriptor.GetProperties(host.RootComponent);
					if (context.Instance is ALLEDEXToolTip) {
						if ((context.Instance as ALLEDEXToolTip).ImageList != null) {
							imgL = (context.Instance as ALLEDEXToolTip).ImageList;
						}
					} else if (context.Instance is IADXSPRibbonComponent) {
						if ((context.Instance as IADXSPRibbonComponent).ImageList != null) {
							imgL = (context.Instance as IADXSPRibbonComponent).ImageList;
						}
					}

					if (imgL != null) {
						for (int imgIndex = 0; imgIndex < imgL.Images.Count; imgIndex++) {
							values.Add(imgIndex);
						}
						// -1 is added after the real indices, so "(none)" is the last choice in
						// the drop-down.
						values.Add(-1);
					}
				}
			}
			TypeConverter.StandardValuesCollection svc = new TypeConverter.StandardValuesCollection(values);
			return svc;
		}

 		public override bool GetStandardValuesSupported(ITypeDescriptorContext context) {
			// Choices are offered only while an actual instance is being edited.
			if (context.Instance != null) {
				return true;
			} else {
				return false;
			}
		}
	}
}
