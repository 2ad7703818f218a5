/*
 * Describes a SharePoint ribbon contextual group as a design-time component whose only allowed
 * children are tabs. Id, IdMsp, Caption and Visible are read and written through the AsRibbon
 * object, while Color and Sequence are kept in this class's own fields. When the ribbon is built,
 * CreateDescriptor copies these values, plus the ribbon designer's command script settings, into a
 * descriptor, which the Descriptor property then returns.
 */
#region Using directives
using System;
using System.ComponentModel;
using System.Collections.Generic;
#endregion Using directives

namespace ObroVik.SharePoint {
  [System.Runtime.InteropServices.ComVisible(false)]
  [System.Drawing.ToolboxBitmap(typeof(ObroVik.SharePoint.ALLEDEXRibbonTab), "RibbonCTXGroup.bmp")]
  [DesignTimeVisible(true), ToolboxItem(false)]
  public sealed class ALLEDEXRibbonContextualGroup : ALLEDEXRibbonCustomControl {
    private bool disposed = false;
    private System.ComponentModel.Container components = null;
    /// <summary>
    /// DarkBlue matches the DefaultValue attribute on Color, so the designer treats an untouched
    /// group's color as unchanged.
    /// </summary>
    private ALLEDEXContextualGroupColor color = ALLEDEXContextualGroupColor.DarkBlue;
    private ALLEDEXContextualGroupDescriptor descriptor = null;
    private string onActivate = string.Empty;
    private int sequence = 0;
    /// <summary>
    /// The same array is returned for every collection name, so tabs are the only child type the
    /// designer accepts.
    /// </summary>
    private System.Type[] allowedTypes = new System.Type[] { typeof(ALLEDEXRibbonTab) };
    /// <summary>
    /// Registers the group with the given container before initializing, so the container tracks it
    /// as a component.
    /// </summary>
    public ALLEDEXRibbonContextualGroup(System.ComponentModel.IContainer container) {
      container.Add(this);
      InitializeComponent();
    }
    public ALLEDEXRibbonContextualGroup()
    {
      InitializeComponent();
    }
    /// <summary>
    /// Groups start hidden, and since Visible writes through AsRibbon, that hidden state is held
    /// there.
    /// </summary>
    private void InitializeComponent() {
      this.components = new System.ComponentModel.Container();
      Visible = false;
    }
    protected override void Dispose(bool disposing) {
      if (disposing && !disposed) {
        disposed = true;
      }
      base.Dispose(disposing);
    }
    #region Design Time properties (BEGIN)
    [Browsable(true)]
    [DefaultValue("")]
    [Description("A string value representing the contextual group's Id.")]
    public string Id {
      get { return this.AsRibbon.Id; }
      set { this.AsRibbon.Id = value; }
    }
    [Browsable(true)]
    [DefaultValue("")]
    [Editor("ObroVik.SharePoint.Design.ALLEDEXRibbonIdMspEditor, ObroVik.SharePoint.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
    [Description("A string value representing the Id of a built-in Ribbon Contextual Group.")]
    public string IdMsp {
      get { return this.AsRibbon.IdMsp; }
      set { this.AsRibbon.IdMsp = value; }
    }
    [Browsable(true)]
    [DefaultValue(ALLEDEXContextualGroupColor.DarkBlue)]
    [Description("Returns an enumeration value that specifies a color scheme for the contextual group.")]
    public ALLEDEXContextualGroupColor Color {
      get { return color; }
      set { color = value; }
    }
    [Browsable(true)]
    [Description("Gets or sets the title that appears above the contextual group of tabs when the tabs are visible.")]
    public string Caption {
      get { return this.AsRibbon.Caption; }
      set { this.AsRibbon.Caption = value; }
    }
    [Browsable(true)]
    [DefaultValue(0)]
    [Description("")]
    public int Sequence {
      get { return sequence; }
      set { sequence = value; }
    }
    [Browsable(true)]
    [DefaultValue(false)]
    [Description("")]
    public bool Visible {
      get { return this.AsRibbon.Visible; }
      set { this.AsRibbon.Visible = value; }
    }
    #endregion Design Time properties (END)
    #region Redefined methods and properties
    internal override Type[] GetAllowedTypes(string collectionName) {
      return allowedTypes;
    }
    protected override bool GetMovable() {
      return false;
    }
    protected override bool Validate() {
      return true;
    }
    /// <summary>
    /// Returns null because the group exposes no control collection of its own.
    /// </summary>
    protected override ALLEDEXRibbonControlCollection GetControls() {
      return null;
    }
    protected override string GetXmlType()
    {
      return "ContextualGroup";
    }
    internal override ALLEDEXRibbonDescriptor Descriptor {
      get { return descriptor; }
    }
    internal override ALLEDEXRibbonDescriptor CreateDescriptor(ALLEDEXRibbons ribbons) {
      // An invalid group yields null, and the field keeps whatever descriptor it held before.
      if (AsRibbon.IsValid) {
        // Tabs starts as an empty list, and the command script values come from the ribbon
        // designer reached through AsRibbon.
        descriptor = new ALLEDEXContextualGroupDescriptor() {
          Id = this.Id,
          Color = this.Color,
          Title = this.Caption,
          Tabs = new List<ALLEDEXTabDescriptor>(),
          Sequence = this.Sequence,
          CommandJavaScript = AsRibbon.RibbonDesigner.CommandJavaScript,
          EnableCommandJavaScript = AsRibbon.RibbonDesigner.EnableCommandJavaScript,
          Instance = this
        };
        // Stored in the field so the Descriptor property returns this same instance after the
        // call.
        return descriptor;
      }
      else
        return null;
    }
    /// <summary>
    /// A contextual group is its own root.
    /// </summary>
    protected override ALLEDEXRibbonCustomControl GetRoot() {
      return this;
    }
    #endregion Redefined methods and properties
  }
}
