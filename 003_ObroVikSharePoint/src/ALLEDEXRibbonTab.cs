/*
 * Models a ribbon tab, the top of the ribbon hierarchy. It holds up to 1000 groups, and most of
 * its properties live in the shared AsRibbon state. When CreateDescriptor receives the requested
 * ribbon flags, it builds an ALLEDEXTabDescriptor and asks each matching group for a group
 * descriptor. It keeps the groups that return one and gathers their templates into a separate
 * list. Validate requires an Id and, unless a built-in tab Id is set, that the tab is visible.
 * GetRoot returns the tab itself, so the tab ends the root lookup.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Runtime.InteropServices;

namespace ObroVik.SharePoint {
    [DefaultProperty("Controls")]
    [ToolboxItem(false)]
    [DesignTimeVisible(true)]
    [DesignerSerializer("ObroVik.SharePoint.Design.ScriptEventSerializer, ObroVik.SharePoint.Design",
    "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design")]
    [ToolboxBitmapAttribute(typeof(ALLEDEXRibbonTab), "RibbonTab.bmp")]
    [ComVisible(false)]
    public sealed class ALLEDEXRibbonTab : ALLEDEXRibbonCustomControl {
        /// <summary>
        /// Makes sure the child collection is disposed at most once.
        /// </summary>
        private bool disposed = false;
        /// <summary>
        /// The cap on the number of groups. It is shared between the collection and
        /// GetControlsRestricted.
        /// </summary>
        private int collectionRestricted = 1000;
        private ALLEDEXRibbonControlCollection controls = null;
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Both event-name fields store whatever CheckEventName returns for the assigned value.
        /// </summary>
        private string onActivate = string.Empty;
        private string onBeforeSaveState = string.Empty;
        private bool autoSaveState = true;
        /// <summary>
        /// Holds the result of the most recent valid CreateDescriptor call. An invalid tab returns
        /// null without clearing it.
        /// </summary>
        private ALLEDEXTabDescriptor descriptor = null;
        /// <summary>
        /// Starts as AlwaysVisible and can be changed only through the internal
        /// CommandUIVisibleState property.
        /// </summary>
        private ALLEDEXCommandUIVisibleState commandUIVisibleState = ALLEDEXCommandUIVisibleState.AlwaysVisible;
        /// <summary>
        /// Kept locally with a default of "System", rather than in AsRibbon.
        /// </summary>
        private string itemType = "System";
        /// <summary>
        /// A reference to a separate component. Dispose does not touch it.
        /// </summary>
        private ALLEDEXRibbonContextualGroup context = null;
        /// <summary>
        /// GetAllowedTypes returns this array for every collection name, so a tab accepts nothing
        /// but ALLEDEXRibbonGroup children.
        /// </summary>
        private Type[] allowedTypes = new Type[] { typeof(ALLEDEXRibbonGroup) };

        /// <summary>
        /// Adds the tab to the container first, then creates the group collection.
        /// </summary>
        public ALLEDEXRibbonTab(System.ComponentModel.IContainer container) {
            container.Add(this);
            InitializeComponent();
        }
        public ALLEDEXRibbonTab() {
            InitializeComponent();
        }
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.controls = new ALLEDEXRibbonControlCollection(this, collectionRestricted, "Controls");

        }
        /// <summary>
        /// Disposes the group collection on the first explicit dispose only. The Context reference
        /// is left alone.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && !disposed) {
                disposed = true;
                this.controls.Dispose();
            }
            base.Dispose(disposing);
        }
        [DefaultValue("")]
        [Description("A string value representing the tab's Id.")]
        [Browsable(true)]
        public string Id {
            get {
                return this.AsRibbon.Id;
            }
            set {
                this.AsRibbon.Id = value;
            }
        }
        [DefaultValue(ALLEDEXRibbons.ListView)]
        [Description("Ribbon locations for which the Ribbon Tab will be shown.")]
        [Browsable(true)]
        [Editor("ObroVik.SharePoint.Design.ALLEDEXRibbonsEditor, ObroVik.SharePoint.Design",
        "System.Drawing.Design.UITypeEditor, System.Drawing")]
        [TypeConverterAttribute("ObroVik.SharePoint.Design.ALLEDEXRibbonsConvertor, ObroVik.SharePoint.Design")]
        public ALLEDEXRibbons Ribbons {
            get {
                return this.AsRibbon.Ribbons;
            }
            set {
                this.AsRibbon.Ribbons = value;
            }
        }

        /// <summary>
        /// Read and written straight from the field. No check is applied to the value.
        /// </summary>
        [Browsable(true)]
        [DefaultValue("System")]
        [Description("Gets or sets the identifier of the list or item content type that this control is added to, or the file type or programmatic identifier (ProgID).")]
        [Editor("ObroVik.SharePoint.Design.ALLEDEXRibbonItemTypeEditor, ObroVik.SharePoint.Design",
         "System.Drawing.Design.UITypeEditor, System.Drawing")]
        public string ItemType {
            get {
                return itemType;
            }
            set {
                this.itemType = value;
            }
        }

        internal ALLEDEXCommandUIVisibleState CommandUIVisibleState {
            get {
                return this.commandUIVisibleState;
            }
            set {
                this.commandUIVisibleState = value;
            }
        }

        /// <summary>
        /// When set, Validate accepts the tab even if it is hidden.
        /// </summary>
        [Browsable(true)]
        [DefaultValue("")]
        [Description("A string value representing the Id of a built-in Ribbon Tab.")]
        [Editor("ObroVik.SharePoint.Design.ALLEDEXRibbonIdMspEditor, ObroVik.SharePoint.Design",
              "System.Drawing.Design.UITypeEditor, System.Drawing")]
        public string IdMsp {
            get {
                return this.AsRibbon.IdMsp;
            }
            set {
                this.AsRibbon.IdMsp = value;
            }
        }

        /// <summary>
        /// Stored as a plain reference, without validation or ownership.
        /// </summary>
        [Browsable(true)]
        [DefaultValue(null)]
        [Description("A reference to the ALLEDEXRibbonContextualGroup component.")]
        public ALLEDEXRibbonContextualGroup Context {
            get {
                return this.context;
            }
            set {
                this.context = value;
            }
        }

        [Browsable(true)]
        [Localizable(true)]
        [SupportedInVisualDesigner]
        [Description("Gets or sets the title to display on the tab.")]
        public string Caption {
            get {
                return this.AsRibbon.Caption;
            }
            set {
                this.AsRibbon.Caption = value;
            }
        }
        [Browsable(true)]
        [Localizable(true)]
        [SupportedInVisualDesigner]
        [DefaultValue("")]
        [Description("Gets or sets a description of the tab.")]
        public string Description {
            get {
                return this.AsRibbon.Description;
            }
            set {
                this.AsRibbon.Description = value;
            }
        }
        /// <summary>
        /// Because allowedTypes holds only ALLEDEXRibbonGroup, CreateDescriptor expects every item
        /// here to be a group.
        /// </summary>
        [Description("Child controls of the tab.")]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [TypeConverterAttribute("ObroVik.SharePoint.Design.ALLEDEXRibbonControlCollectionConverter, ObroVik.SharePoint.Design")]
        [SupportedInVisualDesigner]
        public ALLEDEXRibbonControlCollection Controls {
            get {
                return this.controls;
            }
            set {
                this.controls = value;
            }
        }
        [Browsable(true)]
        [DefaultValue(0)]
        [Description("Gets or sets an integer that specifies the order of placement among other tab controls.")]
        [SupportedInVisualDesigner]
        public int Sequence {
            get {
                return this.AsRibbon.Sequence;
            }
            set {
                this.AsRibbon.Sequence = value;
            }
        }

        /// <summary>
        /// The setter normalizes the value through CheckEventName before storing it.
        /// </summary>
        [Browsable(false)]
        [DefaultValue("")]
        [Category("JavaScript Events")]
        [Description("Occurs when the tab is clicked.")]
        [JavaScriptEvent(true)]
        public string OnActivate {
            get {
                return this.onActivate;
            }
            set {
                this.onActivate = this.CheckEventName(value);
            }
        }

        /// <summary>
        /// Stored after CheckEventName, just like OnActivate.
        /// </summary>
        [Browsable(false)]
        [DefaultValue("")]
        [Category("JavaScript Events")]
        [Description("Occurs when the designer requests the UI state.")]
        [JavaScriptEvent(true)]
        public string OnBeforeSaveState {
            get {
                return this.onBeforeSaveState;
            }
            set {
                this.onBeforeSaveState = this.CheckEventName(value);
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
        [DefaultValue(true)]
        [SupportedInVisualDesigner]
        [Description("True if the tab is enabled")]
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
        [Description("True if the tab is visible.")]
        public bool Visible {
            get {
                return this.AsRibbon.Visible;
            }
            set {
                this.AsRibbon.Visible = value;
            }
        }

        internal override ALLEDEXRibbonDescriptor Descriptor {
            get {
                return this.descriptor;
            }
        }
        /// <summary>
        /// Returns null for an invalid tab. Otherwise each group is filtered by its Ribbons flags:
        /// it is included if it shares a bit with the request, or if both are empty and the request
        /// is ALLEDEXRibbons.None. A group whose CreateDescriptor returns null, because it is
        /// invalid or has no matching controls, is left out. A tab with no surviving groups still
        /// returns a descriptor with empty lists.
        /// </summary>
        internal override ALLEDEXRibbonDescriptor CreateDescriptor(ObroVik.SharePoint.ALLEDEXRibbons ribbons) {
            if (this.AsRibbon.IsValid) {
                descriptor = new ALLEDEXTabDescriptor() {
                    Id = this.Id, Title = this.Caption,Description = this.Description,
                    Sequence = this.Sequence,
                    Groups = new List<ALLEDEXRibbonDescriptor>(),
                    GroupTemplates = new List<ALLEDEXRibbonDescriptor>(),
                    CommandJavaScript = this.AsRibbon.RibbonDesigner.CommandJavaScript,
                    EnableCommandJavaScript = this.AsRibbon.RibbonDesigner.EnableCommandJavaScript,
                    Instance = this
                };

                foreach (ALLEDEXRibbonCustomControl item in this.controls) {
                    // Uses a cast with "as", which depends on the allowed types keeping the
                    // collection to groups only.
                    ALLEDEXRibbonGroup ctrl = item as ALLEDEXRibbonGroup;
                    if (((ctrl.Ribbons & ribbons) > 0) ||((ctrl.Ribbons == 0) && (ribbons == ALLEDEXRibbons.None))) {
                        ALLEDEXGroupDescriptor g = ctrl.CreateDescriptor(ribbons) as ALLEDEXGroupDescriptor;
                        if (g != null) {
                            descriptor.Groups.Add(g);
                            // The template is added in the same order as its group, so the two
                            // lists stay parallel for groups that have templates.
                            if (g.Template != null) descriptor.GroupTemplates.Add(g.Template);
                        }
                    }
                }
                    return descriptor;
            }
            else return null;
        }
        protected override int GetControlsRestricted() {
            return this.collectionRestricted;
        }
        internal override Type[] GetAllowedTypes(string collectionName) {
            return this.allowedTypes;
        }
        /// <summary>
        /// Unlike groups, sections and strips, which return true, a tab reports itself as not
        /// movable.
        /// </summary>
        protected override bool GetMovable() {
            return false;
        }

        /// <summary>
        /// Example: a hidden tab with Id "T1" and no IdMsp fails, but the same tab with an IdMsp
        /// passes. Having no groups never makes the tab fail here.
        /// </summary>
        protected override bool Validate() {
            if (string.IsNullOrEmpty(this.Id)) return false;
            else {
                if (string.IsNullOrEmpty(this.IdMsp)) {
                    if (!this.Visible) return false;
                }
                return true;
            }
        }
        protected override ALLEDEXRibbonControlCollection GetControls() {
            return this.controls;
        }
        protected override string GetXmlType() {
            return "Tab";
        }
        /// <summary>
        /// Groups, sections and strips ask their collection owner for its Root, while the tab
        /// simply reports itself as the root.
        /// </summary>
        protected override ALLEDEXRibbonCustomControl GetRoot() {
            return this;
        }
    }
}
