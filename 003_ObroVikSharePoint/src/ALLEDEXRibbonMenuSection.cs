/*
 * A design-time component for one section of a ribbon menu that holds child controls of a fixed
 * set of types and turns itself into an ALLEDEXMenuSectionDescriptor on request. Nearly every
 * property forwards to the AsRibbon object, so the section keeps little state of its own beyond
 * its child collection and its last descriptor. CreateDescriptor filters the children by the
 * requested ribbon locations and asks each qualifying child for its own descriptor. It keeps the
 * first gallery apart from the other controls and yields null when nothing qualifies. The result
 * is cached and exposed through Descriptor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ObroVik.SharePoint {
    [ComVisible(false)]
    [ToolboxItem(false)]
    [DesignTimeVisible(false)]
    [DefaultProperty("Controls")]
    public sealed class ALLEDEXRibbonMenuSection : ALLEDEXRibbonCustomControl {
        #region private fields
        private bool disposed = false;
        /// <summary>
        /// The same value, 1000, is passed to the child collection's constructor and reported by
        /// GetControlsRestricted, so both read one number.
        /// </summary>
        private int collectionRestricted = 1000;
        private ALLEDEXRibbonControlCollection controls = null;
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Set by each CreateDescriptor call that passes the validity check, including to null when
        /// no child qualifies; a call that fails the check returns null but leaves the earlier
        /// value here untouched.
        /// </summary>
        private ALLEDEXMenuSectionDescriptor descriptor = null;
        #endregion

        /// <summary>
        /// Returned by GetAllowedTypes whatever collection name is asked for. ALLEDEXRibbonGallery
        /// is listed here, and CreateDescriptor treats it differently from the other types.
        /// </summary>
        private System.Type[] allowedTypes = new System.Type[] {
            typeof(ALLEDEXRibbonButton),
            typeof(ALLEDEXRibbonColorPicker),
            typeof(ALLEDEXRibbonFlyoutAnchor),
            typeof(ALLEDEXRibbonInsertTable),
            typeof(ALLEDEXRibbonToggleButton),
            typeof(ALLEDEXRibbonGallery)
       };

        public ALLEDEXRibbonMenuSection(IContainer container) {
            // Required for Windows.Forms Class Composition Designer support
            container.Add(this);
            this.InitializeComponent();
        }

        public ALLEDEXRibbonMenuSection() {
            this.InitializeComponent();
        }

        #region Component Designer generated code

        /// <summary>
        /// Creates the child collection with this section as its owner and sets the display mode to
        /// CaptionOnly, the same value the DisplayMode property declares as its default.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.controls = new ALLEDEXRibbonControlCollection(this, this.collectionRestricted, "Controls");
            this.AsRibbon.DisplayMode = ALLEDEXControlDisplayMode.CaptionOnly;
        }

        /// <summary>
        /// The disposed flag makes the child collection be disposed only once even if Dispose(true)
        /// is called again; the base class is called on every path.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (!this.disposed) {
                    this.disposed = true;
                    this.controls.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion

        #region properties
        #region properties :: general
        [
            DefaultValue(""),
            Browsable(true),
            Description("A string value representing the menu's Id.")            
        ]
        public string Id {
            get { return AsRibbon.Id; }
            set { AsRibbon.Id = value; }
        }

        [Editor("ObroVik.SharePoint.Design.ALLEDEXRibbonsEditor, ObroVik.SharePoint.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
        [TypeConverter("ObroVik.SharePoint.Design.ALLEDEXRibbonsConvertor, ObroVik.SharePoint.Design")]
        [DefaultValue(ALLEDEXRibbons.ListView),
        Browsable(true),
        Description("Ribbon locations for which the Ribbon MenuSection will be shown.")]
        public ALLEDEXRibbons Ribbons {
            get { return AsRibbon.Ribbons; }
            set { AsRibbon.Ribbons = value; }
        }

        [Browsable(true),
        DefaultValue(""),
        Description("A string value representing the Id of a built-in Ribbon MenuSection."),
        Editor("ObroVik.SharePoint.Design.ALLEDEXRibbonIdMspEditor, ObroVik.SharePoint.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
        public string IdMsp {
            get { return AsRibbon.IdMsp; }
            set { AsRibbon.IdMsp = value; }
        }

        [Browsable(true),
        Localizable(true),
        SupportedInVisualDesigner,
        Description("Gets or sets a string to be displayed as the title of the menu section.")]
        public string Caption {
            get { return AsRibbon.Caption; }
            set { AsRibbon.Caption = value; }
        }

        [Browsable(true),
        Localizable(true),
        SupportedInVisualDesigner,
        DefaultValue(ALLEDEXControlDisplayMode.CaptionOnly),
        TypeConverter("ObroVik.SharePoint.Design.ALLEDEXDisplayModeConvertor, ObroVik.SharePoint.Design"),
        Description("Gets or sets an enumeration value that determines how controls in this section of the menu are rendered.")]
        public ALLEDEXControlDisplayMode DisplayMode {
            get { return AsRibbon.DisplayMode; }
            set { AsRibbon.DisplayMode = value; }
        }

        [Browsable(true),
        Localizable(true),
        DefaultValue(true),
        SupportedInVisualDesigner,
        Description("True to make this section of the menu scrollable.")]
        public bool Scrollable {
            get { return AsRibbon.Scrollable; }
            set { AsRibbon.Scrollable = value; }
        }

        [Browsable(true),
        DefaultValue(-1),
        SupportedInVisualDesigner,
        Description("Gets or sets the maximum height of the section in pixels.")]
        public int MenuMaxHeight {
            get { return AsRibbon.MenuMaxHeight; }
            set { AsRibbon.MenuMaxHeight = value; }
        }

        [Browsable(false),
        TypeConverter("ObroVik.SharePoint.Design.ALLEDEXRibbonControlCollectionConverter, ObroVik.SharePoint.Design"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        SupportedInVisualDesigner,
        Description("Child controls of the menu section.")]
        public ALLEDEXRibbonControlCollection Controls {
            // Replacing the collection here changes what Dispose, Validate and CreateDescriptor
            // work on, since they all read this field.
            get { return this.controls; }
            set { this.controls = value; }
        }
        #endregion properties :: general
        #endregion properties

        #region internal members
        internal override ALLEDEXRibbonDescriptor Descriptor {
            get {
                return descriptor;
            }
        }

        /// <summary>
        /// Returns null at once when AsRibbon reports the section invalid; otherwise builds a fresh
        /// descriptor, stores it in the field and fills it from this section and its children.
        /// </summary>
        internal override ALLEDEXRibbonDescriptor CreateDescriptor(ALLEDEXRibbons ribbons) {
            if (AsRibbon.IsValid) {
                descriptor = new ALLEDEXMenuSectionDescriptor();
                descriptor.Id = Id;
                descriptor.Title = Caption;
                descriptor.Scrollable = Scrollable;
                descriptor.MaxHeight = MenuMaxHeight;
                descriptor.Controls = new List<ALLEDEXControlDescriptor>();
                descriptor.Instance = this;
                // Only the three modes listed by GetAllowedDisplayModes are mapped; any other
                // value leaves the descriptor's DisplayMode as the descriptor class sets it.
                switch (DisplayMode) {
                    case ALLEDEXControlDisplayMode.CaptionOnly:
                        descriptor.DisplayMode = ALLEDEXMenuSectionDescriptor.MenuDisplayModes.Menu;
                        break;
                    case ALLEDEXControlDisplayMode.Image16AndCaption:
                        descriptor.DisplayMode = ALLEDEXMenuSectionDescriptor.MenuDisplayModes.Menu16;
                        break;
                    case ALLEDEXControlDisplayMode.Image32AndCaption:
                        descriptor.DisplayMode = ALLEDEXMenuSectionDescriptor.MenuDisplayModes.Menu32;
                        break;
                }
                ALLEDEXControlDescriptor childDescriptor;
                foreach (ALLEDEXRibbonCustomControl item in this.controls) {
                    // A child is used when its Ribbons share a bit with the requested set, or when
                    // both are None. For example, a child with ListView asked for ListView plus
                    // EditForm gives a non-zero AND and is included, while a None child is only
                    // included when None is requested.
                    if (((item.AsRibbon.Ribbons & ribbons) > 0) || ((item.AsRibbon.Ribbons == ALLEDEXRibbons.None) && (ribbons == ALLEDEXRibbons.None)))
                    {
                        childDescriptor = item.CreateDescriptor(ribbons) as ALLEDEXControlDescriptor;
                        if (childDescriptor != null) {
                            // Only the first gallery that yields a descriptor fills the Gallery
                            // slot; any later gallery goes into the Controls list with the other
                            // children.
                            if (item is ALLEDEXRibbonGallery && descriptor.Gallery == null)
                            {
                                descriptor.Gallery = childDescriptor as ALLEDEXGalleryDescriptor;
                            }
                            else {
                                descriptor.Controls.Add(childDescriptor);
                            }
                        }
                    }
                }
                // A section with no usable children and no gallery produces no descriptor, and the
                // cached field is cleared to null too.
                if (descriptor.Controls.Count == 0 && descriptor.Gallery == null)
                    descriptor = null;
                return descriptor;
            }
            else
                return null;
        }


        protected override int GetControlsRestricted() {
            return this.collectionRestricted;
        }
        internal override ALLEDEXControlDisplayMode[] GetAllowedDisplayModes() {
            return new ALLEDEXControlDisplayMode[] { ALLEDEXControlDisplayMode.CaptionOnly, ALLEDEXControlDisplayMode.Image16AndCaption, ALLEDEXControlDisplayMode.Image32AndCaption };
        }

        internal override Type[] GetAllowedTypes(string collectionName) {
            return this.allowedTypes;
        }

        protected override bool GetMovable() {
            return true;
        }

        /// <summary>
        /// Requires a non-empty Id and at least one child. The count covers all children regardless
        /// of ribbon location, so a valid section can still get a null descriptor from
        /// CreateDescriptor.
        /// </summary>
        protected override bool Validate() {
            if (string.IsNullOrEmpty(Id))
                return false;
            else if (this.Controls.Count == 0)
                return false;
            else
                return true;
        }
        #endregion

        #region  protected members
        protected override ALLEDEXRibbonControlCollection GetControls() {
            return this.controls;
        }

        protected override string GetXmlType() {
            return "MenuSection";
        }

        protected override ALLEDEXRibbonCustomControl GetRoot() {
            // Takes the root from the owning control, so this section must already sit in a
            // collection that has an owner.
            return this.AsRibbon.Collection.Owner.AsRibbon.Root;
        }

        /// <summary>
        /// When the section moves to another parent, any child of this section that is the owner's
        /// selected item is deselected. The newCollection argument is not read here.
        /// </summary>
        internal override void OnSetCollection(bool parentChanged, ALLEDEXRibbonControlCollection newCollection) {
            if (parentChanged && this.Collection.Owner != null) {
                IADXSPRibbonComponent owner = this.Collection.Owner.AsRibbon;
                if (owner.Controls != null) {
                    foreach (IADXSPRibbonComponent control in this.Controls) {
                        // The owner has a single selected item, so the loop stops at the first
                        // match.
                        if (owner.SelectedItem == control) {
                            owner.SelectedItem = null;
                            break;
                        }
                    }
                }
            }
        }
        #endregion
    }
}
