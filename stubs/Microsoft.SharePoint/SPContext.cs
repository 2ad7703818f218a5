// A stand-in for SharePoint's request context (Microsoft.SharePoint), not the real thing.
// The host sets SPContext.Current for the request it plays.
using System;

namespace Microsoft.SharePoint
{
    public class SPContext
    {
        public SPContext(SPWeb web)
        {
            Web = web;
        }

        public static SPContext Current { get; set; }

        public SPWeb Web { get; private set; }
        public SPList List { get; set; }
        public Guid ListId { get { return List != null ? List.ID : Guid.Empty; } }
        public SPFile File { get; set; }
        public Microsoft.SharePoint.WebControls.SPFormContext FormContext { get; set; }
    }
}

namespace Microsoft.SharePoint.WebControls
{
    public enum SPControlMode
    {
        Invalid,
        Display,
        Edit,
        New
    }

    public class SPFormContext
    {
        public SPFormContext(SPControlMode formMode) { FormMode = formMode; }
        public SPControlMode FormMode { get; set; }
    }
}
