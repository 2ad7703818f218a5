using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.ComponentModel.Design.Serialization;

namespace ObroVik.SharePoint
{
	/// <summary>
	/// A ALLEDEXRibbonInsertTable builds up a SharePoint InsertTable Ribbon element.
	/// </summary>
	[DesignTimeVisible(false)]
	[ToolboxItem(false)]
	[ComVisible(false)]
	[DefaultEvent("OnAction")]
	[DesignerSerializer("ObroVik.SharePoint.Design.ScriptEventSerializer, ObroVik.SharePoint.Design", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design")]
	public sealed class ALLEDEXRibbonInsertTable : ALLEDEXRibbonCustomControl
	{
		/// <summary>
		/// Occurs when a cell is clicked in the insert table menu.
		/// </summary>
		[SupportedInSandboxedSolutions(false)]
		[Category("Server events")]
		public event ALLEDEXInsertTableAction_EventHandler OnAction;
		#region IDisposable members
		/// <summary>
		/// Track whether Dispose has been called.
		/// </summary>
		private bool disposed = false;
		private System.ComponentModel.Container components = null;
		private string onClick = string.Empty;
		private string onPreviewOpen = string.Empty;
		private string onPreviewClose = string.Empty;
		private ALLEDEXInsertTableDescriptor descriptor = null;
		private string onBeforeSaveState = string.Empty;
		private bool autoSaveState = true;

		/// <summary>
		/// Initializes a new instance of the ALLEDEXRibbonInsertTable.
		/// </summary>
		/// <param name="container">A component that implements IContainer interface to specify a container for the new component.</param>
		public ALLEDEXRibbonInsertTable(System.ComponentModel.IContainer container)
		{
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			container.Add(this);
			InitializeComponent();
		}

		/// <summary>
		/// Initializes a new instance of the ALLEDEXRibbonInsertTable.
		/// </summary>
		public ALLEDEXRibbonInsertTable()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			AsRibbon.DisplayMode = ALLEDEXControlDisplayMode.CaptionOnly;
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
				}
			}

			base.Dispose( disposing );
		}
		#endregion

		#region Implementation

