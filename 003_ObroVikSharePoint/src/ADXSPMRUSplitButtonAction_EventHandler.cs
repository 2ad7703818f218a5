/*
 * Signature for handlers given the sender and MRU split-button action data.
 */
namespace ObroVik.SharePoint {
[System.Runtime.InteropServices.ComVisible(false)]
public delegate void ADXSPMRUSplitButtonAction_EventHandler(object sender, ADXSPMRUSplitButtonActionEventArgs e);
}
