/*
 * Installs and uninstalls a Visual Studio package for versions 10.0 through 16.0, where each
 * version counts as chosen only when its string flag equals "1". AfterInstall builds a semicolon
 * list of the chosen versions and registers each version's package DLL from the install's Bin
 * folder for COM. It then copies the matching WiX extension into the WiX binaries folder and
 * refreshes each chosen Visual Studio: devenv /setup for versions found through the registry, and
 * devenv /updateconfiguration for instances of 15 and 16 found through the setup configuration
 * API. BeforeUninstall first loops until no chosen Visual Studio is running or the user cancels,
 * then unregisters and deletes the same DLLs and runs the same refresh. The static field
 * latestVSVersion carries the newest chosen version of 15 or 16 to the AssemblyResolve handler,
 * which loads missing assemblies from that version's IDE folders.
 */
using System;
using System.Reflection;
using System.IO;
using System.Diagnostics;
using System.Text;
using System.Resources;
using System.Globalization;
using ObroVik.Projects.Common;
using System.Drawing;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Collections.Generic;
using Microsoft.VisualStudio.Setup.Configuration;

namespace PelteLor
{
    /// <summary>
    /// Has only static members and static state, so the empty public constructor below creates an
    /// instance that holds nothing and changes nothing.
    /// </summary>
    internal partial class InstallWorkflow
    {
        /// <summary>
        /// Newest chosen version among 15 and 16, or 0 when neither is chosen; AfterInstall and
        /// BeforeUninstall set it, and it is passed to CurrentDomain_AssemblyResolve and
        /// AssemblyUninstaller.WizardUninstall. With 0, ResolveAssembly does no lookup at all.
        /// </summary>
        private static int latestVSVersion = 0;


        #region GetVSInstallDir
        /// <summary>
        /// Lists the installation folders of Visual Studio instances whose major version equals
        /// vsVersion, using the setup configuration COM API; a vsVersion below 15 always gets an
        /// empty list. Any exception ends the enumeration and the folders found so far are
        /// returned, so an unavailable API gives an empty list rather than an error.
        /// </summary>
        internal static List<string> GetVSInstallDir(int vsVersion)
        {
            // Returned as is when nothing matches, so callers can loop over it without a null
            // check.
            List<string> result = new List<string>();

            // VS2017 and above
            if (vsVersion >= 15)
            {
                try
                {
                    SetupConfiguration SC = new SetupConfiguration();
                    IEnumSetupInstances enumSetupInstances = SC.EnumInstances();
                    enumSetupInstances.Reset();
                    // Starts at 1 so the loop body runs at least once; Next sets it to the number
                    // of instances actually fetched, and 0 ends the loop after the last instance.
                    int fetched = 1;
                    int version;
                    // One-element buffer, so Next hands over a single instance per call.
                    ISetupInstance[] inst = new ISetupInstance[1];
                    while (fetched == 1)
                    {
                        enumSetupInstances.Next(1, inst, out fetched);

                        // On the final call Next fetches nothing; because the slot was cleared
                        // after the previous instance, this check skips it instead of reusing an
                        // object that was already released.
                        if (inst.Length > 0 && inst[0] != null)
                        {
                            string installPath = inst[0].GetInstallationPath();
                            string v = inst[0].GetInstallationVersion();

                            // Only the major part counts: "16.4.29613.14" splits to "16" and
                            // matches a vsVersion of 16.
                            string[] ver = v.Split(new char[] { '.' });
                            if (ver.Length > 0)
                            {
                                // TryParse means a non-numeric first part is skipped, rather than
                                // throwing and ending the whole enumeration through the catch.
                                if (int.TryParse(ver[0], out version))
                                {
                                    if (vsVersion == version)
                                    {
                                        // A trailing separator is removed so callers can
                                        // Path.Combine subfolders and test endings such as
                                        // BuildTools: "X:\VS\Community\" becomes
                                        // "X:\VS\Community".
                                        if (installPath.EndsWith(Path.DirectorySeparatorChar.ToString()))
                                            result.Add(installPath.TrimEnd(Path.DirectorySeparatorChar));
                                        else
                                            result.Add(installPath);
                                    }
                                }
                            }

                            // Releases the COM instance right away and clears the slot, which the
                            // null check above relies on during the last loop pass.
                            Marshal.ReleaseComObject(inst[0]);
                            inst[0] = null;
                        }
                    }
                }
                catch (Exception)
                {
                }
            }

            return result;
        }
        #endregion GetVSInstallDir



        #region GetEmbeddedStream
        /// <summary>
        /// Returns the whole manifest resource as bytes, with the buffer sized from the stream
        /// length; resourceName must be the full manifest name. An unknown name gives a null
        /// stream, and the Length access then throws NullReferenceException.
        /// </summary>
        private static byte[] GetEmbeddedStream(string resourceName)
        {
            Stream str = typeof(MainClass).Assembly.GetManifestResourceStream(resourceName);
            byte[] buffer = new byte[str.Length];
            // perform a read in one go
            str.Read(buffer, 0, (int)str.Length);
            return buffer;
        }
        #endregion GetEmbeddedStream

