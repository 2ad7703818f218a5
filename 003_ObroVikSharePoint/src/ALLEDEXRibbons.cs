/*
 * Flag set of ribbon scopes; ListView and EditForm together give 5.
 */
using System;

namespace ObroVik.SharePoint {
[System.Runtime.InteropServices.ComVisible(false)]
[Flags]
public enum ALLEDEXRibbons
{
	None = 0,
	ListView = 1,
	NewForm = 2,
	EditForm = 4,
	DisplayForm = 8
}
}
