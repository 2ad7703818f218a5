/*
 * Signature for handlers given the sender and ribbon action event data.
 */
namespace ObroVik.SharePoint {
[System.Runtime.InteropServices.ComVisible(false)]
public delegate void ALLEDEXRibbonAction_EventHandler(object sender, ALLEDEXRibbonActionEventArgs e);
}
