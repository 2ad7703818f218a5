/*
 * Deployment stages a handler can be told about, from activation to upgrading.
 */
namespace ObroVik.SharePoint {
public enum ALLEDEXDeploymentAction {
	Activated,
	Deactivating,
	Installed,
	Uninstaling,
	Upgrading
}
}
