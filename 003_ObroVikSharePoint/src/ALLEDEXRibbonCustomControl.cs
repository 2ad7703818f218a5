/*
 * Holds the design-time settings of one ribbon control: identifiers, captions, images, menu, list,
 * gallery and spinner options. Nearly all of them are explicit implementations of
 * IADXSPRibbonComponent, so callers reach them through AsRibbon. Subclasses supply the XML type,
 * child collection, root and descriptor, and can override hooks for allowed display modes, allowed
 * child types, validity and movability. Setters trim text and turn blank input into an empty
 * string, and they silently ignore out-of-range numbers or invalid identifiers instead of
 * throwing. SetCollection records which parent collection holds the control and reports an owner
 * change to OnSetCollection before storing it; Dispose removes the control from that collection.
 */
using System;
using Microsoft.SharePoint;
using System.ComponentModel;
using System.Drawing.Design;
using Microsoft.SharePoint.WebControls;
using System.Collections.Generic;
using System.Web.UI;
using System.Text.RegularExpressions;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.Web.CommandUI;

namespace ObroVik.SharePoint {
    /// <summary>
    /// Abstract base for every ribbon control. It is kept out of the toolbox and out of COM, and
    /// its designer is loaded by assembly-qualified type name, so the designer assembly is needed
    /// only at design time.
    /// </summary>
    [System.ComponentModel.ToolboxItem(false)]
    [ComVisible(false)]
    [System.ComponentModel.Designer("ObroVik.SharePoint.Design.ALLEDEXRibbonComponentDesigner, ObroVik.SharePoint.Design")]
    public abstract class ALLEDEXRibbonCustomControl : System.ComponentModel.Component, IADXSPRibbonComponent {
        #region IADXSPRibbonComponent

        /// <summary>
        /// Reported through IADXSPRibbonComponent.XmlType; each concrete control returns its own
        /// element type.
        /// </summary>
        protected abstract string GetXmlType();

        internal abstract ALLEDEXRibbonDescriptor Descriptor {
            get;
        }

        /// <summary>
        /// Child collection exposed as IADXSPRibbonComponent.Controls. It may be null for leaf
        /// controls, which is why the Ribbons setter and IsControlAllowed test it before use.
        /// </summary>
        protected abstract ALLEDEXRibbonControlCollection GetControls();

        protected abstract ALLEDEXRibbonCustomControl GetRoot();

        #endregion 

        /// <summary>
        /// Guards Dispose so that removal from the parent collection runs at most once per
        /// instance.
        /// </summary>
        private bool disposed = false;

        /// <summary>
        /// Set only through the RibbonDesigner setter, which also copies the module's type name and
        /// namespace into moduleTypeName and moduleNamespace.
        /// </summary>
        private ALLEDEXRibbon obdelixModule = null;
        /// <summary>
        /// Parent collection currently holding this control. SetCollection assigns it, Dispose
        /// removes the control from it, and CheckIdMsp reads its owner.
        /// </summary>
        private ALLEDEXRibbonControlCollection collection = null;

        /// <summary>
        /// Stays empty until the Id setter receives a value that passes IsIdValid.
        /// </summary>
        private string id = string.Empty;
        private string idMsp = string.Empty;
        private string caption = string.Empty;
        /// <summary>
        /// An index into imageList; -1 means no image. The Image setter rejects anything below -1,
        /// and clearing ImageList resets this to -1.
        /// </summary>
        private int image = -1;
        private ImageList imageList = null;

        private ALLEDEXRibbons ribbons = ALLEDEXRibbons.ListView;

        private String tag = string.Empty;
        private string description = string.Empty;
        private ALLEDEXToolTip toolTip = ALLEDEXToolTip.Empty;
        private string alt = string.Empty;
        private ALLEDEXControlDisplayMode displayMode = ALLEDEXControlDisplayMode.None;
        private ALLEDEXGroupSectionType sectionType = ALLEDEXGroupSectionType.ThreeRow;
        private ALLEDEXGroupSectionAlignment sectionAlignment =  ALLEDEXGroupSectionAlignment.Top;
        private bool scrollable = true;
        /// <summary>
        /// -1 means unset. The MenuMaxHeight setter accepts only positive values, so once set it
        /// cannot return to -1 through the property.
        /// </summary>
        private int maxHeight = -1;
        private bool cacheMenuVersions = false;

