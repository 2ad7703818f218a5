/*
 * Internal choice between a command UI's default visibility and always visible.
 */
namespace ObroVik.SharePoint {
[System.Runtime.InteropServices.ComVisible(false)]
internal enum ALLEDEXCommandUIVisibleState
{
	Default,
	AlwaysVisible
}
}
