/*
 * Signature for handlers given the sender and color picker action event data.
 */
namespace ObroVik.SharePoint {
[System.Runtime.InteropServices.ComVisible(false)]
public delegate void ALLEDEXColorPickerAction_EventHandler(object sender, ALLEDEXColorPickerActionEventArgs e);
}
