/*
 * Models a ribbon spinner whose child collection accepts only ALLEDEXRibbonSpinnerUnit items. Most
 * settings forward to the inherited AsRibbon object, while event names and AutoSaveState stay in
 * local fields. InitializeComponent creates the collection with the limit in collectionRestricted,
 * and GetControlsRestricted reports that same limit back to the base class. CreateDescriptor first
 * copies the spinner's own settings and tooltip into an ALLEDEXSpinnerDescriptor. It then calls
 * CreateDescriptor on every child unit, so each unit's own validity decides whether it appears.
 * Dispose releases the collection together with the spinner.
 */
namespace ObroVik.SharePoint {

  /// <summary>
  /// Numeric spinner that holds ALLEDEXRibbonSpinnerUnit children and reports a "Spinner" XML type; a
  /// descriptor is produced only when it is valid and at least one unit yields a descriptor.
  /// </summary>
  [System.ComponentModel.DesignTimeVisible(false)]
  [System.ComponentModel.ToolboxItem(false)]
  [System.ComponentModel.Design.Serialization.DesignerSerializer(
    "ObroVik.SharePoint.Design.ScriptEventSerializer,ObroVik.SharePoint.Design",
    "System.ComponentModel.Design.Serialization.CodeDomSerializer,System.Design")]
  [System.Runtime.InteropServices.ComVisible(false)]
  public sealed class ALLEDEXRibbonSpinner : ALLEDEXRibbonCustomControl {
    #region "Inner objects"

    /// <summary>
    /// Guards the disposing branch so controls.Dispose is reached only on the first Dispose(true)
    /// call.
    /// </summary>
    private bool disposed;
    /// <summary>
    /// One value shared by the collection constructor and GetControlsRestricted, so the collection
    /// and the base class see the same restriction.
    /// </summary>
    private int collectionRestricted = 1000;
    /// <summary>
    /// Child unit collection created in InitializeComponent; the Controls setter can replace it,
    /// and Dispose disposes whichever instance the field holds at that time.
    /// </summary>
    private ALLEDEXRibbonControlCollection controls = null;
    private System.ComponentModel.Container components = null;
    /// <summary>
    /// Click handler name, written only through OnClick after CheckEventName.
    /// </summary>
    private string onClick = string.Empty;
    private string onStateQuery = string.Empty;
    /// <summary>
    /// Last descriptor produced by CreateDescriptor; reset to null when the spinner is valid but no
    /// unit yields a descriptor.
    /// </summary>
    private ALLEDEXSpinnerDescriptor descriptor = null;
    private string onBeforeSaveState = string.Empty;
    /// <summary>
    /// Kept locally rather than in AsRibbon; true matches the AutoSaveState DefaultValue attribute.
    /// </summary>
    private bool autoSaveState = true;
    /// <summary>
    /// Single allowed child type, returned by GetAllowedTypes regardless of collection name.
    /// </summary>
    private System.Type[] allowedTypes = new System.Type[] { typeof(ALLEDEXRibbonSpinnerUnit) };

    #endregion

    #region "Constructor/Destructor"

    /// <summary>
    /// Registers with the designer container first; a null container throws before the collection
    /// is created.
    /// </summary>
    public ALLEDEXRibbonSpinner(System.ComponentModel.IContainer container) {
      ///
      /// Required for Windows.Forms Class Composition Designer support
      ///
      container.Add(this);
      InitializeComponent();
    }

    /// <summary>
    /// Runs InitializeComponent, which sets the display mode and creates the "Controls" collection
    /// owned by this spinner.
    /// </summary>
    public ALLEDEXRibbonSpinner()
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
      controls = new ALLEDEXRibbonControlCollection(this, collectionRestricted, "Controls");
    }
    #endregion

    /// <summary>
    /// On the first disposing call the child collection is disposed before base.Dispose runs; later
    /// calls only reach base.Dispose.
    /// </summary>
    protected override void Dispose(bool disposing) {
      if (disposing) {
        if (!disposed) {
          disposed = true;
          controls.Dispose();
        }
      }
      base.Dispose(disposing);
    }
    #endregion

    #region "Properties"

