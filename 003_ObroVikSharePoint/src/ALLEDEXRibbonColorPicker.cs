using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Runtime.InteropServices;

namespace ObroVik.SharePoint
{
	/// <summary>
	/// A ALLEDEXRibbonColorPicker builds up a SharePoint ColorPicker Ribbon element.
	/// </summary>
	[DesignTimeVisible(false)]
	[ToolboxItem(false)]
	[ComVisible(false)]
	[DefaultEvent("OnAction")]
	[DesignerSerializer("ObroVik.SharePoint.Design.ScriptEventSerializer, ObroVik.SharePoint.Design", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design")]
	public sealed class ALLEDEXRibbonColorPicker : ALLEDEXRibbonCustomControl
	{
		/// <summary>
		/// Occurs when a color is clicked in the color picker menu.
		/// </summary>
		[SupportedInSandboxedSolutions(false)]
		[Category("Server events")]
		public event ALLEDEXColorPickerAction_EventHandler OnAction;
		#region IDisposable members
		/// <summary>
		/// Track whether Dispose has been called.
		/// </summary>
		private bool disposed = false;
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Passed to the child collection as its restriction value and returned by
		/// GetControlsRestricted.
		/// </summary>
		private int collectionRestricted = 1000;
		private ALLEDEXRibbonControlCollection controls = null;
		private string onClick = string.Empty;
		private string onPreviewOpen = string.Empty;
		private string onPreviewClose = string.Empty;
		private ALLEDEXColorPickerDescriptor descriptor = null;
		private string onBeforeSaveState = string.Empty;
		private bool autoSaveState = true;
		/// <summary>
		/// The picker accepts only color items as children.
		/// </summary>
		private Type[] allowedTypes = new Type[] { typeof(ALLEDEXRibbonColor) };

		/// <summary>
		/// Initializes a new instance of the ALLEDEXRibbonColorPicker.
		/// </summary>
		/// <param name="container">A component that implements IContainer interface to specify a container for the new component.</param>
		public ALLEDEXRibbonColorPicker(System.ComponentModel.IContainer container)
		{
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			container.Add(this);
			InitializeComponent();
		}

		/// <summary>
		/// Initializes a new instance of the ALLEDEXRibbonColorPicker.
		/// </summary>
		public ALLEDEXRibbonColorPicker()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			AsRibbon.DisplayMode = ALLEDEXControlDisplayMode.CaptionOnly;
			controls = new ALLEDEXRibbonControlCollection(this, collectionRestricted, "Controls");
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
		/// Gets or sets the unique identifier for the color picker.
		/// </summary>
		[DefaultValue("")]
		[Browsable(true)]
		[Description("A string value representing the color picker's Id.")]
		public string Id
		{
			get { return AsRibbon.Id; }
			set { AsRibbon.Id = value; }
		}
		/// <summary>
		/// Gets or sets a value that specifies the locations for which the Ribbon ColorPicker will be shown.
		/// </summary>
		[DefaultValue(ALLEDEXRibbons.ListView)]
		[TypeConverter("ObroVik.SharePoint.Design.ALLEDEXRibbonsConvertor, ObroVik.SharePoint.Design")]
		[Description("Ribbon locations for which the Ribbon ColorPicker will be shown.")]
		[Browsable(true)]
		[Editor("ObroVik.SharePoint.Design.ALLEDEXRibbonsEditor, ObroVik.SharePoint.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
		public ALLEDEXRibbons Ribbons
		{
			get { return AsRibbon.Ribbons; }
			set { AsRibbon.Ribbons = value; }
		}
		/// <summary>
		/// Gets or sets the Id of a built-in Ribbon ColorPicker.
		/// </summary>
		[DefaultValue("")]
		[Browsable(true)]
		[Description("A string value representing the Id of a built-in Ribbon ColorPicker.")]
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
		[Description("Gets or sets an integer that specifies the order of placement among other controls.")]
		[SupportedInVisualDesigner]
		public int Sequence
		{
			get { return AsRibbon.Sequence; }
			set { AsRibbon.Sequence = value; }
		}
		/// <summary>
		/// Gets or sets an enumeration value that determines how the color picker is rendered.
		/// </summary>
		[DefaultValue(ALLEDEXControlDisplayMode.CaptionOnly)]
		[TypeConverter("ObroVik.SharePoint.Design.ALLEDEXDisplayModeConvertor, ObroVik.SharePoint.Design")]
		[Localizable(true)]
		[Browsable(true)]
		[Description("Gets or sets an enumeration value that determines how the color picker is rendered.")]
		public ALLEDEXControlDisplayMode DisplayMode
		{
			get { return AsRibbon.DisplayMode; }
			set { AsRibbon.DisplayMode = value; }
		}

		/// <summary>
		/// A collection of ALLEDEXRibbonColor controls.
		/// </summary>
		[Description("A collection of ALLEDEXRibbonColor controls.")]
		[Browsable(false)]
		[SupportedInVisualDesigner]
		[DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
		[TypeConverter("ObroVik.SharePoint.Design.ALLEDEXRibbonControlCollectionConverter, ObroVik.SharePoint.Design")]

		public ALLEDEXRibbonControlCollection Controls
		{
			get {return controls;}
			// Replacing the collection drops the reference to the one created in
			// InitializeComponent without disposing it.
			set {controls = value;}
		}
		/// <summary>
		/// Gets or sets the name of the client function that is called when a color is clicked in the color menu.
		/// </summary>
		[DefaultValue("")]
		[Category("JavaScript Events")]
		[Browsable(false)]
		[Description("Occurs when a color is clicked.")]
		[JavaScriptEvent(true)]
		public string OnClick
		{
			get { return this.onClick; }
			// Every client-script handler name passes through CheckEventName before it is stored.
			set { this.onClick = this.CheckEventName(value); }
		}

		/// <summary>
		/// Gets or sets the name of the client function that is called when the color picker gains the selection.
		/// </summary>
		[Browsable(false)]
		[DefaultValue("")]
		[Category("JavaScript Events")]
		[Description("Occurs when the color picker gains the selection.")]
		[JavaScriptEvent(true)]
		public string OnPreviewOpen
		{
			get { return this.onPreviewOpen; }
			set { this.onPreviewOpen = this.CheckEventName(value); }
		}
		/// <summary>
		/// Gets or sets the name of the client function that is called when the color picker looses the selection.
		/// </summary>
		[Browsable(false)]
		[DefaultValue("")]
		[Category("JavaScript Events")]
		[Description("Occurs when the color picker looses the selection.")]
		[JavaScriptEvent(true)]
		public string OnPreviewClose
		{
			get { return this.onPreviewClose; }
			set { this.onPreviewClose = this.CheckEventName(value); }
		}
		/// <summary>
		/// Gets or sets the name of the client function that is called by the ribbon designer before saving the control to cookie stored at the client.
		/// </summary>
		[Browsable(false)]
		[DefaultValue("")]
		[Category("JavaScript Events")]
		[Description("Occurs when the designer requests the UI state.")]
		[JavaScriptEvent(true)]
		public string OnBeforeSaveState
		{
			get { return this.onBeforeSaveState; }
			set { this.onBeforeSaveState = this.CheckEventName(value); }
		}
		/// <summary>
		/// Specify whether the control will automatically restore the state of the color picker when a SharePoint page is reloaded.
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
		/// Gets or sets a boolean value that indicates whether the color picker is enabled or disabled.
		/// </summary>
		[DefaultValue(true)]
		[Browsable(true)]
		[Description("True, if the color picker is enabled.")]
		[SupportedInVisualDesigner]
		public bool Enabled
		{
			get { return AsRibbon.Enabled; }
			set { AsRibbon.Enabled = value; }
		}
		/// <summary>
		/// Gets or sets a boolean value that indicates whether the color picker is visible or hidden.
		/// </summary>
		[DefaultValue(true)]
		[Browsable(true)]
		[Description("True, if the color picker is visible.")]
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
				// The array is sized from Controls.Count before the loop fills it; changing the
				// collection between these steps would break the indexing.
				descriptor = new ALLEDEXColorPickerDescriptor{Id = Id, Colors = new ALLEDEXColorDescriptor[Controls.Count],
					Sequence = Sequence, CommandJavaScript = AsRibbon.RibbonDesigner.CommandJavaScript,
					EnableCommandJavaScript = AsRibbon.RibbonDesigner.EnableCommandJavaScript,
					PreviewCommandJavaScript = AsRibbon.RibbonDesigner.PreviewCommandJavaScript,
					RevertCommandJavaScript = AsRibbon.RibbonDesigner.RevertCommandJavaScript,
					QueryCommandJavaScript = AsRibbon.RibbonDesigner.QueryCommandJavaScript, Instance = this
				};
				// Server events are wired only outside a sandboxed solution. The designer's
				// command script is switched by replacing every "false" with "true", so any other
				// "false" in that script text changes as well.
				if (OnAction != null && !AsRibbon.RibbonDesigner.IsSandboxed)
					descriptor.CommandJavaScript = descriptor.CommandJavaScript.Replace("false", "true");
				for(int i = 0; i < Controls.Count; i++)
				{
					// Each child is cast to ALLEDEXColorDescriptor because allowed types admit only
					// ALLEDEXRibbonColor. A child that fails validation leaves a null slot, so
					// Colors.Length always equals Controls.Count.
					descriptor.Colors[i] = (ALLEDEXColorDescriptor)Controls[i].CreateDescriptor(ribbons);
				}
				return descriptor;
			}
			else
				return null;
		}
		protected override bool GetMovable()
		{
			return true;
		}
		protected override int GetControlsRestricted()
		{
			return collectionRestricted;
		}
		internal override ALLEDEXControlDisplayMode[] GetAllowedDisplayModes()
		{
			// Only caption-only rendering is offered, which matches the mode set in
			// InitializeComponent.
			return new ALLEDEXControlDisplayMode[] { ALLEDEXControlDisplayMode.CaptionOnly };
		}
		internal override Type[] GetAllowedTypes(string collectionName)
		{
			return allowedTypes;
		}
		protected override bool Validate()
		{
			// An Id is always required. When IdMsp names a built-in picker, the visibility and
			// display-mode checks are skipped.
			if(string.IsNullOrEmpty(Id))
				return false;
			else
			{
				if(string.IsNullOrEmpty(IdMsp))
				{
					if (!Visible )
						return false;
					// With no owning collection, the display-mode check is skipped and the picker
					// is accepted.
					if (Collection != null && !AsRibbon.IsDisplayModeSupported(Collection.Owner.AsRibbon.DisplayMode))
						return false;
				}
				return true;
			}
		}
		protected override ALLEDEXRibbonControlCollection GetControls()
		{
			return controls;
		}
		protected override string GetXmlType()
		{
			return "ColorPicker";
		}
		protected override ALLEDEXRibbonCustomControl GetRoot()
		{
			return AsRibbon.Collection.Owner.AsRibbon.Root;
		}
		internal void DoOnAction(ALLEDEXColorPickerActionEventArgs e)
		{
			// The null check makes raising the event a no-op when no server handler is attached.
			if (OnAction != null)
			{
				OnAction(this, e);
			}
		}
		#endregion
	}
}
