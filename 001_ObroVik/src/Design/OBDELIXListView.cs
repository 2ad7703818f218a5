/*
 * Declares the shared vocabulary of a custom list view: a change-notification delegate, and
 * enumerations for drawing style, grid lines, sorting, embedded editors, hit regions and states.
 * It also defines the contract a control must meet to be embedded for editing a subitem.
 */
#nullable disable
namespace ObroVik.Design;

using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

internal delegate void OBDELIXChangedEventHandler(object source, OBDELIXListviewChangedEventArgs e);

internal enum OBDELIXListViewControlStyles
{
	Normal		= 0,
	SuperFlat	= 1,
	XP			= 2
}

internal enum OBDELIXListViewGridTypes
{
	gridNormal		= 0,
	gridOnExists	= 1
}

/// <summary>
/// gridBoth is set to 0 and the other two follow implicitly as 1 and 2, so inserting a member ahead
/// of them shifts their values.
/// </summary>
internal enum OBDELIXListViewGridLines
{
    gridBoth = 0,
	gridVertical,
	gridHorizontal
}
  
internal enum OBDELIXListViewGridLineStyles
{
	gridNone	= 0,
	gridDashed	= 1,
	gridSolid	= 2
}
  
internal enum OBDELIXListViewSortTypes
{
    None,
    InsertionSort,
    MergeSort,
    QuickSort
}

internal enum OBDELIXListViewSortDirections
{
    SortAscending,
    SortDescending
}
  
internal enum OBDELIXListViewActivatedEmbeddedTypes
{
    None,
    UserType,
    TextBox,
    ComboBox,
    DateTimePicker
}

internal enum OBDELIXListViewListRegion
{
	header,
	client,
	nonclient
}

internal enum OBDELIXListViewListStates
{
	stateNone,
	stateSelecting,
	stateColumnSelect,
	stateColumnResizing
}

internal enum OBDELIXListViewColumnStates
{
	csNone,
	csPressed,
	csHot
}
   
/// <summary>
/// Load receives the item, the subitem and the list together and reports success as a bool.
/// ReturnText hands back the edited text, and an implementation must also expose the same three
/// objects through its properties.
/// </summary>
internal interface OBDELIXListViewEmbeddedControl
{
	OBDELIXListViewItem Item {get; set;}
	OBDELIXListViewSubItem SubItem {get; set;}
	OBDELIXListView ListControl {get; set;}
	string ReturnText();
	bool Load(OBDELIXListViewItem item, OBDELIXListViewSubItem subItem, OBDELIXListView listctrl);
	void Unload();
}

internal enum HoverTypes
{
    HoverStart, 
    HoverEnd
}

internal enum OBDELIXListViewChangedTypes
{
	GeneralInvalidate,
	SubItemChanged,
	SubItemCollectionChanged,
	ItemChanged,
    ItemCollectionChanged,
	ColumnChanged,
	ColumnCollectionChanged,
	FocusedChanged,
	SelectionChanged,
	ColumnStateChanged
}