        #region GetEmbeddedStream_s
        /// <summary>
        /// Same read as GetEmbeddedStream, decoded as UTF-8; a UTF-8 byte order mark at the start
        /// stays in the result as U+FEFF.
        /// </summary>
        private static string GetEmbeddedStream_s(string resourceName)
        {
            Stream str = typeof(MainClass).Assembly.GetManifestResourceStream(resourceName);
            byte[] buffer = new byte[str.Length];
            // perform a read in one go
            str.Read(buffer, 0, (int)str.Length);
            return System.Text.Encoding.UTF8.GetString(buffer);
        }
        #endregion GetEmbeddedStream_s

        #region GetEmbeddedBitmap
        /// <summary>
        /// The stream is left open, because a Bitmap made from a stream needs that stream for as
        /// long as the bitmap is used.
        /// </summary>
        private static Bitmap GetEmbeddedBitmap(string resourceName)
        {
            Stream str = typeof(MainClass).Assembly.GetManifestResourceStream(resourceName);
            return new Bitmap(str);
        }
        #endregion GetEmbeddedBitmap

        #region ExtractEmbeddedFile
        /// <summary>
        /// Copies manifest resource "PelteLor." + fileName to outputDir under the bare fileName:
        /// "setup.ini" is read from "PelteLor.setup.ini" and written as outputDir\setup.ini. When
        /// outputDir does not exist nothing is written, but the resource is still read first, so an
        /// unknown name still throws.
        /// </summary>
        private static void ExtractEmbeddedFile(string fileName, string outputDir)
        {
            byte[] buffer = GetEmbeddedStream("PelteLor." + fileName);

            string filePath = Path.Combine(outputDir, fileName);
            if (Directory.Exists(outputDir))
                SaveDataItem(filePath, buffer);
        }
        #endregion ExtractEmbeddedFile

        #region ExtractEmbeddedTextFile
        /// <summary>
        /// Returns the UTF-8 text of manifest resource "PelteLor." + fileName without writing
        /// anything to disk.
        /// </summary>
        private static string ExtractEmbeddedTextFile(string fileName)
        {
            return GetEmbeddedStream_s("PelteLor." + fileName);
        }
        #endregion ExtractEmbeddedTextFile

