/*
 * Reaches the SharePoint tools' services through the development environment.
 */
using EnvDTE;
using Microsoft.VisualStudio.SharePoint;
using ObroVik.Projects.Common;

namespace ObroVik.SharePoint.Wizard
{
    internal static class OBDELIXSharePointServices
    {
        /// <summary>
        /// The SharePoint project service of the environment, or null when the environment offers
        /// none (the SharePoint tools are not installed).
        /// </summary>
        internal static ISharePointProjectService GetProjectService(DTE dte)
        {
            IOleServiceProvider oleServices = dte as IOleServiceProvider;
            if (oleServices == null)
                return null;
            using (ServiceProvider provider = new ServiceProvider(oleServices))
            {
                return provider.GetService(typeof(ISharePointProjectService)) as ISharePointProjectService;
            }
        }
    }
}
