/*
 * Acts as an intermediate container inside a ribbon group. It holds up to 1000 leaf controls and
 * strips, and its Id, ribbon flags, layout type and alignment are stored in the shared AsRibbon
 * state. It never produces a descriptor of its own. ALLEDEXRibbonGroup.CreateDescriptor reads its
 * Controls directly and flattens them into the group's list. Validate accepts a section only when
 * it has an Id and at least one child.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace ObroVik.SharePoint {
    [DefaultProperty("Controls")]
    [ToolboxItem(false)]
    [ComVisible(false)]
    [DesignTimeVisible(false)]
    internal sealed class ALLEDEXRibbonGroupSection : ALLEDEXRibbonCustomControl {
        /// <summary>
        /// Makes sure that a second Dispose(true) does not dispose the child collection again.
        /// </summary>
        private bool disposed = false;
        private int collectionRestricted = 1000;
        private ALLEDEXRibbonControlCollection controls = null;
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Strips are allowed but sections are not, so sections cannot nest. GetAllowedTypes
        /// returns this array whatever collection name it is given.
        /// </summary>
        private Type[] allowedTypes = new Type[] { typeof(ALLEDEXRibbonButton),typeof(ALLEDEXRibbonCheckBox),
        typeof(ALLEDEXRibbonComboBox),typeof(ALLEDEXRibbonDropDown),typeof(ALLEDEXRibbonFlyoutAnchor),typeof(ALLEDEXRibbonGalleryButton),
        typeof(ALLEDEXRibbonLabel),typeof(ALLEDEXRibbonMRUSplitButton),typeof(ALLEDEXRibbonSpinner),
        typeof(ALLEDEXRibbonSplitButton),typeof(ALLEDEXRibbonTextBox),typeof(ALLEDEXRibbonToggleButton), typeof(ALLEDEXRibbonStrip)};


        /// <summary>
        /// Adds the section to the container first, then builds the child collection.
        /// </summary>
        public ALLEDEXRibbonGroupSection(System.ComponentModel.IContainer container) {
            container.Add(this);
            InitializeComponent();
        }
        public ALLEDEXRibbonGroupSection() {
            InitializeComponent();
        }
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.controls = new ALLEDEXRibbonControlCollection(this, collectionRestricted,"Controls");
            
        }
        /// <summary>
        /// Disposes only the collection that Controls currently holds. A collection that was
        /// replaced through the setter is not disposed here.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && !disposed) {
                disposed = true;
                this.controls.Dispose();
            }
            base.Dispose(disposing);
        }
        [DefaultValue("")]
        [Description("A string value representing the control's Id.")]
        [Browsable(true)]
        public string Id {
            get {
                return this.AsRibbon.Id;
            }
            set {
                this.AsRibbon.Id = value;
            }
        }

        /// <summary>
        /// Only this section's flags are tested by the parent group's filter. The children inside
        /// it are not filtered by that check.
        /// </summary>
        [DefaultValue(ALLEDEXRibbons.ListView)]
        [Description("Ribbon types for which the Ribbon control will be shown.")]
        [Browsable(true)]
        [TypeConverterAttribute("ObroVik.SharePoint.Design.ALLEDEXRibbonsConvertor, ObroVik.SharePoint.Design")]
        [Editor("ObroVik.SharePoint.Design.ALLEDEXRibbonsEditor, ObroVik.SharePoint.Design",
       "System.Drawing.Design.UITypeEditor, System.Drawing")]
        public ALLEDEXRibbons Ribbons {
            get {
                return this.AsRibbon.Ribbons;
            }
            set {
                this.AsRibbon.Ribbons = value;
            }
        }

        /// <summary>
        /// The value is kept in AsRibbon. Nothing in this class reads it.
        /// </summary>
        [Browsable(true)]
        [DefaultValue(ALLEDEXGroupSectionType.ThreeRow)]
        [Localizable(true)]
        [SupportedInVisualDesigner]
        [Description("")]
        public ALLEDEXGroupSectionType SectionType {
            get {
                return this.AsRibbon.SectionType;
            }
            set {
                this.AsRibbon.SectionType = value;
            }
        }

        [Browsable(true)]
        [DefaultValue(ALLEDEXGroupSectionAlignment.Top)]
        [Localizable(true)]
        [SupportedInVisualDesigner]
        [Description("")]
        public ALLEDEXGroupSectionAlignment SectionAlignment {
            get {
                return this.AsRibbon.SectionAlignment;
            }
            set {
                this.AsRibbon.SectionAlignment = value;
            }
        }

        /// <summary>
        /// Group.CreateDescriptor iterates this collection. A strip found here is unpacked one more
        /// level, and every other child is asked for its own descriptor.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Description("Controls of the ribbon tab.")]
        [Browsable(false)]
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

        protected override int GetControlsRestricted() {
            return this.collectionRestricted;
        }
        internal override Type[] GetAllowedTypes(string collectionName) {
            return this.allowedTypes;
        }

        protected override bool GetMovable() {
            return true;
        }

        /// <summary>
        /// Example: a section with Id "S1" but no children fails, and so does one with a child but
        /// an empty Id. Unlike the group, this check takes no account of visibility or IdMsp.
        /// </summary>
        protected override bool Validate() {
            if (string.IsNullOrEmpty(this.Id) || this.Controls.Count == 0) return false;
            else return true;
        }
        protected override ALLEDEXRibbonControlCollection GetControls() {
            return this.controls;
        }

        protected override string GetXmlType() {
            return "GroupSection";
        }

        /// <summary>
        /// Asks the owner of the collection holding this section, normally a group, for its Root.
        /// </summary>
        protected override ALLEDEXRibbonCustomControl GetRoot()
        {
            return this.AsRibbon.Collection.Owner.AsRibbon.Root;
        }

        /// <summary>
        /// Always null, because the enclosing group emits the section's contents in its place.
        /// </summary>
        internal override ALLEDEXRibbonDescriptor Descriptor
        {
            get { return null; }
        }
    }
}
