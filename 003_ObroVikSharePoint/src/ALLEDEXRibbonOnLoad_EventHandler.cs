/*
 * Signature for handlers given the sender and an ASP.NET Page.
 */
using System.Web.UI;

namespace ObroVik.SharePoint {
[System.Runtime.InteropServices.ComVisible(false)]
public delegate void ALLEDEXRibbonOnLoad_EventHandler(object sender, Page page);
}
