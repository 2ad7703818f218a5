/*
 * Lists the eight colors a contextual group can be given.
 */
namespace ObroVik.SharePoint {
[System.Runtime.InteropServices.ComVisible(false)]
public enum ALLEDEXContextualGroupColor
{
	DarkBlue,
	LightBlue,
	Teal,
	Orange,
	Green,
	Magenta,
	Yellow,
	Purple
}
}