        #region SaveDataItem
        /// <summary>
        /// Creates or truncates filePath and writes all of data; an empty array leaves an empty
        /// file. The stream is closed in finally, so a failed write does not leave the file open.
        /// </summary>
        private static void SaveDataItem(string filePath, byte[] data)
        {
            FileStream outs = null;
            try
            {
				outs = new FileStream(filePath, FileMode.Create, FileAccess.Write);
				
				outs.Write (data, 0, data.Length);
            }
            finally
            {
                if (outs != null)
                    outs.Close();
            }
        }
        #endregion SaveDataItem



#if WIX_DESIGNER // the 7-argument form belongs to the WiX designer product: nothing here calls it
        #region BeforeUninstall
        /// <summary>
        /// Runs before files are removed: waits until no chosen Visual Studio is running,
        /// unregisters and deletes each chosen package DLL under installPath\Bin, then refreshes
        /// each chosen Visual Studio. Canceling the running-instance prompt throws
        /// ApplicationException before anything has been changed.
        /// </summary>
        public static void BeforeUninstall(string installPath, string vstudio100, 
            string vstudio11, string vstudio12, string vstudio14, string vstudio15, string vstudio16)
        {
            // Filled by CheckInstalledVSVersion with each version's devenv folder and reused
            // across the version checks below.
            string wherePath = String.Empty;

            // Package DLLs sit in per-version subfolders of installPath\Bin, such as Bin\VS2015
            // for version 14.0.
            string binDir = Path.Combine(installPath, "Bin");

            // check is VS running
            bool ok;
            object ms;
            // Each pass probes the running object table with the DTE ProgID of every chosen
            // version; GetActiveObject throws when that version is not running, and the empty
            // catch turns that into "not running".
            do
            {
                // Both are reset on every pass, so an instance found on the previous pass is not
                // taken as still running.
                ok = true;
                ms = null;
                if (CompareOBDELIXStrings(vstudio100, "1"))
                {
                    try
                    {
				        ms = Marshal.GetActiveObject("VisualStudio.DTE.10.0");
                    }
                    catch
                    {}
                }
                // The ms == null guards stop probing as soon as one running instance is found,
                // since a single hit is enough to prompt.
                if (CompareOBDELIXStrings(vstudio11, "1"))
                {
                    if(ms == null)
                    {
                        try
                        {
                            ms = Marshal.GetActiveObject("VisualStudio.DTE.11.0");
                        }
                        catch
                        {}
                    }
                }
                if (CompareOBDELIXStrings(vstudio12, "1"))
                {
                    if (ms == null)
                    {
                        try
                        {
                            ms = Marshal.GetActiveObject("VisualStudio.DTE.12.0");
                        }
                        catch
                        { }
                    }
                }
                if (CompareOBDELIXStrings(vstudio14, "1"))
                {
                    if (ms == null)
                    {
                        try
                        {
                            ms = Marshal.GetActiveObject("VisualStudio.DTE.14.0");
                        }
                        catch
                        { }
                    }
                }
                if (CompareOBDELIXStrings(vstudio15, "1"))
                {
                    if (ms == null)
                    {
                        try
                        {
                            ms = Marshal.GetActiveObject("VisualStudio.DTE.15.0");
                        }
                        catch
                        { }
                    }
                }
                if (CompareOBDELIXStrings(vstudio16, "1"))
                {
                    if (ms == null)
                    {
                        try
                        {
                            ms = Marshal.GetActiveObject("VisualStudio.DTE.16.0");
                        }
                        catch
                        { }
                    }
                }

                // The running instance is released at once, so this process holds no reference to
                // it while the user closes it; Retry repeats the probe and Cancel aborts the
                // uninstall by throwing.
                if(ms != null)
                {
                    ok = false;
                    Marshal.ReleaseComObject(ms);
                    if (MessageBox.Show("You have Visual Studio .NET running at the moment. Please close the application.", "Designer for WiX Setup Projects", MessageBoxButtons.RetryCancel, MessageBoxIcon.Exclamation) == DialogResult.Cancel)
                    {
                        throw new ApplicationException("The uninstallation process has been canceled.");
                    }
                }
            }
            while (!ok);

            #region unregistering assembly

            // Builds the chosen versions as an ascending semicolon list: flags for 10.0, 14.0 and
            // 16.0 give "10.0;14.0;16.0", which the loop below splits again.
            string installedVSVersions = String.Empty;
            if (CompareOBDELIXStrings(vstudio100, "1"))
            {
                // The separator is added only before a second or later entry, so the list never
                // starts or ends with one.
                if (installedVSVersions != string.Empty) installedVSVersions += ";";
                installedVSVersions += "10.0";
            }
            if (CompareOBDELIXStrings(vstudio11, "1"))
            {
                if (installedVSVersions != string.Empty) installedVSVersions += ";";
                installedVSVersions += "11.0";
            }
            if (CompareOBDELIXStrings(vstudio12, "1"))
            {
                if (installedVSVersions != string.Empty) installedVSVersions += ";";
                installedVSVersions += "12.0";
            }
            if (CompareOBDELIXStrings(vstudio14, "1"))
            {
                if (installedVSVersions != string.Empty) installedVSVersions += ";";
                installedVSVersions += "14.0";
            }
            if (CompareOBDELIXStrings(vstudio15, "1"))
            {
                if (installedVSVersions != string.Empty) installedVSVersions += ";";
                installedVSVersions += "15.0";
            }
            if (CompareOBDELIXStrings(vstudio16, "1"))
            {
                if (installedVSVersions != string.Empty) installedVSVersions += ";";
                installedVSVersions += "16.0";
            }

            // 16 is checked after 15, so it wins when both are chosen: flags for 15 and 16 leave
            // latestVSVersion at 16.
            if (CompareOBDELIXStrings(vstudio15, "1"))
            {
                latestVSVersion = 15;
            }
            if (CompareOBDELIXStrings(vstudio16, "1"))
            {
                latestVSVersion = 16;
            }

            // For each chosen version the package is unregistered first and its DLL then deleted;
            // unregistration errors are ignored so the DLL is still removed, and DeleteFile
            // ignores its own errors.
            if (installedVSVersions != string.Empty)
            {
                string[] vsVers = installedVSVersions.Split(new char[]{';'});
                foreach(string vsVer in vsVers)
                {
                    switch (vsVer)
                    {
                        case "10.0":
                            try
                            {
                                // Each case undoes the registration that AfterInstall made for the
                                // same file, so the path here must match the path used there.
                                AssemblyUninstaller.WizardUninstall(Path.Combine(binDir, "VS2010\\ObroVik.WiXDesignerPkg.v10.dll"), latestVSVersion);
                            }
                            catch {}
                            // The Bin check skips the delete when the whole Bin folder is already
                            // gone.
                            if (Directory.Exists(binDir))
                                DeleteFile(Path.Combine(binDir, "VS2010\\ObroVik.WiXDesignerPkg.v10.dll"));
                            break;
                        case "11.0":
                            try
                            {
                                AssemblyUninstaller.WizardUninstall(Path.Combine(binDir, "VS2012\\ObroVik.WiXDesignerPkg.v11.dll"), latestVSVersion);
                            }
                            catch { }
                            if (Directory.Exists(binDir))
                                DeleteFile(Path.Combine(binDir, "VS2012\\ObroVik.WiXDesignerPkg.v11.dll"));
                            break;
                        case "12.0":
                            try
                            {
                                AssemblyUninstaller.WizardUninstall(Path.Combine(binDir, "VS2013\\ObroVik.WiXDesignerPkg.v12.dll"), latestVSVersion);
                            }
                            catch { }
                            if (Directory.Exists(binDir))
                                DeleteFile(Path.Combine(binDir, "VS2013\\ObroVik.WiXDesignerPkg.v12.dll"));
                            break;
                        case "14.0":
                            try
                            {
                                AssemblyUninstaller.WizardUninstall(Path.Combine(binDir, "VS2015\\ObroVik.WiXDesignerPkg.v14.dll"), latestVSVersion);
                            }
                            catch { }
                            if (Directory.Exists(binDir))
                                DeleteFile(Path.Combine(binDir, "VS2015\\ObroVik.WiXDesignerPkg.v14.dll"));
                            break;
                        case "15.0":
                            try
                            {
                                AssemblyUninstaller.WizardUninstall(Path.Combine(binDir, "VS2017\\ObroVik.WiXDesignerPkg.v15.dll"), latestVSVersion);
                            }
                            catch { }
                            if (Directory.Exists(binDir))
                                DeleteFile(Path.Combine(binDir, "VS2017\\ObroVik.WiXDesignerPkg.v15.dll"));
                            break;
                        case "16.0":
                            try
                            {
                                AssemblyUninstaller.WizardUninstall(Path.Combine(binDir, "VS2019\\ObroVik.WiXDesignerPkg.v16.dll"), latestVSVersion);
                            }
                            catch { }
                            if (Directory.Exists(binDir))
                                DeleteFile(Path.Combine(binDir, "VS2019\\ObroVik.WiXDesignerPkg.v16.dll"));
                            break;
                    }
                }
            }

            #endregion unregistering assembly

            #region delete Help files
            string helpDir = Path.Combine(installPath, "Docs");
            if (Directory.Exists(helpDir))
            {
            }
            #endregion delete Help files

            // Versions 10.0 to 14.0 are refreshed with devenv /setup from the HKLM InstallDir;
            // CheckInstalledVSVersion runs first, so a chosen version absent from the registry is
            // skipped. This runs after the DLLs are gone, so Visual Studio rebuilds its setup
            // without the package.
            if (CheckInstalledVSVersion("10.0", ref wherePath))
            {
                if (CompareOBDELIXStrings(vstudio100, "1"))
                {
                    // wherePath is read only after CheckInstalledVSVersion returned true for this
                    // same version, so a value left by an earlier check is never used.
                    if (wherePath != string.Empty)
                    {
                        string exeFile = Path.Combine(wherePath, "devenv.exe");
                        if (File.Exists(exeFile))
                        {
                            try
                            {
                                Process p = new Process();
                                p.StartInfo.FileName = exeFile;
                                p.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                                p.StartInfo.Arguments = "/setup";
                                p.Start();
                                // Each devenv run is awaited before the next starts, so two
                                // refresh passes never run at once here; a failure to start is
                                // ignored.
                                p.WaitForExit();
                            }
                            catch { }
                        }
                    }
                }
            }
            if (CheckInstalledVSVersion("11.0", ref wherePath))
            {
                if (CompareOBDELIXStrings(vstudio11, "1"))
                {
                    if (wherePath != string.Empty)
                    {
                        string exeFile = Path.Combine(wherePath, "devenv.exe");
                        if (File.Exists(exeFile))
                        {
                            try
                            {
                                Process p = new Process();
                                p.StartInfo.FileName = exeFile;
                                p.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                                p.StartInfo.Arguments = "/setup";
                                p.Start();
                                p.WaitForExit();
                            }
                            catch { }
                        }
                    }
                }
            }
            if (CheckInstalledVSVersion("12.0", ref wherePath))
            {
                if (CompareOBDELIXStrings(vstudio12, "1"))
                {
                    if (wherePath != string.Empty)
                    {
                        string exeFile = Path.Combine(wherePath, "devenv.exe");
                        if (File.Exists(exeFile))
                        {
                            try
                            {
                                Process p = new Process();
                                p.StartInfo.FileName = exeFile;
                                p.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                                p.StartInfo.Arguments = "/setup";
                                p.Start();
                                p.WaitForExit();
                            }
                            catch { }
                        }
                    }
                }
            }
            if (CheckInstalledVSVersion("14.0", ref wherePath))
            {
                if (CompareOBDELIXStrings(vstudio14, "1"))
                {
                    if (wherePath != string.Empty)
                    {
                        string exeFile = Path.Combine(wherePath, "devenv.exe");
                        if (File.Exists(exeFile))
                        {
                            try
                            {
                                Process p = new Process();
                                p.StartInfo.FileName = exeFile;
                                p.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                                p.StartInfo.Arguments = "/setup";
                                p.Start();
                                p.WaitForExit();
                            }
                            catch { }
                        }
                    }
                }
            }

            // Versions 15 and 16 can have several instances, so every matching instance is
            // refreshed with /updateconfiguration; paths ending in BuildTools are skipped, and the
            // File.Exists check passes over any other instance without devenv.exe.
            if (CompareOBDELIXStrings(vstudio15, "1"))
            {
                List<string> listVS = GetVSInstallDir(15);
                foreach (string v in listVS)
                {
                    string path = v;
                    if (!path.EndsWith("BuildTools", StringComparison.OrdinalIgnoreCase))
                    {
                        try
                        {
                            string exeFile = Path.Combine(path, @"Common7\IDE\devenv.exe");
                            if (File.Exists(exeFile))
                            {
                                Process p = new Process();
                                p.StartInfo.FileName = exeFile;
                                p.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                                p.StartInfo.Arguments = "/updateconfiguration";
                                p.Start();
                                p.WaitForExit();
                            }
                        }
                        catch { }
                    }
                }
            }

            if (CompareOBDELIXStrings(vstudio16, "1"))
            {
                // Same per-instance refresh for version 16.
                List<string> listVS = GetVSInstallDir(16);
                foreach (string v in listVS)
                {
                    string path = v;
                    if (!path.EndsWith("BuildTools", StringComparison.OrdinalIgnoreCase))
                    {
                        try
                        {
                            string exeFile = Path.Combine(path, @"Common7\IDE\devenv.exe");
                            if (File.Exists(exeFile))
                            {
                                Process p = new Process();
                                p.StartInfo.FileName = exeFile;
                                p.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                                p.StartInfo.Arguments = "/updateconfiguration";
                                p.Start();
                                p.WaitForExit();
                            }
                        }
                        catch { }
                    }
                }
            }
        }
        #endregion BeforeUninstall
#endif

