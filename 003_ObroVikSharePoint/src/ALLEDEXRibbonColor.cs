using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;

namespace ObroVik.SharePoint
{
	/// <summary>
	/// A ALLEDEXRibbonColor builds up a SharePoint Color Ribbon element.
	/// </summary>
	[ComVisible(false)]
	[ToolboxItem(false)]
	[DesignTimeVisible(false)]
	public sealed class ALLEDEXRibbonColor : ALLEDEXRibbonCustomControl
	{
		#region IDisposable members
		/// <summary>
		/// Track whether Dispose has been called.
		/// </summary>
		private bool disposed = false;
		/// <summary>
		/// Created by InitializeComponent for designer composition; no other code here reads it.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private ALLEDEXRibbonDescriptor descriptor = null;

		/// <summary>
		/// Initializes a new instance of the ALLEDEXRibbonColor.
		/// </summary>
		/// <param name="container">A component that implements IContainer interface to specify a container for the new component.</param>
		public ALLEDEXRibbonColor(System.ComponentModel.IContainer container)
		{
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			container.Add(this);
			InitializeComponent();
		}

		/// <summary>
		/// Initializes a new instance of the ALLEDEXRibbonColor.
		/// </summary>
		public ALLEDEXRibbonColor()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
		#endregion

		#region IDisposable members
		/// <summary>
		/// Releases unmanaged and - optionally - managed resources
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void Dispose( bool disposing )
		{
			// Only the flag is tracked here; the color owns no child collection to release.
			if( disposing )
			{
				if( !this.disposed )
				{
					// Note that this is not thread safe.
					// Another thread could start disposing the object after the managed
					// resources are disposed, but before the disposed flag is set to true.
					// If thread safety is necessary, it must be implemented by the client.
					this.disposed = true;
				}
			}

			base.Dispose( disposing );
		}
		#endregion

		#region Implementation

		/// <summary>
		/// Gets or sets a value that specifies the locations for which the Ribbon Color will be shown.
		/// </summary>
		[DefaultValue(ALLEDEXRibbons.ListView)]
		[TypeConverter("ObroVik.SharePoint.Design.ALLEDEXRibbonsConvertor, ObroVik.SharePoint.Design")]
		[Description("Ribbon location for which the Ribbon Color will be shown.")]
		[Browsable(true)]
		[Editor("ObroVik.SharePoint.Design.ALLEDEXRibbonsEditor, ObroVik.SharePoint.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
		public ALLEDEXRibbons Ribbons
		{
			get { return AsRibbon.Ribbons; }
			set { AsRibbon.Ribbons = value; }
		}
		/// <summary>
		/// Gets or sets a text string for the Title attribute of the HTML anchor tag that renders the color.
		/// </summary>
		[Description("Gets or sets a text string for the Title attribute of the HTML anchor tag that renders the color.")]
		[SupportedInVisualDesigner]
		[Browsable(true)]
		[Localizable(true)]
		public string Caption
		{
			get { return AsRibbon.Caption; }
			set { AsRibbon.Caption = value; }
		}
		/// <summary>
		/// Gets or sets a color to use for the background color of the table cell.
		/// </summary>
		[DefaultValue("")]
		[Description("Gets or sets a color to use for the background color of the table cell.")]
		[SupportedInVisualDesigner]
		[Browsable(true)]
		public Color DisplayColor
		{
			get { return AsRibbon.DisplayColor; }
			set { AsRibbon.DisplayColor = value; }
		}

		internal override ALLEDEXRibbonDescriptor Descriptor
		{
			// Returns the descriptor from the last successful CreateDescriptor call, or null if
			// none has been built yet.
			get { return descriptor;}
		}
		internal override ALLEDEXRibbonDescriptor CreateDescriptor(ALLEDEXRibbons ribbons)
		{
			if(AsRibbon.IsValid)
			{
				// A descriptor is built only when the base reports the control valid; otherwise
				// null is returned and the previously built descriptor stays in the field.
				descriptor = new ALLEDEXColorDescriptor { Title = Caption, DisplayColor = DisplayColor, Instance = this}; 
				return descriptor;
			}
			else
				return null;
		}
		protected override bool GetMovable()
		{
			return true;
		}
		protected override bool Validate()
		{
			// A color has no settings of its own that can make it invalid, so validation always
			// passes.
			return true;
		}
		protected override ALLEDEXRibbonControlCollection GetControls()
		{
			// A color is a leaf element and holds no child controls.
			return null;
		}
		protected override string GetXmlType()
		{
			return "Color";
		}
		protected override ALLEDEXRibbonCustomControl GetRoot()
		{
			// Assumes this color sits in a collection whose owner knows the ribbon root; a color
			// not yet added to a collection has no Collection here.
			return AsRibbon.Collection.Owner.AsRibbon.Root;
		}
		#endregion
	}
}
