namespace ObroVik.SharePoint {
[System.Runtime.InteropServices.ComVisible(false)]
public interface IADXSPRibbonComponent {
	/// <summary>
	/// Gets or sets the id value of the control.
	/// </summary>
	/// <value>The id.</value>
	string Id { get; set; }
	
	/// <summary>
	/// Gets the main element 'definition' of the component
	/// </summary>
	string XmlType { get; }

	/// <summary>
	/// Gets or sets the ribbon scopes where this component or its children will be placed.
	/// </summary>
	/// <value>The ribbons.</value>
	ALLEDEXRibbons Ribbons { get; set; }
	
	/// <summary>
	/// Gets the collection that holds the control
	/// </summary>
	/// <value>The owning collection.</value>
	ALLEDEXRibbonControlCollection Collection { get; }
	
	/// <summary>
	/// Gets the children
	/// </summary>
	ALLEDEXRibbonControlCollection Controls { get; }
	
	/// <summary>
	/// Specify whether the control is allowed in specific component collection
	/// </summary>
	bool IsControlAllowed(IADXSPRibbonComponent control, string collectionName);
	
	/// <summary>
	/// The collection calls this with itself after an insert and with null before a removal, so
	/// Collection always reflects current membership.
	/// </summary>
	void SetCollection(ALLEDEXRibbonControlCollection collection);

	/// <summary>
	/// Returns the associated design-time ribbon
	/// </summary>
	ALLEDEXRibbon RibbonDesigner { get; set; }
	
	/// <summary>
	/// Indicates whether the component can be used on dynamic controls
	/// </summary>
	bool IsMovable { get; }
	
	/// <summary>
	/// Reports whether the component is valid.
	/// </summary>
	bool IsValid { get; }
	
	/// <summary>
	/// Whether the display mode is supported 
	/// </summary>
	bool IsDisplayModeSupported(ALLEDEXControlDisplayMode mode);
	
	/// <summary>
	/// The maximum child count for the container or 0 (zero)
	/// </summary>
	int ControlsRestricted { get; }
	
	/// <summary>
	/// Gets or sets the msap.idMsp value.
	/// </summary>
	/// <value>The msp. ID MSP.</value>
	string IdMsp { get; set; }
	
	/// <summary>
	/// Gets or sets the caption for the control.
	/// </summary>
	/// <value>The caption.</value>
	string Caption { get; set; }
	
	/// <summary>
	/// Gets or sets the MSP's control display mode value.
	/// </summary>
	string DisplayModeMsp { get; set; }

	/// <summary>
	/// Gets or sets the image index.
	/// </summary>
	/// <value>The image.</value>
	int Image { get; set; }
	
	/// <summary>
	/// Gets or sets the image list.
	/// </summary>
	/// <value>The image list.</value>
	System.Windows.Forms.ImageList ImageList { get; set; }
	
	/// <summary>
	/// Gets the root control
	/// </summary>
	/// <value>The Root control.</value>
	ALLEDEXRibbonCustomControl Root { get; }
	
	/// <summary>
	/// Gets or sets the description of the component.
	/// </summary>
	string Description { get; set; }
	
	/// <summary>
	/// Gets or sets the alternative text for the component.
	/// </summary>
	string Alt { get; set; }
	
	/// <summary>
	/// The component's tooltip.
	/// </summary>
	ALLEDEXToolTip ToolTip { get; }
	
	/// <summary>
	/// Gets or sets the control's display mode type.
	/// </summary>
	ALLEDEXControlDisplayMode DisplayMode { get; set; }

	/// <summary>
	/// Gets or sets the control's section type.
	/// </summary>
	ALLEDEXGroupSectionType SectionType { get; set; }
	
	/// <summary>
	/// Gets or sets the group's alignment type.
	/// </summary>
	ALLEDEXGroupSectionAlignment SectionAlignment { get; set; }
	
	/// <summary>
	/// Gets or sets a value indicating whether the scrollable is allowed. 
	/// </summary>
	bool Scrollable { get; set; }
	
	/// <summary>
	/// Gets or sets the menu maximum height.
	/// </summary>
	int MenuMaxHeight { get; set; }

	/// <summary>
	/// Gets or sets a value indicating whether the menu versions should be cached. 
	/// </summary>
	bool CacheMenuVersions { get; set; }

	/// <summary>
	/// Gets or sets the alternative (alternate) MOUSE HOVER TEXT for a control or a  gallery .
	/// </summary>
	string AltMenu { get; set; }

	/// <summary>
	/// Gets or sets a value indicating whether menu gets populated dynamically. 
	/// </summary>
	bool PopulateDynamically { get; set; }

	/// <summary>
	/// Gets or sets a value indicating whether menu must populated only once. 
	/// </summary>
	bool PopulateOnlyOnce { get; set; }

	/// <summary>
	/// Gets or sets the menu maximum width.
	/// </summary>
	int MenuMaxWidth { get; set; }
	
