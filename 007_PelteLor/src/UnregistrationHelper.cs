/*
 * Unregisters a .NET assembly that is loaded from a file path, and cleans up what it left behind.
 * WizardUnregister only removes the assembly's COM registration. AssemblyUnregister first reads a
 * reference count keyed by the assembly's full name plus its processor architecture. When that
 * count is at most one, it unregisters the type library, deletes the assembly's shared folder and
 * any parent folders left empty, and removes the COM registration. It removes the assembly from
 * the cache when the count is positive, and always tries to delete its installed-product registry
 * subkey.
 */
using System;
using System.IO;
using System.Security;

using System.Reflection;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using ObroVik.Projects.Common;

namespace PelteLor
{
    /// <summary>
    /// Deriving from MarshalByRefObject lets callers in another application domain use an instance
    /// by reference.
    /// </summary>
    class UnregistrationHelper : MarshalByRefObject
    {
        /// <summary>
        /// With PreserveSig false, a failing HRESULT is thrown as an exception instead of being
        /// returned.
        /// </summary>
        [DllImport("oleaut32.dll", CharSet = CharSet.Unicode, PreserveSig = false)]
        private static extern void UnRegisterTypeLib(
            ref Guid g, ushort wVerMajor, ushort wVerMinor, int LCID,
            System.Runtime.InteropServices.ComTypes.SYSKIND syskind);


        public UnregistrationHelper()
        {
        }

        /// <summary>
        /// Answering Yes returns normally so work goes on; answering No throws an exception with
        /// the original message, which ends the caller's operation.
        /// </summary>
        private void DoErrorQuestion(string message, string source)
        {
            if (DialogResult.No == MessageBox.Show(message + " Click 'Yes' to continue.", source,
                MessageBoxButtons.YesNo, MessageBoxIcon.Error)
                )
            {
                throw new Exception(message);
            }
        }

        public void WizardUnregister(string fileName)
        {
            // A missing or invalid file throws here, before any cleanup has run.
            Assembly assembly = Assembly.LoadFrom(fileName);

            System.Runtime.InteropServices.RegistrationServices regSvcs =
                new System.Runtime.InteropServices.RegistrationServices();

            regSvcs.UnregisterAssembly(assembly);
        }

        public void AssemblyUnregister(string fileName)
        {
            Assembly assembly = Assembly.LoadFrom(fileName);

            #region GAC
            // Stays 0 if the lookup throws, which sends the code down the full-cleanup branch and
            // skips cache removal.
            int refCount = 0;
            try
            {
                refCount = GACInstall.GetReferenceCount(assembly.FullName + ", processorArchitecture=" + assembly.GetName().ProcessorArchitecture.ToString());
            }
            catch 
            {
            }
            #endregion

            // A count of 1 gives 0 and a count of 0 gives -1, so shared resources are removed in
            // both cases; a count of 2 gives 1 and leaves them in place.
            if (refCount - 1 <= 0)
            {
                Guid tlbId = Marshal.GetTypeLibGuidForAssembly(assembly);
                try
                {
                    UnRegisterTypeLib(ref tlbId, (ushort)assembly.GetName().Version.Major,
                        (ushort)assembly.GetName().Version.Minor, 0,
                        System.Runtime.InteropServices.ComTypes.SYSKIND.SYS_WIN32);
                }
                catch
                {
                }

                #region Util
                string CommonProgramFilesDir;
                string path;
                try
                {
                    CommonProgramFilesDir = Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles);

                    path = Path.Combine(CommonProgramFilesDir, 
                        @"ObroVik\ObroVik for Internet Explorer and .NET\" + assembly.FullName);
                    // The assembly's own folder is deleted recursively, but each parent is deleted
                    // only when empty; if a parent is absent, the enumeration throws and the catch
                    // skips the remaining steps.
                    if (Directory.Exists(path)) Directory.Delete(path, true);

                    path = Path.Combine(CommonProgramFilesDir, @"ObroVik\ObroVik for Internet Explorer and .NET");
                    if (Directory.GetFiles(path).Length == 0 && Directory.GetDirectories(path).Length == 0) Directory.Delete(path);
         
                    path = Path.Combine(CommonProgramFilesDir, @"ObroVik");
                    if (Directory.GetFiles(path).Length == 0 && Directory.GetDirectories(path).Length == 0) Directory.Delete(path);
                }
                catch
                {
                }
                #endregion

                System.Runtime.InteropServices.RegistrationServices regSvcs =
                    new System.Runtime.InteropServices.RegistrationServices();

                regSvcs.UnregisterAssembly(assembly);
            }

            // With a count of exactly 1, both this branch and the cleanup branch above run.
            if (refCount > 0) 
            {
                GACInstall.RemoveAssemblyFromCache(
                    assembly.FullName + ", processorArchitecture=" + assembly.GetName().ProcessorArchitecture.ToString(), fileName);
            }

#region InstalledProducts
            try
            {
                // The key is opened writable because a subkey is deleted from it; any failure is
                // swallowed so uninstalling still completes.
                using (OBDELIXRegistry regKey = OBDELIXRegistry.LocalMachine.OpenKey(
                    @"SOFTWARE\ObroVik\InstalledProducts\ObroVik for Internet Explorer and .NET\", true))
                {
                    if (regKey.CurrentKey != null)
                        regKey.CurrentKey.DeleteSubKey(assembly.FullName);
                }
            }
            catch
            {
            }
#endregion
        }

    }
}
