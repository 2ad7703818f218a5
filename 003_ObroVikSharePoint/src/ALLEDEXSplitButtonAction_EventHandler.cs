/*
 * Signature for handlers given the sender and split button action data.
 */
namespace ObroVik.SharePoint {
[System.Runtime.InteropServices.ComVisible(false)]
public delegate void ALLEDEXSplitButtonAction_EventHandler(object sender, ALLEDEXSplitButtonActionEventArgs e);
}
