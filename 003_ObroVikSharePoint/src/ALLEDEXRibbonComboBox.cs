using System;
using System.ComponentModel.Design.Serialization;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Collections.Generic;

namespace ObroVik.SharePoint {
	/// <summary>
	/// Represents a Microsoft SharePoint Server ribbon combo box. This class cannot be inherited.	
	/// </summary>
	[DefaultEvent("OnAction"), DefaultProperty("Controls")]
	[ToolboxItem(false)]
	[DesignerSerializer("ObroVik.SharePoint.Design.ScriptEventSerializer, ObroVik.SharePoint.Design",
		"System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design")]
	[ComVisible(false)]
	[DesignTimeVisible(false)]
	public sealed class ALLEDEXRibbonComboBox : ALLEDEXRibbonCustomControl {
		/// <summary>
		/// Represents the ObroVik.SharePoint.ALLEDEXComboBoxAction event handler.
		/// </summary>
		[Category("Server events"), SupportedInSandboxedSolutions(false)]
		public event ALLEDEXComboBoxAction_EventHandler OnAction;

		private bool disposed = false;
		private int collectionRestricted = 1000;
		private ALLEDEXRibbonControlCollection controls = null;
		private System.ComponentModel.Container components = null;
		private string onClick = string.Empty, 
		onStateQuery = string.Empty,
		onMenuOpen = string.Empty,
		onMenuClose = string.Empty,
		onMenuCreate = string.Empty,
		onPreviewOpen = string.Empty,
		onPreviewClose = string.Empty;
		private ALLEDEXComboBoxDescriptor descriptor = null;
		private string onBeforeSaveState = string.Empty;
		private bool autoSaveState = true;
		private Type[] allowedTypes = new Type[] { typeof(ALLEDEXRibbonMenuSection) };
		
