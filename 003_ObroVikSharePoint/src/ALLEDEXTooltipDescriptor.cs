/*
 * Plain data holders for a tooltip and an image. AddAttributes multiplies the image's nullable X
 * and Y by -16 or -32 to get offsets, and skips any value left unset or empty.
 */
namespace ObroVik.SharePoint
{
    internal class ALLEDEXToolTipDescriptor
    {
        #region members
        public string Title = string.Empty;
        public string Description = string.Empty;
        public ALLEDEXImageDescriptor Image = null;
        public string HelpKeyWord = string.Empty;
        public string ShortcutKey = string.Empty;
        #endregion
    }

    internal class ALLEDEXImageDescriptor
    {
        #region members
        public string Url = string.Empty;
        public string Url32 = string.Empty;
        public string Url16 = string.Empty;
        public int? X = null;
        public int? Y = null;
        #endregion
    }
}
