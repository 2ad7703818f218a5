/*
 * Signature for handlers given the sender and deployment action event data.
 */
namespace ObroVik.SharePoint {
[System.Runtime.InteropServices.ComVisible(false)]
public delegate void ALLEDEXDeploymentAction_EventHandler(object sender, ALLEDEXDeploymentActionEventArgs e);
}