        private string altMenu = string.Empty;

        private bool populateDynamically = false;
        private bool populateOnlyOnce = false;

        /// <summary>
        /// Same rule as maxHeight: -1 means unset, and only positive values are accepted
        /// afterwards.
        /// </summary>
        private int maxWidth = -1;
        private string altArrow = string.Empty;
        /// <summary>
        /// Defaults to 100; the Width setter ignores zero and negative values, so it always stays
        /// positive.
        /// </summary>
        private int width = 100;
        private ALLEDEXDropDownStyle dropDownStyle = ALLEDEXDropDownStyle.ComboBox;
        private bool autoComplete = true;
        private int autoCompleteDelay = 100;
        private bool imeEnabled = false;

        private string htmlText = string.Empty;

        private ALLEDEXRibbonGalleryElementSize elementSize = ALLEDEXRibbonGalleryElementSize.Size16by16;

        private bool showAsLabel = false;

        private int maxLength = -1;

        private ALLEDEXRibbonCustomControl labeledControl = null;

        private int accelerationInterval = 100;
        private string altDownArrow = string.Empty;
        private string altUpArrow = string.Empty;
        private ALLEDEXRibbonSpinnerUnit defaultUnit = null;
        private decimal value = 0.0M;
        private int multiplierInterval = 1;
        private string unitName = string.Empty;

        /// <summary>
        /// Spinner range and step. The setters store each value as given and do not compare value,
        /// minimumValue and maximumValue with one another.
        /// </summary>
        private decimal minimumValue = 0.0M;
        private decimal maximumValue = 100.0M;
        private int decimalDigits = 0;
        private double interval = 1;

        private Color displayColor = Color.Transparent;
        private ALLEDEXRibbonCustomControl selectedItem;

        private string menuSectionDefaultCaption = string.Empty;
        private string menuSectionCaption = string.Empty;

        /// <summary>
        /// Filled from the designer module's runtime type whenever a non-null RibbonDesigner is
        /// assigned.
        /// </summary>
        private string moduleTypeName = string.Empty;
        private string moduleNamespace = string.Empty;

        private bool enabled = true;

        private string jsVarName = string.Empty;

        private bool pressed = false;
        private string text = string.Empty;
        private bool _checked = false;
        private string style = string.Empty;

        /// <summary>
        /// Adding the component to the container sites it, which is what lets DesignMode report
        /// true. It also makes the container dispose this component when the container itself is
        /// disposed.
        /// </summary>
        public ALLEDEXRibbonCustomControl(IContainer container) {
            container.Add(this);
            InitializeComponent();
        }

        public ALLEDEXRibbonCustomControl() {
            InitializeComponent();
        }

