/*
 * Gallery element sizes, each named by its two dimensions in pixels.
 */
namespace ObroVik.SharePoint {
[System.Runtime.InteropServices.ComVisible(false)]
public enum ALLEDEXRibbonGalleryElementSize {
	Size16by16,
	Size32by32,
	Size48by48,
	Size64by48,
	Size72by96,
	Size96by72,
	Size96by96,
	Size128by128,
	Size190by30,
	Size190by40,
	Size190by50,
	Size190by60
}
}
