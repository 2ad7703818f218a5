/*
 * Supplies a property-grid tab that shows only a component's properties whose category is
 * "JavaScript Events", together with the tab's icon. GetProperties scans every property that
 * TypeDescriptor reports for the component and keeps the matches. The one-argument overload
 * forwards to it. The Bitmap property prefers the resource image. When that image is missing, it
 * rebuilds one from the embedded base64 text, using a binder that admits only the Bitmap type.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using Microsoft.Win32;

namespace ObroVik.SharePoint.Design {
	[System.Security.Permissions.PermissionSetAttribute(System.Security.Permissions.SecurityAction.Demand, Name = "FullTrust")]
	internal class JaveScriptEventsTab : System.Windows.Forms.Design.PropertyTab {
		/// <summary>
		/// Base64 text of a binary-serialized bitmap, read only by the Bitmap fallback path.
		/// </summary>
		[Browsable(true)]
		private string img =
	   @"AAEAAAD/////AQAAAAAAAAAMAgAAAFRTeXN0ZW0uRHJhd2luZywgVmVyc2lvbj0xLjAuMzMwMC4wLCBDdWx0dXJlPW5ldXRyYWwsIFB1YmxpY0tleVRva2VuPWIwM2Y1ZjdmMTFkNTBhM2EFAQAAABVTeXN0ZW0uRHJhd2luZy5CaXRtYXABAAAABERhdGEHAgIAAAAJAwAAAA8DAAAA9gAAAAJCTfYAAAAAAAAANgAAACgAAAAIAAAACAAAAAEAGAAAAAAAAAAAAMQOAADEDgAAAAAAAAAAAAD///////////////////////////////////9ZgABZgADzPz/zPz/zPz9AgP//////////gAD/gAD/AAD/AAD/AACKyub///////+AAACAAAAAAP8AAP8AAP9AgP////////9ZgABZgABz13hz13hz13hAgP//////////gAD/gACA/wCA/wCA/wAA//////////+AAACAAAAAAP8AAP8AAP9AgP////////////////////////////////////8L";

		public JaveScriptEventsTab() {
		}

		protected void RemovePropUIHandler() {
		}

		protected void AddPropUIHandler() {
		}

		/// <summary>
		/// The attributes argument is ignored, so both overloads return the same set: every
		/// property of the component whose CategoryAttribute text is exactly "JavaScript Events",
		/// compared case-sensitively.
		/// </summary>
		public override System.ComponentModel.PropertyDescriptorCollection GetProperties(object component, System.Attribute[] attributes) {
			PropertyDescriptorCollection pdOrig = null;
			pdOrig = TypeDescriptor.GetProperties(component);
			List<PropertyDescriptor> propList = new List<PropertyDescriptor>();
			for (int i = 0; i < pdOrig.Count; i++) {
				CategoryAttribute attr =
				 pdOrig[i].Attributes[typeof(CategoryAttribute)] as CategoryAttribute;
				if (attr != null && attr.Category == "JavaScript Events") {
					// A null attribute array makes the new descriptor carry over the original
					// descriptor's attributes for the same component type.
					propList.Add(
						TypeDescriptor.CreateProperty(pdOrig[i].ComponentType, pdOrig[i], null));
				}
			}
			return new PropertyDescriptorCollection(propList.ToArray());
		}

		public override PropertyDescriptorCollection GetProperties(object component) {
			return GetProperties(component, null);
		}

		public override string TabName {
			get { return "JavaScript Events"; }
		}

		/// <summary>
		/// Any exception from the resource lookup is swallowed and treated like a null result. Each
		/// fallback call decodes the text again and returns a new Bitmap.
		/// </summary>
		public override System.Drawing.Bitmap Bitmap {
			get {
				Bitmap bmp = null;
				try {
					bmp = Resources.jsEventsTab;
				}
				catch (Exception) {
				}
				if (bmp == null) {
					System.Drawing.Bitmap newbmp = new System.Drawing.Bitmap(this.DeserializeFromBase64Text(this.img));
					return newbmp;
				}
				return bmp;
			}
		}

		private System.Drawing.Image DeserializeFromBase64Text(string text) {
			System.Drawing.Image returnImage = null;

			// Malformed text makes FromBase64String throw a FormatException here.
			byte[] b = System.Convert.FromBase64String(text);
			System.Runtime.Serialization.IFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
			// Without this binder, the formatter would resolve any type named in the stream; with
			// it, a stream naming any other type fails with a SerializationException.
			formatter.Binder = new BitmapOnlyBinder();
			System.IO.MemoryStream stream = new System.IO.MemoryStream(b);
			returnImage = (System.Drawing.Image)formatter.Deserialize(stream);
			stream.Close();

			return returnImage;
		}

		private sealed class BitmapOnlyBinder : System.Runtime.Serialization.SerializationBinder {
			public override Type BindToType(string assemblyName, string typeName) {
				// Only the full type name is compared; the assembly name passed in is not checked.
				if (typeName == typeof(System.Drawing.Bitmap).FullName) {
					return typeof(System.Drawing.Bitmap);
				}
				throw new System.Runtime.Serialization.SerializationException("Unexpected type: " + typeName);
			}
		}
	}
}
