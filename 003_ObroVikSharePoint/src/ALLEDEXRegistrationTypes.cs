/*
 * Internal kinds of registration target: none, list, content type, file type or ProgId.
 */
namespace ObroVik.SharePoint {
internal enum ALLEDEXRegistrationTypes
{
	None,
	List,
	ContentType,
	FileType,
	ProgId
}
}
