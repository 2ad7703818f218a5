/*
 * Represents one unit choice inside a spinner. Its name is stored as the AsRibbon caption, its
 * numeric limits forward to AsRibbon, and its abbreviations live in a collection created in
 * InitializeComponent. CreateDescriptor copies these values into an ALLEDEXUnitDescriptor when
 * AsRibbon.IsValid holds. OnSetCollection reacts when the unit is placed in a collection: at
 * design time it seeds a default abbreviation, and when the parent changes it clears the owning
 * spinner's DefaultUnit if that points to this unit.
 */
namespace ObroVik.SharePoint {
  [System.Runtime.InteropServices.ComVisible(false)]
  [System.ComponentModel.ToolboxItem(false)]
  [System.ComponentModel.DesignTimeVisible(false)]
  public sealed class ALLEDEXRibbonSpinnerUnit : ALLEDEXRibbonCustomControl {
    #region "Inner objects"

    /// <summary>
    /// Ensures the abbreviations are cleared only on the first disposing call.
    /// </summary>
    private bool disposed;
    private System.ComponentModel.Container components = null;
    /// <summary>
    /// Owned by this unit; Validate needs at least one entry, and CreateDescriptor snapshots it
    /// into a string array.
    /// </summary>
    private ALLEDEXUnitAbbreviationCollection abbreviations = null;
    /// <summary>
    /// Last descriptor built while the unit was valid.
    /// </summary>
    private ALLEDEXUnitDescriptor descriptor = null;

    #endregion

    #region "Constructor/Destructor"

    /// <summary>
    /// Adds the unit to the designer container, then creates the abbreviation collection.
    /// </summary>
    public ALLEDEXRibbonSpinnerUnit(System.ComponentModel.IContainer container) {
      ///
      /// Required for Windows.Forms Class Composition Designer support
      ///
      container.Add(this);
      InitializeComponent();
    }

    /// <summary>
    /// Creates the abbreviation collection owned by this unit.
    /// </summary>
    public ALLEDEXRibbonSpinnerUnit()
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
      abbreviations = new ALLEDEXUnitAbbreviationCollection(this);
    }

    #endregion

    /// <summary>
    /// Clears the abbreviations on the first disposing call, then defers to base.Dispose.
    /// </summary>
    protected override void Dispose(bool disposing) {
      if (disposing) {
        if (!disposed) {
          disposed = true;
          if (abbreviations != null) abbreviations.Clear();
        }
      }
      base.Dispose(disposing);
    }
    #endregion

    #region "Properties"

    /// <summary>
    /// Backed by AsRibbon.Caption. The setter ignores null and empty strings, so once a name is set
    /// it cannot be cleared through this property. The spinner's descriptor refers to the default
    /// unit by this name.
    /// </summary>
    [SupportedInVisualDesigner]
    [System.ComponentModel.Description("Gets or sets the name of the unit, such as inches, pixels, or percent.")]
    [System.ComponentModel.DefaultValue("")]
    [System.ComponentModel.Localizable(true)]
    [System.ComponentModel.Browsable(true)]
    public string UnitName {
      get {
        return AsRibbon.Caption;
      }

      set {
        if (!string.IsNullOrEmpty(value))
          AsRibbon.Caption = value;
      }
    }

    /// <summary>
    /// Lower bound, forwarded to AsRibbon and copied into the unit descriptor.
    /// </summary>
    [SupportedInVisualDesigner]
    [System.ComponentModel.Description("Gets or sets the minimum acceptable value.")]
    [System.ComponentModel.DefaultValue(0)]
    [System.ComponentModel.Localizable(true)]
    [System.ComponentModel.Browsable(true)]
    public decimal MinimumValue {
      get {
        return AsRibbon.MinimumValue;
      }

      set {
        AsRibbon.MinimumValue = value;
      }
    }

    /// <summary>
    /// Upper bound, forwarded to AsRibbon; 100 is the designer default.
    /// </summary>
    [System.ComponentModel.Description("Gets or sets the maximum acceptable value.")]
    [System.ComponentModel.DefaultValue(100)]
    [System.ComponentModel.Localizable(true)]
    [System.ComponentModel.Browsable(true)]
    public decimal MaximumValue {
      get {
        return AsRibbon.MaximumValue;
      }

      set {
        AsRibbon.MaximumValue = value;
      }
    }

