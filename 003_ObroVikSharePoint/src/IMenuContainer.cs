/*
 * Internal contract for types exposing a settable maximum menu width.
 */
namespace ObroVik.SharePoint {
internal interface IMenuContainer {
	int MenuMaxWidth { get; set; }
}
}
