/*
 * Signature for handlers given the sender and insert-table action event data.
 */
namespace ObroVik.SharePoint {
[System.Runtime.InteropServices.ComVisible(false)]
public delegate void ALLEDEXInsertTableAction_EventHandler(object sender, ALLEDEXInsertTableActionEventArgs e);
}
