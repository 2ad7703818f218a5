/*
 * Acts as the innermost container of ribbon leaf controls. It holds up to 1000 buttons, boxes and
 * similar items in its own collection. It produces no descriptor. When a strip sits inside a group
 * section, ALLEDEXRibbonGroup.CreateDescriptor reads the strip's Controls and adds each child's
 * descriptor to the group. Validate requires both an Id and at least one child.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace ObroVik.SharePoint {
    [DefaultProperty("Controls")]
    [ToolboxItem(false)]
    [ComVisible(false)]
    [DesignTimeVisible(false)]
    internal sealed class ALLEDEXRibbonStrip : ALLEDEXRibbonCustomControl {
        /// <summary>
        /// Stops the child collection from being disposed twice.
        /// </summary>
        private bool disposed = false;
        private int collectionRestricted = 1000;
        private ALLEDEXRibbonControlCollection controls = null;
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Lists only leaf control types, with no section and no strip, so nothing can nest below a
        /// strip. The same array is returned for any collection name.
        /// </summary>
        private Type[] allowedTypes = new Type[] { typeof(ALLEDEXRibbonButton),typeof(ALLEDEXRibbonCheckBox),
        typeof(ALLEDEXRibbonComboBox),typeof(ALLEDEXRibbonDropDown),typeof(ALLEDEXRibbonFlyoutAnchor),typeof(ALLEDEXRibbonGalleryButton),
        typeof(ALLEDEXRibbonLabel),typeof(ALLEDEXRibbonMRUSplitButton),typeof(ALLEDEXRibbonSpinner),
        typeof(ALLEDEXRibbonSplitButton),typeof(ALLEDEXRibbonTextBox),typeof(ALLEDEXRibbonToggleButton)};


        /// <summary>
        /// Registers with the container, then builds the child collection.
        /// </summary>
        public ALLEDEXRibbonStrip(System.ComponentModel.IContainer container) {
            container.Add(this);
            InitializeComponent();
        }
        public ALLEDEXRibbonStrip() {
            InitializeComponent();
        }
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.controls = new ALLEDEXRibbonControlCollection(this, collectionRestricted,"Controls");
            
        }
        /// <summary>
        /// Disposes the current child collection once, when disposing is true, and always calls the
        /// base class.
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
        /// Group.CreateDescriptor does not test these flags when it unpacks a strip. Only the
        /// enclosing section's flags take part in its filter.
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
        /// Group.CreateDescriptor iterates this collection and asks each child for its descriptor
        /// with the group's requested ribbon flags.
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
        /// Fails when Id is empty or when the strip has no children. Visibility does not take part
        /// in the check.
        /// </summary>
        protected override bool Validate() {
            if (string.IsNullOrEmpty(this.Id) || this.Controls.Count == 0) return false;
            else return true;
        }
        protected override ALLEDEXRibbonControlCollection GetControls() {
            return this.controls;
        }

        protected override string GetXmlType() {
            return "Strip";
        }

        /// <summary>
        /// Asks the owner of the containing collection, normally a section, for its Root.
        /// </summary>
        protected override ALLEDEXRibbonCustomControl GetRoot()
        {
            return this.AsRibbon.Collection.Owner.AsRibbon.Root;
        }

        /// <summary>
        /// Always null. The group emits the strip's children directly.
        /// </summary>
        internal override ALLEDEXRibbonDescriptor Descriptor
        {
            get { return null; }
        }
    }
}