    /// <summary>
    /// Forwarded to AsRibbon.Id; must be non-empty for Validate and forms the tooltip image file
    /// name in CreateDescriptor.
    /// </summary>
    [System.ComponentModel.Description("A string value representing the spinner's Id.")]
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
    /// Forwarded to AsRibbon and emitted as the descriptor's TemplateAlias.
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
    /// Copied as-is into the descriptor's Sequence.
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
    /// Pass-through to AsRibbon.Ribbons; ListView is the designer default.
    /// </summary>
    [System.ComponentModel.Description("Ribbon locations for which the Ribbon Spinner will be shown.")]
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
    /// When non-empty, Validate skips the Visible, unit-count and DefaultUnit checks and accepts
    /// any spinner that has an Id.
    /// </summary>
    [System.ComponentModel.Description("A string value representing the Id of a built-in Ribbon Spinner.")]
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
    /// Content serialization makes the designer write the units inside the collection rather than
    /// assign a new collection; the setter swaps the field directly.
    /// </summary>
    [System.ComponentModel.Description("A collection of ALLEDEXRibbonSpinnerUnit controls.")]
    [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
    [System.ComponentModel.Browsable(false)]
    [System.ComponentModel.TypeConverter(
      "ObroVik.SharePoint.Design.ALLEDEXRibbonControlCollectionConverter,ObroVik.SharePoint.Design")]
    [SupportedInVisualDesigner]
    public ALLEDEXRibbonControlCollection Controls {
      get {
        return controls;
      }

      set {
        controls = value;
      }
    }

    /// <summary>
    /// Hidden from the property grid; GetAllowedDisplayModes offers only Image16AndCaption, the
    /// value InitializeComponent sets.
    /// </summary>
    [System.ComponentModel.Description("Gets or sets an enumeration value that determines how the spinner is rendered.")]
    [System.ComponentModel.DefaultValue(ALLEDEXControlDisplayMode.Image16AndCaption)]
    [System.ComponentModel.Localizable(true)]
    [System.ComponentModel.Browsable(false)]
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
    /// Read-only, content-serialized tooltip. CreateDescriptor copies its Title, Description,
    /// HelpKeyWord and ShortcutKey, and turns its image into a 32-pixel URL when the index is in
    /// range.
    /// </summary>
    [System.ComponentModel.Description("Gets or sets the tooltip of the spinner.")]
    [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
    [System.ComponentModel.NotifyParentProperty(true)]
    [System.ComponentModel.Browsable(true)]
    [SupportedInVisualDesigner]
    public ALLEDEXToolTip ToolTip {
      get {
        return AsRibbon.ToolTip;
      }
    }

    /// <summary>
    /// Forwarded to AsRibbon and copied into the descriptor.
    /// </summary>
    [System.ComponentModel.Description("True to set the Input Method Editor (IME) to the active state.")]
    [System.ComponentModel.DefaultValue(false)]
    [System.ComponentModel.Browsable(true)]
    public bool ImeEnabled {
      get {
        return AsRibbon.ImeEnabled;
      }
      set {
        AsRibbon.ImeEnabled = value;
      }
    }

    /// <summary>
    /// Forwarded to AsRibbon and copied as AccelerationInterval; 100 is the designer default.
    /// </summary>
    [System.ComponentModel.Description("Specifies how much the value increases or decreases when you maintain focus on the up or down button.")]
    [System.ComponentModel.DefaultValue(100)]
    [System.ComponentModel.Localizable(true)]
    [System.ComponentModel.Browsable(true)]
    public int AccelerationInterval {
      get {
        return AsRibbon.AccelerationInterval;
      }
      set {
        AsRibbon.AccelerationInterval = value;
      }
    }

    /// <summary>
    /// Alternative text for the decrement arrow, copied into the descriptor.
    /// </summary>
    [System.ComponentModel.Description("Gets or sets an alternative text that is used for the decrement arrow.")]
    [System.ComponentModel.DefaultValue("")]
    [System.ComponentModel.Localizable(true)]
    [System.ComponentModel.Browsable(true)]
    [SupportedInVisualDesigner]
    public string AltDownArrow {
      get {
        return AsRibbon.AltDownArrow;
      }
      set {
        AsRibbon.AltDownArrow = value;
      }
    }

    /// <summary>
    /// Alternative text for the increment arrow, copied into the descriptor.
    /// </summary>
    [System.ComponentModel.Description("Gets or sets an alternative text that is used for the increment arrow.")]
    [System.ComponentModel.DefaultValue("")]
    [System.ComponentModel.Localizable(true)]
    [System.ComponentModel.Browsable(true)]
    [SupportedInVisualDesigner]
    public string AltUpArrow {
      get {
        return AsRibbon.AltUpArrow;
      }
      set {
        AsRibbon.AltUpArrow = value;
      }
    }

    /// <summary>
    /// Validate requires this to be set when IdMsp is empty. The descriptor records only the unit's
    /// UnitName, or an empty string when null. A unit clears this reference when it moves to
    /// another parent.
    /// </summary>
    [System.ComponentModel.Description("Gets or sets a reference to the default unit.")]
    [System.ComponentModel.DefaultValue((string)null)]
    [System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.Repaint)]
    [System.ComponentModel.Browsable(true)]
    [System.ComponentModel.TypeConverter("ObroVik.SharePoint.Design.ALLEDEXDefaultUnitConverter,ObroVik.SharePoint.Design")]
    [SupportedInVisualDesigner]
    public ALLEDEXRibbonSpinnerUnit DefaultUnit {
      get {
        return AsRibbon.DefaultUnit;
      }

      set {
        AsRibbon.DefaultUnit = value;
      }
    }

    /// <summary>
    /// Emitted as DefaultValue in the descriptor.
    /// </summary>
    [System.ComponentModel.Description("Specifies the initial numeric value that is displayed in the spinner.")]
    [System.ComponentModel.DefaultValue(0)]
    [System.ComponentModel.Localizable(true)]
    [System.ComponentModel.Browsable(true)]
    [SupportedInVisualDesigner]
    public decimal Value {
      get {
        return AsRibbon.Value;
      }

      set {
        AsRibbon.Value = value;
      }
    }

    /// <summary>
    /// Forwarded to AsRibbon and copied as MultiplierInterval.
    /// </summary>
    [System.ComponentModel.Description("Specifies a factor by which to increase the speed of incrementing or decrementing the value when focus is maintained on the up or down arrow.")]
    [System.ComponentModel.DefaultValue(1)]
    [System.ComponentModel.Localizable(true)]
    [System.ComponentModel.Browsable(true)]
    public int MultiplierInterval {
      get {
        return AsRibbon.MultiplierInterval;
      }
      set {
        AsRibbon.MultiplierInterval = value;
      }
    }

    /// <summary>
    /// Click handler name, stored after CheckEventName; marked as a JavaScript event and hidden
    /// from the property grid.
    /// </summary>
    [System.ComponentModel.Category("JavaScript Events")]
    [System.ComponentModel.Description("Occurs when the spinner is clicked.")]
    [System.ComponentModel.DefaultValue("")]
    [System.ComponentModel.Browsable(false)]
    [JavaScriptEvent(true)]
    public string OnClick {
      get {
        return onClick;
      }
      set {
        onClick = CheckEventName(value);
      }
    }

    /// <summary>
    /// Ribbon-refresh handler name, stored after CheckEventName.
    /// </summary>
    [System.ComponentModel.Category("JavaScript Events")]
    [System.ComponentModel.Description("Occurs when the Ribbon is refreshed.")]
    [System.ComponentModel.DefaultValue("")]
    [System.ComponentModel.Browsable(false)]
    [JavaScriptEvent(true)]
    public string OnStateQuery {
      get {
        return onStateQuery;
      }
      set {
        onStateQuery = CheckEventName(value);
      }
    }

    /// <summary>
    /// UI-state request handler name, stored after CheckEventName.
    /// </summary>
    [System.ComponentModel.Category("JavaScript Events")]
    [System.ComponentModel.Description("Occurs when the designer requests the UI state.")]
    [System.ComponentModel.DefaultValue("")]
    [System.ComponentModel.Browsable(false)]
    [JavaScriptEvent(true)]
    public string OnBeforeSaveState {
      get {
        return onBeforeSaveState;
      }
      set {
        onBeforeSaveState = CheckEventName(value);
      }
    }

    /// <summary>
    /// Stored only in the local field; CreateDescriptor does not copy it.
    /// </summary>
    [System.ComponentModel.Description("Gets or sets an boolean that specifies if the state of control is saved at the runtime.")]
    [System.ComponentModel.DefaultValue(true)]
    [System.ComponentModel.Browsable(true)]
    public bool AutoSaveState {
      get {
        return autoSaveState;
      }
      set {
        autoSaveState = value;
      }
    }

    /// <summary>
    /// Pass-through to AsRibbon.Enabled.
    /// </summary>
    [System.ComponentModel.Description("True, if the spinner is enabled.")]
    [System.ComponentModel.DefaultValue(true)]
    [System.ComponentModel.Browsable(true)]
    [SupportedInVisualDesigner]
    private bool Enabled {
      get {
        return AsRibbon.Enabled;
      }
      set {
        AsRibbon.Enabled = value;
      }
    }

    /// <summary>
    /// Forwarded to AsRibbon.Visible; with IdMsp empty a hidden spinner fails Validate.
    /// </summary>
    [System.ComponentModel.Description("True, if the spinner is visible.")]
    [System.ComponentModel.DefaultValue(true)]
    [System.ComponentModel.Browsable(true)]
    [SupportedInVisualDesigner]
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
    /// Returns the cached descriptor, which stays null until CreateDescriptor succeeds and returns
    /// to null when no unit qualifies.
    /// </summary>
    internal override ALLEDEXRibbonDescriptor Descriptor {
      get {
        return descriptor;
      }
    }

    /// <summary>
    /// Returns null without changing the cache when AsRibbon.IsValid is false. Otherwise it builds
    /// the spinner descriptor with an empty Units list and an empty tooltip image, fills in the
    /// tooltip image if possible, and then appends the children's descriptors.
    /// </summary>
    internal override ALLEDEXRibbonDescriptor CreateDescriptor(ALLEDEXRibbons ribbons) {
      if (this.AsRibbon.IsValid) {
        descriptor = new ALLEDEXSpinnerDescriptor() {
          AccelerationInterval = AccelerationInterval,
          AltDownArrow = AltDownArrow,
          AltUpArrow = AltUpArrow,
          DefaultUnit = (DefaultUnit == null) ? string.Empty : DefaultUnit.UnitName,
          DefaultValue = Value,
          Id = Id,
          ImeEnabled = ImeEnabled,
          MultiplierInterval = MultiplierInterval,
          TemplateAlias = DisplayModeMsp,
          Sequence = Sequence,
          ToolTip = new ALLEDEXToolTipDescriptor() { Image = new ALLEDEXImageDescriptor(), Title = ToolTip.Title, Description = ToolTip.Description, HelpKeyWord = ToolTip.HelpKeyWord, ShortcutKey = ToolTip.ShortcutKey },
          Units = new System.Collections.Generic.List<ALLEDEXUnitDescriptor>(),
          CommandJavaScript = AsRibbon.RibbonDesigner.CommandJavaScript,
          EnableCommandJavaScript = AsRibbon.RibbonDesigner.EnableCommandJavaScript,
          QueryCommandJavaScript = AsRibbon.RibbonDesigner.QueryCommandJavaScript,
          Instance = this
        };
        // Example: a tooltip ImageList with 2 images and Image = 1 sets Url32 to ResourcesRootUrl
        // + Id + ".tooltip.png" with X and Y at 0. Image = 2 or -1 leaves the tooltip image as
        // constructed.
        if (ToolTip.ImageList != null && ToolTip.Image >= 0 && ToolTip.Image < ToolTip.ImageList.Images.Count) {
          descriptor.ToolTip.Image.Url32 = AsRibbon.RibbonDesigner.ResourcesRootUrl + Id + ".tooltip.png";
          descriptor.ToolTip.Image.X = descriptor.ToolTip.Image.Y = 0;
        }
        // Each child descriptor is cast to ALLEDEXUnitDescriptor; GetAllowedTypes restricts the
        // collection to spinner units, whose CreateDescriptor returns that type. A child that
        // returns null is skipped.
        ALLEDEXUnitDescriptor controlDescriptor;
        for (int i = 0; i < this.Controls.Count; i++) {
          controlDescriptor = (ALLEDEXUnitDescriptor)this.Controls[i].CreateDescriptor(ribbons);
          if (controlDescriptor != null) descriptor.Units.Add(controlDescriptor);
        }
        // Example: with units A and B where only A is valid, Units holds one entry. If neither is
        // valid, both the cached field and the return value become null.
        if (descriptor.Units.Count == 0) descriptor = null;
        return descriptor;
      }
      return null;
    }

    /// <summary>
    /// Spinners report themselves as movable.
    /// </summary>
    protected override bool GetMovable() {
      return true;
    }

    /// <summary>
    /// Reports the same restriction value the collection was constructed with.
    /// </summary>
    protected override int GetControlsRestricted() {
      return collectionRestricted;
    }

    /// <summary>
    /// Only Image16AndCaption is allowed for a spinner.
    /// </summary>
    internal override ALLEDEXControlDisplayMode[] GetAllowedDisplayModes() {
      return new ALLEDEXControlDisplayMode[] { ALLEDEXControlDisplayMode.Image16AndCaption };
    }

    /// <summary>
    /// The collectionName argument is ignored; every collection gets the unit-only type list.
    /// </summary>
    internal override System.Type[] GetAllowedTypes(string collectionName) {
      return allowedTypes;
    }

    /// <summary>
    /// An empty Id always fails. With IdMsp empty, the spinner also needs to be visible, have at
    /// least one unit and have a DefaultUnit. Example: visible, two units, DefaultUnit null returns
    /// false.
    /// </summary>
    protected override bool Validate() {
      if (string.IsNullOrEmpty(Id)) return false;
      else {
        if (string.IsNullOrEmpty(IdMsp))
          if (!Visible || Controls.Count == 0 || DefaultUnit == null)
            return false;
      }
      return true;
    }

    /// <summary>
    /// Exposes the unit collection to the base class.
    /// </summary>
    protected override ALLEDEXRibbonControlCollection GetControls() {
      return controls;
    }

    /// <summary>
    /// XML element type name reported for spinners.
    /// </summary>
    protected override string GetXmlType() {
      return "Spinner";
    }

    /// <summary>
    /// Finds the root through the owner of the collection containing this spinner, so it must
    /// already be placed in an owned collection.
    /// </summary>
    protected override ALLEDEXRibbonCustomControl GetRoot() {
      return AsRibbon.Collection.Owner.AsRibbon.Root;
    }
    #endregion
  }
}
