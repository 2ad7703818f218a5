/*
 * Signature for handlers given the sender and text box action data.
 */
namespace ObroVik.SharePoint {
[System.Runtime.InteropServices.ComVisible(false)]
public delegate void ALLEDEXTextBoxAction_EventHandler(object sender, ALLEDEXTextBoxActionEventArgs e);
}
