// A stand-in for the server ribbon (Microsoft.Web.CommandUI.Ribbon and Microsoft.SharePoint.WebControls.SPRibbon), not the real thing.
// It draws nothing: it records what a page registers on it (data extensions, trimmed ids, available tabs,
// initially visible contextual groups) and its visibility state, so a host can show or check them.
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Xml;

namespace Microsoft.Web.CommandUI
{
    public class Ribbon
    {
        private readonly List<KeyValuePair<string, XmlNode>> dataExtensions = new List<KeyValuePair<string, XmlNode>>();
        private readonly List<string> trimmedIds = new List<string>();
        private readonly List<string> availableTabs = new List<string>();
        private readonly List<string> initiallyVisibleContextualGroups = new List<string>();

        public bool CommandUIVisible { get; set; }
        public bool Minimized { get; set; }
        public bool Visible { get; set; }

        /// <summary>Each registered extension with the location it extends (e.g. "Ribbon.Tabs._children").</summary>
        public IList<KeyValuePair<string, XmlNode>> DataExtensions { get { return dataExtensions; } }
        public IList<string> TrimmedIds { get { return trimmedIds; } }
        public IList<string> AvailableTabs { get { return availableTabs; } }
        public IList<string> InitiallyVisibleContextualGroups { get { return initiallyVisibleContextualGroups; } }

        public void RegisterDataExtension(XmlNode xmlNode, string xmlLocation)
        {
            dataExtensions.Add(new KeyValuePair<string, XmlNode>(xmlLocation, xmlNode));
        }

        public void TrimById(string id)
        {
            if (!trimmedIds.Contains(id)) trimmedIds.Add(id);
        }

        public void MakeTabAvailable(string tabId)
        {
            if (!availableTabs.Contains(tabId)) availableTabs.Add(tabId);
        }

        public void MakeContextualGroupInitiallyVisible(string contextualGroupId, string contextualGroupValue)
        {
            if (!initiallyVisibleContextualGroups.Contains(contextualGroupId)) initiallyVisibleContextualGroups.Add(contextualGroupId);
        }
    }
}

namespace Microsoft.SharePoint.WebControls
{
    public class SPRibbon : Microsoft.Web.CommandUI.Ribbon
    {
        private static readonly object key = new object();

        /// <summary>Host side: puts a ribbon on the page, as a SharePoint master page does.</summary>
        public SPRibbon(Page page)
        {
            page.Items[key] = this;
            CommandUIVisible = true;
        }

        /// <summary>The page's ribbon, or null when the page has none.</summary>
        public static SPRibbon GetCurrent(Page page)
        {
            return page == null ? null : page.Items[key] as SPRibbon;
        }
    }
}
