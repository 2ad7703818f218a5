/*
 * Signature for handlers given the sender and button action event data.
 */
namespace ObroVik.SharePoint {
[System.Runtime.InteropServices.ComVisible(false)]
public delegate void ALLEDEXButtonAction_EventHandler(object sender, ALLEDEXButtonActionEventArgs e);
}
