/*
 * Defines a SharePoint ribbon flyout anchor as a design-time component whose settings mostly read
 * and write straight through to the base class's AsRibbon object, while event-handler names,
 * AutoSaveState and the child collection are kept in this class's own fields. Child controls live
 * in a collection that accepts only ALLEDEXRibbonMenuSection items. Validate decides whether the
 * anchor is usable. CreateDescriptor then turns the current settings and the qualifying children
 * into an ALLEDEXFlyoutAnchorDescriptor for the requested ribbons and caches it for the Descriptor
 * property.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Design;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace ObroVik.SharePoint {

	[DesignTimeVisible(false)]
	[DesignerSerializer("ObroVik.SharePoint.Design.ScriptEventSerializer, ObroVik.SharePoint.Design", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design")]
	[ToolboxItem(false)]
	[System.Runtime.InteropServices.ComVisible(false)]
	[DefaultProperty("Controls")]
    public sealed class ALLEDEXRibbonFlyoutAnchor : ALLEDEXRibbonCustomControl {
		/// <summary>
		/// Guards Dispose so the child collection is disposed at most once, even if Dispose is
		/// called repeatedly.
		/// </summary>
		private bool disposed = false;
		/// <summary>
		/// Registers the anchor with the container before InitializeComponent builds its
		/// collection, so the container already holds it while setup runs.
		/// </summary>
		public ALLEDEXRibbonFlyoutAnchor(IContainer container) : base() {
			container.Add(this);
			InitializeComponent();
		}

		public ALLEDEXRibbonFlyoutAnchor() : base() {
			InitializeComponent();
		}

		/// <summary>
		/// Field initializers run before any constructor body, so collectionRestricted already
		/// holds 1000 when it is handed to the new collection here.
		/// </summary>
		private void InitializeComponent() {
			components = new Container();
			this.controls = new ALLEDEXRibbonControlCollection(this, this.collectionRestricted, "Controls");
			this.AsRibbon.DisplayMode = ALLEDEXControlDisplayMode.Image16AndCaption;
		}

		/// <summary>
		/// Disposes the child collection only on the managed path and only the first time, then
		/// always defers to the base class.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if(disposing && !disposed) {
				disposed = true;
				this.controls.Dispose();
			}
			base.Dispose(disposing);
		}

		[Description("A string value representing the flyout anchor's Id.")]
		[Browsable(true)]
		[DefaultValue("")]
		public string Id {
			get {
				return this.AsRibbon.Id;
			}
			set {
				this.AsRibbon.Id = value;
			}
		}

		[Description("Gets or sets a string that matches the value of the TemplateAlias attribute for a ControlRef element, an OverflowArea element, or an OverflowSection element in a GroupTemplate element.")]
		[Browsable(true)]
		[DefaultValue("")]
		[TypeConverter("ObroVik.SharePoint.Design.ALLEDEXTemplateAliasConverter, ObroVik.SharePoint.Design")]
		public string DisplayModeMsp {
			get {
				return this.AsRibbon.DisplayModeMsp;
			}
			set {
				this.AsRibbon.DisplayModeMsp = value;
			}
		}

		[Description("Ribbon locations for which the Ribbon Flyout Anchor will be shown.")]
		[TypeConverter("ObroVik.SharePoint.Design.ALLEDEXRibbonsConvertor, ObroVik.SharePoint.Design")]
		[Browsable(true)]
		[DefaultValue(ALLEDEXRibbons.ListView)]
		[Editor("ObroVik.SharePoint.Design.ALLEDEXRibbonsEditor, ObroVik.SharePoint.Design", typeof(UITypeEditor))]
		public ALLEDEXRibbons Ribbons {
			get {
				return this.AsRibbon.Ribbons;
			}
			set {
				this.AsRibbon.Ribbons = value;
			}
		}

		[Description("A string value representing the Id of a built-in Ribbon FlyoutAnchor.")]
		[Browsable(true)]
		[DefaultValue("")]
		[Editor("ObroVik.SharePoint.Design.ALLEDEXRibbonIdMspEditor, ObroVik.SharePoint.Design", typeof(UITypeEditor))]
		public string IdMsp {
			get {
				return this.AsRibbon.IdMsp;
			}
			set {
				this.AsRibbon.IdMsp = value;
			}
		}

		[Browsable(true)]
		[Description("Gets or sets an integer that specifies the order of placement among other controls.")]
		[DefaultValue(0)]
		[SupportedInVisualDesigner]
		public int Sequence {
			get {
				return this.AsRibbon.Sequence;
			}
			set {
				this.AsRibbon.Sequence = value;
			}
		}

		[Localizable(true)]
		[Description("Gets or sets a text for the flyout anchor.")]
		[SupportedInVisualDesigner]
		[Browsable(true)]
		public string Caption {
			get {
				return this.AsRibbon.Caption;
			}
			set {
				this.AsRibbon.Caption = value;
			}
		}

		/// <summary>
		/// The default stated here matches the mode InitializeComponent assigns, so a freshly
		/// created anchor does not serialize DisplayMode as a change.
		/// </summary>
		[Localizable(true)]
		[TypeConverter("ObroVik.SharePoint.Design.ALLEDEXDisplayModeConvertor, ObroVik.SharePoint.Design")]
		[Description("Gets or sets an enumeration value that determines how the flyout anchor is rendered.")]
		[Browsable(true)]
		[DefaultValue(ALLEDEXControlDisplayMode.Image16AndCaption)]
		[SupportedInVisualDesigner]
		public ALLEDEXControlDisplayMode DisplayMode {
			get {
				return this.AsRibbon.DisplayMode;
			}
			set {
				this.AsRibbon.DisplayMode = value;
			}
		}

		/// <summary>
		/// Hidden from the property grid but serialized by content, so designer code fills the
		/// existing collection. Replacing it through the setter swaps the collection that
		/// GetControls and CreateDescriptor read.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[TypeConverter("ObroVik.SharePoint.Design.ALLEDEXRibbonControlCollectionConverter, ObroVik.SharePoint.Design")]
		[Description("Child controls of the ribbon flyout anchor.")]
		[SupportedInVisualDesigner]
		public ALLEDEXRibbonControlCollection Controls {
			get {
				return this.controls;
			}
			set {
				this.controls = value;
			}
		}

		/// <summary>
		/// A value of -1 means no image. CreateDescriptor emits an image URL only when this index
		/// falls inside the ImageList's range.
		/// </summary>
		[Editor("ObroVik.SharePoint.Design.ALLEDEXImageIndexEditor, ObroVik.SharePoint.Design", typeof(UITypeEditor))]
		[Description("Specifies the index of an image in an Imagelist that supplies images for the flyout anchor.")]
		[Browsable(true)]
		[DefaultValue(-1)]
		[SupportedInVisualDesigner]
		[RefreshProperties(RefreshProperties.Repaint)]
		[TypeConverter("ObroVik.SharePoint.Design.ALLEDEXAdvancedImageIndexConverter, ObroVik.SharePoint.Design")]
		public int Image {
			get {
				return this.AsRibbon.Image;
			}
			set {
				this.AsRibbon.Image = value;
			}
		}

		[Browsable(true)]
		[Description("The ImageList component providing images for the flyout anchor (16-by-16 and 32-by-32-pixel images are supported).")]
		[SupportedInVisualDesigner]
		[DefaultValue(null)]
		[RefreshProperties(RefreshProperties.Repaint)]
		public ImageList ImageList {
			get {
				return this.AsRibbon.ImageList;
			}
			set {
				this.AsRibbon.ImageList = value;
			}
		}

		[SupportedInVisualDesigner]
		[Browsable(true)]
		[Description("Gets or sets and alternative text that is used for the flyout anchor.")]
		[Localizable(true)]
		[DefaultValue("")]
		public string Alt {
			get {
				return this.AsRibbon.Alt;
			}
			set {
				this.AsRibbon.Alt = value;
			}
		}

		/// <summary>
		/// Get-only and serialized by content, so designer code writes into the existing tooltip
		/// object's properties rather than assigning a new one.
		/// </summary>
		[NotifyParentProperty(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Browsable(true)]
		[Description("Gets or sets a tooltip of the flyout anchor.")]
		[SupportedInVisualDesigner]
		public ALLEDEXToolTip ToolTip {
			get {
				return this.AsRibbon.ToolTip;
			}
		}

		[Browsable(true)]
		[DefaultValue(false)]
		[Description("True to store previously constructed versions of a dynamic menu.")]
		internal bool CacheMenuVersions {
			get {
				return this.AsRibbon.CacheMenuVersions;
			}
			set {
				this.AsRibbon.CacheMenuVersions = value;
			}
		}

		[Browsable(true)]
		[DefaultValue(false)]
		[Description("True to create the menu dynamically.")]
		internal bool PopulateDynamically {
			get {
				return this.AsRibbon.PopulateDynamically;
			}
			set {
				this.AsRibbon.PopulateDynamically = value;
			}
		}

		[Description("True to populate a dynamic menu only the first time that it is accessed.")]
		[DefaultValue(false)]
		[Browsable(true)]
		internal bool PopulateOnlyOnce {
			get {
				return this.AsRibbon.PopulateOnlyOnce;
			}
			set {
				this.AsRibbon.PopulateOnlyOnce = value;
			}
		}

		[Description("Gets or sets the maximum width of the menu in pixels.")]
		[SupportedInVisualDesigner]
		[Browsable(true)]
		[DefaultValue(-1)]
		public int MenuMaxWidth {
			get {
				return this.AsRibbon.MenuMaxWidth;
			}
			set {
				this.AsRibbon.MenuMaxWidth = value;
			}
		}

		/// <summary>
		/// Setter values pass through the base class's CheckEventName before being stored, and the
		/// same applies to every JavaScript event property below.
		/// </summary>
		[Description("Occurs when the flyout anchor is clicked.")]
		[JavaScriptEvent(true)]
		[Browsable(false)]
		[DefaultValue("")]
		[Category("JavaScript Events")]
		public string OnClick {
			get {
				return this.onClick;
			}
			set {
				this.onClick = base.CheckEventName(value);
			}
		}

		[Description("Occurs when the menu closes.")]
		[JavaScriptEvent(true)]
		[Browsable(false)]
		[DefaultValue("")]
		[Category("JavaScript Events")]
		public string OnMenuClose {
			get {
				return this.onMenuClose;
			}
			set {
				this.onMenuClose = base.CheckEventName(value);
			}
		}

		[Description("Occurs when the dynamic menu is created.")]
		[Browsable(false)]
		[DefaultValue("")]
        [Category("JavaScript Events")]
		[JavaScriptEvent(true)]
		internal string OnMenuCreate {
			get {
				return this.onMenuCreate;
			}
			set {
				this.onMenuCreate = base.CheckEventName(value);
			}
		}

		[JavaScriptEvent(true)]
		[Browsable(false)]
		[DefaultValue("")]
		[Category("JavaScript Events")]
		[Description("Occurs when the designer requests the UI state.")]
		public string OnBeforeSaveState {
			get {
				return this.onBeforeSaveState;
			}
			set {
				this.onBeforeSaveState = CheckEventName(value);
			}
		}

		[Browsable(true)]
		[DefaultValue(true)]
		[Description("Gets or sets an boolean that specifies if the state of control is saved at the runtime.")]
		public bool AutoSaveState {
			get {
				return this.autoSaveState;
			}
			set {
				this.autoSaveState = value;
			}
		}

		[Browsable(true)]
		[Description("True, if the flyout anchor is enabled.")]
		[SupportedInVisualDesigner]
		[DefaultValue(true)]
		public bool Enabled {
			get {
				return this.AsRibbon.Enabled;
			}
			set {
				this.AsRibbon.Enabled = value;
			}
		}

		[Browsable(true)]
		[DefaultValue(true)]
		[SupportedInVisualDesigner]
		[Description("True, if the flyout anchor is visible.")]
		public bool Visible {
			get {
				return this.AsRibbon.Visible;
			}
			set {
				this.AsRibbon.Visible = value;
			}
		}

		/// <summary>
		/// Returns the descriptor from the most recent CreateDescriptor call, so it stays null
		/// until that method has run and produced one.
		/// </summary>
		internal override ALLEDEXRibbonDescriptor Descriptor {
			get {
				return this.descriptor;
			}
		}

		private ALLEDEXFlyoutAnchorDescriptor descriptor = null;
		/// <summary>
		/// Builds the descriptor only when AsRibbon reports the anchor as valid and returns null
		/// otherwise. Command scripts and the resource root URL come from the owning ribbon
		/// designer.
		/// </summary>
		internal override ALLEDEXRibbonDescriptor CreateDescriptor(ALLEDEXRibbons ribbons) {
			if(this.AsRibbon.IsValid) {
				this.descriptor = new ALLEDEXFlyoutAnchorDescriptor {
					Id = this.Id,
					Title = this.Caption,
					Alt = this.Alt,
					CacheMenuVersions = this.CacheMenuVersions,
					TemplateAlias = this.DisplayModeMsp,
					Sequence = this.Sequence,
					Image = new ALLEDEXImageDescriptor(),
					PopulateDynamically = this.PopulateDynamically,
					PopulateOnlyOnce = this.PopulateOnlyOnce,
					ToolTip = new ALLEDEXToolTipDescriptor {
						Image = new ALLEDEXImageDescriptor(),
						Title = this.ToolTip.Title,
						Description = this.ToolTip.Description,
						HelpKeyWord = this.ToolTip.HelpKeyWord,
						ShortcutKey = this.ToolTip.ShortcutKey
					},
					MenuMaxWidth = this.MenuMaxWidth,
					Controls = new List<ALLEDEXControlDescriptor>(),
					CommandJavaScript = this.AsRibbon.RibbonDesigner.CommandJavaScript,
					EnableCommandJavaScript = this.AsRibbon.RibbonDesigner.EnableCommandJavaScript,
					MenuCloseCommandJavaScript = this.AsRibbon.RibbonDesigner.MenuCloseCommandJavaScript,
					PopulateQueryCommandJavaScript = this.AsRibbon.RibbonDesigner.QueryCommandJavaScript,
					Instance = this
				};

				// Both image sizes point to one file named after the Id, with offsets 0,0. For
				// example, with three images, Image 2 passes the check and Image 3 or -1 leaves
				// the empty image descriptor unchanged.
				if(this.ImageList != null && (this.Image >= 0 && this.Image < this.ImageList.Images.Count)) {
					this.descriptor.Image.Url32 = this.descriptor.Image.Url16 = this.AsRibbon.RibbonDesigner.ResourcesRootUrl + this.Id + ".png";
					this.descriptor.Image.X = this.descriptor.Image.Y = 0;
				}

				// Sets only the 32-pixel tooltip URL, using a ".tooltip.png" file named after the
				// Id. The same range check is applied to the tooltip's own ImageList.
				if(this.ToolTip.ImageList != null && (this.ToolTip.Image >= 0 && this.ToolTip.Image < this.ToolTip.ImageList.Images.Count)) {
					this.descriptor.ToolTip.Image.Url32 = this.AsRibbon.RibbonDesigner.ResourcesRootUrl + this.Id + ".tooltip.png";
					this.descriptor.ToolTip.Image.X = this.descriptor.ToolTip.Image.Y = 0;
				}

				// Dynamic menus skip child collection entirely, so their descriptor is returned
				// even with no Controls.
				if(!this.PopulateDynamically) {
					foreach(ALLEDEXRibbonCustomControl c1 in this.controls) {
						// A child is included when its Ribbons flags overlap the requested ones. A
						// child whose Ribbons is None is included only when the request itself is
						// None.
						if(((c1.AsRibbon.Ribbons & ribbons) > 0) || ((c1.AsRibbon.Ribbons == ALLEDEXRibbons.None) && ribbons == ALLEDEXRibbons.None)) {
							// Children whose descriptor is null, or is not an
							// ALLEDEXControlDescriptor, are dropped silently.
							ALLEDEXControlDescriptor c = c1.CreateDescriptor(ribbons) as ALLEDEXControlDescriptor;
							if(c != null)
								this.descriptor.Controls.Add(c);
						}
					}
					// A static flyout with no emitted children produces no descriptor at all. This
					// also clears the cached value that Descriptor returns.
					if(this.descriptor.Controls.Count == 0)
						this.descriptor = null;
				}
				return this.descriptor;
			}
			return null;
		}

		protected override int GetControlsRestricted() {
			return collectionRestricted;
		}

		/// <summary>
		/// Only these three display modes are offered, even though the underlying DisplayMode
		/// property accepts any enum value.
		/// </summary>
		internal override ALLEDEXControlDisplayMode[] GetAllowedDisplayModes() {
			return new ALLEDEXControlDisplayMode[] { ALLEDEXControlDisplayMode.Image16Only, ALLEDEXControlDisplayMode.Image16AndCaption,
												ALLEDEXControlDisplayMode.Image32AndCaption };
		}

		/// <summary>
		/// The same single-element array is returned for every collection name, so only menu
		/// sections can be added as children.
		/// </summary>
		private Type[] allowedTypes = new Type[] { typeof(ALLEDEXRibbonMenuSection) };
		internal override Type[] GetAllowedTypes(string collectionName) {
			switch(collectionName) {
				default:
					return allowedTypes;
			}
		}

		protected override bool GetMovable() {
			return true;
		}

		/// <summary>
		/// An Id is always required. When IdMsp is empty, the anchor must also be visible and
		/// either populate dynamically or have at least one child. When IdMsp is set, visibility
		/// and child count are not checked.
		/// </summary>
		protected override bool Validate() {
			if(string.IsNullOrEmpty(this.Id))
				return false;
			if(String.IsNullOrEmpty(this.IdMsp)) {
				if(!this.Visible)
					return false;
				if(!PopulateDynamically && this.Controls.Count == 0)
					return false;
			}
			return true;
		}

		protected override ALLEDEXRibbonControlCollection GetControls() {
			return this.controls;
		}

		private ALLEDEXRibbonControlCollection controls = null;
		private IContainer components = null;
		/// <summary>
		/// Passed to the child collection when InitializeComponent creates it, and also returned by
		/// GetControlsRestricted.
		/// </summary>
		private int collectionRestricted = 1000;

		private string onClick = String.Empty;
		private string onMenuClose = String.Empty;
		private string onMenuCreate = String.Empty;

		/// <summary>
		/// The element name used for this control type in the generated ribbon XML.
		/// </summary>
		protected override string GetXmlType() {
			return "FlyoutAnchor";
		}

		/// <summary>
		/// Assumes the anchor sits in a collection whose owner is set, and walks up to that owner's
		/// root.
		/// </summary>
		protected override ALLEDEXRibbonCustomControl GetRoot() {
			return this.AsRibbon.Collection.Owner.AsRibbon.Root;
		}

		private string onBeforeSaveState = String.Empty;
		/// <summary>
		/// Defaults to true, matching the DefaultValue declared on AutoSaveState, so an untouched
		/// value is not serialized.
		/// </summary>
		private bool autoSaveState = true;
    }
}