	/// <summary>
	/// Gets or sets the selected item for the Gallery
	/// </summary>
	ALLEDEXRibbonCustomControl SelectedItem { get; set; }

	/// <summary>
	/// Gets or sets the alternative mouse hover text that is displayed when the mouse hovers over a control.
	/// </summary>
	string AltArrow { get; set; }
	
	/// <summary>
	/// Gets or sets the width of the control. 
	/// </summary>
	int Width { get; set; }
	
	/// <summary>
	/// Gets or sets the drop down style mode type. 
	/// </summary>
	ALLEDEXDropDownStyle DropDownStyle { get; set; }
	
	/// <summary>
	/// Gets or sets whether selection autocompletion is enabled. 
	/// </summary>
	bool AutoComplete { get; set; }
	
	/// <summary>
	/// Gets or sets the AutoComplete delay. 
	/// </summary>
	int AutoCompleteDelay { get; set; }
	
	/// <summary>
	/// Gets or sets whether the control is enabled for the IME. 
	/// </summary>
	bool ImeEnabled { get; set; }

	/// <summary>
	/// Gets or sets the size in pixels of gallery elements. 
	/// </summary>
	ALLEDEXRibbonGalleryElementSize ElementSize { get; set; }

	/// <summary>
	/// Gets or sets a value indicating whether the control displays as a label. 
	/// </summary>
	bool ShowAsLabel { get; set; }

	/// <summary>
	/// Gets or sets the maximum characters that can be displayed or entered into the control. 
	/// </summary>
	int MaxLength { get; set; }

	/// <summary>
	///  Gets or sets the control that labels this control. 
	/// </summary>
	ALLEDEXRibbonCustomControl LabeledControl { get; set; }

	/// <summary>
	/// Gets or sets the interval in milliseconds between Spinner Up and Spinner Down events.  
	/// </summary>
	int AccelerationInterval { get; set; }

	/// <summary>
	/// Gets or sets the mouse hover text that is displayed when the mouse hovers over the control's down arrow.
	/// </summary>
	string AltDownArrow { get; set; }

	/// <summary>
	/// Gets or sets the mouse hover text that is displayed when the mouse hovers over the control's up arrow.  
	/// </summary>
	string AltUpArrow { get; set; }

	/// <summary>
	/// Gets or sets the suffix for unit of measure when none is specified by the user.  
	/// </summary>
	ALLEDEXRibbonSpinnerUnit DefaultUnit { get; set; }

	/// <summary>
	/// Gets or sets the current position of the control. 
	/// </summary>
	decimal Value { get; set; }

	/// <summary>
	/// Gets or sets the multiplier interval. 
	/// </summary>
	int MultiplierInterval { get; set; }

	/// <summary>
	/// Gets or sets the minimum value that the control can have.  
	/// </summary>
	decimal MinimumValue { get; set; }

	/// <summary>
	/// Gets or sets the maximum value that the control can have. 
	/// </summary>
	decimal MaximumValue { get; set; }

	/// <summary>
	/// Gets or sets the degree of precision that is desired.
	/// </summary>
	int DecimalDigits { get; set; }

	/// <summary>
	/// Gets or sets the amount to increment or decrement the value on each spin.  
	/// </summary>
	double Interval { get; set; }
	
	/// <summary>
	/// Color used when displaying the control.
	/// </summary>
	System.Drawing.Color DisplayColor { get; set; }

	/// <summary>
	/// Default caption for a menu section.
	/// </summary>
	string MenuSectionDefaultCaption { get; set; }
	
	/// <summary>
	/// Caption for a menu section.
	/// </summary>
	string MenuSectionCaption { get; set; }
	
	/// <summary>
	/// Gets or sets a value indicating whether the control is enabled.
	/// </summary>
	bool Enabled { get; set; }

	/// <summary>
	/// Gets or sets the JavaScript variable name for this control.
	/// </summary>
	string JSVarName { get; set; }

	/// <summary>
	/// Gets or sets a value indicating whether the control is pressed. 
	/// </summary>
	bool Pressed { get; set; }

	/// <summary>
	/// Text content of the control.
	/// </summary>
	string Text { get; set; }

	/// <summary>
	/// Gets or sets a value indicating whether the control is checked.  
	/// </summary>
	bool Checked { get; set; }

	/// <summary>
	/// Gets or sets the number of gallery rows. 
	/// </summary>
	int Rows { get; set; }

	/// <summary>
	/// Gets or sets the number of gallery columns.  
	/// </summary>
	int Columns { get; set; }
	
	/// <summary>
	/// Gets or sets a value indicating whether this control must be visible at runtime. 
	/// </summary>
	bool Visible { get; set; }
	
	/// <summary>
	/// Gets or sets the order value of this control. 
	/// </summary>
	int Sequence { get; set; }
}
}