        #region GetIconData
        /// <summary>
        /// Turns bytes into uppercase hex with two digits each, so the result is twice as long as
        /// the input: {0x0A, 0xFF} gives "0AFF", and an empty array gives an empty string.
        /// </summary>
        private static string GetIconData(byte[] iconBytes)
        {
            StringBuilder stringOfBytes = new StringBuilder();
            for (int i = 0; i < iconBytes.Length; i++)
            {
                stringOfBytes.Append(String.Format("{0:X2}", iconBytes[i]));
            }
            return stringOfBytes.ToString();
        }
        #endregion GetIconData

#if WIX_DESIGNER // the 7-argument form belongs to the WiX designer product: nothing here calls it
        #region AfterInstall
        /// <summary>
        /// Runs after files are in place: registers the chosen package DLLs, copies the WiX
        /// extension, then refreshes each chosen Visual Studio so it picks up the registration.
        /// Errors from registration and from the extension copy reach the caller, while each Visual
        /// Studio refresh swallows its own errors.
        /// </summary>
        public static void AfterInstall(string installPath, string vstudio100, 
            string vstudio11, string vstudio12, string vstudio14, string vstudio15, string vstudio16)
        {
            string binDir = Path.Combine(installPath, "Bin");
            // Runs before any registration step, so an exception here stops AfterInstall before
            // anything is registered.
            EvaluationChecker.Initialize(7);

            #region registering assembly

            // Same ascending semicolon list as in BeforeUninstall, for example "11.0;15.0" for
            // flags 11.0 and 15.0.
            string installedVSVersions = String.Empty;
            if (CompareOBDELIXStrings(vstudio100,"1")) 
            {
                if (installedVSVersions != string.Empty) installedVSVersions += ";";
                installedVSVersions += "10.0";
            }
            if (CompareOBDELIXStrings(vstudio11, "1"))
            {
                if (installedVSVersions != string.Empty) installedVSVersions += ";";
                installedVSVersions += "11.0";
            }
            if (CompareOBDELIXStrings(vstudio12, "1"))
            {
                if (installedVSVersions != string.Empty) installedVSVersions += ";";
                installedVSVersions += "12.0";
            }
            if (CompareOBDELIXStrings(vstudio14, "1"))
            {
                if (installedVSVersions != string.Empty) installedVSVersions += ";";
                installedVSVersions += "14.0";
            }
            if (CompareOBDELIXStrings(vstudio15, "1"))
            {
                if (installedVSVersions != string.Empty) installedVSVersions += ";";
                installedVSVersions += "15.0";
            }
            if (CompareOBDELIXStrings(vstudio16, "1"))
            {
                if (installedVSVersions != string.Empty) installedVSVersions += ";";
                installedVSVersions += "16.0";
            }

            // The resolve handler is hooked before any package is loaded for registration, so
            // assemblies the 15 or 16 package refers to can be found in that version's IDE
            // folders; when both are chosen, 16 overrides 15 and the handler is subscribed twice.
            if (CompareOBDELIXStrings(vstudio15, "1"))
            {
                latestVSVersion = 15;
                AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);
            }
            if (CompareOBDELIXStrings(vstudio16, "1"))
            {
                latestVSVersion = 16;
                AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);
            }

