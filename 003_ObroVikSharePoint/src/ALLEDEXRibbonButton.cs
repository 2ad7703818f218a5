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
    /// Sealed ribbon push button. Its designer properties mostly live on AsRibbon, and this class
    /// adds the client script handlers, the server OnAction event and the descriptor that renders
    /// it.
    /// </summary>
    [ToolboxItem(false), DesignTimeVisible(false), ComVisible(false), DefaultEvent("OnAction")]
    [DesignerSerializer("ObroVik.SharePoint.Design.ScriptEventSerializer, ObroVik.SharePoint.Design", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design")]
    public sealed class ALLEDEXRibbonButton : ALLEDEXRibbonCustomControl
    {
        private bool disposed = false;
        private System.ComponentModel.Container components = null;

        private string onClick = string.Empty;
        private ALLEDEXButtonDescriptor descriptor = null;
        private string onBeforeSaveState = string.Empty;
        private bool autoSaveState = true;

        /// <summary>
        /// Occurs on the server when the button is clicked.
        /// </summary>
        [Category("Server events"), SupportedInSandboxedSolutions(false)]
        public event ALLEDEXButtonAction_EventHandler OnAction;

        /// <summary>
        /// Initializes a new instance of the component.
        /// </summary>
        /// <param name="container">The machine-relative information that describes a component and provides control over its lifetime</param>
        public ALLEDEXRibbonButton(System.ComponentModel.IContainer container)
        {
            container.Add(this);
            InitializeComponent();
        }

        /// <summary>
        /// Initializes a new instance of the component.
        /// </summary>
        public ALLEDEXRibbonButton()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Image16AndCaption matches the DefaultValue attribute on DisplayMode, so designer
        /// serialization leaves the default out.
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
            // The flag only guards against repeated disposal. The base class still runs on every
            // call.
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
        /// Gets or sets the ribbons.
        /// </summary>
        [Browsable(true)]
        [Description("Ribbon locations for which the Ribbon Button will be shown."), DefaultValue(ALLEDEXRibbons.ListView)]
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
        [Description("A string value representing the Id of a built-in Ribbon Button."), DefaultValue("")]
        [Editor("ObroVik.SharePoint.Design.ALLEDEXRibbonIdMspEditor, ObroVik.SharePoint.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
        public string IdMsp { get => this.AsRibbon.IdMsp; set => this.AsRibbon.IdMsp = value; }

        /// <summary>
        /// Gets or sets the control sequence.
        /// </summary>
        [Browsable(true), SupportedInVisualDesigner]
        [Description("Gets or sets an integer that specifies the order of placement among other controls."), DefaultValue(0)]
        public int Sequence { get => this.AsRibbon.Sequence; set => this.AsRibbon.Sequence = value; }

        /// <summary>
        /// Gets or sets the Ribbon template id.
        /// </summary>
        [Browsable(true)]
        [Description("Gets or sets a string that matches the value of the TemplateAlias attribute for a ControlRef element, an OverflowArea element, or an OverflowSection element in a GroupTemplate element.")]
        [DefaultValue(""), TypeConverter("ObroVik.SharePoint.Design.ALLEDEXTemplateAliasConverter, ObroVik.SharePoint.Design")]
        public string DisplayModeMsp { get => this.AsRibbon.DisplayModeMsp; set => this.AsRibbon.DisplayModeMsp = value; }

        /// <summary>
        /// Gets or sets the text to label the button.
        /// </summary>
        [Browsable(true), SupportedInVisualDesigner, Localizable(true)]
        [Description("Gets or sets the text to label the button.")]
        public string Caption { get => this.AsRibbon.Caption; set => this.AsRibbon.Caption = value; }

        /// <summary>
        /// Gets or sets a string that describes the button. The description is displayed only when the button is in a menu and is being rendered with the Image32AndCaption display mode.
        /// </summary>
        [Browsable(true), SupportedInVisualDesigner, Localizable(true)]
        [Description("Gets or sets a string that describes the button. The description is displayed only when the button is in a menu and is being rendered with the Image32AndCaption display mode."), DefaultValue("")]
        public string Description { get => this.AsRibbon.Description; set => this.AsRibbon.Description = value; }

        /// <summary>
        /// Gets or sets an enumeration value that determines how the button is rendered.
        /// </summary>
        [Browsable(true), SupportedInVisualDesigner, Localizable(true)]
        [Description("Gets or sets an enumeration value that determines how the button is rendered."), DefaultValue(ALLEDEXControlDisplayMode.Image16AndCaption)]
        [TypeConverter("ObroVik.SharePoint.Design.ALLEDEXDisplayModeConvertor, ObroVik.SharePoint.Design")]
        public ALLEDEXControlDisplayMode DisplayMode { get => this.AsRibbon.DisplayMode; set => this.AsRibbon.DisplayMode = value; }

        /// <summary>
        /// Gets or sets the index of an image referencing the button's image in the ImageList.
        /// </summary>
        [Browsable(true), SupportedInVisualDesigner, RefreshProperties(RefreshProperties.Repaint)]
        [Description("Specifies the index of an image in an Imagelist that supplies images for the button."), DefaultValue(-1)]
        [Editor("ObroVik.SharePoint.Design.ALLEDEXImageIndexEditor, ObroVik.SharePoint.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
        [TypeConverter("ObroVik.SharePoint.Design.ALLEDEXAdvancedImageIndexConverter, ObroVik.SharePoint.Design")]
        public int Image { get => this.AsRibbon.Image; set => this.AsRibbon.Image = value; }

        /// <summary>
        /// Gets or sets the image list.
        /// </summary>
        [Browsable(true), SupportedInVisualDesigner, RefreshProperties(RefreshProperties.Repaint)]
        [Description("The ImageList component providing images for the button (16-by-16 and 32-by-32-pixel images are supported)."), DefaultValue(null)]
        public System.Windows.Forms.ImageList ImageList { get => this.AsRibbon.ImageList; set => this.AsRibbon.ImageList = value; }

        /// <summary>
        /// Gets or sets the alternative text for the control.
        /// </summary>
        [Browsable(true), SupportedInVisualDesigner, Localizable(true)]
        [Description("Gets or sets an alternative text for the button."), DefaultValue("")]
        public string Alt { get => this.AsRibbon.Alt; set => this.AsRibbon.Alt = value; }

        /// <summary>
        /// Gets control tooltip.
        /// </summary>
        [Browsable(true), SupportedInVisualDesigner, NotifyParentProperty(true)]
        [Description("Gets or sets the tooltip of the button."), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ALLEDEXToolTip ToolTip { get => this.AsRibbon.ToolTip; }

        /// <summary>
        /// Gets or sets the enabled state on the control
        /// </summary>
        [Browsable(true), SupportedInVisualDesigner]
        [Description("True, if the button is enabled."), DefaultValue(true)]
        public bool Enabled { get => this.AsRibbon.Enabled; set => this.AsRibbon.Enabled = value; }

        /// <summary>
        /// Gets or sets the visibility of the control.
        /// </summary>
        [Browsable(true), SupportedInVisualDesigner]
        [Description("True, if the button is visible."), DefaultValue(true)]
        public bool Visible { get => this.AsRibbon.Visible; set => this.AsRibbon.Visible = value; }

        /// <summary>
        /// Gets or sets the JavaScript code.
        /// </summary>
        [Browsable(false), DefaultValue("")]
        [Description("Occurs when the button is clicked.")]
        [Category("JavaScript Events"), JavaScriptEvent(true)]
        public string OnClick { get => this.onClick; set => this.onClick = CheckEventName(value); }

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

        #endregion

        #region Methods
        
        internal override ALLEDEXRibbonDescriptor Descriptor { get { return this.descriptor; } }
        internal override ALLEDEXRibbonDescriptor CreateDescriptor(ALLEDEXRibbons ribbons)
        {
            // An invalid control yields null, and the cached descriptor keeps its previous value.
            if (this.AsRibbon.IsValid)
            {
                // Rebuilt on every call and cached in a field, so Descriptor returns the result of
                // the most recent build.
                this.descriptor = new ALLEDEXButtonDescriptor()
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
                        ShortcutKey = this.ToolTip.ShortcutKey,
                    },
                    CommandJavaScript = this.AsRibbon.RibbonDesigner.CommandJavaScript,
                    EnableCommandJavaScript = this.AsRibbon.RibbonDesigner.EnableCommandJavaScript,
                    Instance = this
                };
                // Flags server-side handling by replacing every "false" in the designer's command
                // script with "true", but only when a handler is attached and the solution is not
                // sandboxed. Any other "false" in that script is replaced as well.
                if (this.OnAction != null && !this.AsRibbon.RibbonDesigner.IsSandboxed)
                    this.descriptor.CommandJavaScript = this.descriptor.CommandJavaScript.Replace("false", "true");

                // The index must fall within the list. For example, with three images only 0, 1
                // and 2 pass, and the default of -1 leaves the image URLs unset.
                if (this.ImageList != null && this.Image >= 0 && this.Image < this.ImageList.Images.Count)
                {
                    // The image URL is derived from the Id, not from the index. A button with Id
                    // "Export" under root "/res/" points both sizes at "/res/Export.png", so Ids
                    // must be unique for images not to collide.
                    this.descriptor.Image.Url32 = this.descriptor.Image.Url16 = this.AsRibbon.RibbonDesigner.ResourcesRootUrl + this.Id + ".png";
                    // Offsets are zero because each image file holds a single picture rather than
                    // a sprite strip.
                    this.descriptor.Image.X = this.descriptor.Image.Y = 0;
                }
                // The same bounds rule applies to the tooltip image, which has its own ImageList
                // and index.
                if (this.ToolTip.ImageList != null && this.ToolTip.Image >= 0 && this.ToolTip.Image < this.ToolTip.ImageList.Images.Count)
                {
                    // Only Url32 is set here, so the tooltip gets a single large image named
                    // "<Id>.tooltip.png".
                    this.descriptor.ToolTip.Image.Url32 = this.AsRibbon.RibbonDesigner.ResourcesRootUrl + this.Id + ".tooltip.png";
                    this.descriptor.ToolTip.Image.X = this.descriptor.ToolTip.Image.Y = 0;
                }
                return this.descriptor;
            }
            // Null means nothing is rendered for this control.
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
        /// A button offers only these three display modes to the designer.
        /// </summary>
        internal override ALLEDEXControlDisplayMode[] GetAllowedDisplayModes()
        {
            return new ALLEDEXControlDisplayMode[] { 
                ALLEDEXControlDisplayMode.Image16Only,
                ALLEDEXControlDisplayMode.Image16AndCaption,
                ALLEDEXControlDisplayMode.Image32AndCaption
            };
        }
        #endregion
        /// <summary>
        /// An Id is always required. A hidden button is valid only when it refers to a built-in
        /// control through IdMsp.
        /// </summary>
        protected override bool Validate() { return string.IsNullOrEmpty(this.Id) == false && (string.IsNullOrEmpty(this.IdMsp) == false || this.Visible); }
        protected override ALLEDEXRibbonControlCollection GetControls() { return null; }
        protected override string GetXmlType() { return "Button"; }
        /// <summary>
        /// Assumes the button already belongs to a collection with an owner. Otherwise this
        /// dereferences null.
        /// </summary>
        protected override ALLEDEXRibbonCustomControl GetRoot() { return this.AsRibbon.Collection.Owner.AsRibbon.Root; }

        /// <summary>
        /// The server event is raised only if a handler is attached. With none, the click does
        /// nothing on the server.
        /// </summary>
        internal void DoOnAction(ALLEDEXButtonActionEventArgs e)
        {
            if (this.OnAction != null)
            {
                this.OnAction(this, e);
            }
        }

        /// <summary>
        /// When a button is moved out of a menu section, the owner of that section stops pointing
        /// at it as its selected item.
        /// </summary>
        internal override void OnSetCollection(bool parentChanged, ALLEDEXRibbonControlCollection newCollection)
        {
            if (parentChanged)
            {
                ALLEDEXRibbonMenuSection section = null;
                // Only a menu section parent needs this. Other owners keep no SelectedItem
                // reference to this button.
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
