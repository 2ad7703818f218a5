/*
 * Defines a ribbon label component. Nearly all of its designer-facing properties forward to the
 * AsRibbon object inherited from ALLEDEXRibbonCustomControl. The three JavaScript event names are
 * the exception: they stay in local fields after passing through CheckEventName. CreateDescriptor
 * builds an ALLEDEXLabelDescriptor from that state, but only while AsRibbon.IsValid holds. It
 * copies command scripts and the resources root URL from AsRibbon.RibbonDesigner, and ties the
 * label to its LabeledControl through that control's Id. The protected and internal overrides
 * answer the base class's per-type questions: the label reports XML type "Label", has no child
 * collection, is movable, and allows two display modes.
 */
namespace ObroVik.SharePoint {

  [System.ComponentModel.Design.Serialization.DesignerSerializer(
    "ObroVik.SharePoint.Design.ScriptEventSerializer,ObroVik.SharePoint.Design",
    "System.ComponentModel.Design.Serialization.CodeDomSerializer,System.Design")]
  [System.ComponentModel.ToolboxItem(false)]
  [System.ComponentModel.DesignTimeVisible(false)]
  [System.Runtime.InteropServices.ComVisible(false)]
  public sealed class ALLEDEXRibbonLabel : ALLEDEXRibbonCustomControl {
    #region "Inner objects"

    /// <summary>
    /// Set on the first Dispose(true) call so the guarded block inside Dispose runs at most once
    /// per instance.
    /// </summary>
    private bool disposed;
    /// <summary>
    /// Container created in InitializeComponent; nothing else in this class adds to it or reads it.
    /// </summary>
    private System.ComponentModel.Container components = null;
    /// <summary>
    /// Click handler name; starts empty and is only assigned through the OnClick setter, which
    /// stores the result of CheckEventName.
    /// </summary>
    private string onClick = string.Empty;
    /// <summary>
    /// State-query handler name, filled only through OnStateQuery and CheckEventName, starting from
    /// an empty string.
    /// </summary>
    private string onStateQuery = string.Empty;
    /// <summary>
    /// Descriptor built by the most recent CreateDescriptor call that passed the IsValid check;
    /// exposed through the Descriptor property.
    /// </summary>
    private ALLEDEXLabelDescriptor descriptor = null;
    /// <summary>
    /// Before-save-state handler name, assigned only via OnBeforeSaveState after CheckEventName has
    /// processed it.
    /// </summary>
    private string onBeforeSaveState = string.Empty;
    #endregion

    #region "Constructor/Destructor"

    /// <summary>
    /// Adds the label to the supplied container before initializing, as the designer's composition
    /// model expects; a null container throws at container.Add before InitializeComponent runs.
    /// </summary>
    public ALLEDEXRibbonLabel(System.ComponentModel.IContainer container) {
      ///
      /// Required for Windows.Forms Class Composition Designer support
      ///
      container.Add(this);
      InitializeComponent();
    }

    /// <summary>
    /// Parameterless path used outside a designer container; InitializeComponent sets DisplayMode
    /// to Image16AndCaption, the same value the DisplayMode DefaultValue attribute declares.
    /// </summary>
    public ALLEDEXRibbonLabel()
      : base() {
      InitializeComponent();
    }

    #region "Component Designer generated code"

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
      components = new System.ComponentModel.Container();
      AsRibbon.DisplayMode = ALLEDEXControlDisplayMode.Image16AndCaption;
    }

    #endregion

    /// <summary>
    /// Only the first disposing call flips the flag, and every call, disposing or not, still
    /// reaches base.Dispose.
    /// </summary>
    protected override void Dispose(bool disposing) {
      if (disposing) {
        if (!disposed) {
          disposed = true;
        }
      }
      base.Dispose(disposing);
    }
    #endregion

    #region "Properties"

    /// <summary>
    /// Forwards to AsRibbon.Id. An empty Id makes Validate fail, and CreateDescriptor uses this
    /// value both as the descriptor Id and as the file name of the 16-pixel image URL.
    /// </summary>
    [System.ComponentModel.Description("A string value representing the label's Id.")]
    [System.ComponentModel.DefaultValue("")]
    [System.ComponentModel.Browsable(true)]
    public string Id {
      get {
        return AsRibbon.Id;
      }

      set {
        AsRibbon.Id = value;
      }
    }