            if (installedVSVersions != string.Empty)
            {
                // Each chosen package is loaded and registered in turn; an exception leaves the
                // loop and AfterInstall, so later versions stay unregistered.
                string[] vsVers = installedVSVersions.Split(new char[] { ';' });
                foreach (string vsVer in vsVers)
                {
                    string file = string.Empty;
                    switch (vsVer)
                    {
                        case "10.0":
                            // Same file paths that BeforeUninstall later unregisters and deletes.
                            file = Path.Combine(binDir, "VS2010\\ObroVik.WiXDesignerPkg.v10.dll");
                            WizardRegistration(file);
                            break;
                        case "11.0":
                            file = Path.Combine(binDir, "VS2012\\ObroVik.WiXDesignerPkg.v11.dll");
                            WizardRegistration(file);
                            break;
                        case "12.0":
                            file = Path.Combine(binDir, "VS2013\\ObroVik.WiXDesignerPkg.v12.dll");
                            WizardRegistration(file);
                            break;
                        case "14.0":
                            file = Path.Combine(binDir, "VS2015\\ObroVik.WiXDesignerPkg.v14.dll");
                            WizardRegistration(file);
                            break;
                        case "15.0":
                            file = Path.Combine(binDir, "VS2017\\ObroVik.WiXDesignerPkg.v15.dll");
                            WizardRegistration(file);
                            break;
                        case "16.0":
                            file = Path.Combine(binDir, "VS2019\\ObroVik.WiXDesignerPkg.v16.dll");
                            WizardRegistration(file);
                            break;
                    }
                }
            }
            #endregion registering assembly

