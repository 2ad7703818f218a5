/*
 * Gets managed services out of Visual Studio's OLE service provider: the service type's GUID is
 * both the service id and the interface asked for.
 */
using System;
using System.Runtime.InteropServices;
using IOleServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;

namespace ObroVik.Design
{
    internal class ServiceProvider : IServiceProvider, IDisposable
    {
        private static Guid IID_IUnknown = new Guid("00000000-0000-0000-C000-000000000046");
        private IOleServiceProvider serviceProvider;

        public ServiceProvider(IOleServiceProvider serviceProvider)
        {
            this.serviceProvider = serviceProvider;
        }

        public object GetService(Type serviceType)
        {
            if (this.serviceProvider == null || serviceType == null)
                return null;

            Guid sid = serviceType.GUID;
            Guid iid = IID_IUnknown;
            IntPtr unknown;
            if (this.serviceProvider.QueryService(ref sid, ref iid, out unknown) != 0 || unknown == IntPtr.Zero)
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
