/*
 * Chooses between the ComboBox and DropDownList drop-down styles for a control.
 */
namespace ObroVik.SharePoint {
[System.Runtime.InteropServices.ComVisible(false)]
public enum ALLEDEXDropDownStyle {
	ComboBox,
	DropDownList
}
}