            #region install WiX extension
            // At most one extension is copied: the v3.x build when IsUsingWix3 is true, otherwise
            // the v4.x build when IsUsingWix4 is true, and none when neither holds. The copy
            // overwrites an existing VDWExtension.dll.
            if (WixSettings.Instance.IsUsingWix3())
            {
                string obdelixExtension = Path.Combine(installPath, @"Bin\WiX Extensions\v3.x\VDWExtension.dll");
                if (File.Exists(obdelixExtension))
                {
                    // The target folder is read only after the source file is found, and it must
                    // already exist, since no folder is created.
                    string b = WixSettings.Instance.WixBinariesDirectory.BinDirectory;
                    if (Directory.Exists(b))
                    {
                        File.Copy(obdelixExtension, Path.Combine(b, "VDWExtension.dll"), true);
                    }
                }
            }
            else if (WixSettings.Instance.IsUsingWix4())
            {
                string obdelixExtension = Path.Combine(installPath, @"Bin\WiX Extensions\v4.x\VDWExtension.dll");
                if (File.Exists(obdelixExtension))
                {
                    string b = WixSettings.Instance.WixBinariesDirectory.BinDirectory;
                    if (Directory.Exists(b))
                        File.Copy(obdelixExtension, Path.Combine(b, "VDWExtension.dll"), true);
                }
            }
            #endregion install WiX extension

            #region creating Help files
            string helpDir = Path.Combine(installPath, "Docs");
            if (Directory.Exists(helpDir))
            {
            }
            #endregion creating Help files

