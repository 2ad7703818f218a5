/*
 * Signature for handlers given the sender and before-ribbon-load event data.
 */
namespace ObroVik.SharePoint {
[System.Runtime.InteropServices.ComVisible(false)]
public delegate void ALLEDEXBeforeRibbonLoad_EventHandler(object sender, ALLEDEXBeforeRibbonLoadEventArgs e);
}
