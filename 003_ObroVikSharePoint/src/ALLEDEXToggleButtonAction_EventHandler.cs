/*
 * Signature for handlers given the sender and toggle button action data.
 */
namespace ObroVik.SharePoint {
[System.Runtime.InteropServices.ComVisible(false)]
public delegate void ALLEDEXToggleButtonAction_EventHandler(object sender, ALLEDEXToggleButtonActionEventArgs e);
}
