using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;

namespace ObroVik.SharePoint
{
	/// <summary>
	/// A ALLEDEXRibbonQuickAccessToolbar builds up a SharePoint QuickAccessToolbar Ribbon element.
	/// </summary>
	[ComVisible(false)]
	[ToolboxItem(false)]
	[DesignTimeVisible(true)]
	[ToolboxBitmap(typeof(ALLEDEXRibbonQuickAccessToolbar), "RibbonQAT.bmp")]
	[DefaultProperty("Controls")]
	public sealed class ALLEDEXRibbonQuickAccessToolbar : ALLEDEXRibbonCustomControl
	{
		#region IDisposable members
		/// <summary>
		/// Track whether Dispose has been called.
		/// </summary>
		private bool disposed = false;
		/// <summary>
		/// Restriction value 0 is handed to the child collection; its meaning is defined by the
		/// collection.
		/// </summary>
		private int collectionRestricted = 0;
		private ALLEDEXRibbonControlCollection controls = null;
		private System.ComponentModel.Container components = null;
		private ALLEDEXGroupDescriptor descriptor = null;
		private string itemType = "System";
		/// <summary>
		/// These are the control types allowed on the toolbar. The same list is returned for every
		/// collection name.
		/// </summary>
		private Type[] allowedTypes = new Type[] { typeof(ALLEDEXRibbonButton), typeof(ALLEDEXRibbonCheckBox), typeof(ALLEDEXRibbonComboBox), typeof(ALLEDEXRibbonDropDown), typeof(ALLEDEXRibbonFlyoutAnchor), typeof(ALLEDEXRibbonGalleryButton),
		typeof(ALLEDEXRibbonLabel), typeof(ALLEDEXRibbonMRUSplitButton), typeof(ALLEDEXRibbonSpinner), typeof(ALLEDEXRibbonSplitButton), typeof(ALLEDEXRibbonTextBox), typeof(ALLEDEXRibbonToggleButton) };

		/// <summary>
		/// Initializes a new instance of the ALLEDEXRibbonQuickAccessToolbar.
		/// </summary>
		/// <param name="container">A component that implements IContainer interface to specify a container for the new component.</param>
		public ALLEDEXRibbonQuickAccessToolbar(System.ComponentModel.IContainer container)
		{
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			container.Add(this);
			InitializeComponent();
		}

		/// <summary>
		/// Initializes a new instance of the ALLEDEXRibbonQuickAccessToolbar.
		/// </summary>
		public ALLEDEXRibbonQuickAccessToolbar()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			controls = new ALLEDEXRibbonControlCollection(this, collectionRestricted, "Controls");
			AsRibbon.Id = "Qat";
		}

		/// <summary>
		/// Releases unmanaged and - optionally - managed resources
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( !this.disposed )
				{
					// Note that this is not thread safe.
					// Another thread could start disposing the object after the managed
					// resources are disposed, but before the disposed flag is set to true.
					// If thread safety is necessary, it must be implemented by the client.
					this.disposed = true;

					// Dispose managed resources here...
					controls.Dispose();
				}
			}

			base.Dispose( disposing );
		}
		#endregion

		#region Implementation
		/// <summary>
		/// Gets or sets a value that specifies the ribbon types for which the quick access toolbar will be shown.
		/// </summary>
		[DefaultValue(ALLEDEXRibbons.ListView)]
		[Browsable(true)]
		[TypeConverter("ObroVik.SharePoint.Design.ALLEDEXRibbonsConvertor, ObroVik.SharePoint.Design")]
		[Editor("ObroVik.SharePoint.Design.ALLEDEXRibbonsEditor, ObroVik.SharePoint.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
		[Description("Ribbon types for which the Ribbon control will be shown.")]
		public ALLEDEXRibbons Ribbons
		{
			get { return AsRibbon.Ribbons; }
			set { AsRibbon.Ribbons = value; }
		}
		/// <summary>
		/// Gets or sets an item type.
		/// </summary>
		[DefaultValue("System")]
		[Browsable(true)]
		[Description("")]
		[Editor("ObroVik.SharePoint.Design.ALLEDEXRibbonItemTypeEditor, ObroVik.SharePoint.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
		public string ItemType
		{
			get { return itemType; }
			set { itemType = value; }
		}

		/// <summary>
		/// Gets a collection of subordinated controls.
		/// </summary>
		[Browsable(false)]
		[Description("Controls of the ribbon tab.")]
		[SupportedInVisualDesigner]
		[DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
		[TypeConverter("ObroVik.SharePoint.Design.ALLEDEXRibbonControlCollectionConverter, ObroVik.SharePoint.Design")]

		public ALLEDEXRibbonControlCollection Controls
		{
			get {return controls;}
			// Assigning a new collection does not dispose the previous one.
			set {controls = value;}
		}
		internal override ALLEDEXRibbonDescriptor Descriptor
		{
			get { return descriptor;}
		}
		internal override ALLEDEXRibbonDescriptor CreateDescriptor(ALLEDEXRibbons ribbons)
		{
			if(AsRibbon.IsValid)
			{
				// The Id is the literal "Qat" here, independent of the Id assigned to AsRibbon
				// during initialization.
				descriptor = new ALLEDEXGroupDescriptor{Id = "Qat", Controls = new List<ALLEDEXControlDescriptor>(), Instance = this};
				ALLEDEXRibbonDescriptor c;
				foreach(ALLEDEXRibbonCustomControl ctrl in controls)
				{
					// A child is included when its ribbon flags share a bit with the requested
					// ribbons. A child with no flags is included only when None is requested.
					// Example: child ListView with ListView|Other requested gives a nonzero AND,
					// so the child is included.
					if(((ctrl.AsRibbon.Ribbons & ribbons) > 0) || ((ctrl.AsRibbon.Ribbons == 0) && (ribbons == ALLEDEXRibbons.None)))
					{
						c = ctrl.CreateDescriptor(ribbons);
						// Children whose CreateDescriptor returns null, because they are invalid,
						// are skipped rather than added as null entries.
						if(c != null)
							descriptor.Controls.Add((ALLEDEXControlDescriptor)c);
					}
				}
				return descriptor;
			}
			else
				return null;
		}
		protected override int GetControlsRestricted()
		{
			return collectionRestricted;
		}
		internal override Type[] GetAllowedTypes(string collectionName)
		{
			return allowedTypes;
		}
		protected override bool GetMovable()
		{
			return true;
		}
		protected override bool Validate()
		{
			// An empty toolbar is invalid, so no descriptor is built for it.
			if(Controls.Count == 0)
				return false;
			else
				return true;
		}
		protected override ALLEDEXRibbonControlCollection GetControls()
		{
			return controls;
		}
		protected override string GetXmlType()
		{
			return "QAT";
		}
		protected override ALLEDEXRibbonCustomControl GetRoot()
		{
			// The toolbar is its own root and does not walk up an owning collection.
			return this;
		}
		#endregion
	}
}