		/// <summary>
		/// Gets or sets the unique identifier for Ribbon control.
		/// </summary>
		[DefaultValue("")]
		[Browsable(true)]
		[Description("A string value representing the insert table's Id.")]
		public string Id
		{
			get { return AsRibbon.Id; }
			set { AsRibbon.Id = value; }
		}
		/// <summary>
		/// Gets or sets a value that specifies the locations for which the Ribbon InsertTable will be shown.
		/// </summary>
		[DefaultValue(ALLEDEXRibbons.ListView)]
		[Description("Ribbon locations for which the Ribbon InsertTable will be shown.")]
		[Browsable(true)]
		[TypeConverter("ObroVik.SharePoint.Design.ALLEDEXRibbonsConvertor, ObroVik.SharePoint.Design")]
		[Editor("ObroVik.SharePoint.Design.ALLEDEXRibbonsEditor, ObroVik.SharePoint.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
		public ALLEDEXRibbons Ribbons
		{
			get { return AsRibbon.Ribbons; }
			set { AsRibbon.Ribbons = value; }
		}
		/// <summary>
		/// Gets or sets the Id of a built-in Ribbon InsertTable.
		/// </summary>
		[DefaultValue("")]
		[Browsable(true)]
		[Description("A string value representing the Id of a built-in Ribbon InsertTable.")]
		[Editor("ObroVik.SharePoint.Design.ALLEDEXRibbonIdMspEditor, ObroVik.SharePoint.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
		public string IdMsp
		{
			get { return AsRibbon.IdMsp; }
			set { AsRibbon.IdMsp = value; }
		}
		/// <summary>
		/// Gets or sets an integer that specifies the order of the placement among other controls.
		/// </summary>
		[DefaultValue(0)]
		[Browsable(true)]
		[Description("Gets or sets an integer that specifies the order of placement among other control.")]
		[SupportedInVisualDesigner]
		public int Sequence
		{
			get { return AsRibbon.Sequence; }
			set { AsRibbon.Sequence = value; }
		}
		/// <summary>
		/// Gets or sets an enumeration value that determines how the insert table is rendered.
		/// </summary>
		[DefaultValue(ALLEDEXControlDisplayMode.CaptionOnly)]
		[Localizable(true)]
		[Browsable(true)]
		[TypeConverter("ObroVik.SharePoint.Design.ALLEDEXDisplayModeConvertor, ObroVik.SharePoint.Design")]
		[Description("Gets or sets an enumeration value that determines how the insert table is rendered.")]
		public ALLEDEXControlDisplayMode DisplayMode
		{
			get { return AsRibbon.DisplayMode; }
			set { AsRibbon.DisplayMode = value; }
		}
		/// <summary>
		/// Gets or sets an alternative text for the ribbon control.
		/// </summary>
		[DefaultValue("")]
		[Description("Gets or sets an alternative text for the insert table.")]
		[Browsable(true)]
		[SupportedInVisualDesigner]
		[Localizable(true)]
		public string Alt
		{
			get { return AsRibbon.Alt; }
			set { AsRibbon.Alt = value; }
		}
		/// <summary>
		/// Gets or sets the default title of the menu section before table cells are selected.
		/// </summary>
		[Description("The title of the menu section before table cells are selected, such as 'Insert Table'.")]
		[SupportedInVisualDesigner]
		[DefaultValue("")]
		[Browsable(true)]
		[Localizable(true)]
		public string MenuSectionDefaultCaption
		{
			get { return AsRibbon.MenuSectionDefaultCaption; }
			set { AsRibbon.MenuSectionDefaultCaption = value; }
		}
		/// <summary>
		/// Gets or sets the title of the menu section when table cells are selected.
		/// </summary>
		[DefaultValue("")]
		[Description("Gets or sets the title of the menu section when table cells are selected. This could be a format string such as 'Insert a {0} by {1} Table'.")]
		[Browsable(true)]
		[SupportedInVisualDesigner]
		[Localizable(true)]
		public string MenuSectionCaption
		{
			get { return AsRibbon.MenuSectionCaption; }
			set { AsRibbon.MenuSectionCaption = value; }
		}
		/// <summary>
		/// Gets or sets the name of the client function that is called when the insert table is clicked.
		/// </summary>
		[DefaultValue("")]
		[Category("JavaScript Events")]
		[Browsable(false)]
		[Description("Occurs when the insert table is clicked.")]
		[JavaScriptEvent(true)]
		public string OnClick
		{
			get { return this.onClick; }
			// The handler name is normalized by CheckEventName before it is stored.
			set { this.onClick = this.CheckEventName(value); }
		}
		/// <summary>
		/// Gets or sets the name of the client function that is called when the insert table gains the selection.
		/// </summary>
		[DefaultValue("")]
		[Category("JavaScript Events")]
		[Browsable(false)]
		[Description("Occurs when the insert table gains the selection.")]
		[JavaScriptEvent(true)]
		public string OnPreviewOpen
		{
			get { return this.onPreviewOpen; }
			set { this.onPreviewOpen = this.CheckEventName(value); }
		}
		/// <summary>
		/// Gets or sets the name of the client function that is called when the insert table looses the selection.
		/// </summary>
		[DefaultValue("")]
		[Category("JavaScript Events")]
		[Browsable(false)]
		[Description("Occurs when the insert table looses the selection.")]
		[JavaScriptEvent(true)]
		public string OnPreviewClose
		{
			get { return this.onPreviewClose; }
			set { this.onPreviewClose = this.CheckEventName(value); }
		}
		/// <summary>
		/// Gets or sets the name of the client function that is called by the ribbon designer before saving the control to cookie stored at the client.
		/// </summary>
		[DefaultValue("")]
		[Category("JavaScript Events")]
		[Browsable(false)]
		[Description("Occurs when the designer requests the UI state.")]
		[JavaScriptEvent(true)]
		public string OnBeforeSaveState
		{
			get { return this.onBeforeSaveState; }
			set { this.onBeforeSaveState = this.CheckEventName(value); }
		}
		/// <summary>
		/// Specify whether the control will automatically restore the state of the insert table when a SharePoint page is reloaded.
		/// </summary>
		[DefaultValue(true)]
		[Browsable(true)]
		[Description("Gets or sets an boolean that specifies if the state of control is saved at the runtime.")]
		public bool AutoSaveState
		{
			get { return this.autoSaveState; }
			set { this.autoSaveState = value; }
		}
		/// <summary>
		/// Gets or sets a boolean value that indicates whether the insert table is enabled or disabled.
		/// </summary>
		[DefaultValue(true)]
		[Browsable(true)]
		[Description("True, if the insert table is enabled.")]
		[SupportedInVisualDesigner]
		public bool Enabled
		{
			get { return AsRibbon.Enabled; }
			set { AsRibbon.Enabled = value; }
		}
		/// <summary>
		/// Gets or sets a boolean value that indicates whether the insert table is visible or hidden.
		/// </summary>
		[DefaultValue(true)]
		[Browsable(true)]
		[Description("True, if the insert table is visible.")]
		[SupportedInVisualDesigner]
		public bool Visible
		{
			get { return AsRibbon.Visible; }
			set { AsRibbon.Visible = value; }
		}

		internal override ALLEDEXRibbonDescriptor Descriptor
		{
			get { return descriptor;}
		}
		internal override ALLEDEXRibbonDescriptor CreateDescriptor(ALLEDEXRibbons ribbons)
		{
			if(AsRibbon.IsValid)
			{
				// Unlike the color picker, no query command script is copied into this descriptor.
				descriptor = new ALLEDEXInsertTableDescriptor{Id = Id, Alt = Alt,
					MenuSectionInitialTitle = MenuSectionDefaultCaption, MenuSectionTitle = MenuSectionCaption,
					Sequence = Sequence, CommandJavaScript = AsRibbon.RibbonDesigner.CommandJavaScript,
					EnableCommandJavaScript = AsRibbon.RibbonDesigner.EnableCommandJavaScript,
					PreviewCommandJavaScript = AsRibbon.RibbonDesigner.PreviewCommandJavaScript,
					RevertCommandJavaScript = AsRibbon.RibbonDesigner.RevertCommandJavaScript, Instance = this
				};
				// Same switch as the color picker: every "false" in the designer's command script
				// becomes "true" when a server handler exists and the solution is not sandboxed.
				if (OnAction != null && !AsRibbon.RibbonDesigner.IsSandboxed)
					descriptor.CommandJavaScript = descriptor.CommandJavaScript.Replace("false", "true");
				return descriptor;
			}
			else
				return null;
		}
		protected override bool GetMovable()
		{
			return true;
		}
		internal override ALLEDEXControlDisplayMode[] GetAllowedDisplayModes()
		{
			// Caption-only is the sole display mode, matching the initial value set in
			// InitializeComponent.
			return new ALLEDEXControlDisplayMode[] { ALLEDEXControlDisplayMode.CaptionOnly};
		}
		protected override bool Validate()
		{
			// An Id is always required. A built-in IdMsp bypasses the visibility and display-mode
			// checks.
			if(string.IsNullOrEmpty(Id))
				return false;
			else
			{
				if(string.IsNullOrEmpty(IdMsp))
				{
					if (!Visible )
						return false;
					// The owner's display mode must be supported; with no collection, this check
					// is skipped.
					if (Collection != null && !AsRibbon.IsDisplayModeSupported(Collection.Owner.AsRibbon.DisplayMode))
						return false;
				}
				return true;
			}
		}
		protected override ALLEDEXRibbonControlCollection GetControls()
		{
			// The insert table has no child controls, so no child collection is created or
			// disposed.
			return null;
		}
		protected override string GetXmlType()
		{
			return "InsertTable";
		}
		protected override ALLEDEXRibbonCustomControl GetRoot()
		{
			return AsRibbon.Collection.Owner.AsRibbon.Root;
		}
		internal void DoOnAction(ALLEDEXInsertTableActionEventArgs e)
		{
			// Nothing happens when no server handler is subscribed.
			if (OnAction != null)
			{
				OnAction(this, e);
			}
		}
		#endregion
	}
}
