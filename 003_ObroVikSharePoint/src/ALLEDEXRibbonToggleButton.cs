using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Microsoft.SharePoint;

namespace ObroVik.SharePoint
{
    /// <summary>
    /// Sealed ribbon toggle button. It mirrors the push button and adds a pressed state and a
    /// state-query script that runs when the ribbon refreshes.
    /// </summary>
    [ToolboxItem(false), DesignTimeVisible(false), ComVisible(false), DefaultEvent("OnAction")]
    [DesignerSerializer("ObroVik.SharePoint.Design.ScriptEventSerializer, ObroVik.SharePoint.Design", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design")]
    public sealed class ALLEDEXRibbonToggleButton : ALLEDEXRibbonCustomControl
    {
        private bool disposed = false;
        private System.ComponentModel.Container components = null;

        private string onClick = string.Empty;
        private string onStateQuery = string.Empty;
        private ALLEDEXToggleButtonDescriptor descriptor = null;
        private string onBeforeSaveState = string.Empty;
        /// <summary>
        /// True by default, matching the DefaultValue attribute on AutoSaveState.
        /// </summary>
        private bool autoSaveState = true;

        /// <summary>
        /// Occurs on the server when the toggle button is clicked.
        /// </summary>
        [Category("Server events"), SupportedInSandboxedSolutions(false)]
        public event ALLEDEXToggleButtonAction_EventHandler OnAction;

        /// <summary>
        /// Initializes a new instance of the component.
        /// </summary>
        /// <param name="container">The machine-relative information that describes a component and provides control over its lifetime</param>
        public ALLEDEXRibbonToggleButton(System.ComponentModel.IContainer container)
        {
            container.Add(this);
            InitializeComponent();
        }

        /// <summary>
        /// Initializes a new instance of the component.
        /// </summary>
        public ALLEDEXRibbonToggleButton()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Image16AndCaption is set to agree with the DisplayMode DefaultValue, so an untouched
        /// setting is not serialized.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AsRibbon.DisplayMode = ALLEDEXControlDisplayMode.Image16AndCaption;
        }

        /// <summary>
        /// Disposes of the resources (other than memory) used by the component.
        /// </summary>
        /// <param name="disposing">True: Releases all resources. 
        /// False: Releases unmanaged resources and optionally releases managed resources</param>
        protected override void Dispose(bool disposing)
        {
            // Repeated managed disposal sets the flag once, and base disposal always runs.
            if (disposing)
            {
                if (!disposed)
                {
                    disposed = true;
                }
            }
            base.Dispose(disposing);
        }
        #region Component properties

        /// <summary>
        /// Gets or sets the control Id.
        /// </summary>
        [Browsable(true)]
        [Description("A string value representing the button's Id."), DefaultValue("")]
        public string Id { get => this.AsRibbon.Id; set => this.AsRibbon.Id = value; }

        /// <summary>
        /// Gets or sets the Ribbon template id.
        /// </summary>
        [Browsable(true)]
        [Description("Gets or sets a string that matches the value of the TemplateAlias attribute for a ControlRef element, an OverflowArea element, or an OverflowSection element in a GroupTemplate element.")]
        [DefaultValue(""), TypeConverter("ObroVik.SharePoint.Design.ALLEDEXTemplateAliasConverter, ObroVik.SharePoint.Design")]
        public string DisplayModeMsp { get => this.AsRibbon.DisplayModeMsp; set => this.AsRibbon.DisplayModeMsp = value; }

        /// <summary>
        /// Gets or sets the ribbons.
        /// </summary>
        [Browsable(true)]
        [Description("Ribbon locations for which the Ribbon ToggleButton will be shown."), DefaultValue(ALLEDEXRibbons.ListView)]
        [TypeConverter("ObroVik.SharePoint.Design.ALLEDEXRibbonsConvertor, ObroVik.SharePoint.Design")]
        [Editor("ObroVik.SharePoint.Design.ALLEDEXRibbonsEditor, ObroVik.SharePoint.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
        public ALLEDEXRibbons Ribbons
        {
            get { return this.AsRibbon.Ribbons; }
            set { this.AsRibbon.Ribbons = value; }
        }

        /// <summary>
        /// Gets or sets the built-in SharePoint control Id.
        /// </summary>
        [Browsable(true)]
        [Description("A string value representing the Id of a built-in Ribbon ToggleButton."), DefaultValue("")]
        [Editor("ObroVik.SharePoint.Design.ALLEDEXRibbonIdMspEditor, ObroVik.SharePoint.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
        public string IdMsp { get => this.AsRibbon.IdMsp; set => this.AsRibbon.IdMsp = value; }

        /// <summary>
        /// Gets or sets the control sequence.
        /// </summary>
        [Browsable(true), SupportedInVisualDesigner]
        [Description("Gets or sets an integer that specifies the order of placement among other controls."), DefaultValue(0)]
        public int Sequence { get => this.AsRibbon.Sequence; set => this.AsRibbon.Sequence = value; }

        /// <summary>
        /// Gets or sets a text to label the toggle button.
        /// </summary>
        [Browsable(true), SupportedInVisualDesigner, Localizable(true)]
        [Description("Gets or sets a text to label the toggle button.")]
        public string Caption { get => this.AsRibbon.Caption; set => this.AsRibbon.Caption = value; }

        /// <summary>
        /// Gets or sets the index of an image referencing the button's image in the ImageList.
        /// </summary>
        [Browsable(true), SupportedInVisualDesigner, RefreshProperties(RefreshProperties.Repaint)]
        [Description("Specifies the index of an image in an Imagelist that supplies images for the toggle button."), DefaultValue(-1)]
        [Editor("ObroVik.SharePoint.Design.ALLEDEXImageIndexEditor, ObroVik.SharePoint.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
        [TypeConverter("ObroVik.SharePoint.Design.ALLEDEXAdvancedImageIndexConverter, ObroVik.SharePoint.Design")]
        public int Image { get => this.AsRibbon.Image; set => this.AsRibbon.Image = value; }

        /// <summary>
        /// Gets or sets the image list.
        /// </summary>
        [Browsable(true), SupportedInVisualDesigner, RefreshProperties(RefreshProperties.Repaint)]
        [Description("The ImageList component providing images for the toggle button (16-by-16 and 32-by-32-pixel images are supported)."), DefaultValue(null)]
        public System.Windows.Forms.ImageList ImageList { get => this.AsRibbon.ImageList; set => this.AsRibbon.ImageList = value; }

        /// <summary>
        /// Gets or sets an enumeration value that determines how the toggle button is rendered.
        /// </summary>
        [Browsable(true), SupportedInVisualDesigner, Localizable(true)]
        [Description("Gets or sets an enumeration value that determines how the toggle button is rendered."), DefaultValue(ALLEDEXControlDisplayMode.Image16AndCaption)]
        [TypeConverter("ObroVik.SharePoint.Design.ALLEDEXDisplayModeConvertor, ObroVik.SharePoint.Design")]
        public ALLEDEXControlDisplayMode DisplayMode { get => this.AsRibbon.DisplayMode; set => this.AsRibbon.DisplayMode = value; }

        /// <summary>
        /// Gets or sets a string that describes the toggle button.
        /// </summary>
        [Browsable(true), SupportedInVisualDesigner, Localizable(true)]
        [Description("Gets or sets a string that describes the toggle button."), DefaultValue("")]
        public string Description { get => this.AsRibbon.Description; set => this.AsRibbon.Description = value; }

        /// <summary>
        /// Gets or sets the alternative text for the control.
        /// </summary>
        [Browsable(true), SupportedInVisualDesigner, Localizable(true)]
        [Description("Gets or sets an alternative text that is used for the toggle button."), DefaultValue("")]
        public string Alt { get => this.AsRibbon.Alt; set => this.AsRibbon.Alt = value; }

        /// <summary>
        /// Gets control tooltip.
        /// </summary>
        [Browsable(true), SupportedInVisualDesigner, NotifyParentProperty(true)]
        [Description("Gets or sets the tooltip of the toggle button."), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ALLEDEXToolTip ToolTip { get => this.AsRibbon.ToolTip; }

        /// <summary>
        /// Gets or sets the pressed state of the control
        /// </summary>
        [Browsable(true), SupportedInVisualDesigner]
        [Description("True, if the toggle button is pressed."), DefaultValue(false)]
        public bool Pressed { get => this.AsRibbon.Pressed; set => this.AsRibbon.Pressed = value; }

        /// <summary>
        /// Gets or sets the JavaScript code.
        /// </summary>
        [Browsable(false), DefaultValue("")]
        [Description("Occurs when the toggle button is clicked.")]
        [Category("JavaScript Events"), JavaScriptEvent(true)]
        public string OnClick { get => this.onClick; set => this.onClick = CheckEventName(value); }

        /// <summary>
        /// Gets or sets the JavaScript code
        /// </summary>
        [Browsable(false), DefaultValue("")]
        [Description("Occurs when the Ribbon is refreshed.")]
        [Category("JavaScript Events"), JavaScriptEvent(true)]
        public string OnStateQuery { get => this.onStateQuery; set => this.onStateQuery = CheckEventName(value); }

        /// <summary>
        /// Gets or sets the JavaScript code
        /// </summary>
        [DefaultValue("")]
        [Description("Occurs when the designer requests the UI state.")]
        [Category("JavaScript Events"), JavaScriptEvent(true), Browsable(false)]
        public string OnBeforeSaveState { get => this.onBeforeSaveState; set => this.onBeforeSaveState = CheckEventName(value); }

        /// <summary>
        /// Gets or sets an boolean that specifies if the state of control is saved at the runtime
        /// </summary>
        [DefaultValue(true), Browsable(true)]
        [Description("Gets or sets an boolean that specifies if the state of control is saved at the runtime.")]
        public bool AutoSaveState { get => this.autoSaveState; set => this.autoSaveState = value; }

        /// <summary>
        /// Gets or sets the enabled state on the control
        /// </summary>
        [Browsable(true), SupportedInVisualDesigner]
        [Description("True, if the toggle button is enabled."), DefaultValue(true)]
        public bool Enabled { get => this.AsRibbon.Enabled; set => this.AsRibbon.Enabled = value; }

        /// <summary>
        /// Gets or sets the visibility of the control.
        /// </summary>
        [Browsable(true), SupportedInVisualDesigner]
        [Description("True, if the toggle button is visible."), DefaultValue(true)]
        public bool Visible { get => this.AsRibbon.Visible; set => this.AsRibbon.Visible = value; }
        #endregion

        #region Methods
        
        internal override ALLEDEXRibbonDescriptor Descriptor { get { return this.descriptor; } }
        internal override ALLEDEXRibbonDescriptor CreateDescriptor(ALLEDEXRibbons ribbons)
        {
            // If validation fails, null is returned and the previously cached descriptor stays in
            // place.
            if (this.AsRibbon.IsValid)
            {
                // A new descriptor is built on each call and cached. Unlike the push button, it
                // also carries QueryCommandJavaScript, which the ribbon uses to read the pressed
                // state.
                this.descriptor = new ALLEDEXToggleButtonDescriptor()
                {
                    Id = this.Id,
                    Alt = this.Alt,
                    Title = this.Caption,
                    Description = this.Description,
                    TemplateAlias = this.DisplayModeMsp, 
                    Sequence = this.Sequence,
                    Image = new ALLEDEXImageDescriptor(),
                    ToolTip = new ALLEDEXToolTipDescriptor()
                    {
                        Image = new ALLEDEXImageDescriptor(),
                        Title = this.ToolTip.Title,
                        Description = this.ToolTip.Description,
                        HelpKeyWord = this.ToolTip.HelpKeyWord,
                        ShortcutKey = this.ToolTip.ShortcutKey
                    },
                    CommandJavaScript = this.AsRibbon.RibbonDesigner.CommandJavaScript,
                    EnableCommandJavaScript = this.AsRibbon.RibbonDesigner.EnableCommandJavaScript,
                    QueryCommandJavaScript = this.AsRibbon.RibbonDesigner.QueryCommandJavaScript,
                    Instance = this
                };
                // The server OnAction handler is marked in the command script by replacing every
                // "false" with "true". This happens only when a handler exists and the solution is
                // not sandboxed, and it changes every occurrence of "false" in the text.
                if (this.OnAction != null && !this.AsRibbon.RibbonDesigner.IsSandboxed)
                    this.descriptor.CommandJavaScript = this.descriptor.CommandJavaScript.Replace("false", "true");

                // The image index must be within 0 to Count-1. The default of -1 skips the image
                // entirely.
                if (this.ImageList != null && this.Image >= 0 && this.Image < this.ImageList.Images.Count)
                {
                    // The 16 and 32 URLs share one file named after the Id. For example, Id "Bold"
                    // under root "/res/" gives "/res/Bold.png" for both, so two controls with the
                    // same Id would share that file.
                    this.descriptor.Image.Url32 = this.descriptor.Image.Url16 = this.AsRibbon.RibbonDesigner.ResourcesRootUrl + this.Id + ".png";
                    // Zero offsets mean the whole file is the icon rather than a slice of a sprite
                    // sheet.
                    this.descriptor.Image.X = this.descriptor.Image.Y = 0;
                }
                // The tooltip image is checked against its own list. An invalid index means no
                // tooltip picture is shown.
                if (this.ToolTip.ImageList != null && this.ToolTip.Image >= 0 && this.ToolTip.Image < this.ToolTip.ImageList.Images.Count)
                {
                    // Only the large tooltip URL is set, using the "<Id>.tooltip.png" naming.
                    this.descriptor.ToolTip.Image.Url32 = this.AsRibbon.RibbonDesigner.ResourcesRootUrl + this.Id + ".tooltip.png";
                    this.descriptor.ToolTip.Image.X = this.descriptor.ToolTip.Image.Y = 0;
                }
                return this.descriptor;
            }
            // A null result means the toggle button is left out of the rendered ribbon.
            return null;
        }

        /// <summary>
        /// Determines whether the control is movable.
        /// </summary>
        /// <returns>True: the control is movable.</returns> 
        protected override bool GetMovable()
        {
            return true;
        }
        
        /// <summary>
        /// These three modes are the only ones the designer offers for a toggle button.
        /// </summary>
        internal override ALLEDEXControlDisplayMode[] GetAllowedDisplayModes()
        {
            return new ALLEDEXControlDisplayMode[]{ 
                ALLEDEXControlDisplayMode.Image16Only,
                ALLEDEXControlDisplayMode.Image16AndCaption,
                ALLEDEXControlDisplayMode.Image32AndCaption
            };
        }
        #endregion
        /// <summary>
        /// An Id must always be present. A hidden toggle button is acceptable only when it targets
        /// a built-in control through IdMsp.
        /// </summary>
        protected override bool Validate() { return string.IsNullOrEmpty(this.Id) == false && (string.IsNullOrEmpty(this.IdMsp) == false || this.Visible); }
        protected override ALLEDEXRibbonControlCollection GetControls() { return null; }
        protected override string GetXmlType() { return "ToggleButton"; }
        /// <summary>
        /// The toggle button must already sit in a collection whose owner exists. Without one, this
        /// throws.
        /// </summary>
        protected override ALLEDEXRibbonCustomControl GetRoot() { return this.AsRibbon.Collection.Owner.AsRibbon.Root; }

        /// <summary>
        /// OnAction is raised only when a handler is attached, so a click with no subscribers is a
        /// no-op on the server.
        /// </summary>
        internal void DoOnAction(ALLEDEXToggleButtonActionEventArgs e)
        {
            if (this.OnAction != null)
            {
                this.OnAction(this, e);
            }
        }

        /// <summary>
        /// When the button is re-parented, any menu that had it selected releases the selection, so
        /// it does not keep referring to a button that now lives elsewhere.
        /// </summary>
        internal override void OnSetCollection(bool parentChanged, ALLEDEXRibbonControlCollection newCollection)
        {
            if (parentChanged)
            {
                ALLEDEXRibbonMenuSection section = null;
                // Only a menu section parent is handled. Its owner may be null when the section is
                // detached, and that case is skipped.
                if (this.Collection.Owner is ALLEDEXRibbonMenuSection)
                {
                    section = this.Collection.Owner as ALLEDEXRibbonMenuSection;
                    if (section.Collection.Owner != null)
                    {
                        IADXSPRibbonComponent owner = section.Collection.Owner.AsRibbon;
                        if (object.ReferenceEquals(owner.SelectedItem, this))
                            owner.SelectedItem = null;
                    }
                }
            }
        }
    }
}
