/*
 * Internal contract exposing a collection name and a settable list of control descriptors.
 */
using System.Collections.Generic;

namespace ObroVik.SharePoint {
internal interface IInnerControlsContainer {
	string CollectionName { get; }
	IList<ALLEDEXControlDescriptor> Controls { get; set; }	
}	
}
