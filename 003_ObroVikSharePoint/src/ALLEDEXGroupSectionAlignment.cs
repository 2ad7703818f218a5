/*
 * Vertical alignment choices for a group section, either top or middle.
 */
namespace ObroVik.SharePoint {
[System.Runtime.InteropServices.ComVisible(false)]
public enum ALLEDEXGroupSectionAlignment
{
	Top,
	Middle
}
}
