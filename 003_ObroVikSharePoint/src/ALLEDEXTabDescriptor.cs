/*
 * Holds the data for one ribbon tab: title, description, sequence, command script strings and
 * lists of groups and group templates, which start as null rather than as empty lists.
 */
namespace ObroVik.SharePoint
{
    #region using
    using System.Collections.Generic;
    #endregion

    internal class ALLEDEXTabDescriptor: ALLEDEXRibbonDescriptor
    {
        #region members
        public string Title = string.Empty;
        public string Description = string.Empty;
        public List<ALLEDEXRibbonDescriptor> Groups = null;
        public List<ALLEDEXRibbonDescriptor> GroupTemplates = null;
        public string CommandJavaScript = string.Empty;
        public string EnableCommandJavaScript = string.Empty;
        
        public int Sequence = 0;
        #endregion
    }
}
