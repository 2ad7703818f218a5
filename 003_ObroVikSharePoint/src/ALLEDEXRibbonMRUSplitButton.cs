using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Design;
using System.Runtime.InteropServices;

namespace ObroVik.SharePoint {
    #region ALLEDEXRibbonMRUSplitButton

    /// <summary>
    /// The MRU split button is a button that remembers its last state when clicked.
    /// Select this button on your SharePoint design surface to invoke the Ribbon MRU split button editor or the default event handler (the OnAction event).
    /// Populate its Controls collection at design time to create its menu template.
    /// </summary>
    [ToolboxItem(false), DefaultProperty("Controls"), ComVisible(false), DefaultEvent("OnAction"), DesignTimeVisible(false)]
    [DesignerSerializer("ObroVik.SharePoint.Design.ScriptEventSerializer, ObroVik.SharePoint.Design"
        , "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design")]
    public sealed class ALLEDEXRibbonMRUSplitButton : ALLEDEXRibbonCustomControl {

        [Category("Server events"), Description("Occurs when the MRU split button is clicked. Not supported in Sandboxed solutions."), SupportedInSandboxedSolutions(false)]
        public event ADXSPMRUSplitButtonAction_EventHandler OnAction;

        private bool disposed = false;
        /// <summary>
        /// Upper bound on the number of children in Controls, also reported through
        /// GetControlsRestricted.
        /// </summary>
        private int collectionRestricted = 1000; 
        private ALLEDEXRibbonControlCollection controls = null;
        private System.ComponentModel.Container components = null;
        private string onClick = String.Empty;
        private string onStateQuery = String.Empty;
        private string onMenuClick = String.Empty;
        private string onMenuOpen = String.Empty;
        private string onMenuClose = String.Empty;
        private string onMenuCreate = String.Empty;
        private string onPreviewOpen = String.Empty;
        private string onPreviewClose = String.Empty;
        private ADXSPMRUSplitButtonDescriptor descriptor = null;

        private string onBeforeSaveState = String.Empty;
        private bool autoSaveState = true;

        /// <summary>
        /// Only menu sections may be added directly to Controls; buttons and other items go inside
        /// those sections.
        /// </summary>
        private Type[] allowedTypes = new Type[] { typeof(ALLEDEXRibbonMenuSection), };

        /// <summary>
        /// Adding to the container first ties this component's lifetime to the designer container
        /// before its own members are built.
        /// </summary>
        public ALLEDEXRibbonMRUSplitButton(System.ComponentModel.IContainer container) {
            container.Add((IComponent)this);
            InitializeComponent();
        }

        public ALLEDEXRibbonMRUSplitButton()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The collection must exist before any property that reads Controls is used, and the
        /// display mode set here matches the DefaultValue of DisplayMode so the designer does not
        /// serialize it when unchanged.
        /// </summary>
        private void InitializeComponent() {
            this.components = new Container();
            this.controls = new ALLEDEXRibbonControlCollection(this, this.collectionRestricted, "Controls");
            this.AsRibbon.DisplayMode = ALLEDEXControlDisplayMode.Image16AndCaption;
        }

