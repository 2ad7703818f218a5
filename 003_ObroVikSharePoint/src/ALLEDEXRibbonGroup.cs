/*
 * Models a ribbon group: a designer component that holds up to 1000 child ribbon controls and
 * turns them into a group descriptor. Most properties do not keep their own values but read and
 * write the shared AsRibbon state. A tab calls CreateDescriptor with the requested ribbon flags.
 * That call builds an ALLEDEXGroupDescriptor and walks the children, flattening any group sections
 * and the strips inside them, so that all leaf descriptors land in one list. The group then builds
 * its layout template, or it returns null when no child produced a descriptor. Validate decides
 * which groups count as usable, and GetRoot climbs through the collection that owns the group.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ObroVik.SharePoint {
    [DefaultProperty("Controls")]
    [ToolboxItem(false)]
    [DesignTimeVisible(false)]
    [ComVisible(false)]
    public sealed class ALLEDEXRibbonGroup : ALLEDEXRibbonCustomControl {
        /// <summary>
        /// Guards Dispose so that the child collection is disposed at most once, even if
        /// Dispose(true) is called again.
        /// </summary>
        private bool disposed = false;
        /// <summary>
        /// The same cap is passed to the child collection when it is built and is returned by
        /// GetControlsRestricted, so both report the same limit.
        /// </summary>
        private int collectionRestricted = 1000;
        /// <summary>
        /// Created in InitializeComponent, which both constructors call, so the collection is never
        /// null right after construction. The Controls setter can replace it later.
        /// </summary>
        private ALLEDEXRibbonControlCollection controls = null;
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Holds whatever CheckEventName returns for the assigned handler name, not the raw value.
        /// </summary>
        private string onShow = string.Empty;
        /// <summary>
        /// Written only by CreateDescriptor and exposed through Descriptor. When the group is
        /// invalid, CreateDescriptor returns null but leaves this field as it was.
        /// </summary>
        private ALLEDEXGroupDescriptor descriptor = null;
        private string onBeforeSaveState = string.Empty;
        private bool autoSaveState = true;
        /// <summary>
        /// GetAllowedTypes returns this array for every collection name. It lists
        /// ALLEDEXRibbonGroupSection but not ALLEDEXRibbonStrip, so a strip can reach a group only
        /// by sitting inside a section.
        /// </summary>
        private Type[] allowedTypes = new Type[] { typeof(ALLEDEXRibbonButton),typeof(ALLEDEXRibbonCheckBox),
        typeof(ALLEDEXRibbonComboBox),typeof(ALLEDEXRibbonDropDown),typeof(ALLEDEXRibbonFlyoutAnchor),typeof(ALLEDEXRibbonGalleryButton),
        typeof(ALLEDEXRibbonLabel),typeof(ALLEDEXRibbonMRUSplitButton),typeof(ALLEDEXRibbonSpinner),
        typeof(ALLEDEXRibbonSplitButton),typeof(ALLEDEXRibbonTextBox),typeof(ALLEDEXRibbonToggleButton), typeof(ALLEDEXRibbonGroupSection)};

        /// <summary>
        /// Registers with the container before the child collection exists, then initializes the
        /// collection just as the parameterless constructor does.
        /// </summary>
        public ALLEDEXRibbonGroup(System.ComponentModel.IContainer container) {
            container.Add(this);
            InitializeComponent();
        }
        public ALLEDEXRibbonGroup() {
            InitializeComponent();
        }
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.controls = new ALLEDEXRibbonControlCollection(this, collectionRestricted, "Controls");
        }
        /// <summary>
        /// Disposes the child collection only on an explicit dispose, and only the first time. The
        /// base class is always called, whether or not disposing is true.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && !disposed) {
                disposed = true;
                this.controls.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// This Id is also the stem of the template Id, the layout SizeId and the image file name
        /// that CreateDescriptor builds.
        /// </summary>
        [DefaultValue("")]
        [Description("A string value representing the group's Id.")]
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
        /// The owning tab compares these flags with the requested ribbons before it asks this group
        /// for a descriptor. This group then applies the same comparison to each of its own
        /// children.
        /// </summary>
        [Browsable(true)]
        [DefaultValue(ALLEDEXRibbons.ListView)]
        [TypeConverterAttribute("ObroVik.SharePoint.Design.ALLEDEXRibbonsConvertor, ObroVik.SharePoint.Design")]
        [Editor("ObroVik.SharePoint.Design.ALLEDEXRibbonsEditor, ObroVik.SharePoint.Design",
        "System.Drawing.Design.UITypeEditor, System.Drawing")]
        [Description("Ribbon locations for which the Ribbon Group will be shown.")]
        public ALLEDEXRibbons Ribbons {
            get {
                return this.AsRibbon.Ribbons;
            }
            set {
                this.AsRibbon.Ribbons = value;
            }
        }

        /// <summary>
        /// A non-empty value is passed to the template descriptor's constructor. It also lets
        /// Validate accept a group that is hidden or has no children.
        /// </summary>
        [Browsable(true)]
        [DefaultValue("")]
        [Editor("ObroVik.SharePoint.Design.ALLEDEXRibbonIdMspEditor, ObroVik.SharePoint.Design",
         "System.Drawing.Design.UITypeEditor, System.Drawing")]
        [Description("A string value representing the Id of a built-in Ribbon Group.")]
        public string IdMsp {
            get {
                return this.AsRibbon.IdMsp;
            }
            set {
                this.AsRibbon.IdMsp = value;
            }
        }

        [Browsable(true)]
        [Localizable(true)]
        [SupportedInVisualDesigner]
        [Description("Gets or sets the text that is displayed as the group’s title on the ribbon and in the tooltip.")]
        public string Caption {
            get {
                return this.AsRibbon.Caption;
            }
            set {
                this.AsRibbon.Caption = value;
            }
        }

        [Browsable(true)]
        [SupportedInVisualDesigner]
        [DefaultValue(0)]
        [Description("Gets or sets an integer that specifies the order of placement among other groups.")]
        public int Sequence {
            get {
                return this.AsRibbon.Sequence;
            }
            set {
                this.AsRibbon.Sequence = value;
            }
        }

        [Browsable(true)]
        [Localizable(true)]
        [DefaultValue("")]
        [SupportedInVisualDesigner]
        [Description("Gets or sets a description of the group.")]
        public string Description {
            get {
                return this.AsRibbon.Description;
            }
            set {
                this.AsRibbon.Description = value;
            }
        }

        /// <summary>
        /// The setter passes the value through CheckEventName, so what is read back can differ from
        /// what was assigned.
        /// </summary>
        internal string OnShow {
            get {
                return this.onShow;
            }
            set {
                this.onShow = this.CheckEventName(value);
            }
        }

        /// <summary>
        /// The value goes through CheckEventName before it is stored locally, not in AsRibbon.
        /// </summary>
        [Browsable(false)]
        [Category("JavaScript Events")]
        [Description("Occurs when the designer requests the UI state.")]
        [JavaScriptEvent(true)]
        [DefaultValue("")]
        public string OnBeforeSaveState {
            get {
                return this.onBeforeSaveState;
            }
            set {
                this.onBeforeSaveState = this.CheckEventName(value);
            }
        }

        /// <summary>
        /// Kept in a private field rather than in the shared AsRibbon state.
        /// </summary>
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
        [Description("True, if the group is enabled.")]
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
        [Description("True, if the group is visible.")]
        public bool Visible {
            get {
                return this.AsRibbon.Visible;
            }
            set {
                this.AsRibbon.Visible = value;
            }
        }
        /// <summary>
        /// Replacing the collection does not dispose the old one. Dispose only disposes whichever
        /// collection is current at that time.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Description("Child controls of the group.")]
        [TypeConverterAttribute("ObroVik.SharePoint.Design.ALLEDEXRibbonControlCollectionConverter, ObroVik.SharePoint.Design")]
        [SupportedInVisualDesigner]
        [Browsable(false)]
        public ALLEDEXRibbonControlCollection Controls {
            get {
                return this.controls;
            }
            set {
                this.controls = value;
            }
        }
        /// <summary>
        /// Used only when ImageList is set and the index lies inside ImageList.Images. The default
        /// of -1 always fails that check.
        /// </summary>
        [Browsable(false)]
        [RefreshProperties(RefreshProperties.Repaint)]
        [DefaultValue(-1)]
        [SupportedInVisualDesigner]
        [Description("Specifies the index of an image in an Imagelist that supplies images for the group.")]
        [Editor("ObroVik.SharePoint.Design.ALLEDEXImageIndexEditor, ObroVik.SharePoint.Design",
        "System.Drawing.Design.UITypeEditor, System.Drawing")]
        [TypeConverterAttribute("ObroVik.SharePoint.Design.ALLEDEXAdvancedImageIndexConverter, ObroVik.SharePoint.Design")]
        public int Image {
            get {
                return this.AsRibbon.Image;
            }
            set {
                this.AsRibbon.Image = value;
            }
        }

        [Browsable(false)]
        [RefreshProperties(RefreshProperties.Repaint)]
        [DefaultValue(null)]
        [Description("The ImageList component providing images for the group (32-by-32-pixel images are only supported).")]
        [SupportedInVisualDesigner]
        public ImageList ImageList {
            get {
                return this.AsRibbon.ImageList;
            }
            set {
                this.AsRibbon.ImageList = value;
            }
        }

        internal override ALLEDEXRibbonDescriptor Descriptor {
            get {
                return this.descriptor;
            }
        }
        /// <summary>
        /// Returns null straight away when AsRibbon reports the group as invalid. Otherwise it
        /// fills a new descriptor from the properties and the designer's command script settings,
        /// and it stores a reference back to this instance. Each accepted child descriptor is added
        /// both to Controls and to the template's ControlList, in the same order.
        /// </summary>
        internal override ALLEDEXRibbonDescriptor CreateDescriptor(ObroVik.SharePoint.ALLEDEXRibbons ribbons) {
            if (this.AsRibbon.IsValid) {
                // With a designer type named A.B.Designer and an Id of G1, the template Id becomes
                // "Ribbon.ABDesigner_G1Template" and the SizeId becomes "G1Layout". Only the dots
                // are removed from the type name.
                descriptor = new ALLEDEXGroupDescriptor() {
                    Id = this.Id, Title = this.Caption,Description=this.Description,
                    Sequence = this.Sequence,
                    Image = new ALLEDEXImageDescriptor(),
                    Controls = new List<ALLEDEXControlDescriptor>(),
                    Template = new ALLEDEXGroupTemplateDescriptor(!string.IsNullOrEmpty(this.AsRibbon.IdMsp)) {
                        Id = "Ribbon." + this.AsRibbon.RibbonDesigner.GetType().FullName.Replace(".", string.Empty) +
                            "_" +  this.Id + "Template",
                        SizeId = this.Id + "Layout"
                    },
                    CommandJavaScript = this.AsRibbon.RibbonDesigner.CommandJavaScript,
                    EnableCommandJavaScript = this.AsRibbon.RibbonDesigner.EnableCommandJavaScript,
                    Instance = this
                };

                // Example: Image 2 with four images in the list sets Url32 to ResourcesRootUrl +
                // "G1.png" at offset 0,0. With Image -1 or 4, the image descriptor stays as it was
                // constructed.
                if (this.ImageList != null && (this.Image>=0) && (this.Image<this.ImageList.Images.Count)) {
                    descriptor.Image.Url32 = this.AsRibbon.RibbonDesigner.ResourcesRootUrl + this.Id + ".png";
                    descriptor.Image.X = descriptor.Image.Y = 0;
                }

                // A child is included when its ribbon flags share a bit with the request, such as
                // ListView matching ListView plus another flag. A child with no flags is included
                // only when the request is ALLEDEXRibbons.None.
                foreach (ALLEDEXRibbonCustomControl ctrl in controls) {
                    if (((ctrl.AsRibbon.Ribbons & ribbons) > 0) ||((ctrl.AsRibbon.Ribbons ==0) && (ribbons == ALLEDEXRibbons.None)))
                    {
                        // The section and its strips are never turned into descriptors themselves.
                        // Only the section passes the ribbon filter above. Its children, and the
                        // children of its strips, are handed to their own CreateDescriptor without
                        // this check.
                        if (ctrl is ALLEDEXRibbonGroupSection) {
                            ALLEDEXRibbonGroupSection section = ctrl as ALLEDEXRibbonGroupSection;
                            foreach (ALLEDEXRibbonCustomControl c in section.Controls) {
                                if (c is ALLEDEXRibbonStrip) {
                                    ALLEDEXRibbonStrip strip = c as ALLEDEXRibbonStrip;
                                    foreach (ALLEDEXRibbonCustomControl ct in strip.Controls) {
                                        ALLEDEXRibbonDescriptor d = ct.CreateDescriptor(ribbons);
                                        if (d != null) {
                                            // A child that returns null is skipped. A non-null
                                            // result is cast to ALLEDEXControlDescriptor before it
                                            // is added.
                                            descriptor.Controls.Add((ALLEDEXControlDescriptor)d);
                                            descriptor.Template.ControlList.Add(d);
                                        }
                                    }
                                }
                                else {
                                    ALLEDEXRibbonDescriptor d = c.CreateDescriptor(ribbons);
                                    if (d != null) {
                                        descriptor.Controls.Add((ALLEDEXControlDescriptor)d);
                                        descriptor.Template.ControlList.Add(d);
                                    }
                                }
                            }
                        }
                        else {
                            ALLEDEXRibbonDescriptor d = ctrl.CreateDescriptor(ribbons);
                            if (d != null) {
                                descriptor.Controls.Add((ALLEDEXControlDescriptor)d);
                                descriptor.Template.ControlList.Add(d);
                            }
                        }
                    }
                }
                // A group without usable children yields null, so the tab leaves it out.
                // CreateTemplate runs only after the ControlList is complete.
                if (descriptor.Controls.Count == 0) descriptor = null;
                else descriptor.Template.CreateTemplate();
                return descriptor;
            }
            else return null;
        }


        protected override int GetControlsRestricted() {
            return this.collectionRestricted;
        }
        /// <summary>
        /// The collection name is ignored, and the same array is returned for any name.
        /// </summary>
        internal override Type[] GetAllowedTypes(string collectionName) {
            return this.allowedTypes;
        }

        protected override bool GetMovable() {
            return true;
        }

        /// <summary>
        /// Example: with Id "G1" and an empty IdMsp, a hidden group fails, and so does a visible
        /// group with zero controls. As soon as IdMsp is set, both of those groups pass. An empty
        /// Id always fails.
        /// </summary>
        protected override bool Validate() {
            if (string.IsNullOrEmpty(this.Id)) return false;
            else {
                if (string.IsNullOrEmpty(this.IdMsp) && 
                    (!this.Visible || this.Controls.Count == 0)) 
                    return false;
                return true;
            }
        }
        protected override ALLEDEXRibbonControlCollection GetControls() {
            return this.controls;
        }

        /// <summary>
        /// This is the type name this control reports for its XML representation.
        /// </summary>
        protected override string GetXmlType() {
            return "Group";
        }

        /// <summary>
        /// Needs the group to sit in a collection that has an owner. It asks that owner, normally
        /// the tab, for its Root.
        /// </summary>
        protected override ALLEDEXRibbonCustomControl GetRoot()
        {
            return this.AsRibbon.Collection.Owner.AsRibbon.Root;
        }
    }
}