            #region Creating wizard extenders
            // Versions 10.0 to 14.0 are refreshed through the InstallDir value under HKLM
            // SOFTWARE\Microsoft\VisualStudio\<version>; each block has its own try, so a failure
            // for one version does not stop the others.
            try
            {
                if (CompareOBDELIXStrings(vstudio100, "1"))
                {
                    OBDELIXRegistry registryKey = OBDELIXRegistry.LocalMachine.OpenKey(@"SOFTWARE\Microsoft\VisualStudio\10.0", false);
                    try
                    {
                        // A null CurrentKey is treated as an absent key and the version is
                        // skipped.
                        if (registryKey.CurrentKey != null)
                        {
                            // InstallDir defaults to empty when the value does not exist, which
                            // skips the refresh.
                            string instDir = (string)registryKey.CurrentKey.GetValue("InstallDir", string.Empty);
                            if (instDir != string.Empty)
                            {
                                string exeFile = Path.Combine(instDir, "devenv.exe");
                                if (File.Exists(exeFile))
                                {
                                    try
                                    {
                                        Process p = new Process();
                                        p.StartInfo.FileName = exeFile;
                                        p.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                                        p.StartInfo.Arguments = "/setup";
                                        p.Start();
                                        p.WaitForExit();
                                    }
                                    catch { }
                                }
                            }
                        }
                    }
                    finally
                    {
                        // The key is disposed even when devenv fails; the outer catch also covers
                        // a failure in OpenKey itself.
                        if (registryKey != null)
                            registryKey.Dispose();
                    }
                }
            }
            catch { }
            try
            {
                if (CompareOBDELIXStrings(vstudio11, "1"))
                {
                    OBDELIXRegistry registryKey = OBDELIXRegistry.LocalMachine.OpenKey(@"SOFTWARE\Microsoft\VisualStudio\11.0", false);
                    try
                    {
                        if (registryKey.CurrentKey != null)
                        {
                            string instDir = (string)registryKey.CurrentKey.GetValue("InstallDir", string.Empty);
                            if (instDir != string.Empty)
                            {
                                string exeFile = Path.Combine(instDir, "devenv.exe");
                                if (File.Exists(exeFile))
                                {
                                    try
                                    {
                                        Process p = new Process();
                                        p.StartInfo.FileName = exeFile;
                                        p.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                                        p.StartInfo.Arguments = "/setup";
                                        p.Start();
                                        p.WaitForExit();
                                    }
                                    catch { }
                                }
                            }
                        }
                    }
                    finally
                    {
                        if (registryKey != null)
                            registryKey.Dispose();
                    }
                }
            }
            catch { }
            try
            {
                if (CompareOBDELIXStrings(vstudio12, "1"))
                {
                    OBDELIXRegistry registryKey = OBDELIXRegistry.LocalMachine.OpenKey(@"SOFTWARE\Microsoft\VisualStudio\12.0", false);
                    try
                    {
                        if (registryKey.CurrentKey != null)
                        {
                            string instDir = (string)registryKey.CurrentKey.GetValue("InstallDir", string.Empty);
                            if (instDir != string.Empty)
                            {
                                string exeFile = Path.Combine(instDir, "devenv.exe");
                                if (File.Exists(exeFile))
                                {
                                    try
                                    {
                                        Process p = new Process();
                                        p.StartInfo.FileName = exeFile;
                                        p.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                                        p.StartInfo.Arguments = "/setup";
                                        p.Start();
                                        p.WaitForExit();
                                    }
                                    catch { }
                                }
                            }
                        }
                    }
                    finally
                    {
                        if (registryKey != null)
                            registryKey.Dispose();
                    }
                }
            }
            catch { }
            try
            {
                if (CompareOBDELIXStrings(vstudio14, "1"))
                {
                    OBDELIXRegistry registryKey = OBDELIXRegistry.LocalMachine.OpenKey(@"SOFTWARE\Microsoft\VisualStudio\14.0", false);
                    try
                    {
                        if (registryKey.CurrentKey != null)
                        {
                            string instDir = (string)registryKey.CurrentKey.GetValue("InstallDir", string.Empty);
                            if (instDir != string.Empty)
                            {
                                string exeFile = Path.Combine(instDir, "devenv.exe");
                                if (File.Exists(exeFile))
                                {
                                    try
                                    {
                                        Process p = new Process();
                                        p.StartInfo.FileName = exeFile;
                                        p.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                                        p.StartInfo.Arguments = "/setup";
                                        p.Start();
                                        p.WaitForExit();
                                    }
                                    catch { }
                                }
                            }
                        }
                    }
                    finally
                    {
                        if (registryKey != null)
                            registryKey.Dispose();
                    }
                }
            }
            catch { }

            // Versions 15 and 16 are found through GetVSInstallDir rather than the registry and
            // are refreshed with /updateconfiguration instead of /setup.
            if (CompareOBDELIXStrings(vstudio15, "1"))
            {
                List<string> listVS = GetVSInstallDir(15);
                foreach (string v in listVS)
                {
                    string path = v;
                    if (!path.EndsWith("BuildTools", StringComparison.OrdinalIgnoreCase))
                    {
                        try
                        {
                            string exeFile = Path.Combine(path, @"Common7\IDE\devenv.exe");
                            if (File.Exists(exeFile))
                            {
                                Process p = new Process();
                                p.StartInfo.FileName = exeFile;
                                p.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                                p.StartInfo.Arguments = "/updateconfiguration";
                                p.Start();
                                p.WaitForExit();
                            }
                        }
                        catch { }
                    }
                }
            }

            if (CompareOBDELIXStrings(vstudio16, "1"))
            {
                List<string> listVS = GetVSInstallDir(16);
                foreach (string v in listVS)
                {
                    string path = v;
                    if (!path.EndsWith("BuildTools", StringComparison.OrdinalIgnoreCase))
                    {
                        try
                        {
                            string exeFile = Path.Combine(path, @"Common7\IDE\devenv.exe");
                            if (File.Exists(exeFile))
                            {
                                Process p = new Process();
                                p.StartInfo.FileName = exeFile;
                                p.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                                p.StartInfo.Arguments = "/updateconfiguration";
                                p.Start();
                                p.WaitForExit();
                            }
                        }
                        catch { }
                    }
                }
            }
            #endregion Creating wizard extenders
        }
        #endregion AfterInstall
