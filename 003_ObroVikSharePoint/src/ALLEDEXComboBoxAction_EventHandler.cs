/*
 * Signature for handlers given the sender and combo box action event data.
 */
namespace ObroVik.SharePoint {
[System.Runtime.InteropServices.ComVisible(false)]
public delegate void ALLEDEXComboBoxAction_EventHandler(object sender, ALLEDEXComboBoxActionEventArgs e);
}
