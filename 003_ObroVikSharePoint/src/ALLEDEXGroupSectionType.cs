/*
 * Group section kinds: a divider, or a one-, two- or three-row section.
 */
namespace ObroVik.SharePoint {
[System.Runtime.InteropServices.ComVisible(false)]
public enum ALLEDEXGroupSectionType {
	Divider,
	OneRow,
	TwoRow,
	ThreeRow
}
}
