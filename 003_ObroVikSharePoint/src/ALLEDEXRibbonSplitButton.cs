/*
 * A design-time component for a ribbon split button whose drop-down holds menu sections, converted
 * into an ALLEDEXSplitButtonDescriptor when the ribbon is built. Most settings forward to
 * AsRibbon. The JavaScript handler names are kept in local fields after passing through
 * CheckEventName. A server-side OnAction event is raised through DoOnAction, and having a
 * subscriber changes the command script written into the descriptor. CreateDescriptor copies the
 * settings, tooltip and designer scripts. It builds image URLs from the resources root URL and Id,
 * and gathers child descriptors filtered by ribbon location unless the menu is populated
 * dynamically.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ObroVik.SharePoint {
    [ComVisible(false)]
    [ToolboxItem(false)]
    [DesignTimeVisible(false)]
    [DefaultProperty("Controls")]
    [DefaultEvent("OnAction")]
    [DesignerSerializer("ObroVik.SharePoint.Design.ScriptEventSerializer, ObroVik.SharePoint.Design", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design")]
    public sealed class ALLEDEXRibbonSplitButton : ALLEDEXRibbonCustomControl {
        #region events
        [SupportedInSandboxedSolutions(false)]
        [Category("Server events")]
        [Description("Occurs when the split button is clicked. Not supported in Sandboxed solutions.")]
        public event ALLEDEXSplitButtonAction_EventHandler OnAction;
        #endregion

        #region private fields
        private bool disposed = false;
        /// <summary>
        /// Passed to the child collection's constructor and returned by GetControlsRestricted, so
        /// both use 1000.
        /// </summary>
        private int collectionRestricted = 1000;
        private ALLEDEXRibbonControlCollection controls = null;
        private System.ComponentModel.Container components = null;
        private string onClick = String.Empty;
        private string onMenuClick = String.Empty;
        private string onMenuOpen = String.Empty;
        private string onMenuClose = String.Empty;
        private string onMenuCreate = String.Empty;
        /// <summary>
        /// Holds the result of the last CreateDescriptor call that passed the validity check,
        /// including null for a static menu with no usable children. A call that fails the check
        /// leaves it unchanged.
        /// </summary>
        private ALLEDEXSplitButtonDescriptor descriptor = null;
        private string onBeforeSaveState = String.Empty;
        /// <summary>
        /// Kept in this class rather than in AsRibbon, and starts true to match the AutoSaveState
        /// default.
        /// </summary>
        private bool autoSaveState = true;

        #endregion

        /// <summary>
        /// The drop-down accepts only menu sections as direct children, whatever collection name
        /// GetAllowedTypes receives.
        /// </summary>
        private System.Type[] allowedTypes = new System.Type[] {
            typeof(ALLEDEXRibbonMenuSection),
       };

        public ALLEDEXRibbonSplitButton(IContainer container) {
            // Required for Windows.Forms Class Composition Designer support
            container.Add(this);
            this.InitializeComponent();
        }

        public ALLEDEXRibbonSplitButton() {
            this.InitializeComponent();
        }

        #region Component Designer generated code

        /// <summary>
        /// Creates the child collection owned by this button and starts with Image16AndCaption,
        /// matching the DisplayMode default attribute.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.controls = new ALLEDEXRibbonControlCollection(this, this.collectionRestricted, "Controls");
            this.AsRibbon.DisplayMode = ALLEDEXControlDisplayMode.Image16AndCaption;
        }

        /// <summary>
        /// The disposed flag ensures the child collection is disposed only once even if
        /// Dispose(true) repeats; the base class is always called.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (!this.disposed) {
                    this.disposed = true;
                    this.controls.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion

        #region properties
        #region properties :: general
        [Browsable(true),
        DefaultValue(""),
         Description("A string value representing the split button's Id.")
        ]
        public string Id {
            get { return AsRibbon.Id; }
            set { AsRibbon.Id = value; }
        }

        [Editor("ObroVik.SharePoint.Design.ALLEDEXRibbonsEditor, ObroVik.SharePoint.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
        [TypeConverter("ObroVik.SharePoint.Design.ALLEDEXRibbonsConvertor, ObroVik.SharePoint.Design")]
        [DefaultValue(ALLEDEXRibbons.ListView | ALLEDEXRibbons.EditForm | ALLEDEXRibbons.DisplayForm),
        Browsable(true),
        Description("Ribbon locations for which the Ribbon SplitButton will be shown.")]
        public ALLEDEXRibbons Ribbons {
            get { return AsRibbon.Ribbons; }
            set { AsRibbon.Ribbons = value; }
        }

        [Browsable(true),
        DefaultValue(""),
        Description("A string value representing the Id of a built-in Ribbon SplitButton."),
        Editor("ObroVik.SharePoint.Design.ALLEDEXRibbonIdMspEditor, ObroVik.SharePoint.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
        public string IdMsp {
            get { return AsRibbon.IdMsp; }
            set { AsRibbon.IdMsp = value; }
        }

        [Browsable(true),
        SupportedInVisualDesigner,
        DefaultValue(0),
        Description("Gets or sets an integer that specifies the order of placement among other controls.")]
        public int Sequence {
            get { return AsRibbon.Sequence; }
            set { AsRibbon.Sequence = value; }
        }

        [Browsable(true),
        DefaultValue(""),
        TypeConverter("ObroVik.SharePoint.Design.ALLEDEXTemplateAliasConverter, ObroVik.SharePoint.Design"),
        Description("Gets or sets a string that matches the value of the TemplateAlias attribute for a ControlRef element, an OverflowArea element, or an OverflowSection element in a GroupTemplate element.")]
        public string DisplayModeMsp {
            get { return AsRibbon.DisplayModeMsp; }
            set { AsRibbon.DisplayModeMsp = value; }
        }

        [Browsable(true),
        Localizable(true),
        SupportedInVisualDesigner,
        Description("Gets or sets the text to label the control.")]
        public string Caption {
            get { return AsRibbon.Caption; }
            set { AsRibbon.Caption = value; }
        }

        [Browsable(true),
        Localizable(true),
         SupportedInVisualDesigner,
         TypeConverter("ObroVik.SharePoint.Design.ALLEDEXDisplayModeConvertor, ObroVik.SharePoint.Design"),
        DefaultValue(ALLEDEXControlDisplayMode.Image16AndCaption),
        Description("Gets or sets an enumeration value that determines how the split button is rendered.")]
        public ALLEDEXControlDisplayMode DisplayMode {
            get { return AsRibbon.DisplayMode; }
            set { AsRibbon.DisplayMode = value; }
        }
        #endregion properties :: general

        #region properties :: layout
        [Browsable(false),
        TypeConverter("ObroVik.SharePoint.Design.ALLEDEXRibbonControlCollectionConverter, ObroVik.SharePoint.Design"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        SupportedInVisualDesigner,
        Description("Child controls of the split button.")]
        public ALLEDEXRibbonControlCollection Controls {
            get { return this.controls; }
            set { this.controls = value; }
        }

        [Browsable(true),
        DefaultValue(true),
        SupportedInVisualDesigner,
        Description("True, if the split button is enabled.")]
        public bool Enabled {
            get { return AsRibbon.Enabled; }
            set { AsRibbon.Enabled = value; }
        }

        [Browsable(true),
        DefaultValue(true),
        SupportedInVisualDesigner,
        Description("True, if the split button is visible.")]
        public bool Visible {
            get { return AsRibbon.Visible; }
            set { AsRibbon.Visible = value; }
        }
        #endregion properties :: layout

        #region properties :: image
        [Browsable(true),
        DefaultValue(-1),
        SupportedInVisualDesigner,
        TypeConverter("ObroVik.SharePoint.Design.ALLEDEXAdvancedImageIndexConverter, ObroVik.SharePoint.Design"),
        Editor("ObroVik.SharePoint.Design.ALLEDEXImageIndexEditor, ObroVik.SharePoint.Design", "System.Drawing.Design.UITypeEditor, System.Drawing"),
        RefreshProperties(RefreshProperties.Repaint),
        Description("Specifies the index of an image in an Imagelist that supplies images for the split button.")]
        public int Image {
            get { return AsRibbon.Image; }
            set { AsRibbon.Image = value; }
        }

        [Browsable(true),
        DefaultValue(null),
        SupportedInVisualDesigner,
        RefreshProperties(RefreshProperties.Repaint),
        Description("The ImageList component providing images for the split button (16-by-16 and 32-by-32-pixel images are supported).")]
        public ImageList ImageList {
            get { return AsRibbon.ImageList; }
            set { AsRibbon.ImageList = value; }
        }

        [Browsable(true),
        Localizable(true),
        SupportedInVisualDesigner,
        DefaultValue(""),
        Description("Gets or sets an alternative text that is used for the split button.")]
        public string Alt {
            get { return AsRibbon.Alt; }
            set { AsRibbon.Alt = value; }
        }

        [Browsable(true),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        SupportedInVisualDesigner,
        NotifyParentProperty(true),
        Description("Gets or sets a tooltip of the split button.")]
        public ALLEDEXToolTip ToolTip {
            // There is no setter, so the designer serializes the tooltip's content into the
            // existing object. CreateDescriptor reads its fields without a null check, so AsRibbon
            // must supply a tooltip.
            get { return AsRibbon.ToolTip; }
        }

        #endregion properties :: image

        #region properties :: menu
        /// <summary>
        /// Internal, so these menu options can't be set from outside the assembly, yet
        /// CreateDescriptor copies them and Validate reads PopulateDynamically.
        /// </summary>
        [Browsable(true),
        DefaultValue(false),
        Description("True to store previously constructed versions of a dynamic menu.")]
        internal bool CacheMenuVersions {
            get { return AsRibbon.CacheMenuVersions; }
            set { AsRibbon.CacheMenuVersions = value; }
        }

        [Browsable(true),
        Localizable(true),
        SupportedInVisualDesigner,
        DefaultValue(""),
        Description("Gets or sets an alternative text to represent the menu.")]
        public string AltMenu {
            get { return AsRibbon.AltMenu; }
            set { AsRibbon.AltMenu = value; }
        }

        [Browsable(true),
        DefaultValue(false),
         Description("True to create the menu dynamically.")]
        internal bool PopulateDynamically {
            get { return AsRibbon.PopulateDynamically; }
            set { AsRibbon.PopulateDynamically = value; }
        }

        [Browsable(true),
        DefaultValue(false),
         Description("True to populate a dynamic menu only the first time that it is accessed.")]
        internal bool PopulateOnlyOnce {
            get { return AsRibbon.PopulateOnlyOnce; }
            set { AsRibbon.PopulateOnlyOnce = value; }
        }

        [Browsable(true),
        DefaultValue(-1),
        SupportedInVisualDesigner,
        Description("Gets or sets the maximum width of the menu in pixels.")]
        public int MenuMaxWidth {
            get { return AsRibbon.MenuMaxWidth; }
            set { AsRibbon.MenuMaxWidth = value; }
        }
        #endregion properties :: menu

        #region properties :: javascript events
        [Browsable(false),
        DefaultValue(""),
         Category("JavaScript Events"),
        Description("Occurs when the split button is clicked."),
        JavaScriptEvent(true)]
        public string OnClick {
            get { return this.onClick; }
            // The value is run through CheckEventName and its result is what gets stored; the
            // other handler-name setters below follow the same pattern.
            set { this.onClick = CheckEventName(value); }
        }

        [Browsable(false),
        DefaultValue(""),
         Category("JavaScript Events"),
        Description("Occurs when the menu is clicked."),
        JavaScriptEvent(true)]
        string OnMenuClick {
            get { return this.onMenuClick; }
            set { this.onMenuClick = CheckEventName(value); }
        }

        [Browsable(false),
        DefaultValue(""),
         Category("JavaScript Events"),
        Description("Occurs when the menu opens."),
        JavaScriptEvent(true)]
        public string OnMenuOpen {
            get { return this.onMenuOpen; }
            set { this.onMenuOpen = CheckEventName(value); }
        }

        [Browsable(false),
        DefaultValue(""),
         Category("JavaScript Events"),
        Description("Occurs when the menu closes."),
        JavaScriptEvent(true)]
        public string OnMenuClose {
            get { return this.onMenuClose; }
            set { this.onMenuClose = CheckEventName(value); }
        }

        [Browsable(false),
        DefaultValue(""),
         Category("JavaScript Events"),
        Description("Occurs when the dynamic menu is created."),
        JavaScriptEvent(true)]
        internal string OnMenuCreate {
            get { return this.onMenuCreate; }
            set { this.onMenuCreate = CheckEventName(value); }
        }

        [Browsable(false),
        DefaultValue(""),
         Category("JavaScript Events"),
        Description("Occurs when the designer requests the UI state."),
        JavaScriptEvent(true)]
        public string OnBeforeSaveState {
            get { return this.onBeforeSaveState; }
            set { this.onBeforeSaveState = CheckEventName(value); }
        }
        #endregion properties :: javascript events

        #region properties :: other
        [Browsable(true),
        DefaultValue(true),
        Description("Gets or sets an boolean that specifies if the state of control is saved at the runtime.")]
        public bool AutoSaveState {
            get { return this.autoSaveState; }
            set { this.autoSaveState = value; }
        }
        #endregion properties :: other
        #endregion properties

        #region private members
        /// <summary>
        /// Does nothing when no handler is attached, so callers need not check for subscribers
        /// themselves.
        /// </summary>
        internal void DoOnAction(ALLEDEXSplitButtonActionEventArgs e) {
            if (OnAction != null) {
                OnAction(this, e);
            }
        }
        #endregion

        #region internal members
        internal override ALLEDEXRibbonDescriptor Descriptor {
            get {
                return descriptor;
            }
        }

        /// <summary>
        /// Returns null when AsRibbon reports the button invalid. Otherwise builds a fresh
        /// descriptor, caches it and fills it from this button, its tooltip, the ribbon designer's
        /// scripts and, for a static menu, its children.
        /// </summary>
        internal override ALLEDEXRibbonDescriptor CreateDescriptor(ALLEDEXRibbons ribbons) {
            if (AsRibbon.IsValid) {
                descriptor = new ALLEDEXSplitButtonDescriptor();
                descriptor.Id = Id;
                descriptor.Title = Caption;
                descriptor.Alt = Alt;
                descriptor.CacheMenuVersions = CacheMenuVersions;
                descriptor.TemplateAlias = DisplayModeMsp;
                descriptor.Sequence = Sequence;
                // The image and tooltip image descriptors are always created, but they only
                // receive URLs below when the matching image index is in range.
                descriptor.Image = new ALLEDEXImageDescriptor();
                descriptor.MenuAlt = AltMenu;
                descriptor.PopulateDynamically = PopulateDynamically;
                descriptor.PopulateOnlyOnce = PopulateOnlyOnce;
                descriptor.ToolTip = new ALLEDEXToolTipDescriptor();
                descriptor.ToolTip.Image = new ALLEDEXImageDescriptor();
                descriptor.ToolTip.Title = ToolTip.Title;
                descriptor.ToolTip.Description = ToolTip.Description;
                descriptor.ToolTip.HelpKeyWord = ToolTip.HelpKeyWord;
                descriptor.ToolTip.ShortcutKey = ToolTip.ShortcutKey;
                descriptor.MenuMaxWidth = MenuMaxWidth;
                descriptor.Controls = new List<ALLEDEXControlDescriptor>();
                // These five scripts come from the shared ribbon designer, not from this button's
                // OnClick or menu handler fields.
                descriptor.CommandJavaScript = AsRibbon.RibbonDesigner.CommandJavaScript;
                descriptor.EnableCommandJavaScript = AsRibbon.RibbonDesigner.EnableCommandJavaScript;
                descriptor.MenuOpenCommandJavaScript = AsRibbon.RibbonDesigner.MenuOpenCommandJavaScript;
                descriptor.MenuCloseCommandJavaScript = AsRibbon.RibbonDesigner.MenuCloseCommandJavaScript;
                descriptor.MenuCommandJavaScript = AsRibbon.RibbonDesigner.MenuCommandJavaScript;
                descriptor.PopulateQueryCommandJavaScript = AsRibbon.RibbonDesigner.PopulateQueryCommandJavaScript;
                descriptor.Instance = this;

                // With a server handler attached and the designer not sandboxed, every occurrence
                // of the text false in the copied command script is replaced by true. The OnAction
                // attribute marks server events as unsupported in sandboxed solutions.
                if (this.OnAction != null && !AsRibbon.RibbonDesigner.IsSandboxed)
                    descriptor.CommandJavaScript = descriptor.CommandJavaScript.Replace("false", "true");

                ALLEDEXControlDescriptor childDescriptor;
                // The index must fall inside the image list. With three images, Image 2 passes,
                // while -1 or 3 skip this block and leave the URLs unset. For Id "Btn1" the URL is
                // the resources root followed by "Btn1.png", and the 16- and 32-pixel images share
                // it at offset 0,0.
                if (ImageList != null && Image >= 0 && Image < ImageList.Images.Count) {
                    descriptor.Image.Url32 = descriptor.Image.Url16 = AsRibbon.RibbonDesigner.ResourcesRootUrl + Id + ".png";
                    descriptor.Image.X = descriptor.Image.Y = 0;
                }
                // The tooltip image gets only a 32-pixel URL, named after the Id with
                // ".tooltip.png", and the same range check applies to the tooltip's own image
                // list.
                if (ToolTip.ImageList != null && ToolTip.Image >= 0 && ToolTip.Image < ToolTip.ImageList.Images.Count) {
                    descriptor.ToolTip.Image.Url32 = AsRibbon.RibbonDesigner.ResourcesRootUrl + Id + ".tooltip.png";
                    descriptor.ToolTip.Image.X = descriptor.ToolTip.Image.Y = 0;
                }
                // A dynamically populated menu skips the children entirely and keeps its
                // descriptor even with an empty Controls list. A static menu with no usable child
                // yields null, and the field is cleared.
                if (!PopulateDynamically) {
                    foreach (ALLEDEXRibbonCustomControl item in this.controls) {
                        // A child is included when its Ribbons share a bit with the requested set,
                        // or when both are None. For example, DisplayForm against ListView plus
                        // DisplayForm is included, while EditForm alone is not.
                        if (((item.AsRibbon.Ribbons & ribbons) > 0) || ((item.AsRibbon.Ribbons == ALLEDEXRibbons.None) && (ribbons == ALLEDEXRibbons.None))) {
                            childDescriptor = item.CreateDescriptor(ribbons) as ALLEDEXControlDescriptor;
                            if (childDescriptor != null)
                                descriptor.Controls.Add(childDescriptor);
                        }
                    }
                    if (descriptor.Controls.Count == 0)
                        descriptor = null;
                }
                return descriptor;
            }
            else
                return null;
        }

        protected override int GetControlsRestricted() {
            return this.collectionRestricted;
        }
        internal override ALLEDEXControlDisplayMode[] GetAllowedDisplayModes() {
            return new ALLEDEXControlDisplayMode[] { ALLEDEXControlDisplayMode.Image16Only, ALLEDEXControlDisplayMode.Image16AndCaption, ALLEDEXControlDisplayMode.Image32AndCaption };
        }

        internal override Type[] GetAllowedTypes(string collectionName) {
            return this.allowedTypes;
        }

        protected override bool GetMovable() {
            return true;
        }

        /// <summary>
        /// An Id is always required. Without an IdMsp, the button must also be visible and, unless
        /// populated dynamically, have at least one child. With an IdMsp set, a hidden or empty
        /// button still passes.
        /// </summary>
        protected override bool Validate() {
            if (string.IsNullOrEmpty(Id))
                return false;
            else {
                if (string.IsNullOrEmpty(IdMsp)) {
                    if (!this.Visible)
                        return false;
                    if (!this.PopulateDynamically && this.Controls.Count == 0)
                        return false;
                }
                return true;
            }
        }
        #endregion

        #region  protected members
        protected override ALLEDEXRibbonControlCollection GetControls() {
            return this.controls;
        }

        protected override string GetXmlType() {
            return "SplitButton";
        }

        protected override ALLEDEXRibbonCustomControl GetRoot() {
            // The root comes from the owning control, so this button must already belong to a
            // collection that has an owner.
            return this.AsRibbon.Collection.Owner.AsRibbon.Root;
        }

        #endregion
    }
}