        /// <summary>
        /// The disposed flag keeps the child collection from being disposed twice when Dispose is
        /// called repeatedly.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && !this.disposed) {
                this.disposed = true;
                this.controls.Dispose();
            }
            base.Dispose(disposing);
        }

        #region properties
        /// <summary>
        /// A string value representing the MRU split button's Id.
        /// </summary>
        [Browsable(true), DefaultValue(""), Description("A string value representing the MRU split button's Id.")]
        public string Id
        {
            get { return AsRibbon.Id; }
            set { AsRibbon.Id = value; }
        }

        /// <summary>
        /// Gets or sets a string that matches the value of the TemplateAlias attribute for a ControlRef element, an OverflowArea element, or an OverflowSection element in a GroupTemplate element.
        /// </summary>
        [Browsable(true), DefaultValue(""), Description("Gets or sets a string that matches the value of the TemplateAlias attribute for a ControlRef element, an OverflowArea element, or an OverflowSection element in a GroupTemplate element."), TypeConverter("ObroVik.SharePoint.Design.ALLEDEXTemplateAliasConverter, ObroVik.SharePoint.Design")]
        public string DisplayModeMsp
        {
            get { return AsRibbon.DisplayModeMsp; }
            set { AsRibbon.DisplayModeMsp = value; }
        }

        /// <summary>
        /// Ribbon locations for which the Ribbon MRUSplitButton will be shown.
        /// </summary>
        [Browsable(true), DefaultValue(ALLEDEXRibbons.ListView), Description("Ribbon locations for which the Ribbon MRUSplitButton will be shown."), TypeConverter("ObroVik.SharePoint.Design.ALLEDEXRibbonsConvertor, ObroVik.SharePoint.Design"), Editor("ObroVik.SharePoint.Design.ALLEDEXRibbonsEditor, ObroVik.SharePoint.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
        public ALLEDEXRibbons Ribbons
        {
            get { return AsRibbon.Ribbons; }
            set { AsRibbon.Ribbons = value; }
        }

        /// <summary>
        /// A string value representing the Id of a built-in Ribbon MRUSplitButton.
        /// </summary>
        [Browsable(true), DefaultValue(""), Description("A string value representing the Id of a built-in Ribbon MRUSplitButton."), Editor("ObroVik.SharePoint.Design.ALLEDEXRibbonIdMspEditor, ObroVik.SharePoint.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
        public string IdMsp
        {
            get { return AsRibbon.IdMsp; }
            set { AsRibbon.IdMsp = value; }
        }

        /// <summary>
        /// Gets or sets an enumeration value that determines how the MRU split button is rendered.
        /// </summary>
        [Browsable(true), Description("Gets or sets an enumeration value that determines how the MRU split button is rendered."), Localizable(true), DefaultValue(ALLEDEXControlDisplayMode.Image16AndCaption), SupportedInVisualDesigner, TypeConverter("ObroVik.SharePoint.Design.ALLEDEXDisplayModeConvertor, ObroVik.SharePoint.Design")]
        public ALLEDEXControlDisplayMode DisplayMode
        {
            get { return AsRibbon.DisplayMode; }
            set { AsRibbon.DisplayMode = value; }
        }

        /// <summary>
        /// Gets or sets an integer that specifies the order of placement among other controls.
        /// </summary>
        [Browsable(true), Description("Gets or sets an integer that specifies the order of placement among other controls."), DefaultValue(0), SupportedInVisualDesigner]
        public int Sequence
        {
            get { return AsRibbon.Sequence; }
            set { AsRibbon.Sequence = value; }
        }

        #region user interface

        /// <summary>
        /// Child controls of the MRU split button.
        /// </summary>
        [Browsable(false), Description("Child controls of the MRU split button."), SupportedInVisualDesigner, DesignerSerializationVisibility(DesignerSerializationVisibility.Content), TypeConverter("ObroVik.SharePoint.Design.ALLEDEXRibbonControlCollectionConverter, ObroVik.SharePoint.Design")]
        public ALLEDEXRibbonControlCollection Controls
        {
            get { return controls;  }
            // Replacing the collection swaps the object that Dispose, GetControls and
            // CreateDescriptor use; the old collection is not disposed here.
            set { this.controls = value; }
        }

        /// <summary>
        /// Gets or sets the tooltip of the MRU split button.
        /// </summary>
        [Browsable(true), Description("Gets or sets the tooltip of the MRU split button."), SupportedInVisualDesigner, DesignerSerializationVisibility(DesignerSerializationVisibility.Content), NotifyParentProperty(true)]
        public ALLEDEXToolTip ToolTip
        {
            get { return AsRibbon.ToolTip; }
        }

        /// <summary>
        /// Gets or sets an alternative text that is used for the MRU split button.
        /// </summary>
        [Browsable(true), Description("Gets or sets an alternative text that is used for the MRU split button."), Localizable(true), DefaultValue(""), SupportedInVisualDesigner]
        public string Alt
        {
            get { return AsRibbon.Alt; }
            set { AsRibbon.Alt = value; }
        }

        /// <summary>
        /// True to store previously constructed versions of a dynamic menu.
        /// </summary>
        [Browsable(true), DefaultValue(false), Description("True to store previously constructed versions of a dynamic menu.")]
        internal bool CacheMenuVersions
        {
            get { return AsRibbon.CacheMenuVersions;  }
            set { AsRibbon.CacheMenuVersions = value;  }
        }

        /// <summary>
        /// Gets or sets an alternative text to represent the menu.
        /// </summary>
        [Browsable(true), DefaultValue(""), Localizable(true), Description("Gets or sets an alternative text to represent the menu."), SupportedInVisualDesigner]
        public string AltMenu
        {
            get { return AsRibbon.AltMenu; }
            set { AsRibbon.AltMenu = value; }
        }
        /// <summary>
        /// True to create the menu dynamically.
        /// </summary>
        [Browsable(true), DefaultValue(false), Description("True to create the menu dynamically.")]
        internal bool PopulateDynamically
        {
            get { return AsRibbon.PopulateDynamically; }
            set { AsRibbon.PopulateDynamically = value; }
        }

        /// <summary>
        /// True to populate a dynamic menu only the first time that it is accessed.
        /// </summary>
        [Browsable(true), DefaultValue(false), Description("True to populate a dynamic menu only the first time that it is accessed.")]
        internal bool PopulateOnlyOnce
        {
            get { return AsRibbon.PopulateOnlyOnce; }
            set { AsRibbon.PopulateOnlyOnce = value; }
        }

        /// <summary>
        /// Gets or sets the maximum width in pixels.
        /// </summary>
        [Browsable(true), DefaultValue(-1), Description("Gets or sets the maximum width in pixels."), SupportedInVisualDesigner]
        public int MenuMaxWidth
        {
            get { return AsRibbon.MenuMaxWidth; }
            set { AsRibbon.MenuMaxWidth = value; }
        }

        /// <summary>
        /// The menu item to display in the MRU split button when it is rendered.
        /// </summary>
        [Browsable(true), DefaultValue(null), Description("The menu item to display in the MRU split button when it is rendered."), TypeConverter("ObroVik.SharePoint.Design.ALLEDEXSelectedItemConverter, ObroVik.SharePoint.Design"), SupportedInVisualDesigner, RefreshProperties(RefreshProperties.Repaint)]
        public ALLEDEXRibbonCustomControl SelectedItem
        {
            get { return AsRibbon.SelectedItem; }
            // Only null, a plain button or a toggle button is accepted as the shown item; any
            // other control type is ignored silently and the previous selection stays.
            set { if (value == null || value is ALLEDEXRibbonButton || value is ALLEDEXRibbonToggleButton) AsRibbon.SelectedItem = value; }
        }

        #endregion
        #region  javascript events

        /// <summary>
        /// Occurs when the MRU split button is clicked.
        /// </summary>
        [Browsable(false), DefaultValue(""), Category("JavaScript Events"), Description("Occurs when the MRU split button is clicked."), JavaScriptEvent(true)]
        public string OnClick
        {
            get { return this.onClick; }
            // Every script hook value passes through CheckEventName before it is stored, so the
            // stored name may differ from the assigned one.
            set { this.onClick = CheckEventName(value); }
        }

        /// <summary>
        /// Occurs when the Ribbon is refreshed.
        /// </summary>
        [Browsable(false), DefaultValue(""), Category("JavaScript Events"), Description("Occurs when the Ribbon is refreshed."), JavaScriptEvent(true)]
        public string OnStateQuery
        {
            get { return this.onStateQuery; }
            set { this.onStateQuery = CheckEventName(value); }
        }

        /// <summary>
        /// Occurs when the menu is clicked.
        /// </summary>
        [Browsable(false), DefaultValue(""), Category("JavaScript Events"), Description("Occurs when the menu is clicked."), JavaScriptEvent(true)]
        private string OnMenuClick {
            get { return this.onMenuClick; }
            set { this.onMenuClick = CheckEventName(value); }
        }
        
        /// <summary>
        /// Occurs when the drop-down menu is opened.
        /// </summary>
        [Browsable(false), DefaultValue(""), Category("JavaScript Events"), Description("Occurs when the drop-down menu is opened."), JavaScriptEvent(true)]
        public string OnMenuOpen
        {
            get { return this.onMenuOpen; }
            set { this.onMenuOpen = CheckEventName(value); }
        }

        /// <summary>
        /// Occurs when the drop-down menu is closed.
        /// </summary>
        [Browsable(false), DefaultValue(""), Category("JavaScript Events"), Description("Occurs when the drop-down menu is closed."), JavaScriptEvent(true)]
        public string OnMenuClose
        {
            get { return this.onMenuClose; }
            set { this.onMenuClose = CheckEventName(value); }
        }

        /// <summary>
        /// Occurs when the dynamic menu is created.
        /// </summary>
        [Browsable(false), DefaultValue(""), Category("JavaScript Events"), Description("Occurs when the dynamic menu is created."), JavaScriptEvent(true)]
        internal string OnMenuCreate
        {
            get { return this.onMenuCreate; }
            set { this.onMenuCreate = CheckEventName(value); }
        }

        /// <summary>
        /// Occurs when the MRU split button gains the selection.
        /// </summary>
        [Browsable(false), DefaultValue(""), Category("JavaScript Events"), Description("Occurs when the MRU split button gains the selection."), JavaScriptEvent(true)]
        public string OnPreviewOpen
        {
            get { return this.onPreviewOpen; }
            set { this.onPreviewOpen = CheckEventName(value); }
        }

        /// <summary>
        /// Occurs after the MRU split losses the selection.
        /// </summary>
        [Browsable(false), DefaultValue(""), Category("JavaScript Events"), Description("Occurs after the MRU split losses the selection."), JavaScriptEvent(true)]
        private string OnPreviewClose
        {
            get { return this.onPreviewClose; }
            set { this.onPreviewClose = CheckEventName(value); }
        }

        /// <summary>
        /// Occurs when the designer requests the UI state.
        /// </summary>
        [Browsable(false), DefaultValue(""), Category("JavaScript Events"), Description("Occurs when the designer requests the UI state."), JavaScriptEvent(true)]
        public string OnBeforeSaveState
        {
            get { return this.onBeforeSaveState; }
            // Unlike the other hooks, this and AutoSaveState are held only on this object and are
            // not copied into the descriptor built by CreateDescriptor.
            set { this.onBeforeSaveState = CheckEventName(value); }
        }

        /// <summary>
        /// Gets or sets an boolean that specifies if the state of control is saved at the runtime.
        /// </summary>
        [Browsable(true), DefaultValue(true), Description("Gets or sets an boolean that specifies if the state of control is saved at the runtime.")]
        public bool AutoSaveState
        {
            get { return this.autoSaveState; }
            set { this.autoSaveState = value; }
        }

        #endregion

        #region state properties
        /// <summary>
        /// True, if the MRU split button is enabled.
        /// </summary>
        [Browsable(true), DefaultValue(true), Description("True, if the MRU split button is enabled."), SupportedInVisualDesigner]
        public bool Enabled
        {
            get { return AsRibbon.Enabled; }
            set { AsRibbon.Enabled = value; }
        }

        /// <summary>
        /// True, if the MRU split button is visible.
        /// </summary>
        [Browsable(true), DefaultValue(true), Description("True, if the MRU split button is visible."), SupportedInVisualDesigner]
        public bool Visible
        {
            get { return AsRibbon.Visible; }
            set { AsRibbon.Visible = value; }
        }
        #endregion

        #endregion

        #region overrides
        /// <summary>
        /// Holds only the result of the last CreateDescriptor call; it is null until that method
        /// has run and succeeded.
        /// </summary>
        internal override ALLEDEXRibbonDescriptor Descriptor {
            get { return this.descriptor; }
        }

        internal override ALLEDEXRibbonDescriptor CreateDescriptor(ALLEDEXRibbons ribbons) {
            // Invalid controls produce null and leave any descriptor from an earlier call in
            // place, so Descriptor may still return that older value.
            if (AsRibbon.IsValid) {
                this.descriptor = new ADXSPMRUSplitButtonDescriptor
                {
                    Id = Id,
                    InitialItem = this.SelectedItem,
                    Alt = Alt,
                    CacheMenuVersions = CacheMenuVersions,
                    TemplateAlias = this.DisplayModeMsp,
                    Sequence = Sequence,
                    Image = new ALLEDEXImageDescriptor(),
                    MenuAlt = AltMenu,
                    PopulateDynamically = PopulateDynamically,
                    PopulateOnlyOnce = PopulateOnlyOnce,
                    ToolTip = new ALLEDEXToolTipDescriptor
                    {
                        Image = new ALLEDEXImageDescriptor(),
                        Title = ToolTip.Title,
                        Description = ToolTip.Description,
                        HelpKeyWord = ToolTip.HelpKeyWord,
                        ShortcutKey = ToolTip.ShortcutKey
                    },
                    MenuMaxWidth = MenuMaxWidth,
                    Controls = new System.Collections.Generic.List<ALLEDEXControlDescriptor>(),
                    CommandJavaScript = AsRibbon.RibbonDesigner.CommandJavaScript,
                    EnableCommandJavaScript = AsRibbon.RibbonDesigner.EnableCommandJavaScript,
                    MenuOpenCommandJavaScript = AsRibbon.RibbonDesigner.MenuOpenCommandJavaScript,
                    MenuCloseCommandJavaScript = AsRibbon.RibbonDesigner.MenuCloseCommandJavaScript,
                    MenuCommandJavaScript = AsRibbon.RibbonDesigner.MenuCommandJavaScript,
                    PopulateQueryCommandJavaScript = AsRibbon.RibbonDesigner.PopulateQueryCommandJavaScript,
                    PreviewCommandJavaScript = AsRibbon.RibbonDesigner.PreviewCommandJavaScript,
                    PreviewRevertCommandJavaScript = AsRibbon.RibbonDesigner.PreviewRevertCommandJavaScript,
                    QueryCommandJavaScript = AsRibbon.RibbonDesigner.QueryCommandJavaScript,
                    Instance = this
                };

                // The server-side OnAction handler only takes effect when a handler is attached
                // and the designer is not sandboxed; in that case every "false" in the inherited
                // command script becomes "true", so any other "false" in that script text is
                // flipped as well.
                if (OnAction != null && !AsRibbon.RibbonDesigner.IsSandboxed)
                    this.descriptor.CommandJavaScript = this.descriptor.CommandJavaScript.Replace("false", "true");

                // A tooltip image is emitted only when the index points inside the image list; a
                // negative or out-of-range index leaves the tooltip image descriptor with default
                // values.
                if (ToolTip.ImageList != null && ToolTip.Image >= 0 && ToolTip.Image < ToolTip.ImageList.Images.Count)
                {
                    // The URL is the resources root plus the Id plus ".tooltip.png", so for Id
                    // "Mru1" the tooltip image is expected at "<root>Mru1.tooltip.png" and the Id
                    // must be usable as part of a file name.
                    this.descriptor.ToolTip.Image.Url32 = AsRibbon.RibbonDesigner.ResourcesRootUrl + Id + ".tooltip.png";
                    this.descriptor.ToolTip.Image.X = this.descriptor.ToolTip.Image.Y = 0;
                }

                // With a dynamic menu the static children are never walked and the descriptor is
                // returned even though its Controls list stays empty.
                if (!PopulateDynamically)
                {
                    foreach (ALLEDEXRibbonCustomControl ctrl in this.controls)
                    {
                        // A child is included when its ribbon flags overlap the requested ribbons,
                        // or when both sides are zero, so a child with no ribbons set still
                        // renders when the request itself is ALLEDEXRibbons.None.
                        if (((ctrl.AsRibbon.Ribbons & ribbons) > 0 || (ctrl.AsRibbon.Ribbons == 0 && ribbons == ALLEDEXRibbons.None)))
                        {
                            ALLEDEXControlDescriptor c = ctrl.CreateDescriptor(ribbons) as ALLEDEXControlDescriptor;
                            if (c != null) this.descriptor.Controls.Add(c);
                        }
                    }

                    // A static menu with no matching children yields no descriptor at all, so
                    // callers get null rather than an empty split button for this ribbon set.
                    if (this.descriptor.Controls.Count == 0) this.descriptor = null;
                }

                return this.descriptor;
            }
            else return null;
        }

        protected override int GetControlsRestricted() { return this.collectionRestricted; }

        internal override ALLEDEXControlDisplayMode[] GetAllowedDisplayModes()
        {
            // Only 16-pixel image modes, with or without caption, and the 32-pixel image with
            // caption are offered; the default set in InitializeComponent is among them.
            return new ALLEDEXControlDisplayMode[] { ALLEDEXControlDisplayMode.Image16Only, ALLEDEXControlDisplayMode.Image16AndCaption, ALLEDEXControlDisplayMode.Image32AndCaption };
        }

        internal override Type[] GetAllowedTypes(string collectionName) {
            return allowedTypes;
        }

        protected override bool GetMovable() { return true; }

        /// <summary>
        /// Rules for a usable button: an Id is always required; a button that repurposes a built-in
        /// one (IdMsp set) needs nothing else; otherwise it must be visible, and a static menu also
        /// needs at least one child and a selected item.
        /// </summary>
        protected override bool Validate() {
            if (String.IsNullOrEmpty(Id)) return false;
            if (String.IsNullOrEmpty(IdMsp)) {
                if (!Visible) return false;
                if (!PopulateDynamically) {
                    if (this.Controls.Count == 0 || this.SelectedItem == null) return false;
                }
            }
            return true;
        }

        protected override ALLEDEXRibbonControlCollection GetControls() { return this.controls;  }
        protected override string GetXmlType() { return "MRUSplitButton"; }
        /// <summary>
        /// The root is reached through the owning collection, so this throws if the button is not
        /// yet placed in a collection.
        /// </summary>
        protected override ALLEDEXRibbonCustomControl GetRoot() { return AsRibbon.Collection.Owner.AsRibbon.Root; }
        #endregion

        #region event handling

        /// <summary>
        /// Invokes the MRU split button event handler
        /// </summary>
        /// <param name="e">A parameter that contains information for the event</param>
        internal void DoOnAction(ADXSPMRUSplitButtonActionEventArgs e)
        {
            // Nothing is raised when no server handler is attached, which matches the script
            // switch applied in CreateDescriptor.
            if (OnAction != null) {
                this.OnAction(this, e);
            }
        }

        #endregion
    }
    #endregion
}
