/*
 * Signature for handlers given the sender and check box action event data.
 */
namespace ObroVik.SharePoint {
[System.Runtime.InteropServices.ComVisible(false)]
public delegate void ALLEDEXCheckBoxAction_EventHandler(object sender, ALLEDEXCheckBoxActionEventArgs e);
}
