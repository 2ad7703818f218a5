/*
 * Gets managed services out of Visual Studio's OLE service provider, as the designer gets it
 * (Microsoft.VisualStudio.OLE.Interop) or as the wizard gets it (the IOleServiceProvider declared here):
 * the service type's GUID is both the service id and the interface asked for.
 */
using System;
using System.Runtime.InteropServices;
using ObroVik.SharePoint.Wizard;

namespace ObroVik.Projects.Common
{
    internal class ServiceProvider : IServiceProvider, IDisposable
    {
        private delegate int QueryService(ref Guid guidService, ref Guid riid, out IntPtr ppvObject);

        private static Guid IID_IUnknown = new Guid("00000000-0000-0000-C000-000000000046");
        private QueryService serviceProvider;

        public ServiceProvider(Microsoft.VisualStudio.OLE.Interop.IServiceProvider serviceProvider)
        {
            if (serviceProvider != null)
                this.serviceProvider = serviceProvider.QueryService;
        }

        public ServiceProvider(IOleServiceProvider serviceProvider)
        {
            if (serviceProvider != null)
                this.serviceProvider = serviceProvider.QueryService;
        }

        public object GetService(Type serviceType)
        {
            if (this.serviceProvider == null || serviceType == null)
                return null;

            Guid sid = serviceType.GUID;
            Guid iid = IID_IUnknown;
            IntPtr unknown;
            if (this.serviceProvider(ref sid, ref iid, out unknown) != 0 || unknown == IntPtr.Zero)
                return null;
            try
            {
                return Marshal.GetObjectForIUnknown(unknown);
            }
            finally
            {
                Marshal.Release(unknown);
            }
        }

        public void Dispose()
        {
            this.serviceProvider = null;
        }
    }
}
