/*
 * A component designer for ribbon custom controls, which refuses to be sited unless the design
 * surface's root component is an ALLEDEXRibbon. Initialize records the control and that root, and
 * AssociatedComponents reports the ribbon's child controls as belonging to it. PreFilterEvents
 * reflects over the control's writable properties that are marked as JavaScript events. For each
 * one it adds a synthetic event descriptor to the grid's event list, under the "JavaScript Events"
 * category. InitializeNewComponent sets the ribbon caption from the site name.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using EnvDTE;

namespace ObroVik.SharePoint.Design {
	[System.Runtime.InteropServices.ComVisible(false)]
	public class ALLEDEXRibbonComponentDesigner : System.ComponentModel.Design.ComponentDesigner {
		#region [-] Private members declaration.
		private System.Object module = null;
		private System.ComponentModel.Design.DesignerVerbCollection verbCollection = null;
		/// <summary>
		/// Assigned in Initialize with an as-cast; the members below dereference it, so they need
		/// Initialize to have run on an ALLEDEXRibbonCustomControl.
		/// </summary>
		private ALLEDEXRibbonCustomControl instance = null;
		#endregion

		#region [-] Component designer implementation
		public ALLEDEXRibbonComponentDesigner() {
		}

		/// <summary>
		/// Builds a new list on every call by copying the ribbon's Controls by index; the list is
		/// empty when Controls is null.
		/// </summary>
		public override System.Collections.ICollection AssociatedComponents {
			get {
				ArrayList comps = new ArrayList();
				if (instance.AsRibbon.Controls != null) {
					for (int i = 0; i < instance.AsRibbon.Controls.Count; i++) {
						comps.Add(instance.AsRibbon.Controls[i]);
					}
				}
				return comps;
			}
		}

		public override void Initialize(IComponent component) {
			// base.Initialize must run first, because GetService and the Site used later depend on
			// the component having been registered with the designer.
			base.Initialize(component);
			this.instance = component as ALLEDEXRibbonCustomControl;

			IDesignerHost host = this.GetService(typeof(IDesignerHost)) as IDesignerHost;

			// Placing the control on any other kind of root throws, which rejects the drop.
			if (!(host.RootComponent is ALLEDEXRibbon)) {
				throw new System.Exception("It isn't possible to place the " + component.GetType().Name + " component here!");
			}
			this.module = host.RootComponent;
		}

		/// <summary>
		/// Every synthetic event descriptor is created against this one member. Hiding it from
		/// serialization means no handler code is generated for it.
		/// </summary>
		[System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public event EventHandler DummyEvent_;

		/// <summary>
		/// Only public properties of the control's runtime type count. A property qualifies when it
		/// declares a JavaScriptEventAttribute directly, is writable, and that first attribute
		/// reports IsJavaScriptEvent. Its description comes from a DescriptionAttribute, or is
		/// empty when there is none.
		/// </summary>
		private System.Collections.Generic.IEnumerable<JavaScriptMemberAttribute> CreateAttributes() {
			var type = instance.GetType();
			var querry = new System.Collections.Generic.List<JavaScriptMemberAttribute>();
			foreach (var prop in type.GetProperties()) {
				var attrs = prop.GetCustomAttributes(typeof(JavaScriptEventAttribute), false);
				if (attrs != null && attrs.Length > 0 && prop.CanWrite &&
					((JavaScriptEventAttribute)attrs[0]).IsJavaScriptEvent) {
					var descr = string.Empty;
					attrs = prop.GetCustomAttributes(typeof(DescriptionAttribute), false);
					if (attrs != null && attrs.Length > 0) {
						descr = ((DescriptionAttribute)attrs[0]).Description;
					}
					JavaScriptMemberAttribute result = new JavaScriptMemberAttribute(type, this.instance, prop.Name, descr);
					querry.Add(result);
				}
			}
			return querry;
		}

		protected override void PreFilterEvents(System.Collections.IDictionary events) {
			// The designer's own type is used because DummyEvent_ is declared on this class.
			var type = this.GetType();

            var list = new System.Collections.Generic.List<JavaScriptEventDescriptor>();

            foreach (var attr in this.CreateAttributes()) {
                var eventName = attr.JSName;
                var eventDescriptor = TypeDescriptor.CreateEvent(
                    type, "DummyEvent_", typeof(System.EventHandler),
                    new Attribute[] { 
						new DesignOnlyAttribute(true),
						new CategoryAttribute("JavaScript Events"),
						new DisplayNameAttribute(eventName),
						new DescriptionAttribute(string.Format(
							System.Globalization.CultureInfo.CurrentCulture, attr.JSDescription, eventName)),
						new MergablePropertyAttribute(false),
						attr
					});
                var desc = new JavaScriptEventDescriptor(eventDescriptor, attr, null);
                list.Add(desc);
                // The property name is the dictionary key; by the IDictionary contract, a name
                // that is already present makes Add throw instead of replacing the entry.
                events.Add(eventName, desc);
            }
            JavaScriptEventPropertyTypeConverter.ExchangeTypeConverter((IDesignerHost)this.GetService(typeof(IDesignerHost)), list);
		}

		#endregion

		#region Metohds
		protected void OnVerbControls(object sender, System.EventArgs e) {
			ObroVik.Design.EditorServiceContext.EditValue(this, this.instance, "Controls");
		}

		protected override void Dispose(bool disposing) {
			base.Dispose(disposing);
		}
		#endregion

		#region Overriden methods

		public override void InitializeNewComponent(IDictionary defaultValues) {
			// The caption copies the component's site name; for example, a control sited as "tab1"
			// gets the caption "tab1". This needs Site, which exists once the component is in the
			// container.
			this.instance.AsRibbon.Caption = this.instance.Site.Name;
			base.InitializeNewComponent(defaultValues);
		}
		#endregion 
	}
}
