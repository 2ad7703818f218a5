/*
 * Signature for handlers given the sender and gallery button action data.
 */
namespace ObroVik.SharePoint {
[System.Runtime.InteropServices.ComVisible(false)]
public delegate void ALLEDEXGalleryButtonAction_EventHandler(object sender, ALLEDEXGalleryButtonActionEventArgs e);
}
