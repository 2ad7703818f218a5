/*
 * The designer's own resources, read from the assembly's manifest: the built-in ribbon catalogue
 * (CMDUI) and the property-grid images.
 */
using System.Drawing;
using System.IO;

namespace ObroVik.SharePoint.Design
{
    internal static class Resources
    {
        private const string Prefix = "ObroVik.SharePoint.Design.resources.";

        private static Stream GetStream(string name)
        {
            return typeof(Resources).Assembly.GetManifestResourceStream(Prefix + name);
        }

        /// <summary>
        /// The embedded copy of CMDUI.XML, used when SharePoint's own is not installed.
        /// </summary>
        internal static string CMDUI
        {
            get
            {
                using (StreamReader reader = new StreamReader(GetStream("CMDUI.xml")))
                    return reader.ReadToEnd();
            }
        }

        internal static Icon addEvent
        {
            get
            {
                using (Stream stream = GetStream("addEvent.ico"))
                    return new Icon(stream);
            }
        }

        internal static Icon goToCode
        {
            get
            {
                using (Stream stream = GetStream("goToCode.ico"))
                    return new Icon(stream);
            }
        }

        /// <summary>
        /// Null when the image is not embedded; JaveScriptEventsTab then draws its own.
        /// </summary>
        internal static Bitmap jsEventsTab
        {
            get
            {
                Stream stream = GetStream("jsEventsTab.png");
                return stream == null ? null : new Bitmap(stream);
            }
        }
    }
}
