using System;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.SharePoint;
using System.Web.UI.WebControls.WebParts;
using System.Web;
using System.ComponentModel.Design.Serialization;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Runtime.CompilerServices;
/// <summary>
///  ObroVik.SharePoint.Ribbon namespace
/// </summary>
namespace ObroVik.SharePoint
{
	#region ALLEDEXRibbonTextBox

	/// <summary>
	/// This class represents a Ribbon TextBox control.
	/// </summary>
	[
	ToolboxItem(false),
	DesignerSerializer(
		"ObroVik.SharePoint.Design.ScriptEventSerializer, ObroVik.SharePoint.Design",
		"System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design"),
	DesignTimeVisible(false),
	DefaultEvent("OnAction"),
	]
	[System.Runtime.InteropServices.ComVisible(false)]
	public sealed class ALLEDEXRibbonTextBox : ALLEDEXRibbonCustomControl
	{
		/// <summary>
		/// Occurs when the Ribbon TextBox is changed by a user
		/// </summary>
		[Category("Server events")]
		
		[SupportedInSandboxedSolutions(false)]
		
		public event ALLEDEXTextBoxAction_EventHandler OnAction;

		private bool disposed = false;
		private System.ComponentModel.Container components = null;
		private string onClick = string.Empty;
		private string onStateQuery = string.Empty;
		private ALLEDEXTextBoxDescriptor descriptor = null;
		private string onBeforeSaveState = string.Empty;
		private bool autoSaveState = true;

		/// <summary>
		/// <para>Constructs a new ALLEDEXRibbonTextBox component and places it inside
		/// the specified container.</para>
		/// <para>Always a VS.NET default constructor for a component.</para>
		/// </summary>
		/// <param name="container">An object of the IContainer type. Points to the
		/// container that the component should be surrounded with.</param>
		public ALLEDEXRibbonTextBox(IContainer container)
		{
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			container.Add(this);
			// The container must be non-null here, since Add is called on it before
			// initialization.
			InitializeComponent();
		}
		/// <summary>
		/// <para>Constructs a new ALLEDEXRibbonTextBox component.</para>
		/// <para>Always a VS.NET default constructor for a component.</para>
		/// </summary>
		public ALLEDEXRibbonTextBox()
		{
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			InitializeComponent();
		}
		
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			AsRibbon.DisplayMode = ALLEDEXControlDisplayMode.Image16AndCaption;
		}