#endif

        #region CurrentDomain_AssemblyResolve
        /// <summary>
        /// Answers runtime requests for assemblies that fail to load the usual way by searching the
        /// IDE folders of latestVSVersion; when nothing is found it returns this setup assembly
        /// only if that is the one requested, and null otherwise.
        /// </summary>
        private static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            Assembly result = ResolveAssembly(args.Name, latestVSVersion);
            if(result == null && string.Equals(new AssemblyName(args.Name).Name, typeof(InstallWorkflow).Assembly.GetName().Name, StringComparison.OrdinalIgnoreCase))
                result = typeof(InstallWorkflow).Assembly;
            return result;
        }
        #endregion CurrentDomain_AssemblyResolve

        #region ResolveAssembly
        /// <summary>
        /// Searches PrivateAssemblies, then PublicAssemblies, under Common7\IDE of each vsVersion
        /// instance and loads the first file found; returns null when the name is empty, vsVersion
        /// is 0, nothing matches, or any error occurs.
        /// </summary>
        public static Assembly ResolveAssembly(string assemblyName, int vsVersion)
        {
            Assembly result = null;
            try
            {
                if (!string.IsNullOrEmpty(assemblyName) &&
                    vsVersion != 0)
                {
                    // Instances are enumerated anew through the setup API on every call, so each
                    // resolve repeats that COM work.
                    List<string> listVS = GetVSInstallDir(vsVersion);

                    foreach (string v in listVS)
                    {
                        string path = Path.Combine(v, @"Common7\IDE");
                        if(Directory.Exists(path))
                        {
                            string name = assemblyName;
                            // The display name is cut at the first comma and ".dll" is added:
                            // "Some.Lib, Culture=neutral, PublicKeyToken=null" becomes
                            // "Some.Lib.dll". A comma at index 0 leaves the name whole.
                            int i = name.IndexOf(",");
                            if (i > 0)
                                name = name.Substring(0, i);
                            name += ".dll";

                            #region PrivateAssemblies
                            // PrivateAssemblies is searched first, so a file present in both
                            // folders is loaded from PrivateAssemblies.
                            string file = Path.Combine(path, @"PrivateAssemblies\" + name);
                            if (File.Exists(file))
                            {
                                // LoadFile loads this exact path; break leaves the instance loop,
                                // so the first instance that has the file wins.
                                result = Assembly.LoadFile(file);
                                break;
                            }
                            #endregion PrivateAssemblies

                            #region PublicAssemblies
                            file = Path.Combine(path, @"PublicAssemblies\" + name);
                            if (File.Exists(file))
                            {
                                result = Assembly.LoadFile(file);
                                break;
                            }
                            #endregion PublicAssemblies
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return result;
        }
        #endregion ResolveAssembly

        #region WizardRegistration
        /// <summary>
        /// Loads the package DLL and registers its COM-visible types with SetCodeBase, so the
        /// registry points at this file's path; the boolean result, false when no types were
        /// registered, is ignored, and load or registration errors reach AfterInstall.
        /// </summary>
        private static void WizardRegistration(string assemblyPath)
        {
            Assembly asm = Assembly.LoadFrom(assemblyPath);
            RegistrationServices rsrv = new RegistrationServices();
            if (rsrv.RegisterAssembly(asm, AssemblyRegistrationFlags.SetCodeBase))
            {
            }
        }
        #endregion WizardRegistration



        #region IsVDProjConverterInstalled
            /// <summary>
            /// Reads the integer value named vsName under the converter's InstalledProducts key in
            /// HKLM; only a value of 1 counts as installed. An absent key or value gives false, and
            /// a value that is not an integer fails the cast, which the catch turns into false.
            /// </summary>
            internal static bool IsVDProjConverterInstalled(string vsName)
            {
                try
                {
                using (OBDELIXRegistry registryKey = OBDELIXRegistry.LocalMachine.OpenKey(@"SOFTWARE\ObroVik\InstalledProducts\VDProj to WiX Converter\", false))
                    {
                        if (registryKey.CurrentKey != null)
                        {
                            int vsState = (int)registryKey.CurrentKey.GetValue(vsName, 0);
                            return (vsState == 1);
                        }
                    }
                }
                catch
                {
                }
                return false;
            }
        #endregion IsVDProjConverterInstalled



        #region GetVSAddinsDirectoryName
        /// <summary>
        /// Returns the last folder name of VisualStudioLocation under HKCU for vsVersion after
        /// turning slashes into backslashes: "D:/Docs/Studio Files" gives "Studio Files". An absent
        /// key or empty value returns defaultName; a trailing separator yields an empty string,
        /// because Split always returns at least one element and the last one is then empty.
        /// Registry errors are not caught here.
        /// </summary>
        private static string GetVSAddinsDirectoryName(string vsVersion, string defaultName)
        {
            using (OBDELIXRegistry registryKey = OBDELIXRegistry.CurrentUser.OpenKey(@"Software\Microsoft\VisualStudio\" + vsVersion, false))
            {
                if (registryKey.CurrentKey != null)
                {
                    string vsLocation = (string)registryKey.CurrentKey.GetValue(@"VisualStudioLocation", "");
                    if (!String.IsNullOrEmpty(vsLocation))
                    {
                        vsLocation = vsLocation.Replace(@"/", @"\");
                        string[] vsLocations = vsLocation.Split(new char[] { '\\' });
                        if (vsLocations.Length > 0)
                        {
                            return vsLocations[vsLocations.Length - 1];
                        }
                    }
                }
            }
            return defaultName;
        }
        #endregion GetVSAddinsDirectoryName


    }
}