    /// <summary>
    /// Forwarded to AsRibbon and emitted as TemplateAlias in the descriptor; the converter named
    /// here supplies the choices in the property grid.
    /// </summary>
    [System.ComponentModel.Description("Gets or sets a string that matches the value of the TemplateAlias attribute for a ControlRef element, an OverflowArea element, or an OverflowSection element in a GroupTemplate element.")]
    [System.ComponentModel.DefaultValue("")]
    [System.ComponentModel.Browsable(true)]
    [System.ComponentModel.TypeConverter("ObroVik.SharePoint.Design.ALLEDEXTemplateAliasConverter,ObroVik.SharePoint.Design")]
    public string DisplayModeMsp {
      get {
        return AsRibbon.DisplayModeMsp;
      }

      set {
        AsRibbon.DisplayModeMsp = value;
      }
    }

    /// <summary>
    /// Pass-through to AsRibbon.Ribbons; the DefaultValue of ListView only controls designer
    /// serialization and reset, not the value AsRibbon starts with.
    /// </summary>
    [System.ComponentModel.Description("Ribbon locations for which the Ribbon Label will be shown.")]
    [System.ComponentModel.Browsable(true)]
    [System.ComponentModel.DefaultValue(ALLEDEXRibbons.ListView)]
    [System.ComponentModel.TypeConverter("ObroVik.SharePoint.Design.ALLEDEXRibbonsConvertor,ObroVik.SharePoint.Design")]
    [System.ComponentModel.Editor(
      "ObroVik.SharePoint.Design.ALLEDEXRibbonsEditor,ObroVik.SharePoint.Design",
      "System.Drawing.Design.UITypeEditor,System.Drawing")]
    public ALLEDEXRibbons Ribbons {
      get {
        return AsRibbon.Ribbons;
      }

      set {
        AsRibbon.Ribbons = value;
      }
    }

    /// <summary>
    /// A non-empty IdMsp lets Validate accept a label whose Visible is false; with IdMsp empty a
    /// hidden label is rejected.
    /// </summary>
    [System.ComponentModel.Description("A string value representing the Id of a built-in Ribbon Label.")]
    [System.ComponentModel.DefaultValue("")]
    [System.ComponentModel.Browsable(true)]
    [System.ComponentModel.Editor(
      "ObroVik.SharePoint.Design.ALLEDEXRibbonIdMspEditor,ObroVik.SharePoint.Design",
      "System.Drawing.Design.UITypeEditor,System.Drawing")]
    public string IdMsp {
      get {
        return AsRibbon.IdMsp;
      }

      set {
        AsRibbon.IdMsp = value;
      }
    }

    /// <summary>
    /// Copied unchanged into the descriptor's Sequence when CreateDescriptor runs.
    /// </summary>
    [SupportedInVisualDesigner]
    [System.ComponentModel.Description("Gets or sets an integer that specifies the order of placement among other controls.")]
    [System.ComponentModel.DefaultValue(0)]
    [System.ComponentModel.Browsable(true)]
    public int Sequence {
      get {
        return AsRibbon.Sequence;
      }

      set {
        AsRibbon.Sequence = value;
      }
    }

    /// <summary>
    /// Stored as AsRibbon.Caption and emitted as the descriptor's Title; Localizable lets the
    /// designer keep a value per culture.
    /// </summary>
    [SupportedInVisualDesigner]
    [System.ComponentModel.Description(@"Gets or sets the text to label the control.")]
    [System.ComponentModel.Localizable(true)]
    [System.ComponentModel.Browsable(true)]
    public string Caption {
      get {
        return AsRibbon.Caption;
      }

      set {
        AsRibbon.Caption = value;
      }
    }

