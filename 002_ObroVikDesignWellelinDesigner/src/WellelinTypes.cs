/*
 * Declares the shared event-handler delegates and the enumerations used across the designer's
 * controls. Each delegate pairs the sender with its own argument class for a control being added,
 * moved, removed, repositioned, selected, double-clicked or right-clicked.
 */
using System.Runtime.InteropServices;

namespace ObroVik.Design.WellelinDesigner
{
	#region Delegates

	[ComVisible(false)]
	public delegate void WellelinAfterControlAdded_EventHandler(object sender, WellelinControlAddedEventArgs e);

	[ComVisible(false)]
	public delegate void WellelinBeforeControlAdded_EventHandler(object sender, WellelinControlAddedEventArgs e);

	[ComVisible(false)]
	public delegate void WellelinBeforeControlChangedPosition_EventHandler(object sender, WellelinBeforeControlChangedPositionEventArgs e);

	[ComVisible(false)]
	public delegate void WellelinBeforeControlMoved_EventHandler(object sender, WellelinBeforeControlMovedEventArgs e);

	[ComVisible(false)]
	public delegate void WellelinBeforeControlRemoved_EventHandler(object sender, WellelinBeforeControlRemovedEventArgs e);

	[ComVisible(false)]
	public delegate void WellelinBeforeSelectedChanged_EventHandler(object sender, WellelinBeforeSelectedChangedEventArgs e);

	[ComVisible(false)]
	public delegate void WellelinControlDoubleClicked_EventHandler(object sender, WellelinControlDoubleClickedEventArgs e);

	[ComVisible(false)]
	public delegate void WellelinControlRightMouseButtonUp_EventHandler(object sender, WellelinControlRightMouseButtonUpEventArgs e);

	#endregion

	#region Enums

	/// <summary>
	/// Named values run from 1 to 74 with no gaps, plus Unknown at -1, so
	/// default(WellelinControlsTypes) is 0, which matches no named member.
	/// </summary>
	[ComVisible(false)]
	public enum WellelinControlsTypes
	{
		Unknown = -1,
		Tab = 1,
		FastCommandButton = 2,
		TaskFormGroup = 3,
		TaskFormGroupCategory = 4,
		TaskFormGroupTask = 5,
		Group = 6,
		TaskGroup = 7,
		TaskGroupCategory = 8,
		TaskGroupTask = 9,
		PrimaryMenu = 10,
		SubMenu = 11,
		MenuGroup = 12,
		MenuButton = 13,
		MenuCheckBox = 14,
		MenuToggleButon = 15,
		RegularButton = 16,
		CheckBox = 17,
		GroupButton = 18,
		EditBox = 19,
		ComboBox = 20,
		DropDown = 21,
		RadioGroup = 22,
		RadioGroupItem = 23,
		Item = 24,
		Hyperlink = 25,
		LabelControl = 26,
		ImageControl = 27,
		GroupBox = 28,
		LayoutContainer = 29,
		FirstColumn = 30,
		SecondColumn = 31,
		PrimaryItem = 32,
		TopItems = 33,
		BottomItems = 34,
		RibbonMenuSeparator = 35,
		RibbonMenuButton = 36,
		RibbonMenuCheckBox = 37,
		RibbonMenuSplitButton = 38,
		RibbonMenu = 39,
		RibbonGallery = 40,
		RibbonQATButton = 41,
		RibbonQATSeparator = 42,
		RibbonOfficeMenuSeparator = 43,
		RibbonOfficeMenuButton = 44,
		RibbonOfficeMenuCheckBox = 45,
		RibbonOfficeMenuSplitButton = 46,
		RibbonOfficeMenu = 47,
		RibbonOfficeMenuGallery = 48,
		CommandBarButton = 49,
		CommandBarControl = 50,
		CommandBarAdvancedControl = 51,
		CommandBarEditBox = 52,
		CommandBarComboBox = 53,
		CommandBarDropDown = 54,
		CommandBarPopup = 55,
		RibbonTabGroup = 56,
		RibbonTabButton = 57,
		RibbonTabToggleButton = 58,
		RibbonTabCheckBox = 59,
		RibbonTabLabel = 60,
		RibbonTabTextBox = 61,
		RibbonTabSplitButton = 62,
		RibbonTabMenuSection = 63,
		RibbonTabFlyoutAnchor = 64,
		RibbonTabGallery = 65,
		RibbonTabGalleryButton = 66,
		RibbonTabColorPicker = 67,
		RibbonTabColor = 68,
		RibbonTabInsertTable = 69,
		RibbonTabSpinner = 70,
		RibbonTabSpinnerUnit = 71,
		RibbonTabMRUSplitButton = 72,
		RibbonTabDropDown = 73,
		RibbonTabComboBox = 74,
	}

