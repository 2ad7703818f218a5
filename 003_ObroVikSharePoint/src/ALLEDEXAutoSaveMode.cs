/*
 * Lists the auto-save choices a value can take: none, local or session.
 */
namespace ObroVik.SharePoint {
[System.Runtime.InteropServices.ComVisible(false)]
public enum ALLEDEXAutoSaveMode
{
	None,
	Local,
	Session
}
}
