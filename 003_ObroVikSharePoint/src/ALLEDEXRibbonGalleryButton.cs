/*
 * Defines a button that lives in a ribbon gallery and produces a gallery-button descriptor whose
 * image and tooltip URLs are built from its Id. Besides the JavaScript event names kept in local
 * fields, it exposes a server-side OnAction event. The event's handler list is updated with an
 * atomic compare-and-swap loop, and DoOnAction raises it. An attached handler also alters the
 * command script that CreateDescriptor emits, unless the ribbon designer reports a sandboxed
 * solution. Most settings live on base.AsRibbon; the button has no child collection, and its root
 * is found through the collection that holds it.
 */
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Threading;

namespace ObroVik.SharePoint
{
    [ComVisible(false)]
    [ToolboxItem(false)]
    [DesignTimeVisible(false)]
    [DesignerSerializer("ObroVik.SharePoint.Design.ScriptEventSerializer, ObroVik.SharePoint.Design", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design")]
    [DefaultEvent("OnAction")]
    public sealed class ALLEDEXRibbonGalleryButton: ALLEDEXRibbonCustomControl
    {
        /// <summary>
        /// Backing delegate for OnAction; CreateDescriptor and DoOnAction both test it for null to
        /// decide whether any server handler is attached.
        /// </summary>
        private ALLEDEXGalleryButtonAction_EventHandler _onActionHandler = null;
        [SupportedInSandboxedSolutions(false)]
        [Category("Server events")]
        public event ALLEDEXGalleryButtonAction_EventHandler OnAction
        {
            // Adds a handler without a lock: it snapshots the current delegate, combines the new
            // handler into it, and swaps the result in only if the field still holds the snapshot.
            add
            {

                ALLEDEXGalleryButtonAction_EventHandler e = _onActionHandler;
                while (true)
                {
                    ALLEDEXGalleryButtonAction_EventHandler v = e;
                    System.Delegate d = System.Delegate.Combine(v, value);
                    System.Object o = System.Threading.Interlocked.CompareExchange(ref _onActionHandler, (ALLEDEXGalleryButtonAction_EventHandler)d, v);
                    // CompareExchange returns the value it found. If that is the snapshot, the
                    // swap happened and the loop ends. Otherwise another thread changed the field,
                    // and the loop retries with that newer delegate, so no concurrent add or
                    // remove is lost.
                    if ((object)o == (object)v) break;
                    e = (ALLEDEXGalleryButtonAction_EventHandler)o;
                }
            } 
            // Mirrors the add loop with Delegate.Remove; removing a handler that is not in the
            // list leaves the list unchanged, and removing the last one sets the field back to
            // null.
            remove
            {

                ALLEDEXGalleryButtonAction_EventHandler e = _onActionHandler;
                while (true)
                {
                    ALLEDEXGalleryButtonAction_EventHandler v = e;
                    System.Delegate d = System.Delegate.Remove(v, value);
                    System.Object o = System.Threading.Interlocked.CompareExchange(ref _onActionHandler, (ALLEDEXGalleryButtonAction_EventHandler)d, v);
                    if ((object)o == (object)v) break;
                    e = (ALLEDEXGalleryButtonAction_EventHandler)o;
                }
            }
        }

        private bool disposed = false;
        private IContainer components = null;
        private string onClick = string.Empty;
        private string onStateQuery = string.Empty;
        private string onPreviewOpen = string.Empty;
        private string onPreviewClose = string.Empty;
        private ALLEDEXGalleryButtonDescriptor descriptor = null;
        private string onBeforeSaveState = string.Empty;
        private bool autoSaveState = true;

        /// <summary>
        /// Registers the button in the container first; a null container throws
        /// NullReferenceException at the Add call.
        /// </summary>
        public ALLEDEXRibbonGalleryButton(IContainer container)
        {
            container.Add(this);
            InitializeComponent();
        }

        public ALLEDEXRibbonGalleryButton()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Sets the display mode and element size to the same values their DefaultValue attributes
        /// declare, so a fresh button matches what the designer treats as defaults.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            base.AsRibbon.DisplayMode = ALLEDEXControlDisplayMode.Image32AndCaption;
            base.AsRibbon.ElementSize = ALLEDEXRibbonGalleryElementSize.Size32by32;
        }

        /// <summary>
        /// The button owns no child collection, so disposing only records the flag before passing
        /// on to the base class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && !disposed)
            {
                disposed = true;
            }
            base.Dispose(disposing);
        }

        #region Properties

        [DefaultValue("")]
        [DescriptionAttribute("A string value representing the button's Id.")]
        [Browsable(true)]
        public string Id
        {
            get { return base.AsRibbon.Id; }
            set { base.AsRibbon.Id = value; }

        }

        [DefaultValue("")]
        [DescriptionAttribute("Gets or sets a string that matches the value of the TemplateAlias attribute for a ControlRef element, an OverflowArea element, or an OverflowSection element in a GroupTemplate element.")]
        [Browsable(true)]
        [TypeConverter("ObroVik.SharePoint.Design.ALLEDEXTemplateAliasConverter, ObroVik.SharePoint.Design")]
        public string DisplayModeMsp
        {
            get { return base.AsRibbon.DisplayModeMsp; }
            set { base.AsRibbon.DisplayModeMsp = value; }
        }

        [DefaultValue(ALLEDEXRibbons.ListView)]
        [DescriptionAttribute("Ribbon location for which the Ribbon GalleryButton will be shown.")]
        [Browsable(true)]
        [Editor("ObroVik.SharePoint.Design.ALLEDEXRibbonsEditor, ObroVik.SharePoint.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
        [TypeConverter("ObroVik.SharePoint.Design.ALLEDEXRibbonsConvertor, ObroVik.SharePoint.Design")]
        public ALLEDEXRibbons Ribbons
        {

            get { return base.AsRibbon.Ribbons; }
            set { base.AsRibbon.Ribbons = value; }
        }

        [Browsable(true)]
        [DefaultValue("")]
        [Editor("ObroVik.SharePoint.Design.ALLEDEXRibbonIdMspEditor, ObroVik.SharePoint.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
        [DescriptionAttribute("A string value representing the Id of a built-in Ribbon GalleryButton.")]
        public string IdMsp
        {
            get { return base.AsRibbon.IdMsp; }
            set { base.AsRibbon.IdMsp = value; }
        }

        [DefaultValue(0)]
        [Browsable(true)]
        [SupportedInVisualDesigner]
        [DescriptionAttribute("Gets or sets an integer that specifies the order of placement among other controls.")]
        public int Sequence
        {
            get { return base.AsRibbon.Sequence; }
            set { base.AsRibbon.Sequence = value; }
        }
        [DefaultValue(-1)]
        [Browsable(true)]
        [SupportedInVisualDesigner]
        [Editor("ObroVik.SharePoint.Design.ALLEDEXImageIndexEditor, ObroVik.SharePoint.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
        [DescriptionAttribute("Specifies the index of an image in an Imagelist that supplies images for the button.")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [TypeConverter("ObroVik.SharePoint.Design.ALLEDEXAdvancedImageIndexConverter, ObroVik.SharePoint.Design")]
        public int Image
        {
            get { return base.AsRibbon.Image; }
            set { base.AsRibbon.Image = value; }
        }

        [DefaultValue(null)]
        [Browsable(true)]
        [SupportedInVisualDesigner]
        [DescriptionAttribute("The ImageList component providing images for the button (32-by-32-pixel images are supported).")]
        [RefreshProperties(RefreshProperties.Repaint)]
        public ImageList ImageList
        {
            get { return base.AsRibbon.ImageList; }
            set { base.AsRibbon.ImageList = value; }
        }
        [DefaultValue(ALLEDEXControlDisplayMode.Image32AndCaption)]
        [DescriptionAttribute("Gets or sets an enumeration value that determines how the gallery button is rendered.")]
        [Localizable(true)]
        [Browsable(true)]
        [SupportedInVisualDesigner]
        [TypeConverter("ObroVik.SharePoint.Design.ALLEDEXDisplayModeConvertor, ObroVik.SharePoint.Design")]
        public ALLEDEXControlDisplayMode DisplayMode
        {
            get { return base.AsRibbon.DisplayMode; }
            set { base.AsRibbon.DisplayMode = value; }
        }

        [DefaultValue("")]
        [Localizable(true)]
        [DescriptionAttribute("Gets or sets an alternative text that is used for the gallery button.")]
        [Browsable(true)]
        [SupportedInVisualDesigner]
        public string Alt
        {
            get { return base.AsRibbon.Alt; }
            set { base.AsRibbon.Alt = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [DescriptionAttribute("Gets or sets the tooltip of the gallery button.")]
        [NotifyParentProperty(true)]
        [Browsable(true)]
        [SupportedInVisualDesigner]
        public ALLEDEXToolTip ToolTip
        {
            // Read-only: the designer serializes the tooltip's content in place rather than
            // assigning a new object. CreateDescriptor reads its Title, Description, HelpKeyWord,
            // ShortcutKey, ImageList and Image.
            get { return base.AsRibbon.ToolTip; }
        }


        /// <summary>
        /// Always reads as an empty string and discards any assignment, so CreateDescriptor always
        /// emits an empty InnerHTML and Validate never finds HTML text to stand in for a missing
        /// image.
        /// </summary>
        [DefaultValue("")]
        [Localizable(true)]
        [DescriptionAttribute("Gets or sets HTML markup that illustrates the choice that the gallery button represents.")]
        [Browsable(true)]
        internal string HTMLText
        {
            get { return string.Empty; }
            set { }
        }

        /// <summary>
        /// Internal alias of the base ElementSize, which InitializeComponent sets to 32 by 32;
        /// CreateDescriptor sends it as ElementDimensions.
        /// </summary>
        [DefaultValue(ALLEDEXRibbonGalleryElementSize.Size32by32)]
        [DescriptionAttribute("Gets or sets an enumeration value that specifies the dimensions of the rectangle in which the gallery button is rendered.")]
        [Browsable(true)]
        [SupportedInVisualDesigner]
        internal ALLEDEXRibbonGalleryElementSize Size
        {
            get { return base.AsRibbon.ElementSize; }
            set { base.AsRibbon.ElementSize = value; }
        }

        [DefaultValue(false)]
        [DescriptionAttribute("True, if the gallery button is pressed.")]
        [Browsable(true)]
        [SupportedInVisualDesigner]
        public bool Pressed
        {
            get { return base.AsRibbon.Pressed; }
            set { base.AsRibbon.Pressed = value; }
        }

        [DefaultValue("")]
        [Browsable(false)]
        [JavaScriptEvent(true)]
        [Category("JavaScript Events")]
        [DescriptionAttribute("Occurs when the gallery button is clicked.")]
        public string OnClick
        {
            get { return this.onClick; }
            // As with the other event-name properties, the stored value is whatever
            // base.CheckEventName returns for the input.
            set { this.onClick = base.CheckEventName(value); }
        }

        [DefaultValue("")]
        [Browsable(false)]
        [JavaScriptEvent(true)]
        [Category("JavaScript Events")]
        [DescriptionAttribute("Occurs when the Ribbon is refreshed.")]
        public string OnStateQuery
        {
            get { return this.onStateQuery; }
            set { this.onStateQuery = base.CheckEventName(value); }
        }

        [DefaultValue("")]
        [Browsable(false)]
        [JavaScriptEvent(true)]
        [Category("JavaScript Events")]
        [DescriptionAttribute("Occurs when the gallery button gains the selection.")]
        public string OnPreviewOpen
        {
            get { return this.onPreviewOpen; }
            set { this.onPreviewOpen = base.CheckEventName(value); }
        }

        [DefaultValue("")]
        [Browsable(false)]
        [JavaScriptEvent(true)]
        [Category("JavaScript Events")]
        [DescriptionAttribute("Occurs when the gallery button looses the selection.")]
        public string OnPreviewClose
        {
            get { return this.onPreviewClose; }
            set { this.onPreviewClose = base.CheckEventName(value); }
        }

        [DefaultValue("")]
        [Browsable(false)]
        [JavaScriptEvent(true)]
        [Category("JavaScript Events")]
        [DescriptionAttribute("Occurs when the designer requests the UI state.")]
        public string OnBeforeSaveState
        {
            get { return this.onBeforeSaveState; }
            set { this.onBeforeSaveState = base.CheckEventName(value); }
        }
        [DefaultValue(true)]
        [Browsable(true)]
        [DescriptionAttribute("Gets or sets an boolean that specifies if the state of control is saved at the runtime.")]
        public bool AutoSaveState
        {
            get { return this.autoSaveState; }
            set { this.autoSaveState = value; }
        }

        [DefaultValue(true)]
        [Browsable(true)]
        [SupportedInVisualDesigner]
        [DescriptionAttribute("True, if the gallery button is enabled.")]
        public bool Enabled
        {
            get { return base.AsRibbon.Enabled; }
            set { base.AsRibbon.Enabled = value; }
        }

        [DefaultValue(true)]
        [Browsable(true)]
        [SupportedInVisualDesigner]
        [DescriptionAttribute("True, if the gallery button is visible.")]
        public bool Visible
        {
            get { return base.AsRibbon.Visible; }
            set { base.AsRibbon.Visible = value; }
        }
        #endregion

        internal override ALLEDEXRibbonDescriptor Descriptor
        {
            get { return this.descriptor; }
        }

        /// <summary>
        /// Returns null when the base reports the button invalid. The ribbons argument is not
        /// consulted here; the owning gallery decides which buttons match a ribbon set before
        /// calling this. The image and tooltip image descriptors start empty and get URLs only in
        /// the steps below.
        /// </summary>
        internal override ALLEDEXRibbonDescriptor CreateDescriptor(ALLEDEXRibbons ribbons)
        {
            if (base.AsRibbon.IsValid)
            {
                this.descriptor = new ALLEDEXGalleryButtonDescriptor()
                {
                    Id = this.Id,
                    Alt = this.Alt,
                    ElementDimensions = this.Size,
                    InnerHTML = this.HTMLText,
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
                    CommandJavaScript = base.AsRibbon.RibbonDesigner.CommandJavaScript,
                    EnableCommandJavaScript = base.AsRibbon.RibbonDesigner.EnableCommandJavaScript,
                    PreviewCommandJavaScript = base.AsRibbon.RibbonDesigner.PreviewCommandJavaScript,
                    RevertCommandJavaScript = base.AsRibbon.RibbonDesigner.RevertCommandJavaScript,
                    QueryCommandJavaScript = base.AsRibbon.RibbonDesigner.QueryCommandJavaScript,
                    Instance = this
                };
                // When a server OnAction handler is attached and the solution is not sandboxed,
                // every occurrence of the text false in the copied command script becomes true.
                // With no handler, or when sandboxed, the designer's script is used unchanged.
                // Only this descriptor's string is replaced; the designer's own value is left as
                // it was.
                if (this._onActionHandler != null && !base.AsRibbon.RibbonDesigner.IsSandboxed) descriptor.CommandJavaScript = descriptor.CommandJavaScript.Replace("false", "true");
                // An image URL is emitted only for an index inside the list. With 3 images, an
                // Image of 0 to 2 qualifies, while -1 or 3 leaves the image descriptor empty. The
                // URL is the designer's resources root plus the Id, so Id Btn1 gives root +
                // Btn1.png, placed at offset 0,0.
                if ((this.ImageList != null) && (this.Image >= 0) && ((this.Image < this.ImageList.Images.Count)))
                {
                    this.descriptor.Image.Url = base.AsRibbon.RibbonDesigner.ResourcesRootUrl + this.Id + ".png";
                    this.descriptor.Image.X = this.descriptor.Image.Y = 0;
                }
                // The same range check applies to the tooltip image, which goes into Url32. Id
                // Btn1 gives root + Btn1.tooltip.png, which stays distinct from the button's own
                // Btn1.png.
                if ((this.ToolTip.ImageList != null) && (this.ToolTip.Image >= 0) && ((this.ToolTip.Image < this.ToolTip.ImageList.Images.Count)))
                {
                    this.descriptor.ToolTip.Image.Url32 = base.AsRibbon.RibbonDesigner.ResourcesRootUrl + this.Id + ".tooltip.png";
                    this.descriptor.ToolTip.Image.X = this.descriptor.ToolTip.Image.Y = 0;
                }
                return this.descriptor;
            }
            return null;
        }

        protected override bool GetMovable()
        {
            return true;
        }
        /// <summary>
        /// Image32AndCaption is the only display mode offered, the same value InitializeComponent
        /// assigns.
        /// </summary>
        internal override ALLEDEXControlDisplayMode[] GetAllowedDisplayModes()
        {
            return new ALLEDEXControlDisplayMode[] { ALLEDEXControlDisplayMode.Image32AndCaption };
        }
        /// <summary>
        /// Id is always required. With IdMsp empty, the button must be visible and, because
        /// HTMLText is always empty, must have an Image index other than -1; with IdMsp set, those
        /// checks are skipped. Any index other than -1 passes here, even one outside the image
        /// list, in which case CreateDescriptor just emits no image URL.
        /// </summary>
        protected override bool Validate()
        {
            if (string.IsNullOrEmpty(this.Id)) return false;
            else
                if (string.IsNullOrEmpty(this.IdMsp))
                {
                    if (!this.Visible) return false;
                    if (this.Image == -1 && string.IsNullOrEmpty(this.HTMLText)) return false;
                }
            return true;
        }

        /// <summary>
        /// The button has no child collection, so this returns null.
        /// </summary>
        protected override ALLEDEXRibbonControlCollection GetControls()
        {
            return null;
        }

        protected override string GetXmlType()
        {
            return "GalleryButton";
        }
        /// <summary>
        /// Goes through the collection holding the button to that collection's owner and returns
        /// the owner's root; the button must already be in a collection.
        /// </summary>
        protected override ALLEDEXRibbonCustomControl GetRoot()
        {
            return base.AsRibbon.Collection.Owner.AsRibbon.Root;
        }
        /// <summary>
        /// Raises OnAction with this button as sender; with no handler attached, nothing happens.
        /// </summary>
        internal void DoOnAction(ALLEDEXGalleryButtonActionEventArgs e)
        {
            if ((this._onActionHandler != null))
            {
                this._onActionHandler(this, e);
            }
        }

    }
}