        private void InitializeComponent() {
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            // The first disposing call does the work. Later calls, and finalizer-path calls with
            // disposing false, go straight to the base.
            if (disposing && !disposed) {
                // The flag is set before Remove, so if removal leads back into Dispose on this
                // instance, the re-entered call skips this block.
                disposed = true; //"зацикленность" при дротмностировании
                if (collection != null)
                    collection.Remove(this);
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Internal, so only this assembly can read or write it, even though it is marked
        /// browsable.
        /// </summary>
        [Browsable(true)]
        [DefaultValue("")]
        [Description("Returns or sets the custom value associated with the Ribbon control.")]
        internal String Tag {
            get { return tag; }
            set { tag = value; }
        }
        [DefaultValue("")]
        [Browsable(false)]
        public string JSVarName {
            get { return jsVarName; }
            set { jsVarName = value; }
        }

        #region not displayed

        #region As-stuff
        [Browsable(false)]
        public IADXSPRibbonComponent AsRibbon {
            get {
                return this;
            }
        }
        [Browsable(false)]
        public ALLEDEXRibbonTab AsRibbonTab {
            get {
                return this as ALLEDEXRibbonTab;
            }
        }
        [Browsable(false)]
        public ALLEDEXRibbonGroup AsRibbonGroup {
            get {
                return this as ALLEDEXRibbonGroup;
            }
        }
        [Browsable(false)]
        internal ALLEDEXRibbonGroupSection AsRibbonGroupSection {
            get {
                return this as ALLEDEXRibbonGroupSection;
            }
        }
        [Browsable(false)]
        internal ALLEDEXRibbonStrip AsRibbonStrip {
            get {
                return this as ALLEDEXRibbonStrip;
            }
        }
        [Browsable(false)]
        public ALLEDEXRibbonMenuSection AsRibbonMenuSection {
            get {
                return this as ALLEDEXRibbonMenuSection;
            }
        }
        [Browsable(false)]
        public ALLEDEXRibbonSplitButton AsRibbonSplitButton {
            get {
                return this as ALLEDEXRibbonSplitButton;
            }
        }
        [Browsable(false)]
        public ALLEDEXRibbonMRUSplitButton AsRibbonMRUSplitButton {
            get {
                return this as ALLEDEXRibbonMRUSplitButton;
            }
        }
        [Browsable(false)]
        public ALLEDEXRibbonFlyoutAnchor AsRibbonFlyoutAnchor {
            get {
                return this as ALLEDEXRibbonFlyoutAnchor;
            }
        }
        [Browsable(false)]
        public ALLEDEXRibbonDropDown AsRibbonDropDown {
            get {
                return this as ALLEDEXRibbonDropDown;
            }
        }
        [Browsable(false)]
        public ALLEDEXRibbonComboBox AsRibbonComboBox {
            get {
                return this as ALLEDEXRibbonComboBox;
            }
        }
        [Browsable(false)]
        public ALLEDEXRibbonButton AsSPRibbonButton {
            get {
                return this as ALLEDEXRibbonButton;
            }
        }
        [Browsable(false)]
        public ALLEDEXRibbonToggleButton AsRibbonToggleButton {
            get {
                return this as ALLEDEXRibbonToggleButton;
            }
        }
        [Browsable(false)]
        public ALLEDEXRibbonGalleryButton AsRibbonGalleryButton {
            get {
                return this as ALLEDEXRibbonGalleryButton;
            }
        }
        [Browsable(false)]
        public ALLEDEXRibbonGallery AsRibbonGallery {
            get {
                return this as ALLEDEXRibbonGallery;
            }
        }
        [Browsable(false)]
        public ALLEDEXRibbonTextBox AsRibbonTextBox {
            get {
                return this as ALLEDEXRibbonTextBox;
            }
        }
        [Browsable(false)]
        public ALLEDEXRibbonCheckBox AsRibbonCheckBox {
            get {
                return this as ALLEDEXRibbonCheckBox;
            }
        }
        [Browsable(false)]
        public ALLEDEXRibbonLabel AsRibbonLabel {
            get {
                return this as ALLEDEXRibbonLabel;
            }
        }
        [Browsable(false)]
        public ALLEDEXRibbonSpinner AsRibbonSpinner {
            get {
                return this as ALLEDEXRibbonSpinner;
            }
        }
        [Browsable(false)]
        public ALLEDEXRibbonColorPicker AsRibbonColorPicker {
            get {
                return this as ALLEDEXRibbonColorPicker;
            }
        }
        [Browsable(false)]
        public ALLEDEXRibbonInsertTable AsRibbonInsertTable {
            get {
                return this as ALLEDEXRibbonInsertTable;
            }
        }


        #endregion //as-stuff

        [Browsable(false)]
        public ALLEDEXRibbonControlCollection Collection {
            get {
                return this.collection;
            }
        }

        /// <summary>
        /// Reported through IsMovable; the base allows moving, and subclasses may forbid it.
        /// </summary>
        protected virtual bool GetMovable() {
            return true;
        }

        /// <summary>
        /// Exposes the protected DesignMode to the assembly; it is true only while the component is
        /// sited in a designer.
        /// </summary>
        internal bool IsDesignMode {
            get { return DesignMode; }
        }

        #endregion //not displayed

        /// <summary>
        /// The base creates no descriptor; subclasses build one for the given ribbons.
        /// </summary>
        internal virtual ALLEDEXRibbonDescriptor CreateDescriptor(ALLEDEXRibbons ribbons) {
            return null;
        }

        protected virtual bool Validate() {
            return true;
        }

        /// <summary>
        /// Reported as ControlsRestricted; the base returns 0.
        /// </summary>
        protected virtual int GetControlsRestricted() {
            return 0;
        }


        /// <summary>
        /// Trims the input and maps null, empty or all-whitespace input to an empty string. For
        /// example, "  Open " becomes "Open", and "   " becomes "".
        /// </summary>
        private string CheckStringValue(string value) {
            if(value != null)
                value = value.Trim();
            if(string.IsNullOrEmpty(value))
                return string.Empty;
            return value;
        }

        /// <summary>
        /// Same trimming as CheckStringValue. It also discards the value when the control already
        /// sits in a collection whose owner has an empty IdMsp; for example, "Ribbon.Save" is kept
        /// only if the owner has an IdMsp of its own. A control not yet in a collection keeps any
        /// non-blank value, so the result depends on whether IdMsp is set before or after the
        /// control is added.
        /// </summary>
        private string CheckIdMsp(string value) {
            if(value != null)
                value = value.Trim();
            if(string.IsNullOrEmpty(value))
                return string.Empty;
            if(Collection != null &&  string.IsNullOrEmpty(Collection.Owner.AsRibbon.IdMsp))
                return string.Empty;
            return value;
        }

        /// <summary>
        /// Accepts a name that starts with a letter or underscore and continues with letters,
        /// digits or underscores. The anchors are always added because the literal has none, so the
        /// whole string must match: "btn_1" passes, while "1btn" and "my-btn" fail. A null value
        /// makes Regex.Match throw ArgumentNullException.
        /// </summary>
        internal bool IsIdValid(string value) {
            string pattern = @"[A-Za-z_][A-Za-z0-9_]*";
            if(!pattern.StartsWith("^"))
                pattern = "^" + pattern;
            if(!pattern.EndsWith("$"))
                pattern += "$";

            Regex reg = new Regex(pattern);
            Match m = reg.Match(value);
            if(!m.Success)
                return false;
            return true;
        }

        #region IADXSPRibbonComponent implemented

        #region InterfaceFriendly
        ALLEDEXRibbonControlCollection IADXSPRibbonComponent.Controls {
            get {
                return GetControls();
            }
        }
        ALLEDEXRibbonCustomControl IADXSPRibbonComponent.Root {
            get { return GetRoot(); }
        }
        /// <summary>
        /// The identifier; it is empty until a valid value is assigned.
        /// </summary>
        string IADXSPRibbonComponent.Id {
            get {
                return id;
            }
            // Trims the value first and stores it only if it is non-empty and matches IsIdValid.
            // Otherwise the previous id stays. For example, " Save_1 " is stored as "Save_1",
            // while "Save 1" is ignored.
            set {
                if(value != string.Empty && value != null) {
                    value = value.Trim();
                    if(!string.IsNullOrEmpty(value)) {
                        if(IsIdValid(value))
                            id = value;
                    }
                }
            }
        }

        /// <summary>
        /// Outside design mode, the new value is pushed to every child, and each child's own setter
        /// pushes it further down, so the whole subtree ends up with the same ribbons. At design
        /// time only this control changes.
        /// </summary>
        ALLEDEXRibbons IADXSPRibbonComponent.Ribbons {
            get {
                return this.ribbons;
            }
            set {
                this.ribbons = value;
                if(!DesignMode) {
                    if(AsRibbon.Controls != null) {
                        for(int i = 0; i < AsRibbon.Controls.Count; i++) {
                            AsRibbon.Controls[i].AsRibbon.Ribbons = ribbons;
                        }
                    }
                }
            }
        }

        ALLEDEXControlDisplayMode IADXSPRibbonComponent.DisplayMode {
            get {
                return this.displayMode;
            }
            // A mode not listed by GetAllowedDisplayModes is ignored, and the previous mode stays.
            set {
                if(AsRibbon.IsDisplayModeSupported(value))
                    this.displayMode = value;
            }
        }

        string IADXSPRibbonComponent.IdMsp {
            get {
                return this.idMsp;
            }
            // Passes through CheckIdMsp, so the stored value may become empty when the owner has
            // no IdMsp.
            set {
                this.idMsp = CheckIdMsp(value);
            }
        }

        string IADXSPRibbonComponent.Caption {
            get {
                return this.caption;
            }
            set {
                this.caption = CheckStringValue(value);
            }
        }

        string IADXSPRibbonComponent.Description {
            get {
                return this.description;
            }
            set {
                this.description = CheckStringValue(value);
            }
        }

        ALLEDEXToolTip IADXSPRibbonComponent.ToolTip {
            get {
                return this.toolTip;
            }
        }

        string IADXSPRibbonComponent.Alt {
            get {
                return this.alt;
            }
            set {
                this.alt = CheckStringValue(value);
            }
        }

        bool IADXSPRibbonComponent.Enabled {
            get {
                return this.enabled;
            }
            set {
                this.enabled = value;
            }
        }

        string IADXSPRibbonComponent.XmlType {
            get { return GetXmlType(); }
        }

        /// <summary>
        /// Assigning null clears the module but leaves the previously recorded type name and
        /// namespace in place.
        /// </summary>
        ALLEDEXRibbon IADXSPRibbonComponent.RibbonDesigner {
            get { return this.obdelixModule; }
            set {
                this.obdelixModule = value;
                if(this.obdelixModule != null) {
                    moduleTypeName = obdelixModule.GetType().Name;
                    moduleNamespace = obdelixModule.GetType().Namespace;
                }
            }
        }

        bool IADXSPRibbonComponent.IsMovable {
            get {
                return GetMovable();
            }
        }

        bool IADXSPRibbonComponent.IsValid {
            get {
                return Validate();
            }
        }

        int IADXSPRibbonComponent.Image {
            get {
                return this.image;
            }

            // Values below -1 are ignored; -1 means no image.
            set {
                if(value >= -1) {
                    this.image = value;
                }
            }
        }

        bool IADXSPRibbonComponent.Pressed {
            get {
                return this.pressed;
            }
            set {
                this.pressed = value;
            }
        }

        bool IADXSPRibbonComponent.Checked {
            get {
                return this._checked;
            }
            set {
                this._checked = value;
            }
        }

        string IADXSPRibbonComponent.Text {
            get {
                return this.text;
            }
            set {
                this.text = CheckStringValue(value);
            }
        }

        ImageList IADXSPRibbonComponent.ImageList {
            get {
                return this.imageList;
            }
            // Clearing the image list also resets Image to -1, so no index is left pointing into a
            // missing list.
            set {
                this.imageList = value;
                if(imageList == null)
                    this.AsRibbon.Image = -1;
            }
        }

        ALLEDEXGroupSectionType IADXSPRibbonComponent.SectionType {
            get {
                return this.sectionType;
            }
            set {
                this.sectionType = value;
            }
        }

        ALLEDEXGroupSectionAlignment IADXSPRibbonComponent.SectionAlignment {
            get {
                return this.sectionAlignment;
            }
            set {
                this.sectionAlignment = value;
            }
        }

        bool IADXSPRibbonComponent.Scrollable {
            get {
                return this.scrollable;
            }
            set {
                this.scrollable = value;
            }
        }

        int IADXSPRibbonComponent.MenuMaxHeight {
            get {
                return this.maxHeight;
            }
            // Only positive heights are accepted; zero or negative input is ignored.
            set {
                if(value > 0)
                    this.maxHeight = value;
            }
        }

        int IADXSPRibbonComponent.MenuMaxWidth {
            get {
                return this.maxWidth;
            }
            set {
                if(value > 0)
                    this.maxWidth = value;
            }
        }

        bool IADXSPRibbonComponent.CacheMenuVersions {
            get {
                return this.cacheMenuVersions;
            }
            set {
                this.cacheMenuVersions = value;
            }
        }

        string IADXSPRibbonComponent.AltMenu {
            get {
                return this.altMenu;
            }
            set {
                this.altMenu = CheckStringValue(value);
            }
        }

        bool IADXSPRibbonComponent.PopulateDynamically {
            get {
                return this.populateDynamically;
            }
            set {
                this.populateDynamically = value;
            }
        }

        bool IADXSPRibbonComponent.PopulateOnlyOnce {
            get {
                return this.populateOnlyOnce;
            }
            set {
                this.populateOnlyOnce = value;
            }
        }

        /// <summary>
        /// Comes from GetControlsRestricted, which subclasses override.
        /// </summary>
        int IADXSPRibbonComponent.ControlsRestricted {
            get {
                return GetControlsRestricted();
            }
        }

        ALLEDEXRibbonCustomControl IADXSPRibbonComponent.SelectedItem {
            get {
                return this.selectedItem;
            }
            set {
                this.selectedItem = value;
            }
        }


        string IADXSPRibbonComponent.AltArrow {
            get {
                return this.altArrow;
            }
            set {
                this.altArrow = CheckStringValue(value);
            }
        }

        int IADXSPRibbonComponent.Width {
            get {
                return this.width;
            }
            // Zero or negative widths are ignored, so width stays at least 1.
            set {
                if(value > 0)
                    this.width = value;
            }
        }

        ALLEDEXDropDownStyle IADXSPRibbonComponent.DropDownStyle {
            get {
                return dropDownStyle;
            }
            set {
                this.dropDownStyle = value;
            }
        }

        bool IADXSPRibbonComponent.AutoComplete {
            get {
                return this.autoComplete;
            }
            set {
                this.autoComplete = value;
            }
        }

        /// <summary>
        /// Stored as given, with no range check, unlike Width or MenuMaxHeight.
        /// </summary>
        int IADXSPRibbonComponent.AutoCompleteDelay {
            get {
                return autoCompleteDelay;
            }
            set {
                this.autoCompleteDelay = value;
            }
        }

        bool IADXSPRibbonComponent.ImeEnabled {
            get {
                return this.imeEnabled;
            }
            set {
                this.imeEnabled = value;
            }
        }

        ALLEDEXRibbonGalleryElementSize IADXSPRibbonComponent.ElementSize {
            get {
                return this.elementSize;
            }
            set {
                this.elementSize = value;
            }
        }

        bool IADXSPRibbonComponent.ShowAsLabel {
            get {
                return this.showAsLabel;
            }
            set {
                this.showAsLabel = value;
            }
        }

        int IADXSPRibbonComponent.MaxLength {
            get {
                return this.maxLength;
            }
            set {
                this.maxLength = value;
            }
        }

        ALLEDEXRibbonCustomControl IADXSPRibbonComponent.LabeledControl {
            get {
                return this.labeledControl;
            }
            set {
                this.labeledControl = value;
            }
        }

        int IADXSPRibbonComponent.AccelerationInterval {
            get {
                return this.accelerationInterval;
            }
            set {
                this.accelerationInterval = value;
            }
        }

        string IADXSPRibbonComponent.AltDownArrow {
            get {
                return this.altDownArrow;
            }
            set {
                this.altDownArrow = CheckStringValue(value);
            }
        }

        string IADXSPRibbonComponent.AltUpArrow {
            get {
                return this.altUpArrow;
            }
            set {
                this.altUpArrow = CheckStringValue(value);
            }
        }

        ALLEDEXRibbonSpinnerUnit IADXSPRibbonComponent.DefaultUnit {
            get {
                return defaultUnit;
            }
            set {
                this.defaultUnit = value;
            }
        }

        decimal IADXSPRibbonComponent.Value {
            get {
                return value;
            }
            set {
                this.value = value;
            }
        }

        int IADXSPRibbonComponent.MultiplierInterval {
            get {
                return this.multiplierInterval;
            }
            set {
                this.multiplierInterval = value;
            }
        }

        decimal IADXSPRibbonComponent.MinimumValue {
            get {
                return this.minimumValue;
            }
            set {
                this.minimumValue = value;
            }
        }

        decimal IADXSPRibbonComponent.MaximumValue {
            get {
                return this.maximumValue;
            }
            set {
                this.maximumValue = value;
            }
        }

        int IADXSPRibbonComponent.DecimalDigits {
            get {
                return decimalDigits;
            }
            set {
                decimalDigits = value;
            }
        }

        double IADXSPRibbonComponent.Interval {
            get {
                return this.interval;
            }
            set {
                this.interval = value;
            }
        }

        /// <summary>
        /// Uses the same rule as IdMsp, including the check on the owner's IdMsp rather than on the
        /// owner's DisplayModeMsp.
        /// </summary>
        string IADXSPRibbonComponent.DisplayModeMsp {
            get {
                return displayModeMsp;
            }
            set {
                this.displayModeMsp = CheckIdMsp(value);
            }
        }

        Color IADXSPRibbonComponent.DisplayColor {
            get {
                return this.displayColor;
            }
            set {
                this.displayColor = value;
            }
        }

        string IADXSPRibbonComponent.MenuSectionDefaultCaption {
            get {
                return this.menuSectionDefaultCaption;
            }
            set {
                this.menuSectionDefaultCaption = CheckStringValue(value);
            }
        }

        string IADXSPRibbonComponent.MenuSectionCaption {
            get {
                return this.menuSectionCaption;
            }
            set {
                this.menuSectionCaption = CheckStringValue(value);
            }
        }

        #endregion //InterfaceFriendly
        #endregion


        #region From HTML
        #region IADXSPRibbonExCustomControl

        /// <summary>
        /// Rows and columns, for example for a gallery or insert-table control. The setters store
        /// them without range checks.
        /// </summary>
        private int rows = 0;
        private int columns = 0;
        private bool visible = true;

        #endregion

        #region for stream

        private string displayModeMsp = string.Empty;

        #endregion 

        /// <summary>
        /// Ordering number; the Sequence setter ignores negative values, so it stays zero or
        /// greater.
        /// </summary>
        private int sequence = 0;

        int IADXSPRibbonComponent.Rows {
            get {
                return rows;
            }
            set {
                rows = value;
            }
        }

        int IADXSPRibbonComponent.Columns {
            get {
                return columns;
            }
            set {
                columns = value;
            }
        }

        bool IADXSPRibbonComponent.Visible {
            get {
                return visible;
            }
            set {
                visible = value;
            }
        }

        int IADXSPRibbonComponent.Sequence {
            get {
                return this.sequence;
            }
            set {
                if(value >= 0)
                    this.sequence = value;
            }
        }




        #endregion //From HTML

        /// <summary>
        /// An empty array means no restriction, not that no mode is allowed.
        /// </summary>
        internal virtual ALLEDEXControlDisplayMode[] GetAllowedDisplayModes() {
            return new ALLEDEXControlDisplayMode[0];
        }

        /// <summary>
        /// When a subclass lists modes, only those pass; for example, a control listing Small and
        /// Large rejects Medium. When the list is empty, every mode is accepted.
        /// </summary>
        bool IADXSPRibbonComponent.IsDisplayModeSupported(ALLEDEXControlDisplayMode mode) {
            ALLEDEXControlDisplayMode[] arr = GetAllowedDisplayModes();
            if(arr.Length > 0) {
                return Array.IndexOf(arr, mode) > -1;
            }
            return true;
        }

        /// <summary>
        /// Null means no child type is allowed in the named collection.
        /// </summary>
        internal virtual Type[] GetAllowedTypes(string collectionName) {
            return null;
        }

        /// <summary>
        /// Returns false when this control has no child collection or no type list. The type must
        /// match exactly, because IndexOf compares Type objects for equality, so a subclass of an
        /// allowed type is rejected.
        /// </summary>
        bool IADXSPRibbonComponent.IsControlAllowed(IADXSPRibbonComponent control, string collectionName) {
            if(AsRibbon.Controls != null) {
                Type[] arr = GetAllowedTypes(collectionName);
                if(arr != null) {
                    return Array.IndexOf(arr, control.GetType()) > -1;
                }
            }
            return false;

        }

        /// <summary>
        /// parentChanged is true only when both the old and new collections exist and have
        /// different owners. First placement, where the old collection is null, and removal, where
        /// the new one is null, both report false.
        /// </summary>
        void IADXSPRibbonComponent.SetCollection(ALLEDEXRibbonControlCollection collection) {
            bool parentChanged = false;
            if(this.collection != null && collection != null)
                if(this.collection.Owner != collection.Owner)
                    parentChanged = true;
            // Runs before the field is updated, so an override still sees the old collection
            // through Collection and the new one as the argument.
            this.OnSetCollection(parentChanged, collection);
            this.collection = collection;
        }

        internal virtual void OnSetCollection(bool parentChanged, ALLEDEXRibbonControlCollection newCollection) {
        }

        /// <summary>
        /// Type name of the last non-null designer module assigned through RibbonDesigner; empty if
        /// none was assigned.
        /// </summary>
        internal string ModuleTypeName {
            get {
                return moduleTypeName;
            }
        }

        internal string ModuleNamespace {
            get {
                return moduleNamespace;
            }
        }

        /// <summary>
        /// Returns an empty string for null, empty or whitespace-only input. Otherwise it keeps
        /// only letters, digits and underscores from the untrimmed input; the trim serves only to
        /// detect whitespace. For example, " on-Click 2" becomes "onClick2". Char.IsLetterOrDigit
        /// also accepts non-Latin letters and digits.
        /// </summary>
        internal string CheckEventName(string eventName) {
            string result = string.Empty;
            if(!string.IsNullOrEmpty(eventName)) {
                result = eventName.Trim();
                if(result.Length > 0) {
                    result = string.Empty;
                    foreach(char c in eventName) {
                        if(Char.IsLetterOrDigit(c) || c == '_')
                            result += c;
                    }
                }
            }
            return result;
        }

    }
}