		/// <summary>
		/// Releases the resources used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// The flag only records that disposal ran once; the base class is called every time.
			if (disposing && !disposed)
			{
				disposed = true;
			}
			base.Dispose(disposing);
		}


		/// <summary>
		/// A string value representing the textbox's Id.
		/// </summary>
		[
		Browsable(true),
		Description("A string value representing the textbox's Id."),
		DefaultValue(""),
		]
		public string Id { get { return AsRibbon.Id; } set { AsRibbon.Id = value; } }

		/// <summary>
		/// Gets or sets a string that matches the value of the TemplateAlias attribute for a ControlRef element, an OverflowArea element, or an OverflowSection element in a GroupTemplate element.
		/// </summary>
		[
		Browsable(true),
		Description("Gets or sets a string that matches the value of the TemplateAlias attribute for a ControlRef element, an OverflowArea element, or an OverflowSection element in a GroupTemplate element."),
		DefaultValue(""),
		TypeConverter("ObroVik.SharePoint.Design.ALLEDEXTemplateAliasConverter, ObroVik.SharePoint.Design"),
		]
		public string DisplayModeMsp { get { return AsRibbon.DisplayModeMsp; } set { AsRibbon.DisplayModeMsp = value; } }

		/// <summary>
		/// Gets or sets an integer that specifies the order of placement among other controls.
		/// </summary>
		[
		Browsable(true),
		Description("Gets or sets an integer that specifies the order of placement among other controls."),
		DefaultValue(0),
		SupportedInVisualDesigner,
		]
		public int Sequence { get { return AsRibbon.Sequence; } set { AsRibbon.Sequence = value; } }

		/// <summary>
		/// Ribbon locations for which the Ribbon TextBox will be shown.
		/// </summary>
		[
		Browsable(true),
		Description("Ribbon locations for which the Ribbon TextBox will be shown."),
		DefaultValue(ALLEDEXRibbons.ListView),
		TypeConverter("ObroVik.SharePoint.Design.ALLEDEXRibbonsConvertor, ObroVik.SharePoint.Design"),
		Editor(
		"ObroVik.SharePoint.Design.ALLEDEXRibbonsEditor, ObroVik.SharePoint.Design",
		"System.Drawing.Design.UITypeEditor, System.Drawing"),
		]
		public ALLEDEXRibbons Ribbons { get { return AsRibbon.Ribbons; } set { AsRibbon.Ribbons = value; } }

		/// <summary>
		/// A string value representing the Id of a built-in Ribbon TextBox.
		/// </summary>
		[
		Browsable(true),
		Description("A string value representing the Id of a built-in Ribbon TextBox."),
		DefaultValue(""),
		Editor(
		"ObroVik.SharePoint.Design.ALLEDEXRibbonIdMspEditor, ObroVik.SharePoint.Design",
		"System.Drawing.Design.UITypeEditor, System.Drawing"),
		]
		public string IdMsp { get { return AsRibbon.IdMsp; } set { AsRibbon.IdMsp = value; } }

		/// <summary>
		/// Gets or sets a value that indicates how the Ribbon TextBox is rendered.
		/// </summary>
		[
		Browsable(false),
		DefaultValue(ALLEDEXControlDisplayMode.Image16AndCaption),
		DescriptionAttribute("Gets or sets an enumeration value that determines how "
			 + "the textbox is rendered.")]
		[Localizable(true)]
		public new ALLEDEXControlDisplayMode DisplayMode
		{
			// The setter ignores every value, so the display mode stays at what
			// InitializeComponent set.
			get
			{
				return AsRibbon.DisplayMode;
			}
			set
			{}
		}

		/// <summary>
		/// Gets or sets the Input Method Editor (IME) to the active running state for the control at run time.
		/// </summary>
		[Browsable(true),
		Description("True to set the Input Method Editor (IME) to the active state."),
		DefaultValue(false)]
		public bool ImeEnabled { get { return AsRibbon.ImeEnabled; } set { AsRibbon.ImeEnabled = value; } }

		/// <summary>
		/// Gets or sets the width of the text box in pixels.
		/// </summary>
		[
		Browsable(true),
		Description("Gets or sets the width of the text box in pixels."),
		DefaultValue(-1),
		SupportedInVisualDesigner,
		]
		public int Width { get { return AsRibbon.Width; } set { AsRibbon.Width = value; } }

		/// <summary>
		/// Gets or sets the tooltip of the textbox.
		/// </summary>
		[
		Browsable(true),
		Description("Gets or sets the tooltip of the textbox."),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		NotifyParentProperty(true),
		SupportedInVisualDesigner
		]
		public ALLEDEXToolTip ToolTip { get { return AsRibbon.ToolTip; } }

		/// <summary>
		/// Gets or sets a value indicating whether the text box displays as a label.
		/// </summary>
		[
		Browsable(true),
		Description("True to disable the text box so that it does not respond to user input and looks the same as a Label control."),
		DefaultValue(false),
		SupportedInVisualDesigner,
		]
		public bool ShowAsLabel { get { return AsRibbon.ShowAsLabel; } set { AsRibbon.ShowAsLabel = value; } }

		/// <summary>
		/// Gets or sets maximum number of characters that a user can enter
		/// </summary>
		[
		Browsable(true),
		Description("Gets or sets the maximum number of characters that a user can enter."),
		DefaultValue(-1),
		SupportedInVisualDesigner,
		]
		public int MaxLength { get { return AsRibbon.MaxLength; } set { AsRibbon.MaxLength = value; } }

		/// <summary>
		/// Gets or sets a value indicating contained text
		/// </summary>
		[
		Browsable(true),
		Description("A text string to display in the textbox when it is rendered."),
		DefaultValue(""),
		SupportedInVisualDesigner
		]
		public string Text { get { return AsRibbon.Text; } set { AsRibbon.Text = value; } }

		/// <summary>
		/// Gets or sets a JavaScript function that is run when the value in a Ribbon TextBox is changed in a browser.
		/// </summary>
		[
		Category("JavaScript Events"),
		Browsable(false),
		Description("Occurs when the textbox is clicked."),
		JavaScriptEvent(true),
		DefaultValue(""),
		]
		public string OnClick
		{
			get
			{
				return this.onClick;
			}
			set
			{
				// The script name is passed through CheckEventName before it is stored, so the
				// getter returns that result rather than the raw value.
				this.onClick = CheckEventName(value);
			}
		}

		/// <summary>
		/// Gets or sets the name of a JavaScript function that is run when the Ribbon is being refreshed.
		/// </summary>
		[
		Category("JavaScript Events"),
		Browsable(false),
		Description("Occurs when the Ribbon is refreshed."),
		DefaultValue(""),
		JavaScriptEvent(true),
		]
		public string OnStateQuery
		{
			get
			{
				return this.onStateQuery;
			}
			set
			{
				this.onStateQuery = CheckEventName(value);
			}
		}

		/// <summary>
		/// Gets or sets a handler for the event that fires before the designer serializes the form.
		/// </summary>
		[
		Category("JavaScript Events"),
		Browsable(false),
		Description("Occurs when the designer requests the UI state."),
		DefaultValue(""),
		JavaScriptEvent(true)
		]
		public string OnBeforeSaveState
		{
			get
			{
				return this.onBeforeSaveState;
			}
			set
			{
				this.onBeforeSaveState = CheckEventName(value);
			}
		}

		/// <summary>
		/// Gets or sets an boolean that specifies if the state of control is saved at the runtime
		/// </summary>
		[
		Browsable(true),
		Description("Gets or sets an boolean that specifies if the state of control is saved at the runtime."),
		DefaultValue(true)
		]
		public bool AutoSaveState
		{
			get { return this.autoSaveState; }
			set
			{
				this.autoSaveState = value;
			}
		}
		
		/// <summary>
		/// True, if the textbox is enabled.
		/// </summary>
		[
		Browsable(true),
		Description("True, if the textbox is enabled."),
		DefaultValue(true),
		SupportedInVisualDesigner,
		]
		public bool Enabled { get { return AsRibbon.Enabled; } set { AsRibbon.Enabled = value; } }

		/// <summary>
		/// True, if the textbox is visible. 
		/// </summary>
		[
		Browsable(true),
		Description("True, if the textbox is visible."),
		DefaultValue(true),
		SupportedInVisualDesigner,
		]
		public bool Visible { get { return AsRibbon.Visible; } set { AsRibbon.Visible = value; } }

		internal override ALLEDEXRibbonDescriptor Descriptor
		{
			get
			{
				return this.descriptor;
			}
		}

		internal override ALLEDEXRibbonDescriptor CreateDescriptor(ALLEDEXRibbons ribbons)
		{
			// An invalid control yields null and leaves any earlier descriptor in place, so
			// Descriptor can still return the result of a previous call.
			if (AsRibbon.IsValid == false)
				return null;
			
			// A new descriptor is built on every call and replaces the cached one that Descriptor
			// returns; the ribbons argument is not read here.
			this.descriptor = new ALLEDEXTextBoxDescriptor();
			this.descriptor.Id = Id;
			this.descriptor.ImeEnabled = ImeEnabled;
			this.descriptor.MaxLength = MaxLength;
			this.descriptor.ShowAsLabel = ShowAsLabel;
			this.descriptor.Width = Width;
			this.descriptor.TemplateAlias = DisplayModeMsp;
			this.descriptor.Sequence = Sequence;
			this.descriptor.ToolTip = new ALLEDEXToolTipDescriptor();
			this.descriptor.ToolTip.Image = new ALLEDEXImageDescriptor();
			this.descriptor.ToolTip.Title = this.ToolTip.Title;
			this.descriptor.ToolTip.Description = this.ToolTip.Description;
			this.descriptor.ToolTip.HelpKeyWord = this.ToolTip.HelpKeyWord;
			this.descriptor.ToolTip.ShortcutKey = this.ToolTip.ShortcutKey;
			// The three script hooks come from the owning designer, not from this control, so
			// every control in the designer gets the same scripts.
			this.descriptor.CommandJavaScript = this.AsRibbon.RibbonDesigner.CommandJavaScript;
			this.descriptor.EnableCommandJavaScript = this.AsRibbon.RibbonDesigner.EnableCommandJavaScript;
			this.descriptor.QueryCommandJavaScript = this.AsRibbon.RibbonDesigner.QueryCommandJavaScript;
			
			// The descriptor keeps a reference back to this component.
			this.descriptor.Instance = this;

			// A server-side handler is wired only when something subscribes to OnAction and the
			// designer is not sandboxed; the designer's command script is then rewritten by
			// turning every "false" into "true", so that script must not hold "false" anywhere
			// else that has to stay false.
			if (this.OnAction != null && this.AsRibbon.RibbonDesigner.IsSandboxed == false)
				this.descriptor.CommandJavaScript = this.descriptor.CommandJavaScript.Replace("false", "true");

			// A tooltip image is emitted only when the index falls inside the image list, for
			// example index 2 with three images; a negative index, an index equal to the count or
			// a missing list leaves the image descriptor empty.
			if (this.ToolTip.ImageList != null && this.ToolTip.Image >= 0
				&& this.ToolTip.Image < this.ToolTip.ImageList.Images.Count)
			{
				// The image URL is built from the resources root and this control's Id, so two
				// controls with the same Id point at the same tooltip file.
				this.descriptor.ToolTip.Image.Url32 =
					this.AsRibbon.RibbonDesigner.ResourcesRootUrl + this.Id + ".tooltip.png";

				// The image is the whole file, so the offsets are zero rather than a position in a
				// shared sprite.
				this.descriptor.ToolTip.Image.X = this.descriptor.ToolTip.Image.Y = 0;
			}

			return this.descriptor;
			
		}

		protected override bool GetMovable()
		{
			return true;
		}

		/// <summary>
		/// Image16AndCaption is the only mode allowed, matching the value fixed at construction.
		/// </summary>
		internal override ALLEDEXControlDisplayMode[] GetAllowedDisplayModes()
		{
			return new ALLEDEXControlDisplayMode[]
			{
				ALLEDEXControlDisplayMode.Image16AndCaption,
			};
		}

		/// <summary>
		/// A control needs an Id; a control with no IdMsp must also be visible, while one with an
		/// IdMsp may be hidden.
		/// </summary>
		protected override bool Validate()
		{
			if (string.IsNullOrEmpty(this.Id) == true)
				return false;
			
			if (string.IsNullOrEmpty(this.IdMsp) == true)
			{
				if (this.Visible == false)
					return false;
			}
			return true;
		}

		/// <summary>
		/// A text box holds no child controls.
		/// </summary>
		protected override ALLEDEXRibbonControlCollection GetControls()
		{
			return null;
		}


		protected override string GetXmlType()
		{
			return "TextBox";
		}

		/// <summary>
		/// The root is reached through the owning collection, so this requires the control to be in
		/// a collection whose owner is set.
		/// </summary>
		protected override ALLEDEXRibbonCustomControl GetRoot()
		{
			return this.AsRibbon.Collection.Owner.AsRibbon.Root;
		}

		/// <summary>
		/// Raises OnAction only when a handler is attached; with none the call does nothing.
		/// </summary>
		internal void DoOnAction(ALLEDEXTextBoxActionEventArgs e)
		{
			if (this.OnAction != null)
			{
				this.OnAction(this, e);
			}
		}
	}

	#endregion ALLEDEXRibbonTextBox


	#region ALLEDEXRibbonCheckBox

	/// <summary>
	/// This class represents a Ribbon CheckBox control.
	/// </summary>
	[
	ToolboxItem(false),
	DesignerSerializer(
		"ObroVik.SharePoint.Design.ScriptEventSerializer, ObroVik.SharePoint.Design",
		"System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design"),
	DesignTimeVisible(false),
	DefaultEvent("OnAction"),
	]
	[System.Runtime.InteropServices.ComVisible(false)]
	public sealed class ALLEDEXRibbonCheckBox : ALLEDEXRibbonCustomControl
	{
		/// <summary>
		/// Occurs when the Ribbon CheckBox is changed by a user
		/// </summary>
		[Category("Server events")]

		[SupportedInSandboxedSolutions(false)]
		
		public event ALLEDEXCheckBoxAction_EventHandler OnAction;


		private bool disposed = false;
		private System.ComponentModel.Container components = null;
		private string onClick = string.Empty;
		private string onStateQuery = string.Empty;
		private ALLEDEXCheckBoxDescriptor descriptor = null;
		private string onBeforeSaveState = string.Empty;
		private bool autoSaveState = true;

		/// <summary>
		/// <para>Constructs a new ALLEDEXRibbonCheckBox component and places it inside
		/// the specified container.</para>
		/// <para>Always a VS.NET default constructor for a component.</para>
		/// </summary>
		/// <param name="container">An object of the IContainer type. Points to the
		/// container that the component should be surrounded with.</param>
		public ALLEDEXRibbonCheckBox(IContainer container)
		{
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			container.Add(this);
			InitializeComponent();
		}
		/// <summary>
		/// <para>Constructs a new ALLEDEXRibbonCheckBox component.</para>
		/// <para>Always a VS.NET default constructor for a component.</para>
		/// </summary>
		public ALLEDEXRibbonCheckBox()
		{
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			InitializeComponent();
		}
		
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			DisplayMode = ALLEDEXControlDisplayMode.Image16AndCaption;
		}

		/// <summary>
		/// Releases the resources used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && !disposed)
			{
				disposed = true;
			}
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// A string value representing the checkbox's Id.
		/// </summary>
		[
		Browsable(true),
		Description("A string value representing the checkbox's Id."),
		DefaultValue(""),
		]
		public string Id { get { return AsRibbon.Id; } set { AsRibbon.Id = value; } }

		/// <summary>
		/// Gets or sets a string that matches the value of the TemplateAlias attribute for a ControlRef element, an OverflowArea element, or an OverflowSection element in a GroupTemplate element.
		/// </summary>
		[
		Browsable(true),
		Description("Gets or sets a string that matches the value of the TemplateAlias attribute for a ControlRef element, an OverflowArea element, or an OverflowSection element in a GroupTemplate element."),
		DefaultValue(""),
		TypeConverter("ObroVik.SharePoint.Design.ALLEDEXTemplateAliasConverter, ObroVik.SharePoint.Design"),
		]
		public string DisplayModeMsp { get { return AsRibbon.DisplayModeMsp; } set { AsRibbon.DisplayModeMsp = value; } }


		/// <summary>
		/// Gets or sets an integer that specifies the order of placement among other controls.
		/// </summary>
		[
		Browsable(true),
		Description("Gets or sets an integer that specifies the order of placement among other controls."),
		DefaultValue(0),
		SupportedInVisualDesigner,
		]
		public int Sequence { get { return AsRibbon.Sequence; } set { AsRibbon.Sequence = value; } }

		/// <summary>
		/// Ribbon locations for which the Ribbon CheckBox will be shown.
		/// </summary>
		[
		Browsable(true),
		Description("Ribbon locations for which the Ribbon CheckBox will be shown."),
		DefaultValue(ALLEDEXRibbons.ListView),
		TypeConverter("ObroVik.SharePoint.Design.ALLEDEXRibbonsConvertor, ObroVik.SharePoint.Design"),
		Editor(
		"ObroVik.SharePoint.Design.ALLEDEXRibbonsEditor, ObroVik.SharePoint.Design",
		"System.Drawing.Design.UITypeEditor, System.Drawing"),
		]
		public ALLEDEXRibbons Ribbons { get { return AsRibbon.Ribbons; } set { AsRibbon.Ribbons = value; } }

		/// <summary>
		/// A string value representing the Id of a built-in Ribbon CheckBox.
		/// </summary>
		[
		Browsable(true),
		Description("A string value representing the Id of a built-in Ribbon CheckBox."),
		DefaultValue(""),
		Editor(
		"ObroVik.SharePoint.Design.ALLEDEXRibbonIdMspEditor, ObroVik.SharePoint.Design",
		"System.Drawing.Design.UITypeEditor, System.Drawing"),
		]
		public string IdMsp { get { return AsRibbon.IdMsp; } set { AsRibbon.IdMsp = value; } }

		/// <summary>
		/// Gets or sets a value that indicates the display name for the check box.
		/// </summary>
		[
		Browsable(true),
		Localizable(true),
		Description("Gets or sets the text to label the control."),
		SupportedInVisualDesigner,
		]
		public string Caption { get { return AsRibbon.Caption; } set { AsRibbon.Caption = value; } }

		/// <summary>
		/// Gets or sets a value that indicates how the Ribbon CheckBox is rendered.
		/// </summary>
		[
		Browsable(true),
		DefaultValue(ALLEDEXControlDisplayMode.Image16AndCaption),
		DescriptionAttribute("Gets or sets an enumeration value that determines how "
			 + "the checkbox is rendered."),
		Localizable(true),
		SupportedInVisualDesigner,
		TypeConverter("ObroVik.SharePoint.Design.ALLEDEXDisplayModeConvertor, ObroVik.SharePoint.Design"),
		]
		public new ALLEDEXControlDisplayMode DisplayMode { get { return AsRibbon.DisplayMode; } set { AsRibbon.DisplayMode = value; } }

		/// <summary>
		/// Gets or sets an alternative text that is used for the Ribbon CheckBox.
		/// </summary>
		[
		Browsable(true),
		Localizable(true),
		Description("Gets or sets an alternative text that is used for the checkbox."),
		DefaultValue(""),
		SupportedInVisualDesigner,
		]
		public string Alt { get { return AsRibbon.Alt; } set { AsRibbon.Alt = value; } }

		/// <summary>
		/// Gets or sets the tooltip of the checkbox.
		/// </summary>
		[
		Browsable(true),
		Description("Gets or sets the tooltip of the checkbox."),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		NotifyParentProperty(true),
		SupportedInVisualDesigner
		]
		public ALLEDEXToolTip ToolTip { get { return AsRibbon.ToolTip; } }

		/// <summary>
		/// Gets or sets a JavaScript function that is run when a Ribbon CheckBox is clicked in a browser.
		/// </summary>
		[
		Category("JavaScript Events"),
		Browsable(false),
		Description("Occurs when the checkbox is clicked."),
		DefaultValue(""),
		JavaScriptEvent(true),
		]
		public string OnClick
		{
			get
			{
				return this.onClick;
			}
			set
			{
				// The value is stored as returned by CheckEventName, not as given.
				this.onClick = CheckEventName(value);
			}
		}

		/// <summary>
		/// Gets or sets the name of a JavaScript function that is run when the Ribbon is being refreshed.
		/// </summary>
		[
		Category("JavaScript Events"),
		Browsable(false),
		Description("Occurs when the Ribbon is refreshed."),
		DefaultValue(""),
		JavaScriptEvent(true),
		]
		public string OnStateQuery
		{
			get
			{
				return this.onStateQuery;
			}
			set
			{
				this.onStateQuery = CheckEventName(value);
			}
		}

		/// <summary>
		/// Gets or sets a handler for the event that fires before the designer serializes the form.
		/// </summary>
		[
		Category("JavaScript Events"),
		Browsable(false),
		Description("Occurs when the designer requests the UI state."),
		DefaultValue(""),
		JavaScriptEvent(true)
		]
		public string OnBeforeSaveState
		{
			get
			{
				return this.onBeforeSaveState;
			}
			set
			{
				this.onBeforeSaveState = CheckEventName(value);
			}
		}

		/// <summary>
		/// Gets or sets an boolean that specifies if the state of control is saved at the runtime
		/// </summary>
		[
		Browsable(true),
		Description("Gets or sets an boolean that specifies if the state of control is saved at the runtime."),
		DefaultValue(true)
		]
		public bool AutoSaveState
		{
			get { return this.autoSaveState; }
			set { this.autoSaveState = value; }
		}
		
		/// <summary>
		/// True, if the Ribbon CheckBox is enabled. The default value is true.
		/// </summary>
		[
		Browsable(true),
		Description("True, if the checkbox is enabled."),
		DefaultValue(true),
		SupportedInVisualDesigner,
		]
		public bool Enabled { get { return AsRibbon.Enabled; } set { AsRibbon.Enabled = value; } }

		/// <summary>
		/// True, if the Ribbon CheckBox is visible. The default value is true.
		/// </summary>
		[
		Browsable(true),
		Description("True, if the checkbox is visible."),
		DefaultValue(true),
		SupportedInVisualDesigner,
		]
		public bool Visible { get { return AsRibbon.Visible; } set { AsRibbon.Visible = value; } }

		/// <summary>
		/// True, if Check Box is in checked mode. The default value is false.
		/// </summary>
		[
		Browsable(true),
		Description(""),
		DefaultValue(false),
		SupportedInVisualDesigner,
		]
		public bool Checked { get { return AsRibbon.Checked; } set { AsRibbon.Checked = value; } }

		internal override ALLEDEXRibbonDescriptor Descriptor
		{
			get
			{
				return this.descriptor;
			}
		}

		internal override ALLEDEXRibbonDescriptor CreateDescriptor(ALLEDEXRibbons ribbons)
		{
			// Returns null for an invalid control without clearing the descriptor built by an
			// earlier call.
			if (AsRibbon.IsValid == false)
				return null;
			
			// Each call replaces the cached descriptor; the ribbons argument is not used.
			this.descriptor = new ALLEDEXCheckBoxDescriptor();
			this.descriptor.Id = Id;
			this.descriptor.Alt = Alt;
			this.descriptor.Title = Caption;
			this.descriptor.TemplateAlias = DisplayModeMsp;
			this.descriptor.Sequence = Sequence;
			this.descriptor.ToolTip = new ALLEDEXToolTipDescriptor();
			this.descriptor.ToolTip.Image = new ALLEDEXImageDescriptor();
			this.descriptor.ToolTip.Title = ToolTip.Title;
			this.descriptor.ToolTip.Description = ToolTip.Description;
			this.descriptor.ToolTip.HelpKeyWord = ToolTip.HelpKeyWord;
			this.descriptor.ToolTip.ShortcutKey = ToolTip.ShortcutKey;
			// The script hooks are taken from the owning designer and are the same for all of its
			// controls.
			this.descriptor.CommandJavaScript = this.AsRibbon.RibbonDesigner.CommandJavaScript;
			this.descriptor.EnableCommandJavaScript = this.AsRibbon.RibbonDesigner.EnableCommandJavaScript;
			this.descriptor.QueryCommandJavaScript = this.AsRibbon.RibbonDesigner.QueryCommandJavaScript;
			
			this.descriptor.Instance = this;

			// Same rule as the text box: subscribing to OnAction outside a sandbox rewrites every
			// "false" in the designer's command script to "true", and any other "false" in that
			// script changes with it.
			if (this.OnAction != null && this.AsRibbon.RibbonDesigner.IsSandboxed == false)
				this.descriptor.CommandJavaScript = this.descriptor.CommandJavaScript.Replace("false", "true");

			// The tooltip image is emitted only for an index from zero to one less than the image
			// count of a non-null list; anything else leaves the image descriptor with no URL.
			if (this.ToolTip.ImageList != null && this.ToolTip.Image >= 0
				&& this.ToolTip.Image < this.ToolTip.ImageList.Images.Count)
			{
				// The URL depends on the Id, so controls sharing an Id share one tooltip file
				// under the resources root.
				this.descriptor.ToolTip.Image.Url32 =
					this.AsRibbon.RibbonDesigner.ResourcesRootUrl + this.Id + ".tooltip.png";

				this.descriptor.ToolTip.Image.X = this.descriptor.ToolTip.Image.Y = 0;
			}

			return this.descriptor;
			
		}

		protected override bool GetMovable()
		{
			return true;
		}

		/// <summary>
		/// The check box can be drawn with or without its caption.
		/// </summary>
		internal override ALLEDEXControlDisplayMode[] GetAllowedDisplayModes()
		{
			return new ALLEDEXControlDisplayMode[]
			{
				ALLEDEXControlDisplayMode.Image16Only,
				ALLEDEXControlDisplayMode.Image16AndCaption,
			};
		}

		/// <summary>
		/// An Id is required; a hidden control is valid only when IdMsp is set.
		/// </summary>
		protected override bool Validate()
		{
			if (string.IsNullOrEmpty(this.Id) == true)
				return false;
			
			if (string.IsNullOrEmpty(this.IdMsp) == true)
			{
				if (this.Visible == false)
					return false;
			}
			return true;
		}

		/// <summary>
		/// A check box holds no child controls.
		/// </summary>
		protected override ALLEDEXRibbonControlCollection GetControls()
		{
			return null;
		}


		protected override string GetXmlType()
		{
			return "CheckBox";
		}

		/// <summary>
		/// Requires the control to belong to a collection that has an owner.
		/// </summary>
		protected override ALLEDEXRibbonCustomControl GetRoot()
		{
			return this.AsRibbon.Collection.Owner.AsRibbon.Root;
		}

		/// <summary>
		/// Does nothing when no handler is attached to OnAction.
		/// </summary>
		internal void DoOnAction(ALLEDEXCheckBoxActionEventArgs e)
		{
			if (this.OnAction != null)
			{
				this.OnAction(this, e);
			}
		}
	}

	#endregion ALLEDEXRibbonCheckBox
}