	/// <summary>
	/// The default value is Normal, at 0.
	/// </summary>
	[ComVisible(false)]
	public enum WellelinGroupButtonStyles
	{
		Normal = 0,
		Borderless = 1,
		Large = 2,
		Compact = 3,
	}

	[ComVisible(false)]
	public enum WellelinMoveAvenues
	{
		Up = 0,
		Down = 1,
	}

	/// <summary>
	/// None is -1, so an unset field of this type defaults to Word, at 0, rather than None.
	/// </summary>
	[ComVisible(false)]
	public enum WellelinOfficeApplicationStyleEnum
	{
		None = -1,
		Word = 0,
		Outlook = 1,
		Excel = 2,
		Access = 3,
		PowerPoint = 4,
		Publisher = 5,
		InfoPath = 6,
		OneNote = 7,
		Project = 8,
	}

	/// <summary>
	/// An unset value defaults to Blue.
	/// </summary>
	[ComVisible(false)]
	public enum WellelinOfficeThemeStyleEnum
	{
		Blue = 0,
		Black = 1,
		Silver = 2,
		Themed = 3,
	}

	/// <summary>
	/// OK is 0, so a default-initialised result reads as success, and any non-zero value means a
	/// failure or a cancellation.
	/// </summary>
	[ComVisible(false)]
	public enum WellelinResult
	{
		OK = 0,
		ControlNotFound = 1,
		ParentControlNotFound = 2,
		CanNotCreateControl = 3,
		CanNotSetControlPropery = 4,
		Cancelled = 5,
		IDNotSelected = 6,
	}

	/// <summary>
	/// Only the horizontal position is encoded: each Left member is 0, each Center member is 1 and
	/// each Right member is 2. So TopCenter == MiddleCenter == BottomCenter, and comparisons cannot
	/// tell the rows apart.
	/// </summary>
	[ComVisible(false)]
	public enum ChildrenAlignEnum
	{
		TopLeft = 0,
		TopCenter = 1,
		TopRight = 2,
		MiddleLeft = 0,
		MiddleCenter = 1,
		MiddleRight = 2,
		BottomLeft = 0,
		BottomCenter = 1,
		BottomRight = 2,
	}

	[ComVisible(false)]
	public enum ChildrenLayoutEnum
	{
		Vertical = 0,
		Horizontal = 1,
	}

	[ComVisible(false)]
	public enum CommandBarButtonStates
	{
		ButtonDown = 0,
		ButtonUp = 1,
		ButtonMixed = 2,
	}

	[ComVisible(false)]
	public enum CommandBarButtonStyles
	{
		ButtonAutomatic = 0,
		ButtonIcon = 1,
		ButtonCaption = 2,
		ButtonIconAndCaption = 3,
		ButtonIconAndWrapCaption = 4,
		ButtonIconAndCaptionBelow = 5,
		ButtonWrapCaption = 6,
		ButtonIconAndWrapCaptionBelow = 7,
	}

	[ComVisible(false)]
	public enum CommandBarEditBoxStyles
	{
		ComboNormal = 0,
		ComboLabel = 1,
	}

	/// <summary>
	/// Both equals Horizontal | Vertical numerically (1 | 2 = 3), although the enum has no Flags
	/// attribute.
	/// </summary>
	[ComVisible(false)]
	public enum ExpandEnum
	{
		Neither = 0,
		Horizontal = 1,
		Vertical = 2,
		Both = 3,
	}

	[ComVisible(false)]
	public enum GroupStyles
	{
		Normal = 0,
		Warning = 1,
		Error = 2,
	}

	/// <summary>
	/// These are ordinal choices; the matching pixel heights are in ItemSizesEnumHeight.
	/// </summary>
	[ComVisible(false)]
	public enum ItemSizesEnum
	{
		Normal = 0,
		Large = 1,
	}

	/// <summary>
	/// The values are heights in pixels, 22 and 44, not ordinals.
	/// </summary>
	[ComVisible(false)]
	public enum ItemSizesEnumHeight
	{
		Normal = 22,
		Large = 44,
	}

	[ComVisible(false)]
	public enum RibbonTabDisplayMode
	{
		Image16Only = 0,
		Image16AndCaption = 1,
		Image32AndCaption = 2,
		CaptionOnly = 3,
	}

	/// <summary>
	/// The values are unscaled heights in pixels. WellelinTaskFormGroup casts them to int before
	/// DPI scaling, and Medium2 at 60 is the height given to Medium tasks that have helper text.
	/// </summary>
	[ComVisible(false)]
	public enum TaskSizesHeight
	{
		Small = 30,
		Medium = 44,
		Medium2 = 60,
		Large = 76,
	}

	#endregion
}
