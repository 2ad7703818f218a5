/*
 * The code templates the wizard fills in, embedded from Templates/*.txt.
 */
using System.IO;
using System.Reflection;

namespace ObroVik.SharePoint.Wizard
{
    internal static class Resources
    {
        internal static string OBDELIXModule_cs { get { return GetTemplate("OBDELIXModule_cs"); } }
        internal static string OBDELIXModule_vb { get { return GetTemplate("OBDELIXModule_vb"); } }
        internal static string OBDELIXModule_js { get { return GetTemplate("OBDELIXModule_js"); } }
        internal static string OBDELIXModuleDesigner_cs { get { return GetTemplate("OBDELIXModuleDesigner_cs"); } }
        internal static string OBDELIXModuleDesigner_vb { get { return GetTemplate("OBDELIXModuleDesigner_vb"); } }

        private static string GetTemplate(string name)
        {
            using (Stream stream = typeof(Resources).Assembly.GetManifestResourceStream("ObroVik.SharePoint.Wizard.Templates." + name))
            using (StreamReader reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