    /// <summary>
    /// Number of decimals shown, passed through to AsRibbon.
    /// </summary>
    [SupportedInVisualDesigner]
    [System.ComponentModel.Description("Gets or sets the number of decimal digits to display.")]
    [System.ComponentModel.DefaultValue(0)]
    [System.ComponentModel.Localizable(true)]
    [System.ComponentModel.Browsable(true)]
    public int DecimalDigits {
      get {
        return AsRibbon.DecimalDigits;
      }

      set {
        AsRibbon.DecimalDigits = value;
      }
    }

    /// <summary>
    /// Step size as a double, passed through to AsRibbon.
    /// </summary>
    [System.ComponentModel.Description("Gets or sets the amount by which the value should be incremented or decremented.")]
    [System.ComponentModel.DefaultValue(1f)]
    [System.ComponentModel.Localizable(true)]
    [System.ComponentModel.Browsable(true)]
    public double Interval {
      get {
        return AsRibbon.Interval;
      }

      set {
        AsRibbon.Interval = value;
      }
    }

    /// <summary>
    /// Read-only so the instance stays the one this unit created; content serialization writes its
    /// items.
    /// </summary>
    [SupportedInVisualDesigner]
    [System.ComponentModel.Description("A collection that contains abbreviations for the unit within a spinner control.")]
    [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
    [System.ComponentModel.Browsable(true)]
    public ALLEDEXUnitAbbreviationCollection Abbreviations {
      get {
        return abbreviations;
      }
    }
    #endregion

    #region "Implementation"

    internal override ALLEDEXRibbonDescriptor Descriptor {
      get {
        return descriptor;
      }
    }

    /// <summary>
    /// Returns null when AsRibbon.IsValid is false. Otherwise it sizes the Abbreviations array to
    /// the current count and copies the entries, so later edits to the collection do not change the
    /// returned descriptor.
    /// </summary>
    internal override ALLEDEXRibbonDescriptor CreateDescriptor(ALLEDEXRibbons ribbons) {
      if (this.AsRibbon.IsValid) {
        descriptor = new ALLEDEXUnitDescriptor() {
          Name = UnitName,
          MinimumValue = MinimumValue,
          MaximumValue = MaximumValue,
          DecimalDigits = DecimalDigits,
          Interval = Interval,
          Abbreviations = new string[this.Abbreviations.Count],
          Instance = this
        };
        this.Abbreviations.CopyTo(descriptor.Abbreviations, 0);
        return descriptor;
      }
      return null;
    }

    protected override bool GetMovable() {
      return true;
    }

    /// <summary>
    /// Valid only with a non-empty UnitName and at least one abbreviation.
    /// </summary>
    protected override bool Validate() {
      if (string.IsNullOrEmpty(UnitName)) return false;
      else
        if (this.Abbreviations.Count == 0) return false;
      return true;
    }

    protected override ALLEDEXRibbonControlCollection GetControls() {
      return null;
    }

    protected override string GetXmlType() {
      return "Unit";
    }

    protected override ALLEDEXRibbonCustomControl GetRoot() {
      return AsRibbon.Collection.Owner.AsRibbon.Root;
    }

    /// <summary>
    /// At design time, a unit entering a collection with no abbreviations gets "Unit" plus its
    /// 1-based index; at index 2 that is "Unit3". When the parent changes, and the owner of
    /// this.Collection is a spinner whose DefaultUnit is this unit, that reference is cleared.
    /// </summary>
    internal override void OnSetCollection(
      bool parentChanged, ALLEDEXRibbonControlCollection newCollection) {
      if (DesignMode && newCollection != null) {
        if (this.Abbreviations.Count == 0)
          this.Abbreviations.Add("Unit" + (newCollection.IndexOf(this) + 1).ToString());
      }

      if (parentChanged) {
        ALLEDEXRibbonSpinner asSpinner = null;
        if (this.Collection.Owner is ALLEDEXRibbonSpinner) {
          asSpinner = this.Collection.Owner as ALLEDEXRibbonSpinner;
          if (asSpinner.DefaultUnit == this)
            asSpinner.DefaultUnit = null;
        }
      }
    }

    #endregion
  }
}