		/// <summary>
		/// Initializes a new instance of the ObroVik.SharePoint.ALLEDEXRibbonComboBox class with a specified container.
		/// </summary>
		/// <param name="container">An object that implements System.ComponentModel.IContainer, such as System.ComponentModel.Container.</param>
		public ALLEDEXRibbonComboBox(System.ComponentModel.IContainer container) {
			// The component is added to the container before its own parts are created, so the
			// container owns it even if initialisation throws.
			container.Add(this);
			InitializeComponent();
		}
		/// <summary>
		/// Initializes a new instance of the ObroVik.SharePoint.ALLEDEXRibbonComboBox class.
		/// </summary>
		public ALLEDEXRibbonComboBox() {
			InitializeComponent();
		}
		/// <summary>
		/// The child collection is limited to collectionRestricted entries (1000) and the display
		/// mode starts as Image16AndCaption, the only mode GetAllowedDisplayModes allows.
		/// </summary>
		private void InitializeComponent() {
			components = new System.ComponentModel.Container();
			controls = new ALLEDEXRibbonControlCollection(this, collectionRestricted, "Controls");
			this.AsRibbon.DisplayMode = ALLEDEXControlDisplayMode.Image16AndCaption;
		}
		/// <summary>
		/// Releases the unmanaged resources used by the ObroVik.SharePoint.ALLEDEXRibbonComboBox and optionally releases the managed resources.
		/// </summary>
		protected override void Dispose(bool disposing) {
			// The disposed flag stops the child collection from being disposed twice when Dispose
			// is called more than once.
			if (disposing && !this.disposed) {
				disposed = true;
				controls.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// A string value representing the combobox's Id.
		/// </summary>
		[Description("A string value representing the combobox's Id."), Browsable(true), DefaultValue("")]
		public string Id {
			get {
				return AsRibbon.Id;
			}
			set {
				AsRibbon.Id = value;
			}
		}
		/// <summary>
		/// Gets or sets a string that matches the value of the TemplateAlias attribute for a ControlRef element, an OverflowArea element, or an OverflowSection element in a GroupTemplate element. 
		/// </summary>
		[Browsable(true), DefaultValue(""), Description("Gets or sets a string that matches the value of the TemplateAlias attribute for a ControlRef element, an OverflowArea element, or an OverflowSection element in a GroupTemplate element."), TypeConverter("ObroVik.SharePoint.Design.ALLEDEXTemplateAliasConverter, ObroVik.SharePoint.Design")]
		public string DisplayModeMsp {
			get {
				return AsRibbon.DisplayModeMsp;
			}
			set {
				AsRibbon.DisplayModeMsp = value;
			}
		}
		/// <summary>
		/// Ribbon locations for which the Ribbon ComboBox will be shown.
		/// </summary>
		[Description("Ribbon locations for which the Ribbon ComboBox will be shown."), DefaultValue(ALLEDEXRibbons.ListView), Browsable(true),
		TypeConverter("ObroVik.SharePoint.Design.ALLEDEXRibbonsConvertor, ObroVik.SharePoint.Design"),
		 Editor("ObroVik.SharePoint.Design.ALLEDEXRibbonsEditor, ObroVik.SharePoint.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
		public ALLEDEXRibbons Ribbons {
			get {
				return AsRibbon.Ribbons;
			}
			set {
				AsRibbon.Ribbons = value;
			}
		}
		/// <summary>
		/// A string value representing the Id of a built-in  Ribbon ComboBox.
		/// </summary>
		[Editor("ObroVik.SharePoint.Design.ALLEDEXRibbonIdMspEditor, ObroVik.SharePoint.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
		[Browsable(true), Description("A string value representing the Id of a built-in Ribbon ComboBox."), DefaultValue("")]
		public string IdMsp {
			get {
				return AsRibbon.IdMsp;
			}
			set {
				AsRibbon.IdMsp = value;
			}
		}
		/// <summary>
		///  Gets or sets an integer that specifies the order of placement among other controls.
		/// </summary>
		[Browsable(true), SupportedInVisualDesigner, DefaultValue(0), Description("Gets or sets an integer that specifies the order of placement among other controls.")]
		public int Sequence {
			get {
				return AsRibbon.Sequence;
			}
			set {
				AsRibbon.Sequence = value;
			}
		}
		/// <summary>
		///  Gets or sets an enumeration value that determines how the combobox is rendered.
		/// </summary>
		[Localizable(true), Browsable(true), Description("Gets or sets an enumeration value that determines how the combobox is rendered."),
		DefaultValue(ALLEDEXControlDisplayMode.Image16AndCaption), TypeConverter("ObroVik.SharePoint.Design.ALLEDEXDisplayModeConvertor, ObroVik.SharePoint.Design")]
		public ALLEDEXControlDisplayMode DisplayMode {
			get {
				return AsRibbon.DisplayMode;
			}
			set {
				AsRibbon.DisplayMode = value;
			}
		}
		/// <summary>
		/// Child controls of the ribbon combobox.
		/// </summary>
		[Description("Child controls of the ribbon combobox."), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Browsable(false),
		SupportedInVisualDesigner, TypeConverter("ObroVik.SharePoint.Design.ALLEDEXRibbonControlCollectionConverter, ObroVik.SharePoint.Design")]
		public ALLEDEXRibbonControlCollection Controls {
			get {
				return controls;
			}
			set {
				controls = value;
			}
		}
		/// <summary>
		/// Gets or sets an alternative text for the combobox.
		/// </summary>
		[Browsable(true), DefaultValue(""), Localizable(true), Description("Gets or sets an alternative text for the combobox."), SupportedInVisualDesigner]
		public string Alt {
			get {
				return AsRibbon.Alt;
			}
			set {
				AsRibbon.Alt = value;
			}
		}
		/// <summary>
		/// Gets or sets the tooltip of the combobox.
		/// </summary>
		[Browsable(true), Description("Gets or sets the tooltip of the combobox."), DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		NotifyParentProperty(true), SupportedInVisualDesigner]
		public ALLEDEXToolTip ToolTip {
			get {
				return AsRibbon.ToolTip;
			}
		}
		/// <summary>
		/// True to store previously constructed versions of a dynamic menu.
		/// </summary>
		[Description("True to store previously constructed versions of a dynamic menu."), Browsable(true), DefaultValue(false)]
		internal bool CacheMenuVersions {
			get {
				return AsRibbon.CacheMenuVersions;
			}
			set {
				AsRibbon.CacheMenuVersions = value;
			}
		}
		/// <summary>
		/// True to create the menu dynamically.
		/// </summary>
		[Description("True to create the menu dynamically."), Browsable(true), DefaultValue(false)]
		internal bool PopulateDynamically {
			get {
				return AsRibbon.PopulateDynamically;
			}
			set {
				AsRibbon.PopulateDynamically = value;
			}
		}
		/// <summary>
		/// True to populate a dynamic menu only the first time that it is accessed.
		/// </summary>
		[Description("True to populate a dynamic menu only the first time that it is accessed."), Browsable(true), DefaultValue(false)]
		internal bool PopulateOnlyOnce {
			get {
				return AsRibbon.PopulateOnlyOnce;
			}
			set {
				AsRibbon.PopulateOnlyOnce = value;
			}
		}
		/// <summary>
		/// Gets or sets the maximum width in pixels.
		/// </summary>
		[Browsable(true), DefaultValue(-1), Description("Gets or sets the maximum width in pixels."), SupportedInVisualDesigner]
		public int MenuMaxWidth {
			get {
				return AsRibbon.MenuMaxWidth;
			}
			set {
				AsRibbon.MenuMaxWidth = value;
			}
		}
		/// <summary>
		///  The menu item to display in the combobox when it is rendered.
		/// </summary>
		[Editor("ObroVik.SharePoint.Design.ALLEDEXRibbonCustomControlSelector, ObroVik.SharePoint.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
		[Browsable(true), Description("The menu item to display in the combobox when it is rendered."), TypeConverter("ObroVik.SharePoint.Design.ALLEDEXSelectedItemConverter, ObroVik.SharePoint.Design"),
		SupportedInVisualDesigner, RefreshProperties(RefreshProperties.Repaint), DefaultValue(null)]
		public ALLEDEXRibbonCustomControl SelectedItem {
			get {
				return AsRibbon.SelectedItem;
			}
			set {
				// Only buttons, toggle buttons or null are accepted as the initial item; any other
				// control type is silently ignored and the previous selection is kept.
				if (value == null || value is ALLEDEXRibbonButton || value is ALLEDEXRibbonToggleButton)
					AsRibbon.SelectedItem = value;
			}
		}
		/// <summary>
		/// Gets or sets a text to display in the combobox when it is rendered.
		/// </summary>
		[Browsable(true), SupportedInVisualDesigner, Description("Gets or sets a text to display in the combobox when it is rendered."), DefaultValue("")]
		public string Text {
			get {
				return AsRibbon.Text;
			}
			set {
				AsRibbon.Text = value;
			}
		}
		/// <summary>
		/// Gets or sets an alternative text that is used for the drop-down arrow button.
		/// </summary>
		[Description("Gets or sets an alternative text that is used for the drop-down arrow button."), SupportedInVisualDesigner,
		Browsable(true), DefaultValue(""), Localizable(true)]
		public string AltArrow {
			get {
				return AsRibbon.AltArrow;
			}
			set {
				AsRibbon.AltArrow = value;
			}
		}
		/// <summary>
		/// Gets or sets the width in pixels of the text box that is part of this combo box.
		/// </summary>
		[Browsable(true), DefaultValue(-1), Description("Gets or sets the width in pixels of the text box that is part of this combo box."),
		 SupportedInVisualDesigner]
		public int Width {
			get {
				return AsRibbon.Width;
			}
			set {
				AsRibbon.Width = value;
			}
		}
		/// <summary>
		/// Gets or sets the style of the combobox.
		/// </summary>
		[Description("Gets or sets the style of the combobox."), DefaultValue(ALLEDEXDropDownStyle.ComboBox), Browsable(true)]
		public ALLEDEXDropDownStyle DropDownStyle {
			get {
				return AsRibbon.DropDownStyle;
			}
			set {
				AsRibbon.DropDownStyle = value;
			}
		}
		/// <summary>
		/// False to turn AutoComplete suggestions off.
		/// </summary>
		[DefaultValue(true), Browsable(true), Description(" False to turn AutoComplete suggestions off.")]
		public bool AutoComplete {
			get {
				return AsRibbon.AutoComplete;
			}
			set {
				AsRibbon.AutoComplete = value;
			}
		}
		/// <summary>
		/// Gets or sets the delay in milliseconds before AutoComplete fills the text box with a best-guess match.
		/// </summary>
		[DefaultValue(100), Browsable(true), Description("Gets or sets the delay in milliseconds before AutoComplete fills the text box with a best-guess match.")]
		public int AutoCompleteDelay {
			get {
				return AsRibbon.AutoCompleteDelay;
			}
			set {
				AsRibbon.AutoCompleteDelay = value;
			}
		}
		/// <summary>
		/// True to set the Input Method Editor (IME) to the active state.
		/// </summary>
		[Browsable(true), DefaultValue(false), Description("True to set the Input Method Editor (IME) to the active state.")]
		public bool ImeEnabled {
			get {
				return AsRibbon.ImeEnabled;
			}
			set {
				AsRibbon.ImeEnabled = value;
			}
		}

		/// <summary>
		/// Occurs when the combobox is clicked.
		/// </summary>
		[Category("JavaScript Events"), Description("Occurs when the combobox is clicked."), JavaScriptEvent(true), DefaultValue(""), Browsable(false)]
		public string OnClick {
			get {
				return this.onClick;
			}
			set {
				// Every script event setter passes its value through CheckEventName before storing
				// it, so the stored name is the checked one rather than the raw input.
				onClick = CheckEventName(value);
			}
		}
		/// <summary>
		/// Occurs when the Ribbon is refreshed.
		/// </summary>
		[Category("JavaScript Events"), Description("Occurs when the Ribbon is refreshed."), JavaScriptEvent(true), DefaultValue(""), Browsable(false)]
		public string OnStateQuery {
			get {
				return this.onStateQuery;
			}
			set {
				onStateQuery = CheckEventName(value);
			}
		}
		/// <summary>
		/// Occurs when the drop-down menu is opened.
		/// </summary>
		[Category("JavaScript Events"), Description("Occurs when the drop-down menu is opened."), JavaScriptEvent(true), DefaultValue(""), Browsable(false)]
		public string OnMenuOpen {
			get {
				return this.onMenuOpen;
			}
			set {
				onMenuOpen = CheckEventName(value);
			}
		}
		/// <summary>
		/// Occurs when the drop-down menu is closed.
		/// </summary>
		[Category("JavaScript Events"), Description("Occurs when the drop-down menu is closed."), JavaScriptEvent(true), DefaultValue(""), Browsable(false)]
		public string OnMenuClose {
			get {
				return this.onMenuClose;
			}
			set {
				onMenuClose = CheckEventName(value);
			}
		}
		/// <summary>
		/// Occurs when the dynamic menu is created.
		/// </summary>
		[Category("JavaScript Events"), Description("Occurs when the dynamic menu is created."), JavaScriptEvent(true), DefaultValue(""), Browsable(false)]
		internal string OnMenuCreate {
			get {
				return this.onMenuCreate;
			}
			set {
				onMenuCreate = CheckEventName(value);
			}
		}
		/// <summary>
		/// Occurs when the combobox gains the selection.
		/// </summary>
		[Category("JavaScript Events"), Description("Occurs when the combobox gains the selection."), JavaScriptEvent(true), DefaultValue(""), Browsable(false)]
		private string OnPreviewOpen {
			get {
				return this.onPreviewOpen;
			}
			set {
				onPreviewOpen = CheckEventName(value);
			}
		}
		/// <summary>
		/// Occurs when the combobox losses the selection.
		/// </summary>
		[Category("JavaScript Events"), Description("Occurs when the combobox losses the selection."), JavaScriptEvent(true), DefaultValue(""), Browsable(false)]
		private string OnPreviewClose {
			get {
				return this.onPreviewClose;
			}
			set {
				onPreviewClose = CheckEventName(value);
			}
		}
		/// <summary>
		/// Occurs when the designer requests the UI state.
		/// </summary>
		[Category("JavaScript Events"), Description("Occurs when the designer requests the UI state."), JavaScriptEvent(true), DefaultValue(""), Browsable(false)]
		public string OnBeforeSaveState {
			get {
				return this.onBeforeSaveState;
			}
			set {
				onBeforeSaveState = CheckEventName(value);
			}
		}
		/// <summary>
		///  Gets or sets an boolean that specifies if the state of control is saved at the runtime.
		/// </summary>
		[Browsable(true), DefaultValue(true), Description("Gets or sets an boolean that specifies if the state of control is saved at the runtime.")]
		public bool AutoSaveState {
			get {
				return this.autoSaveState;
			}
			set {
				autoSaveState = value;
			}
		}
		/// <summary>
		/// True, if the combobox is enabled.
		/// </summary>
		[Browsable(true), DefaultValue(true), Description("True, if the combobox is enabled."), SupportedInVisualDesigner]
		public bool Enabled {
			get {
				return AsRibbon.Enabled;
			}
			set {
				AsRibbon.Enabled = value;
			}
		}
		/// <summary>
		/// True, if the combobox is visible.
		/// </summary>
		[Browsable(true), DefaultValue(true), Description("True, if the combobox is visible."), SupportedInVisualDesigner]
		public bool Visible {
			get {
				return AsRibbon.Visible;
			}
			set {
				AsRibbon.Visible = value;
			}
		}
		
		internal override ALLEDEXRibbonDescriptor Descriptor {
			get {
				return descriptor;
			}
		}
		internal override ALLEDEXRibbonDescriptor CreateDescriptor(ALLEDEXRibbons ribbons) {
			// An invalid control produces no descriptor and leaves the stored Descriptor unchanged
			// from any earlier call.
			if (AsRibbon.IsValid) {
				// The descriptor is rebuilt on every call and replaces the previous one;
				// Descriptor returns whichever was built last, or null.
				descriptor = new ALLEDEXComboBoxDescriptor {
					Id = Id,
					Alt = Alt,
					AltArrow = AltArrow,
					AllowFreeForm = DropDownStyle == ALLEDEXDropDownStyle.ComboBox ? true : false,
					TemplateAlias = DisplayModeMsp,
					CacheMenuVersions = this.CacheMenuVersions,
					InitialItem = this.SelectedItem,
					AutoComplete = AutoComplete,
					AutoCompleteDelay = AutoCompleteDelay,
					ImeEnabled = ImeEnabled,
					PopulateDynamically = PopulateDynamically,
					PopulateOnlyOnce = PopulateOnlyOnce,
					Sequence = Sequence,
					ToolTip = new ALLEDEXToolTipDescriptor {
						Image = new ALLEDEXImageDescriptor(),
						Title = ToolTip.Title,
						Description = ToolTip.Description,
						HelpKeyWord = ToolTip.HelpKeyWord,
						ShortcutKey = ToolTip.ShortcutKey
					},
					MenuMaxWidth = MenuMaxWidth,
					Width = Width,
					Controls = new List<ALLEDEXControlDescriptor>(),
					CommandJavaScript = AsRibbon.RibbonDesigner.CommandJavaScript,
					EnableCommandJavaScript = AsRibbon.RibbonDesigner.EnableCommandJavaScript,
					MenuOpenCommandJavaScript = AsRibbon.RibbonDesigner.MenuOpenCommandJavaScript,
					MenuCloseCommandJavaScript = AsRibbon.RibbonDesigner.MenuCloseCommandJavaScript,
					PopulateQueryCommandJavaScript = AsRibbon.RibbonDesigner.PopulateQueryCommandJavaScript,
					PreviewCommandJavaScript = AsRibbon.RibbonDesigner.PreviewCommandJavaScript,
					PreviewRevertCommandJavaScript = AsRibbon.RibbonDesigner.PreviewRevertCommandJavaScript,
					QueryCommandJavaScript = AsRibbon.RibbonDesigner.QueryCommandJavaScript,
					Instance = this
				};
				// When a server-side OnAction handler is attached and the solution is not
				// sandboxed, every "false" in the command script becomes "true", so the client
				// script is told to post back; without a handler the script is left as the
				// designer produced it.
				if (OnAction != null && !AsRibbon.RibbonDesigner.IsSandboxed) descriptor.CommandJavaScript = descriptor.CommandJavaScript.Replace("false", "true");
				// The tooltip image is used only when the index falls inside the image list; an
				// index of -1 or one at or past Images.Count leaves the tooltip image descriptor
				// empty.
				if (ToolTip.ImageList != null && ToolTip.Image >= 0 && ToolTip.Image < ToolTip.ImageList.Images.Count) {
					// The image is expected under the resources root as "<Id>.tooltip.png", so Id
					// must be unique and stable for the published file name to match.
					descriptor.ToolTip.Image.Url32 = AsRibbon.RibbonDesigner.ResourcesRootUrl + Id + ".tooltip.png";
					// The tooltip picture is a single 32-pixel image rather than a sprite strip,
					// so its offset is always the top-left corner.
					descriptor.ToolTip.Image.X = descriptor.ToolTip.Image.Y = 0;
				}
				// Dynamically populated menus take no static children here; their items come from
				// the populate-query script at run time, and the empty-children check below is
				// skipped for them.
				if (!PopulateDynamically) {
					foreach (ALLEDEXRibbonCustomControl control in controls) {
						// A child is rendered when its own ribbon locations overlap the requested
						// ones, or when the child has no locations and the request is for
						// ALLEDEXRibbons.None; for example, child locations 0 with requested
						// ListView skips the child, while child locations 0 with None keeps it.
						if (((int)control.AsRibbon.Ribbons & (int)ribbons) > 0 || (int)control.AsRibbon.Ribbons == 0 && ribbons == ALLEDEXRibbons.None) {
							ALLEDEXControlDescriptor cd = control.CreateDescriptor(ribbons) as ALLEDEXControlDescriptor;
							if (cd != null) descriptor.Controls.Add(cd);
						}
					}
					// A static combo box with no renderable menu sections yields no descriptor at
					// all, so callers receive null rather than an empty drop-down.
					if (descriptor.Controls.Count == 0) descriptor = null;
				}
				return descriptor;
			}
			else
				return null;
		}		
		protected override int GetControlsRestricted() {
			return collectionRestricted;
		}
		/// <summary>
		/// This must stay in step with the display mode set in InitializeComponent, since it is the
		/// only value offered.
		/// </summary>
		internal override ALLEDEXControlDisplayMode[] GetAllowedDisplayModes() {
			return new ALLEDEXControlDisplayMode[] 
			{ 
				ALLEDEXControlDisplayMode.Image16AndCaption
			};
		}
		/// <summary>
		/// The same list is returned for every collection name: only menu sections may be placed
		/// directly in the combo box.
		/// </summary>
		internal override Type[] GetAllowedTypes(string collectionName) {
			return allowedTypes;
		}
		protected override bool GetMovable() {
			return true;
		}
		/// <summary>
		/// Id is always required. When IdMsp is set, the control refers to a built-in combo box and
		/// the visibility and item checks are skipped.
		/// </summary>
		protected override bool Validate() {
			if (string.IsNullOrEmpty(Id))
				return false;
			else {
				if (string.IsNullOrEmpty(IdMsp)) {
					if (!Visible)
						return false;
					// A drop-down list does not accept free text, so it needs at least one child
					// and an initial selected item to show anything.
					if ((Controls.Count == 0 || SelectedItem == null) && DropDownStyle == ALLEDEXDropDownStyle.DropDownList)
						return false;
				}
				return true;
			}
		}
		protected override ALLEDEXRibbonControlCollection GetControls() {
			return controls;
		}
		protected override string GetXmlType() {
			return "ComboBox";
		}
		protected override ALLEDEXRibbonCustomControl GetRoot() {
			// The root is taken from the owner of the collection holding this control, so the
			// combo box must already belong to a collection when this is called.
			return AsRibbon.Collection.Owner.AsRibbon.Root;
		}
		/// <summary>
		/// Raises the server-side action only when a handler is attached; with no subscribers the
		/// call does nothing.
		/// </summary>
		internal void DoOnAction(ALLEDEXComboBoxActionEventArgs e) {
			if (OnAction != null) {
				OnAction(this, e);
			}
		}
	}
}