    /// <summary>
    /// Image index into ImageList; CreateDescriptor treats it as usable only when 0 &lt;= Image
    /// &lt; ImageList.Images.Count, so the default of -1 means no image.
    /// </summary>
    [SupportedInVisualDesigner]
    [System.ComponentModel.Description(@"Specifies the index of an image in an Imagelist that supplies images for the label.")]
    [System.ComponentModel.DefaultValue(-1)]
    [System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.Repaint)]
    [System.ComponentModel.Browsable(true)]
    [System.ComponentModel.TypeConverter("ObroVik.SharePoint.Design.ALLEDEXAdvancedImageIndexConverter,ObroVik.SharePoint.Design")]
    [System.ComponentModel.Editor(
      "ObroVik.SharePoint.Design.ALLEDEXImageIndexEditor,ObroVik.SharePoint.Design",
      "System.Drawing.Design.UITypeEditor,System.Drawing")]
    public int Image {
      get {
        return AsRibbon.Image;
      }

      set {
        AsRibbon.Image = value;
      }
    }

    /// <summary>
    /// Source of the label's image; with it null, CreateDescriptor skips the image URL whatever
    /// Image holds.
    /// </summary>
    [SupportedInVisualDesigner]
    [System.ComponentModel.Description(@"The ImageList component providing images for the label (16-by-16-pixel images are supported).")]
    [System.ComponentModel.DefaultValue((string)null)]
    [System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.Repaint)]
    [System.ComponentModel.Browsable(true)]
    public System.Windows.Forms.ImageList ImageList {
      get {
        return AsRibbon.ImageList;
      }

      set {
        AsRibbon.ImageList = value;
      }
    }

    /// <summary>
    /// Forwarded to AsRibbon; GetAllowedDisplayModes limits the choices to Image16Only and
    /// Image16AndCaption.
    /// </summary>
    [SupportedInVisualDesigner]
    [System.ComponentModel.Description("Gets or sets an enumeration value that determines how the label is rendered.")]
    [System.ComponentModel.DefaultValue(ALLEDEXControlDisplayMode.Image16AndCaption)]
    [System.ComponentModel.Localizable(true)]
    [System.ComponentModel.Browsable(true)]
    [System.ComponentModel.TypeConverter("ObroVik.SharePoint.Design.ALLEDEXDisplayModeConvertor,ObroVik.SharePoint.Design")]
    public ALLEDEXControlDisplayMode DisplayMode {
      get {
        return AsRibbon.DisplayMode;
      }

      set {
        AsRibbon.DisplayMode = value;
      }
    }

    /// <summary>
    /// The control this label describes; CreateDescriptor writes that control's AsRibbon.Id as
    /// ForId, or an empty string when this is null.
    /// </summary>
    [System.ComponentModel.Description("Gets or sets a Ribbon control that this control labels.")]
    [System.ComponentModel.DefaultValue((string)null)]
    [System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.Repaint)]
    [System.ComponentModel.Browsable(true)]
    [System.ComponentModel.TypeConverter("ObroVik.SharePoint.Design.ALLEDEXLabeledControlConverter, ObroVik.SharePoint.Design")]
    public ALLEDEXRibbonCustomControl LabeledControl {
      get {
        return AsRibbon.LabeledControl;
      }

      set {
        AsRibbon.LabeledControl = value;
      }
    }

    /// <summary>
    /// Setter passes the value through CheckEventName and keeps its result; the attribute marks it
    /// as a JavaScript event in the "JavaScript Events" category.
    /// </summary>
    [JavaScriptEvent(true)]
    [System.ComponentModel.Description("Occurs when the label is clicked.")]
    [System.ComponentModel.DefaultValue("")]
    [System.ComponentModel.Category("JavaScript Events")]
    [System.ComponentModel.Browsable(false)]
    private string OnClick {
      get {
        return onClick;
      }
      set {
        onClick = CheckEventName(value);
      }
    }

    /// <summary>
    /// Handler name for ribbon refresh, normalized through CheckEventName before being stored in
    /// onStateQuery.
    /// </summary>
    [JavaScriptEvent(true)]
    [System.ComponentModel.Description("Occurs when the Ribbon is refreshed.")]
    [System.ComponentModel.DefaultValue("")]
    [System.ComponentModel.Category("JavaScript Events")]
    [System.ComponentModel.Browsable(false)]
    public string OnStateQuery {
      get {
        return onStateQuery;
      }
      set {
        onStateQuery = CheckEventName(value);
      }
    }

    /// <summary>
    /// Handler name for the designer's UI-state request, stored in onBeforeSaveState after
    /// CheckEventName.
    /// </summary>
    [JavaScriptEvent(true)]
    [System.ComponentModel.Description("Occurs when the designer requests the UI state.")]
    [System.ComponentModel.DefaultValue("")]
    [System.ComponentModel.Category("JavaScript Events")]
    [System.ComponentModel.Browsable(false)]
    private string OnBeforeSaveState {
      get {
        return onBeforeSaveState;
      }
      set {
        onBeforeSaveState = CheckEventName(value);
      }
    }

    /// <summary>
    /// Pass-through to AsRibbon.Enabled; CreateDescriptor does not copy it into the descriptor.
    /// </summary>
    [SupportedInVisualDesigner]
    [System.ComponentModel.Description("True, if the label is enabled.")]
    [System.ComponentModel.DefaultValue(true)]
    [System.ComponentModel.Browsable(true)]
    private bool Enabled {
      get {
        return AsRibbon.Enabled;
      }
      set {
        AsRibbon.Enabled = value;
      }
    }

    /// <summary>
    /// Forwarded to AsRibbon.Visible; Validate rejects a hidden label unless IdMsp is set.
    /// </summary>
    [SupportedInVisualDesigner]
    [System.ComponentModel.Description("True, if the label is visible.")]
    [System.ComponentModel.DefaultValue(true)]
    [System.ComponentModel.Browsable(true)]
    public bool Visible {
      get {
        return AsRibbon.Visible;
      }
      set {
        AsRibbon.Visible = value;
      }
    }
    #endregion

    #region "Implementation"

    /// <summary>
    /// Returns the cached field, which is null until a CreateDescriptor call has passed the IsValid
    /// check.
    /// </summary>
    internal override ALLEDEXRibbonDescriptor Descriptor {
      get {
        return descriptor;
      }
    }

    /// <summary>
    /// Returns null without touching the cached field when AsRibbon.IsValid is false. Otherwise it
    /// replaces the cache with a new descriptor built from the current property values and the
    /// designer's script settings. Image starts as an empty ALLEDEXImageDescriptor and is filled in
    /// below only if the index check passes. The ribbons argument is not read here.
    /// </summary>
    internal override ALLEDEXRibbonDescriptor CreateDescriptor(ALLEDEXRibbons ribbons) {
      if (this.AsRibbon.IsValid) {
        descriptor = new ALLEDEXLabelDescriptor() {
          Id = Id,
          Title = Caption,
          ForId = (this.LabeledControl == null) ? string.Empty : this.LabeledControl.AsRibbon.Id,
          TemplateAlias = DisplayModeMsp,
          Sequence = Sequence,
          Image = new ALLEDEXImageDescriptor(),
          CommandJavaScript = AsRibbon.RibbonDesigner.CommandJavaScript,
          EnableCommandJavaScript = AsRibbon.RibbonDesigner.EnableCommandJavaScript,
          QueryCommandJavaScript = AsRibbon.RibbonDesigner.QueryCommandJavaScript,
          Instance = this
        };
        // Example: an ImageList with 3 images and Image = 2 gives Url16 = ResourcesRootUrl + Id +
        // ".png", with X and Y set to 0. Image = -1 or 3, or a null ImageList, leaves the image
        // descriptor as constructed.
        if ((ImageList != null) && (Image >= 0 && Image < ImageList.Images.Count)) {
          descriptor.Image.Url16 =
            AsRibbon.RibbonDesigner.ResourcesRootUrl + this.Id + ".png";
          descriptor.Image.X = descriptor.Image.Y = 0;
        }
        return descriptor;
      }
      return null;
    }

    /// <summary>
    /// Labels report themselves as movable to the base class.
    /// </summary>
    protected override bool GetMovable() {
      return true;
    }

    /// <summary>
    /// Only these two display modes are offered for a label; both include the 16-pixel image.
    /// </summary>
    internal override ALLEDEXControlDisplayMode[] GetAllowedDisplayModes() {
      return new ALLEDEXControlDisplayMode[] {
        ALLEDEXControlDisplayMode.Image16Only,
        ALLEDEXControlDisplayMode.Image16AndCaption
        };
    }

    /// <summary>
    /// An empty Id fails outright. With an Id, the label fails only when IdMsp is empty and Visible
    /// is false. Example: Id "lbl1", IdMsp "", Visible false returns false, while the same label
    /// with IdMsp set returns true.
    /// </summary>
    protected override bool Validate() {
      if (string.IsNullOrEmpty(Id)) return false;
      else {
        if (string.IsNullOrEmpty(IdMsp) && !Visible)
          return false;
      }
      return true;
    }

    /// <summary>
    /// A label has no child controls, so the base class receives null for its collection.
    /// </summary>
    protected override ALLEDEXRibbonControlCollection GetControls() {
      return null;
    }

    /// <summary>
    /// XML element type name reported for labels.
    /// </summary>
    protected override string GetXmlType() {
      return "Label";
    }

    /// <summary>
    /// Reaches the root through the collection that holds this label and that collection's owner,
    /// so the label must sit in an owned collection before this is called.
    /// </summary>
    protected override ALLEDEXRibbonCustomControl GetRoot() {
      return AsRibbon.Collection.Owner.AsRibbon.Root;
    }

    #endregion
  }

}
