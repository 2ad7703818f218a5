/*
 * Signature for handlers given the sender and before-script-load event data.
 */
namespace ObroVik.SharePoint {
[System.Runtime.InteropServices.ComVisible(false)]
public delegate void ALLEDEXBeforeScriptLoad_EventHandler(object sender, ALLEDEXBeforeScriptLoadEventArgs e);
}
