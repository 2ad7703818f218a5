/*
 * Display modes pairing image sizes with captions, plus none and caption only.
 */
namespace ObroVik.SharePoint {
[System.Runtime.InteropServices.ComVisible(false)]
public enum ALLEDEXControlDisplayMode
{
	None,
	Image16Only,
	Image16AndCaption,
	Image32AndCaption,
	CaptionOnly
}
}
