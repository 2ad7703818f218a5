/*
 * Defines a ribbon gallery control that holds up to 1000 gallery-button children and turns itself
 * into a gallery descriptor for a requested set of ribbon locations. Most of its settings (Id,
 * Ribbons, IdMsp, Columns, ElementSize, Enabled, Visible) are stored on base.AsRibbon. The
 * JavaScript event names and AutoSaveState are kept in local fields. InitializeComponent creates
 * the child collection once, with the limit and the name "Controls", and the base class reaches it
 * through GetControls, GetControlsRestricted and GetAllowedTypes. CreateDescriptor asks each
 * matching child for its own descriptor and keeps the gallery only if at least one child
 * contributes.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Collections.Generic;
using System.ComponentModel.Design.Serialization;

namespace ObroVik.SharePoint
{
    [ComVisible(false)]
    [ToolboxItem(false)]
    [DesignTimeVisible(false)]
    [DesignerSerializer("ObroVik.SharePoint.Design.ScriptEventSerializer, ObroVik.SharePoint.Design", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design")]
    [DefaultProperty("Controls")]
    public sealed class ALLEDEXRibbonGallery: ALLEDEXRibbonCustomControl
    {
        private bool disposed = false;
        /// <summary>
        /// Maximum child count, handed to the collection in InitializeComponent and returned by
        /// GetControlsRestricted; both read this one field, so changing it changes both.
        /// </summary>
        private int collectionRestricted = 1000;
        private ALLEDEXRibbonControlCollection controls = null;
        private IContainer components = null;
        private string onClick = string.Empty;
        private string onPreviewOpen = string.Empty;
        private string onPreviewClose = string.Empty;
        /// <summary>
        /// Holds the result of the last CreateDescriptor call, which the Descriptor property
        /// returns; it is null before the first call and after a call that found no usable
        /// children.
        /// </summary>
        private ALLEDEXGalleryDescriptor descriptor = null;
        private string onBeforeSaveState = string.Empty;
        private bool autoSaveState = true;
        /// <summary>
        /// Only gallery buttons may be added to Controls; GetAllowedTypes returns this array
        /// whatever collection name is asked for.
        /// </summary>
        private Type[] allowedTypes = new Type[] { typeof(ALLEDEXRibbonGalleryButton) };

        /// <summary>
        /// Registers the gallery in the given container before initializing; a null container
        /// throws NullReferenceException at the Add call.
        /// </summary>
        public ALLEDEXRibbonGallery(IContainer container)
        {
            container.Add(this);
            InitializeComponent();
        }

        public ALLEDEXRibbonGallery()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Both constructors call this, so Controls is non-null right after construction, and
        /// Columns starts at 10, matching its DefaultValue.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.controls = new ALLEDEXRibbonControlCollection(this, this.collectionRestricted, "Controls");
            base.AsRibbon.Columns = 10;
        }

        /// <summary>
        /// The disposed flag makes the child collection dispose only once, even if Dispose(true) is
        /// called repeatedly; the base class is disposed on every call.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && !disposed)
            {
                disposed = true;
                this.controls.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Properties

        [Browsable(true)]
        [DefaultValue("")]
        [DescriptionAttribute("A string value representing the gallery's Id.")]
        public string Id
        {
            get { return base.AsRibbon.Id; }
            set { base.AsRibbon.Id = value; }

        }

        [DefaultValue(ALLEDEXRibbons.ListView)]
        [DescriptionAttribute("Ribbon locations for which the Ribbon Gallery will be shown.")]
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
        [DescriptionAttribute("A string value representing the Id of a built-in Ribbon Gallery.")]
        public string IdMsp
        {
            get { return base.AsRibbon.IdMsp; }
            set { base.AsRibbon.IdMsp = value; }
        }

        [Browsable(false)]
        [SupportedInVisualDesigner]
        [TypeConverter("ObroVik.SharePoint.Design.ALLEDEXRibbonControlCollectionConverter, ObroVik.SharePoint.Design")]
        [DescriptionAttribute("Child controls of the ribbon gallery.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ALLEDEXRibbonControlCollection Controls
        {
            get { return this.controls; }
            set { this.controls = value; }
        }

        [DefaultValue(10)]
        [Browsable(true)]
        [SupportedInVisualDesigner]
        [DescriptionAttribute("Gets or sets an integer value that specifies the number of columns in the gallery.")]
        public int Columns
        {
            get { return base.AsRibbon.Columns; }
            // Zero and negative values are ignored: setting Columns to 0 or -3 leaves the previous
            // count (10 by default) in place.
            set { if (value > 0) base.AsRibbon.Columns = value; }
        }

        [DefaultValue(ALLEDEXRibbonGalleryElementSize.Size16by16)]
        [Browsable(true)]
        [SupportedInVisualDesigner]
        [DescriptionAttribute("Gets or sets an enumeration value that specifies the dimensions of rectangular child elements. Dimensions are in pixels and are in the format 'width by height'.")]
        public ALLEDEXRibbonGalleryElementSize ElementSize
        {
            get { return base.AsRibbon.ElementSize; }
            set { base.AsRibbon.ElementSize = value; }
        }

        [DefaultValue("")]
        [Browsable(false)]
        [JavaScriptEvent(true)]
        [Category("JavaScript Events")]
        [DescriptionAttribute("Occurs when a gallery button is clicked.")]
        public string OnClick
        {
            get { return this.onClick; }
            // Each event-name setter stores whatever base.CheckEventName returns for the value,
            // not the raw value.
            set { this.onClick = base.CheckEventName(value); }
        }

        [DefaultValue("")]
        [Browsable(false)]
        [JavaScriptEvent(true)]
        [Category("JavaScript Events")]
        [DescriptionAttribute("Occurs when the gallery gains the selection.")]
        public string OnPreviewOpen
        {
            get { return this.onPreviewOpen; }
            set { this.onPreviewOpen = base.CheckEventName(value); }
        }

        [DefaultValue("")]
        [Browsable(false)]
        [JavaScriptEvent(true)]
        [Category("JavaScript Events")]
        [DescriptionAttribute("Occurs when the gallery looses the selection.")]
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
        [DescriptionAttribute("True, if the gallery is enabled.")]
        public bool Enabled
        {
            get { return base.AsRibbon.Enabled; }
            set { base.AsRibbon.Enabled = value; }
        }
        [DefaultValue(true)]
        [Browsable(true)]
        [SupportedInVisualDesigner]
        [DescriptionAttribute("True, if the gallery is visible.")]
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
        /// Returns null when the base reports the gallery invalid (see Validate). Otherwise it
        /// builds a descriptor whose Width is the column count and whose script properties are
        /// copied from the ribbon designer, then fills its Controls list from matching children.
        /// </summary>
        internal override ALLEDEXRibbonDescriptor CreateDescriptor(ALLEDEXRibbons ribbons)
        {
            if (base.AsRibbon.IsValid)
            {
                this.descriptor = new ALLEDEXGalleryDescriptor()
                {
                    Id = this.Id,
                    ElementDimensions = this.ElementSize,
                    Width = this.Columns,
                    Controls = new List<ALLEDEXControlDescriptor>(),
                    CommandJavaScript = base.AsRibbon.RibbonDesigner.CommandJavaScript,
                    EnableCommandJavaScript = base.AsRibbon.RibbonDesigner.EnableCommandJavaScript,
                    PreviewCommandJavaScript = base.AsRibbon.RibbonDesigner.PreviewCommandJavaScript,
                    RevertCommandJavaScript = base.AsRibbon.RibbonDesigner.RevertCommandJavaScript,
                    QueryCommandJavaScript = base.AsRibbon.RibbonDesigner.QueryCommandJavaScript,
                    Instance = this
                };
                ALLEDEXControlDescriptor cd;
                foreach (ALLEDEXRibbonCustomControl c in this.controls)
                {
                    // A child is included when its Ribbons flags share at least one bit with the
                    // requested set; for example, a child shown on ListView is included for any
                    // request containing ListView. A child with no flags has an empty
                    // intersection, so the second test lets it through only for a request that is
                    // also None.
                    if ((c.AsRibbon.Ribbons & ribbons) > 0 || (c.AsRibbon.Ribbons == ALLEDEXRibbons.None && ribbons == ALLEDEXRibbons.None))
                    {
                        // The as-cast drops any child descriptor that is not an
                        // ALLEDEXControlDescriptor, and a child that returns null, such as an
                        // invalid button, is skipped as well.
                        cd = c.CreateDescriptor(ribbons) as ALLEDEXControlDescriptor;
                        if (cd != null) descriptor.Controls.Add(cd);
                    }
                }
                // A gallery with no surviving children yields null, and the field is cleared too,
                // so Descriptor also reports null afterwards.
                if (descriptor.Controls.Count == 0) descriptor = null;
                return descriptor;
            }
            else return null;
        }
        protected override int GetControlsRestricted()
        {
            return collectionRestricted;
        }
        internal override Type[] GetAllowedTypes(string collectionName)
        {
            return allowedTypes;
        }
        protected override bool GetMovable()
        {
            return true;
        }
        /// <summary>
        /// Id is always required. With IdMsp empty, the gallery must also be visible and hold at
        /// least one child; with IdMsp set, those two checks are skipped.
        /// </summary>
        protected override bool Validate()
        {
            if (string.IsNullOrEmpty(this.Id)) return false;
            else
                if (string.IsNullOrEmpty(this.IdMsp))
                {
                    if (!this.Visible || this.Controls.Count == 0) return false;
                }
            return true;
        }

        protected override ALLEDEXRibbonControlCollection GetControls()
        {
            return this.controls;
        }

        protected override string GetXmlType()
        {
            return "Gallery";
        }
        /// <summary>
        /// Walks up through the collection this gallery sits in to that collection's owner and
        /// returns its root; the gallery must already have been added to a parent's collection.
        /// </summary>
        protected override ALLEDEXRibbonCustomControl GetRoot()
        {
            return base.AsRibbon.Collection.Owner.AsRibbon.Root;
        }

    }
}
