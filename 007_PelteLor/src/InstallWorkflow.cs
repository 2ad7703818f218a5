/*
 * Drives the setup and removal steps of a browser-extension toolkit from a setup program, using
 * the registry, the file system, COM registration and the global assembly cache. AfterInstall
 * first checks the leading bytes of the main library. It then registers each library for COM and
 * in the assembly cache, registers the help catalog with the help tool of every flagged
 * environment version, and runs each flagged environment with /setup. BeforeUninstall blocks while
 * a flagged environment is running, then removes the libraries, the cache folders and the help
 * catalog, runs /setup again and deletes the main library. Both entry points take the install root
 * and four flags, one for each of the environment versions 10.0, 11.0, 12.0 and 14.0, and a
 * version's steps run only when its flag equals "1". The other helpers rewrite line-based config
 * files, probe the registry for installed environment versions and rewrite COM server paths.
 */
using System;
using System.IO;
using System.Resources;
using System.Diagnostics;
using System.Windows.Forms;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Globalization;
using ObroVik.Projects.Common;

namespace PelteLor
{
	#region Install/Uninstall support utilities

	/// <summary>
	/// All work is done by static members, so the instance constructor sets nothing up; the only
	/// shared state is the comparison culture and the static source file array.
	/// </summary>
	internal partial class InstallWorkflow
	{
		const string resSubDir = @"Bin\Package\VS2005\1033\ObroVik.IEWizardUI.dll";

		/// <summary>
		/// PreserveSig = false turns a failing HRESULT from RegisterTypeLib into an exception, so a
		/// failed type library registration ends AssemblyRegistration and with it the rest of
		/// AfterInstall.
		/// </summary>
		[DllImport("oleaut32.dll", CharSet = CharSet.Unicode, PreserveSig = false)]
		static extern void RegisterTypeLib(System.Runtime.InteropServices.ComTypes.ITypeLib ptlib, 
			[MarshalAs(UnmanagedType.LPWStr)] string szFullPath, [MarshalAs(UnmanagedType.LPWStr)] string szHelpDir);

		/// <summary>
		/// The invariant culture keeps every case-insensitive comparison below independent of the
		/// machine's culture, so flag checks and line matching behave the same on every system.
		/// </summary>
		private static CultureInfo wizardLocalization = CultureInfo.InvariantCulture;

		public InstallWorkflow()
		{
		}

		/// <summary>
		/// Reads the value stored under name in the resource set called resource, inside
		/// MainClass's assembly, and writes it to fileName, creating the file or truncating an
		/// existing one. The cast requires the stored value to be a byte array. The stream is
		/// closed in finally so a failed write doesn't leave the file open.
		/// </summary>
		public static void ExtractResource(string resource, string name, string fileName)
		{
			FileStream stream1 = null;
			ResourceManager resManager = new ResourceManager(resource, typeof(MainClass).Assembly);
			byte[] buffer1 = (byte[]) resManager.GetObject(name);
			try
			{
				stream1 = new FileStream(fileName, FileMode.Create);
				stream1.Write(buffer1, 0, buffer1.Length);
			}
			finally
			{
				if(stream1 != null)
					stream1.Close();
			}
		}

		/// <summary>
		/// Runs exeFile hidden with the given arguments and blocks until it exits; the exit code is
		/// never read. With setWorkingFolder the child starts in the executable's own folder, so
		/// C:\Tools\x.exe runs in C:\Tools. If the start fails, the finally block releases the
		/// Process object and the exception then reaches the caller, which is why every caller
		/// wraps this call in its own try.
		/// </summary>
		public static void ProcessFile(string exeFile, string commandLine, bool setWorkingFolder)
		{
			Process process = null;
			try
			{
				process = new Process();
				// Mono takes the file name as it is, so the quotes that Windows strips are taken off here.
				process.StartInfo.FileName = exeFile.Trim('"');
				if(setWorkingFolder)
					process.StartInfo.WorkingDirectory = Path.GetDirectoryName(exeFile);
				process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
				process.StartInfo.Arguments = commandLine;		
				process.Start();
				process.WaitForExit();
			}
			finally
			{
				if(process != null)
				{
					process.Close();
					process.Dispose();
				}
			}
		}

		/// <summary>
		/// Case-insensitive equality under the invariant culture. A null flag compares unequal to
		/// "1", so an unset flag simply skips that version's steps.
		/// </summary>
		public static bool CompareOBDELIXStrings(string str1, string str2)
		{
			if(0 == String.Compare(str1, str2, true, wizardLocalization))
				return true;
			else
				return false;
		}

		/// <summary>
		/// Returns the zero-based position of str in source, ignoring case, or -1 when str is not
		/// there. An empty str is found at 0, so an empty criterion matches every line in the
		/// rewrite helpers.
		/// </summary>
		public static int IndexOfOBDELIXString(string source, string str)
		{
			return wizardLocalization.CompareInfo.IndexOf(source, str, CompareOptions.IgnoreCase);
		}

		/// <summary>
		/// Reverses AfterInstall in this order: wait until no flagged environment is running,
		/// unregister the wizard and the libraries, delete their leftover cache folders, unregister
		/// the help catalog, run /setup, then delete the main library. Only the
		/// ApplicationException raised on cancel is meant to leave this method; most later steps
		/// catch their own failures, so one failed step doesn't stop the rest.
		/// </summary>
		public static void BeforeUninstall(string installPath, string vstudio100, string vstudio11, string vstudio12, string vstudio14)
		{
			string installDir = string.Empty;
			string binFolderPath = Path.Combine(installPath, "Bin");
			#region verify and unregister the wizard's library
			bool ide_running = false;
			object vsIDE = null;
			// Each pass checks the flagged versions in the order 10.0, 11.0, 12.0, 14.0 for a
			// running instance of the environment's automation object. GetActiveObject throws when
			// no instance is registered in the running object table, and the empty catch treats
			// that as not running.
			do
			{
				ide_running = false;
				vsIDE = null;
				// The null guard makes a pass stop at the first running instance it finds, so the
				// user gets one prompt per pass even when several versions are open.
				if(vsIDE == null && InstallWorkflow.CompareOBDELIXStrings(vstudio100, "1"))
				{
					try
					{
						vsIDE = Marshal.GetActiveObject ("VisualStudio.DTE.10.0");
					}
					catch
					{}
				}
				if(vsIDE == null && InstallWorkflow.CompareOBDELIXStrings(vstudio11, "1"))
				{
					try
					{
						vsIDE = Marshal.GetActiveObject ("VisualStudio.DTE.11.0");
					}
					catch
					{}
				}
				if(vsIDE == null && InstallWorkflow.CompareOBDELIXStrings(vstudio12, "1"))
				{
					try
					{
						vsIDE = Marshal.GetActiveObject ("VisualStudio.DTE.12.0");
					}
					catch
					{}
				}
				if(vsIDE == null && InstallWorkflow.CompareOBDELIXStrings(vstudio14, "1"))
				{
					try
					{
						vsIDE = Marshal.GetActiveObject ("VisualStudio.DTE.14.0");
					}
					catch
					{}
				}
				if(vsIDE != null)
				{
					ide_running = true;
					// The COM reference is released at once so this process doesn't keep the
					// running instance alive while the user closes it.
					Marshal.ReleaseComObject(vsIDE);
					DialogResult res = MessageBox.Show("You have Visual Studio .NET running at the moment. Please close the application.", 
						"ObroVik for Internet Explorer", 
						MessageBoxButtons.RetryCancel, MessageBoxIcon.Warning);
					// Retry repeats the whole check for every flagged version. Cancel throws
					// before anything has been removed, so the installation stays intact.
					if(res == DialogResult.Cancel)
					{
						throw new ApplicationException("The uninstallation process has been canceled.");
					}
				}
			}
			while(ide_running);
			try
			{
				// Failures to unregister the wizard are ignored, so an absent wizard library
				// doesn't stop the uninstall.
				OBDELIXUninstaller.WizardUninstall(Path.Combine(binFolderPath, @"Package\VS2005\ObroVik.IEWizard.dll"));
			}
			catch
			{
			}
			#endregion
			#region assembly uninstallation
			// Each library is removed in its own try, in the order design, visual designer, main,
			// deployment, broker. A failure is shown in a message box and the remaining libraries
			// are still processed.
			try
			{
				OBDELIXUninstaller.AssemblyUninstall(Path.Combine(binFolderPath, "ObroVik.IE.Design.dll"));
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message, ex.Source, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			try
			{
				OBDELIXUninstaller.AssemblyUninstall(Path.Combine(binFolderPath, "ObroVik.IE.VisualDesigner.dll"));
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message, ex.Source, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			try
			{
				OBDELIXUninstaller.AssemblyUninstall(Path.Combine(binFolderPath, "ObroVik.IE.dll"));
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message, ex.Source, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			try
			{
				OBDELIXUninstaller.AssemblyUninstall(Path.Combine(binFolderPath, "ObroVik.Deployment.dll"));
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message, ex.Source, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			try
			{
				OBDELIXUninstaller.AssemblyUninstall(Path.Combine(binFolderPath, "ObroVik.IE.Broker.dll"));
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message, ex.Source, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			// delete the old assemblies from the GAC
			string winDir = Environment.GetFolderPath(Environment.SpecialFolder.System);
			// The system folder plus ..\assembly\GAC_MSIL, so C:\Windows\System32 becomes
			// C:\Windows\assembly\GAC_MSIL; GetFullPath collapses the "..". Any folder still left
			// there for these libraries after AssemblyUninstall is deleted directly, and delete
			// failures are ignored.
			winDir = Path.GetFullPath(Path.Combine(winDir, @"..\assembly\GAC_MSIL"));
			if(Directory.Exists(winDir))
			{
				string gacPath = string.Empty;
				// ObroVik.IE.Design library
				gacPath = Path.Combine(winDir, "ObroVik.IE.Design");
				if(Directory.Exists(gacPath))
				{
					try
					{
						Directory.Delete(gacPath, true);
					}
					catch(Exception)
					{}
				}
                // ObroVik.IE.VisualDesigner library
				gacPath = Path.Combine(winDir, "ObroVik.IE.VisualDesigner");
				if(Directory.Exists(gacPath))
				{
					try
					{
						Directory.Delete(gacPath, true);
					}
					catch(Exception)
					{}
				}
				// ObroVik.IE library
				gacPath = Path.Combine(winDir, "ObroVik.IE");
				if(Directory.Exists(gacPath))
				{
					try
					{
						Directory.Delete(gacPath, true);
					}
					catch(Exception)
					{}
				}
				// ObroVik.Deployment library
				gacPath = Path.Combine(winDir, "ObroVik.Deployment");
				if(Directory.Exists(gacPath))
				{
					// Unlike the other folders, the deployment library's cache folder is deleted
					// only when no .dll remains anywhere beneath it. If even one version subfolder
					// still holds a .dll, the whole folder is kept.
					string[] files = Directory.GetFiles(gacPath, "*.dll", SearchOption.AllDirectories);
					if(files.Length == 0)
					{
						try
						{
							Directory.Delete(gacPath, true);
						}
						catch(Exception)
						{}
					}
				}
				// ObroVik.IE.Broker library
				gacPath = Path.Combine(winDir, "ObroVik.IE.Broker");
				if(Directory.Exists(gacPath))
				{
					try
					{
						Directory.Delete(gacPath, true);
					}
					catch(Exception)
					{}
				}
			}
			#endregion
			#region Removing Asset Service Docs
			// Help removal runs only when the Docs folder and its manifest exist, which is the
			// same condition AfterInstall uses to register the catalog.
			string docsDir = Path.Combine(installPath, "Docs");
			if(Directory.Exists(docsDir))
			{
				string manifestFile = Path.Combine(docsDir, "helpcontentsetup.msha");
				if(File.Exists(manifestFile))
				{
					if(InstallWorkflow.CompareOBDELIXStrings(vstudio100, "1"))
					{
						// For the 10.0 flag, the help tool's folder comes from the AppRoot value
						// of the help v1.0 key, and an absent key or empty value skips the step.
						// This tool identifies the catalog by product, vendor, product name and
						// book list rather than by the manifest path.
						using(OBDELIXRegistry regKey = OBDELIXRegistry.LocalMachine.OpenKey(@"SOFTWARE\Microsoft\Help\v1.0", false))
						{
							if(regKey.CurrentKey != null)
							{
								string strValue = (string) regKey.CurrentKey.GetValue("AppRoot", string.Empty);
								if(strValue != null && strValue != string.Empty)
								{
									string cmdFile = Path.Combine(strValue, "HelpLibManager.exe");
									if(File.Exists(cmdFile))
									{
										// The tool runs silently and is waited for. Failures are
										// caught and dropped, so the uninstall continues without
										// removing the catalog.
										try
										{
											// Using the HelpLibManager to unregister a catalog
											ProcessFile(cmdFile, "/silent /product \"VS\" /version 100 /locale en-US /uninstall " + 
												"/vendor \"ObroVik\" /productName \"ObroVik for IE and .NET\" " + 
												"/mediaBookList \"ObroVik for IE and .NET Reference\"", false);
										}
										catch(Exception ex)
										{
											string msg = ex.Message;
										}
									}
								}
							}
						}
					}
					if(InstallWorkflow.CompareOBDELIXStrings(vstudio11, "1"))
					{
						// The 11.0, 12.0 and 14.0 flags use the help v2.0, v2.1 and v2.2 keys. All
						// three run the same tool name under AppRoot and identify the catalog by
						// catalog name, vendor, product name and the manifest path in Docs.
						using(OBDELIXRegistry regKey = OBDELIXRegistry.LocalMachine.OpenKey(@"SOFTWARE\Microsoft\Help\v2.0", false))
						{
							if(regKey.CurrentKey != null)
							{
								string strValue = (string) regKey.CurrentKey.GetValue("AppRoot", string.Empty);
								if(strValue != null && strValue != string.Empty)
								{
									string cmdFile = Path.Combine(strValue, "HlpCtntMgr.exe");
									if(File.Exists(cmdFile))
									{
										try
										{
											// Using the HelpLibManager to unregister a catalog
											ProcessFile(cmdFile, "/silent /operation uninstall /catalogName VisualStudio11 /locale en-US " + 
												"/vendor \"ObroVik\" /productName \"ObroVik for IE and .NET\" " + 
												"/sourceUri \"" + docsDir + "\\helpcontentsetup.msha\"", false);
										}
										catch(Exception ex)
										{
											string msg = ex.Message;
										}
									}
								}
							}
						}
					}
					if(InstallWorkflow.CompareOBDELIXStrings(vstudio12, "1"))
					{
						using(OBDELIXRegistry regKey = OBDELIXRegistry.LocalMachine.OpenKey(@"SOFTWARE\Microsoft\Help\v2.1", false))
						{
							if(regKey.CurrentKey != null)
							{
								string strValue = (string) regKey.CurrentKey.GetValue("AppRoot", string.Empty);
								if(strValue != null && strValue != string.Empty)
								{
									string cmdFile = Path.Combine(strValue, "HlpCtntMgr.exe");
									if(File.Exists(cmdFile))
									{
										try
										{
											// Using the HelpLibManager to unregister a catalog
											ProcessFile(cmdFile, "/silent /operation uninstall /catalogName VisualStudio12 /locale en-US " + 
												"/vendor \"ObroVik\" /productName \"ObroVik for IE and .NET\" " + 
												"/sourceUri \"" + docsDir + "\\helpcontentsetup.msha\"", false);
										}
										catch(Exception ex)
										{
											string msg = ex.Message;
										}
									}
								}
							}
						}
					}
                    if (InstallWorkflow.CompareOBDELIXStrings(vstudio14, "1"))
					{
						using(OBDELIXRegistry regKey = OBDELIXRegistry.LocalMachine.OpenKey(@"SOFTWARE\Microsoft\Help\v2.2", false))
						{
							if(regKey.CurrentKey != null)
							{
								string strValue = (string) regKey.CurrentKey.GetValue("AppRoot", string.Empty);
								if(strValue != null && strValue != string.Empty)
								{
									string cmdFile = Path.Combine(strValue, "HlpCtntMgr.exe");
									if(File.Exists(cmdFile))
									{
										try
										{
											// Using the HelpLibManager to unregister a catalog
											ProcessFile(cmdFile, "/silent /operation uninstall /catalogName VisualStudio14 /locale en-US " + 
												"/vendor \"ObroVik\" /productName \"ObroVik for IE and .NET\" " + 
												"/sourceUri \"" + docsDir + "\\helpcontentsetup.msha\"", false);
										}
										catch(Exception ex)
										{
											string msg = ex.Message;
										}
									}
								}
							}
						}
					}
				}
			}
			#endregion

			#region Updating VSIP config files to inform that the product is unregistered
			// For each flagged version whose InstallDir is recorded, the environment executable
			// runs hidden with /setup and is waited for before the next version starts. installDir
			// is shared across the four checks, but CheckInstalledVSVersion returns true only
			// right after writing a non-empty value, so an earlier version's folder is never used
			// for a later one.
			if(InstallWorkflow.CompareOBDELIXStrings(vstudio100, "1"))
			{
				if(CheckInstalledVSVersion("10.0", ref installDir))
				{
					if(installDir != string.Empty)
					{
						string exeFilePath = Path.Combine(installDir, "devenv.exe");
						if(File.Exists(exeFilePath))
						{
							try
							{
								using(Process process = new Process())
								{
									process.StartInfo.FileName = exeFilePath;
									process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
									process.StartInfo.Arguments = "/setup";
									process.Start();
									process.WaitForExit();
								}
							}
							catch{}
						}
					}
				}
			}
			if(InstallWorkflow.CompareOBDELIXStrings(vstudio11, "1"))
			{
				if(CheckInstalledVSVersion("11.0", ref installDir))
				{
					if(installDir != string.Empty)
					{
						string exeFilePath = Path.Combine(installDir, "devenv.exe");
						if(File.Exists(exeFilePath))
						{
							try
							{
								using(Process process = new Process())
								{
									process.StartInfo.FileName = exeFilePath;
									process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
									process.StartInfo.Arguments = "/setup";
									process.Start();
									process.WaitForExit();
								}
							}
							catch{}
						}
					}
				}
			}
			if(InstallWorkflow.CompareOBDELIXStrings(vstudio12, "1"))
			{
				if(CheckInstalledVSVersion("12.0", ref installDir))
				{
					if(installDir != string.Empty)
					{
						string exeFilePath = Path.Combine(installDir, "devenv.exe");
						if(File.Exists(exeFilePath))
						{
							try
							{
								using(Process process = new Process())
								{
									process.StartInfo.FileName = exeFilePath;
									process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
									process.StartInfo.Arguments = "/setup";
									process.Start();
									process.WaitForExit();
								}
							}
							catch{}
						}
					}
				}
			}
            if (InstallWorkflow.CompareOBDELIXStrings(vstudio14, "1"))
            {
                if (CheckInstalledVSVersion("14.0", ref installDir))
                {
                    if (installDir != string.Empty)
                    {
                        string exeFilePath = Path.Combine(installDir, "devenv.exe");
                        if (File.Exists(exeFilePath))
                        {
                            try
                            {
                                using (Process process = new Process())
                                {
                                    process.StartInfo.FileName = exeFilePath;
                                    process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                                    process.StartInfo.Arguments = "/setup";
                                    process.Start();
                                    process.WaitForExit();
                                }
                            }
                            catch { }
                        }
                    }
                }
            }
			#endregion
			#region remove the main assembly from the Bin folder
			// The main library is deleted last, after every environment has rerun setup.
			// DeleteFile ignores failures such as a locked file.
			if(Directory.Exists(binFolderPath))
			{
				// trying to avoid problems when VS 2005 runs
				InstallWorkflow.DeleteFile(Path.Combine(binFolderPath, "ObroVik.IE.dll"));
			}
			#endregion
		}

		/// <summary>
		/// Runs in a fixed order: verify the main library, register the libraries and wizard,
		/// register help, then run /setup for each flagged environment. Unlike the later steps, the
		/// verification and registration steps don't catch their exceptions, so a failure there
		/// leaves everything after it undone and reaches the caller.
		/// </summary>
		public static void AfterInstall(string installPath, string vstudio100, string vstudio11, string vstudio12, string vstudio14)
		{
			string binFolderPath = Path.Combine(installPath, "Bin");
			// Bin\ must already hold the main library, or opening it throws. Only its first three
			// bytes are read and the stream is closed before they are checked.
			FileStream fs = new FileStream(Path.Combine(binFolderPath, "ObroVik.IE.dll"), FileMode.Open);
			byte[] buffer = new byte[3];
			fs.Read(buffer, 0, 3);
			fs.Close();
			// If any of the three bytes differs from the expected values, the install stops here,
			// before anything has been registered.
			if(!(buffer[0] == 77 && buffer[1] == 90 && buffer[2] == 144))
			{
				throw new Exception("ObroVik for Internet Explorer and .NET library is not activated!");
			}
			#region assemblies registration
			// The library's full name is checked against the assembly cache before COM
			// registration. The first three libraries are registered for COM as well as added to
			// the cache.
			AssemblyRegistration(installPath, "ObroVik.IE", true);
			AssemblyRegistration(installPath, "ObroVik.IE.VisualDesigner", true);
			AssemblyRegistration(installPath, "ObroVik.IE.Design", true);
			// The deployment and broker libraries only go into the cache and get a product key;
			// they are not registered for COM.
			AssemblyRegistration(installPath, "ObroVik.Deployment", false);
			AssemblyRegistration(installPath, "ObroVik.IE.Broker", false);
			WizardRegistration(installPath, "ObroVik.IEWizard");
			#endregion
			#region registering Asset Service Docs
			string docsDir = Path.Combine(installPath, "Docs");
			if(Directory.Exists(docsDir))
			{
				string manifestFile = Path.Combine(docsDir, "helpcontentsetup.msha");
				if(File.Exists(manifestFile))
				{
					// For each flagged version, the help tool is located through the same AppRoot
					// lookup that BeforeUninstall uses. The 10.0 tool gets the manifest path
					// through /sourceMedia, while the 11.0, 12.0 and 14.0 tools get it through
					// /operation install with the matching catalog name.
					if(InstallWorkflow.CompareOBDELIXStrings(vstudio100, "1"))
					{
						using(OBDELIXRegistry regKey = OBDELIXRegistry.LocalMachine.OpenKey(@"SOFTWARE\Microsoft\Help\v1.0", false))
						{
							if(regKey.CurrentKey != null)
							{
								string strValue = (string) regKey.CurrentKey.GetValue("AppRoot", string.Empty);
								if(strValue != null && strValue != string.Empty)
								{
									string cmdFile = Path.Combine(strValue, "HelpLibManager.exe");
									if(File.Exists(cmdFile))
									{
										// Help registration failures are caught and dropped, so
										// the install finishes without help rather than failing.
										try
										{
											// Using the HelpLibManager to register a catalog
											ProcessFile(cmdFile, "/silent /product \"VS\" /version 100 /locale en-US /sourceMedia \"" + 
												docsDir + @"\helpcontentsetup.msha" + "\"", false);
										}
										catch(Exception ex)
										{
											string msg = ex.Message;
										}
									}
								}
							}
						}
					}
					if(InstallWorkflow.CompareOBDELIXStrings(vstudio11, "1"))
					{
						using(OBDELIXRegistry regKey = OBDELIXRegistry.LocalMachine.OpenKey(@"SOFTWARE\Microsoft\Help\v2.0", false))
						{
							if(regKey.CurrentKey != null)
							{
								string strValue = (string) regKey.CurrentKey.GetValue("AppRoot", string.Empty);
								if(strValue != null && strValue != string.Empty)
								{
									string cmdFile = Path.Combine(strValue, "HlpCtntMgr.exe");
									if(File.Exists(cmdFile))
									{
										try
										{
											// Using the HelpLibManager to register a catalog
											ProcessFile(cmdFile, "/silent /operation install /catalogName VisualStudio11 /locale en-US" + 
												" /sourceUri \"" + docsDir + @"\helpcontentsetup.msha" + "\"", false);
										}
										catch(Exception ex)
										{
											string msg = ex.Message;
										}
									}
								}
							}
						}
					}
					if(InstallWorkflow.CompareOBDELIXStrings(vstudio12, "1"))
					{
						using(OBDELIXRegistry regKey = OBDELIXRegistry.LocalMachine.OpenKey(@"SOFTWARE\Microsoft\Help\v2.1", false))
						{
							if(regKey.CurrentKey != null)
							{
								string strValue = (string) regKey.CurrentKey.GetValue("AppRoot", string.Empty);
								if(strValue != null && strValue != string.Empty)
								{
									string cmdFile = Path.Combine(strValue, "HlpCtntMgr.exe");
									if(File.Exists(cmdFile))
									{
										try
										{
											// Using the HelpLibManager to register a catalog
											ProcessFile(cmdFile, "/silent /operation install /catalogName VisualStudio12 /locale en-US" + 
												" /sourceUri \"" + docsDir + @"\helpcontentsetup.msha" + "\"", false);
										}
										catch(Exception ex)
										{
											string msg = ex.Message;
										}
									}
								}
							}
						}
					}
                    if (InstallWorkflow.CompareOBDELIXStrings(vstudio14, "1"))
					{
						using(OBDELIXRegistry regKey = OBDELIXRegistry.LocalMachine.OpenKey(@"SOFTWARE\Microsoft\Help\v2.2", false))
						{
							if(regKey.CurrentKey != null)
							{
								string strValue = (string) regKey.CurrentKey.GetValue("AppRoot", string.Empty);
								if(strValue != null && strValue != string.Empty)
								{
									string cmdFile = Path.Combine(strValue, "HlpCtntMgr.exe");
									if(File.Exists(cmdFile))
									{
										try
										{
											// Using the HelpLibManager to register a catalog
											ProcessFile(cmdFile, "/silent /operation install /catalogName VisualStudio14 /locale en-US" + 
												" /sourceUri \"" + docsDir + @"\helpcontentsetup.msha" + "\"", false);
										}
										catch(Exception ex)
										{
											string msg = ex.Message;
										}
									}
								}
							}
						}
					}
				}
			}
			#endregion
			#region Updating VSIP config files to inform that the product is registered
			// Unlike the uninstall path, these blocks read InstallDir straight from each version's
			// key. installDir is reassigned before every use, so a value from an earlier version
			// is never reused.
			string installDir = string.Empty;
			if(InstallWorkflow.CompareOBDELIXStrings(vstudio100, "1"))
			{
				try
				{
					// The outer try absorbs registry failures and the inner try absorbs failures
					// to start or wait for the environment, so a broken environment never fails
					// the install.
					using(OBDELIXRegistry regKey = OBDELIXRegistry.LocalMachine.OpenKey(@"SOFTWARE\Microsoft\VisualStudio\10.0", false))
					{
						if(regKey.CurrentKey != null)
						{
							installDir = (string) regKey.CurrentKey.GetValue("InstallDir", string.Empty);
							if(installDir != string.Empty)
							{
								string exeFilePath = Path.Combine(installDir, "devenv.exe");
								if(File.Exists(exeFilePath))
								{
									try
									{
										using(Process process = new Process())
										{
											process.StartInfo.FileName = exeFilePath;
											process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
											process.StartInfo.Arguments = "/setup";
											process.Start();
											process.WaitForExit();
										}
									}
									catch{}
								}
							}
						}
					}
				}
				catch{}
			}
			if(InstallWorkflow.CompareOBDELIXStrings(vstudio11, "1"))
			{
				try
				{
					using(OBDELIXRegistry regKey = OBDELIXRegistry.LocalMachine.OpenKey(@"SOFTWARE\Microsoft\VisualStudio\11.0", false))
					{
						if(regKey.CurrentKey != null)
						{
							installDir = (string) regKey.CurrentKey.GetValue("InstallDir", string.Empty);
							if(installDir != string.Empty)
							{
								string exeFilePath = Path.Combine(installDir, "devenv.exe");
								if(File.Exists(exeFilePath))
								{
									try
									{
										using(Process process = new Process())
										{
											process.StartInfo.FileName = exeFilePath;
											process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
											process.StartInfo.Arguments = "/setup";
											process.Start();
											process.WaitForExit();
										}
									}
									catch{}
								}
							}
						}
					}
				}
				catch{}
			}
			if(InstallWorkflow.CompareOBDELIXStrings(vstudio12, "1"))
			{
				try
				{
					using(OBDELIXRegistry regKey = OBDELIXRegistry.LocalMachine.OpenKey(@"SOFTWARE\Microsoft\VisualStudio\12.0", false))
					{
						if(regKey.CurrentKey != null)
						{
							installDir = (string) regKey.CurrentKey.GetValue("InstallDir", string.Empty);
							if(installDir != string.Empty)
							{
								string exeFilePath = Path.Combine(installDir, "devenv.exe");
								if(File.Exists(exeFilePath))
								{
									try
									{
										using(Process process = new Process())
										{
											process.StartInfo.FileName = exeFilePath;
											process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
											process.StartInfo.Arguments = "/setup";
											process.Start();
											process.WaitForExit();
										}
									}
									catch{}
								}
							}
						}
					}
				}
				catch{}
			}
            if (InstallWorkflow.CompareOBDELIXStrings(vstudio14, "1"))
            {
                try
                {
                    using (OBDELIXRegistry regKey = OBDELIXRegistry.LocalMachine.OpenKey(@"SOFTWARE\Microsoft\VisualStudio\14.0", false))
                    {
                        if (regKey.CurrentKey != null)
                        {
                            installDir = (string)regKey.CurrentKey.GetValue("InstallDir", string.Empty);
                            if (installDir != string.Empty)
                            {
                                string exeFilePath = Path.Combine(installDir, "devenv.exe");
                                if (File.Exists(exeFilePath))
                                {
                                    try
                                    {
                                        using (Process process = new Process())
                                        {
                                            process.StartInfo.FileName = exeFilePath;
                                            process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                                            process.StartInfo.Arguments = "/setup";
                                            process.Start();
                                            process.WaitForExit();
                                        }
                                    }
                                    catch { }
                                }
                            }
                        }
                    }
                }
                catch { }
            }
			#endregion
		}
		
		/// <summary>
		/// Deletes fileName if it exists. A failure, such as the file being in use, is swallowed,
		/// so callers can't tell whether the file is gone.
		/// </summary>
		public static void DeleteFile(string fileName)
		{
			if(File.Exists(fileName))
			{
				try
				{
					File.Delete(fileName);
				}
				catch
				{ }
			}
		}

		/// <summary>
		/// With force, the folder and everything beneath it are removed. Without force, it is
		/// removed only when it holds no files directly inside it. GetFiles doesn't look into
		/// subfolders, so a folder holding only subfolders is still deleted recursively, including
		/// their files. All errors are swallowed.
		/// </summary>
		public static void DeleteDirectory(string dirPath, bool force)
		{
			if(Directory.Exists(dirPath))
			{
				try
				{
					if(force)
						Directory.Delete(dirPath, true);
					else
						if(Directory.GetFiles(dirPath).Length == 0)
							Directory.Delete(dirPath, true);
				}
				catch
				{ }
			}
		}

		/// <summary>
		/// Removes from a line-based file every line that contains any criterion (ignoring case)
		/// and every blank line, writing through a temp file. For example, lines "a", "", "x KEY
		/// y", "b" with criteria {"key"} become "a", newline, "b".
		/// </summary>
		private static void DeleteVSDIR(string vsFile, string[] criteria)
		{
			FileStream resStream = null;
			FileStream tmpStream = null;
			StreamReader sr = null;
			StreamWriter sw = null;
			if(File.Exists(vsFile))
			{
				resStream = new FileStream(vsFile, FileMode.Open, FileAccess.Read);
				string tmpFile = Path.GetFileName(vsFile);
				// The temp file sits beside the original and is named "tmp" plus the original file
				// name, so C:\x\a.vsdir is written through C:\x\tmpa.vsdir.
				tmpFile = Path.GetDirectoryName(vsFile) + "\\tmp" + tmpFile;
				tmpStream = new FileStream(tmpFile, FileMode.Create, FileAccess.Write);
				if(resStream != null && tmpStream != null)
				{
					string allDataRead, str;
					allDataRead = str = "";
					bool saveFile = false;
					sr = new StreamReader(resStream);
					sw = new StreamWriter(tmpStream);
					if(sr != null && sw != null)
					{
						// The stream was just opened, so the seek only makes sure reading starts
						// at the first byte.
						sr.BaseStream.Seek(0, SeekOrigin.Begin);
						while(sr.Peek() > -1)
						{
							str = sr.ReadLine();
							bool boolStr = false;
							for(int k=0; k<criteria.Length; k++)
							{
                                if (InstallWorkflow.IndexOfOBDELIXString(str, criteria[k]) >= 0)
                                {
									boolStr = true;
									break;
								}
							}
							if(!boolStr && str.Trim() != String.Empty)
							{
								allDataRead += str;
								// A newline is added only when more input follows, so the result
								// ends without a newline unless the last input line was one of the
								// dropped ones.
								if(sr.Peek() > -1)
									allDataRead += sw.NewLine;
							}
						}
						// When every line is dropped, nothing is saved and the original file stays
						// unchanged rather than being emptied.
						if(allDataRead != string.Empty)
						{
							sw.Write(allDataRead);
							saveFile = true;
						}
						sr.Close();
						sw.Close();
					}
					resStream.Close();
					tmpStream.Close();
					if(saveFile)
					{
						// The original is overwritten only after both streams are closed; a
						// failure to delete the temp file is ignored.
						File.Copy(tmpFile, vsFile, true);
						try
						{
							File.Delete(tmpFile);
						}
						catch{ }
					}
				}
			}
		}

		/// <summary>
		/// Replaces each template[i] with value[i], then writes each ';'-separated segment of data
		/// as its own line in newName, creating the folder first. For example, data "N=$n;V=$v"
		/// with template {"$n","$v"} and value {"a","b"} gives the lines "N=a" and "V=b". Returns
		/// newName, or "" when data is empty, in which case nothing is written.
		/// </summary>
		private static string RenderFile(string data, string newName,
			string[] template, string[] value)
		{
			FileStream resStream = null;
			StreamWriter sw = null;
			if(data != string.Empty)
			{
				// The loop runs over value.Length, so template needs at least that many entries.
				// Replacements run in sequence, so text inserted by an earlier value can be
				// matched by a later template.
				for(int i = 0; i < value.Length; i++)
				{
					data = data.Replace(template[i], value[i]);
				}
				// An existing file at newName is truncated by FileMode.Create.
				if(!Directory.Exists(Path.GetDirectoryName(newName)))
					Directory.CreateDirectory(Path.GetDirectoryName(newName));
				resStream = new FileStream(newName, FileMode.Create, FileAccess.Write);
				if(resStream != null)
				{
					sw = new StreamWriter(resStream);
					if(sw != null)
					{
						// A trailing ';' in data produces an extra empty last line.
						string[] mydata = data.Split(new char[] {';'});
						for(int i = 0; i < mydata.Length; i++)
						{
							sw.WriteLine(mydata[i]);
						}
						sw.Close();
					}
					resStream.Close();
					return newName;
				}
			}
			return "";
		}

		/// <summary>
		/// Filters vsFile like DeleteVSDIR, dropping matching and blank lines, then appends each
		/// ';'-separated segment of data with every occurrence of template replaced by value. For
		/// example, data "A|X;B|X" with template "X" and value "1" appends the lines "A|1" and
		/// "B|1". Unlike DeleteVSDIR, the file is always replaced, even when every old line was
		/// dropped.
		/// </summary>
		private static void EditVSDIR(string data, string vsFile,
			string template, string value, string[] criteria)
		{
			FileStream resStream = null;
			FileStream tmpStream = null;
			StreamReader sr = null;
			StreamWriter sw = null;
			if(File.Exists(vsFile))
			{
				resStream = new FileStream(vsFile, FileMode.Open, FileAccess.Read);
				string tmpFile = Path.GetFileName(vsFile);
				tmpFile = Path.GetDirectoryName(vsFile) + "\\tmp" + tmpFile;
				tmpStream = new FileStream(tmpFile, FileMode.Create, FileAccess.Write);
				if(resStream != null && tmpStream != null)
				{
					string allDataRead, str;
					allDataRead = str = "";
					bool saveFile = false;
					sr = new StreamReader(resStream);
					sw = new StreamWriter(tmpStream);
					if(sr != null && sw != null)
					{
						sr.BaseStream.Seek(0, SeekOrigin.Begin);
						while(sr.Peek() > -1)
						{
							str = sr.ReadLine();
							bool boolStr = false;
							for(int k=0; k<criteria.Length; k++)
							{
                                if (InstallWorkflow.IndexOfOBDELIXString(str, criteria[k]) >= 0)
                                {
									boolStr = true;
									break;
								}
							}
							if(!boolStr && str.Trim() != String.Empty)
							{
								allDataRead += str;
								// Every kept line ends with a newline, so the appended segments
								// start on a line of their own.
								allDataRead += sw.NewLine;
							}
						}
						sw.Write(allDataRead);
						string[] mydata = data.Split(new char[] {';'});
						for(int i = 0; i < mydata.Length; i++)
						{
							sw.WriteLine(mydata[i].Replace(template, value));
						}
						saveFile = true;
						sr.Close();
						sw.Close();
					}
					resStream.Close();
					tmpStream.Close();
					if(saveFile)
					{
						File.Copy(tmpFile, vsFile, true);
						try
						{
							File.Delete(tmpFile);
						}
						catch{ }
					}
				}
			}
		}

		/// <summary>
		/// Returns true and sets installDir when the version's key holds a non-empty InstallDir. If
		/// the key opens but the value is empty, installDir becomes "" and the result is false. If
		/// the key is absent or opening it throws, installDir keeps the value passed in.
		/// </summary>
		private static bool CheckInstalledVSVersion(string version, ref string installDir)
		{
			try
			{
				using(OBDELIXRegistry regKey = OBDELIXRegistry.LocalMachine.OpenKey (@"Software\Microsoft\VisualStudio\" + version, false))
				{
					if(regKey.CurrentKey != null)
					{
						installDir = (string) regKey.CurrentKey.GetValue("InstallDir", "");
						if(installDir != string.Empty)
							return true;
					}
				}
			}
			catch
			{}
			return false;
		}

		/// <summary>
		/// Probes from 12.0 down to 7.0 and returns the first version whose key has a non-empty
		/// InstallDir, leaving that folder in installDir. With 10.0 and 8.0 installed, it returns
		/// "10.0". It returns "" when none qualifies, and then installDir holds whatever the last
		/// opened key gave, or its incoming value.
		/// </summary>
		private static string GetVSLatestVersion(ref string installDir)
		{
			try
			{
				using(OBDELIXRegistry regKey = OBDELIXRegistry.LocalMachine.OpenKey(@"Software\Microsoft\VisualStudio\12.0", false))
				{
					if(regKey.CurrentKey != null)
					{
						installDir = (string) regKey.CurrentKey.GetValue("InstallDir", "");
						if(installDir != string.Empty)
							return "12.0";
					}
				}
			}
			catch{}
			try
			{
				using(OBDELIXRegistry regKey = OBDELIXRegistry.LocalMachine.OpenKey(@"Software\Microsoft\VisualStudio\11.0", false))
				{
					if(regKey.CurrentKey != null)
					{
						installDir = (string) regKey.CurrentKey.GetValue("InstallDir", "");
						if(installDir != string.Empty)
							return "11.0";
					}
				}
			}
			catch{}
 			try
 			{
 				using(OBDELIXRegistry regKey = OBDELIXRegistry.LocalMachine.OpenKey(@"Software\Microsoft\VisualStudio\10.0", false))
 				{
 					if(regKey.CurrentKey != null)
 					{
						installDir = (string) regKey.CurrentKey.GetValue("InstallDir", "");
						if(installDir != string.Empty)
							return "10.0";
 					}
 				}
 			}
 			catch{}
 			try
 			{
 				using(OBDELIXRegistry regKey = OBDELIXRegistry.LocalMachine.OpenKey(@"Software\Microsoft\VisualStudio\9.0", false))
 				{
 					if(regKey.CurrentKey != null)
 					{
						installDir = (string) regKey.CurrentKey.GetValue("InstallDir", "");
						if(installDir != string.Empty)
							return "9.0";
 					}
 				}
 			}
 			catch{}
			try
			{
				using(OBDELIXRegistry regKey = OBDELIXRegistry.LocalMachine.OpenKey (@"Software\Microsoft\VisualStudio\8.0", false))
				{
					if(regKey.CurrentKey != null)
					{
						installDir = (string) regKey.CurrentKey.GetValue("InstallDir", "");
						if(installDir != string.Empty)
							return "8.0";
					}
				}
			}
			catch
			{}
			try
			{
				using(OBDELIXRegistry regKey = OBDELIXRegistry.LocalMachine.OpenKey (@"Software\Microsoft\VisualStudio\7.1", false))
				{
					if(regKey.CurrentKey != null)
					{
						installDir = (string) regKey.CurrentKey.GetValue("InstallDir", "");
						if(installDir != string.Empty)
							return "7.1";
					}
				}
			}
			catch
			{}
			try
			{
				using(OBDELIXRegistry regKey = OBDELIXRegistry.LocalMachine.OpenKey (@"Software\Microsoft\VisualStudio\7.0", false))
				{
					if(regKey.CurrentKey != null)
					{
						installDir = (string) regKey.CurrentKey.GetValue("InstallDir", "");
						if(installDir != string.Empty)
							return "7.0";
					}
				}
			}
			catch
			{}
			return string.Empty;
		}

		/// <summary>
		/// Collects every version from 7.0 up to 12.0 that has a non-empty InstallDir, in ascending
		/// order, as a ';'-joined list. With 8.0 and 10.0 installed, the result is "8.0;10.0"; with
		/// none, it is "". A failure reading one version just leaves that version out.
		/// </summary>
		private static string GetInstalledVSVersions()
		{
			string versions = string.Empty;
			try
			{
				using(OBDELIXRegistry regKey = OBDELIXRegistry.LocalMachine.OpenKey (@"Software\Microsoft\VisualStudio\7.0", false))
				{
					if(regKey.CurrentKey != null)
					{
						string installDir = (string) regKey.CurrentKey.GetValue("InstallDir", "");
						if(installDir != string.Empty)
						{
							versions += "7.0";
						}
					}
				}
			}
			catch
			{}
			try
			{
				using(OBDELIXRegistry regKey = OBDELIXRegistry.LocalMachine.OpenKey (@"Software\Microsoft\VisualStudio\7.1", false))
				{
					if(regKey.CurrentKey != null)
					{
						string installDir = (string) regKey.CurrentKey.GetValue("InstallDir", "");
						if(installDir != string.Empty)
						{
							// The separator is added only once the list already has an entry, so
							// the list never starts or ends with ';'.
							if(versions != string.Empty)
								versions += ";";
							versions += "7.1";
						}
					}
				}
			}
			catch
			{}
			try
			{
				using(OBDELIXRegistry regKey = OBDELIXRegistry.LocalMachine.OpenKey (@"Software\Microsoft\VisualStudio\8.0", false))
				{
					if(regKey.CurrentKey != null)
					{
						string installDir = (string) regKey.CurrentKey.GetValue("InstallDir", "");
						if(installDir != string.Empty)
						{
							if(versions != string.Empty)
								versions += ";";
							versions += "8.0";
						}
					}
				}
			}
			catch
			{}
			try
			{
				using(OBDELIXRegistry regKey = OBDELIXRegistry.LocalMachine.OpenKey (@"Software\Microsoft\VisualStudio\9.0", false))
				{
					if(regKey.CurrentKey != null)
					{
						string installDir = (string) regKey.CurrentKey.GetValue("InstallDir", "");
						if(installDir != string.Empty)
						{
							if(versions != string.Empty)
								versions += ";";
							versions += "9.0";
						}
					}
				}
			}
			catch
			{}
			try
			{
				using(OBDELIXRegistry regKey = OBDELIXRegistry.LocalMachine.OpenKey (@"Software\Microsoft\VisualStudio\10.0", false))
				{
					if(regKey.CurrentKey != null)
					{
						string installDir = (string) regKey.CurrentKey.GetValue("InstallDir", "");
						if(installDir != string.Empty)
						{
							if(versions != string.Empty)
								versions += ";";
							versions += "10.0";
						}
					}
				}
			}
			catch
			{}
			try
			{
				using(OBDELIXRegistry regKey = OBDELIXRegistry.LocalMachine.OpenKey (@"Software\Microsoft\VisualStudio\11.0", false))
				{
					if(regKey.CurrentKey != null)
					{
						string installDir = (string) regKey.CurrentKey.GetValue("InstallDir", "");
						if(installDir != string.Empty)
						{
							if(versions != string.Empty)
								versions += ";";
							versions += "11.0";
						}
					}
				}
			}
			catch
			{}
			try
			{
				using(OBDELIXRegistry regKey = OBDELIXRegistry.LocalMachine.OpenKey (@"Software\Microsoft\VisualStudio\12.0", false))
				{
					if(regKey.CurrentKey != null)
					{
						string installDir = (string) regKey.CurrentKey.GetValue("InstallDir", "");
						if(installDir != string.Empty)
						{
							if(versions != string.Empty)
								versions += ";";
							versions += "12.0";
						}
					}
				}
			}
			catch
			{}
			return versions;
		}

		/// <summary>
		/// True when the key named fullName under the product's InstalledProducts key has any value
		/// whose data equals frameworkVersion, ignoring case.
		/// </summary>
		private static bool IsProductInstalled(string frameworkVersion, string fullName)
		{
			try
			{
				using(OBDELIXRegistry regKey = OBDELIXRegistry.LocalMachine.OpenKey(
					@"SOFTWARE\ObroVik\InstalledProducts\" + 
					"ObroVik for Internet Explorer and .NET\\" + fullName, false))
				{
					if(regKey.CurrentKey != null)
					{
						string[] values = regKey.CurrentKey.GetValueNames();
						for(int i = 0; i < values.Length; i++)
						{
							// A non-string value makes the cast throw, and the catch turns that
							// into false, as does an absent key or a key with no values.
							if(String.Compare((string) regKey.CurrentKey.GetValue(values[i], string.Empty), 
								frameworkVersion, true, CultureInfo.InvariantCulture) == 0)
							{
								return true;
							}
						}
					}
				}
			}
			catch
			{}
			return false;
		}

		/// <summary>
		/// For each registrable type, rewrites the default value of its InprocServer32 key to a
		/// full path to mscoree.dll. The path points into the system folder when mscoreePath is
		/// empty, or into mscoreePath otherwise. Failures are caught per type, so one bad type
		/// doesn't stop the others.
		/// </summary>
		private static void SetFullPathForMscoree(Assembly assembly, RegistrationServices regService, string mscoreePath)
		{
			Guid guid = Guid.Empty;
			string progID;
			Type[] types = regService.GetRegistrableTypesInAssembly(assembly);
			foreach(Type t in types)
			{
				try
				{
					// Guid.ToString() has no braces, so they are added around it to build keys
					// such as CLSID\{0f...}\ProgID.
					guid = t.GUID;
					progID = regService.GetProgIdForType(t);
					if(guid != Guid.Empty && progID != string.Empty)
					{
						string clsRegKeyValue;
						using(OBDELIXRegistry clsRegKey = OBDELIXRegistry.ClassesRoot.OpenKey(@"CLSID\{" + guid.ToString() + "}\\ProgID", false))
						{
							if(clsRegKey.CurrentKey != null)
							{
								clsRegKeyValue = (string) clsRegKey.CurrentKey.GetValue("", string.Empty);
								// Only a CLSID whose registered ProgID matches this type's is
								// rewritten, so a CLSID registered under another ProgID is left
								// untouched.
								if(InstallWorkflow.CompareOBDELIXStrings(clsRegKeyValue, progID))
								{
									using(OBDELIXRegistry inprocRegKey = OBDELIXRegistry.ClassesRoot.OpenKey(@"CLSID\{" + guid.ToString() + "}\\InprocServer32", true))
									{
										if(inprocRegKey != null)
										{
											// The system folder variant turns C:\Windows\System32
											// into C:\Windows\System32\mscoree.dll.
											if(mscoreePath == string.Empty)
												inprocRegKey.CurrentKey.SetValue("", Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), "mscoree.dll"));
											else
												inprocRegKey.CurrentKey.SetValue("", Path.Combine(mscoreePath, "mscoree.dll"));
										}
									}
								}
							}
						}
					}
				}
				catch
				{ }
			}
		}
		/// <summary>
		/// Loads the wizard library from Bin\Package\VS2005 and registers it for COM with
		/// SetCodeBase, so the registry records the file's location and COM can load it without the
		/// assembly cache. A load failure reaches AfterInstall and stops the install.
		/// </summary>
		private static void WizardRegistration(string installPath, string aseemblyName)
		{
			string binFolderPath = Path.Combine(installPath, @"Bin\Package\VS2005");
			Assembly assembly = Assembly.LoadFrom(Path.Combine(binFolderPath, aseemblyName + ".dll"));
			RegistrationServices regService = new RegistrationServices();
			// RegisterAssembly returns whether any types were registered; the result is ignored,
			// and the ProgID rewrite runs either way.
			if (regService.RegisterAssembly(assembly, AssemblyRegistrationFlags.SetCodeBase))
			{
			}
			SetFullPathForMscoree(assembly, regService, string.Empty);
		}

		/// <summary>
		/// Loads Bin\&lt;name&gt;.dll. When the library isn't already in the assembly cache under
		/// its full name and registerForCOM is set, it is registered for COM, its server path is
		/// rewritten and its type library is exported and registered. Adding the library to the
		/// cache and creating a product key named after its full name always happen, with the key's
		/// handle disposed at once. A load failure reaches the caller.
		/// </summary>
		private static void AssemblyRegistration(string installPath, string aseemblyName, bool registerForCOM)
		{
			string binFolderPath = Path.Combine(installPath, "Bin");
			Assembly assembly = Assembly.LoadFrom(Path.Combine(binFolderPath, aseemblyName + ".dll"));
			if (assembly != null)
			{
				if(!GACInstall.IsInstalled(assembly.FullName))
				{
					if(registerForCOM)
					{
						RegistrationServices regService = new RegistrationServices();
						// AssemblyRegistrationFlags.None writes no code base, so COM activation
						// depends on the assembly cache entry added after this block.
						regService.RegisterAssembly(assembly, AssemblyRegistrationFlags.None);
						SetFullPathForMscoree(assembly, regService, string.Empty);
						// saves type library
						TypelibExporter exporter = new TypelibExporter();
						// The exported library is registered under its TLBName, with that file's
						// folder passed as the help directory. A null export skips the
						// registration.
						System.Runtime.InteropServices.ComTypes.ITypeLib typeLib = exporter.ExportAssembly(assembly);
                        if (typeLib != null)
                            RegisterTypeLib(typeLib, exporter.TLBName, Path.GetDirectoryName(exporter.TLBName));
					}
				}
				// registers assembly in GAC
				GACInstall.AddAssemblyToCache(Path.Combine(binFolderPath, aseemblyName + ".dll"), 
					Path.Combine(binFolderPath, aseemblyName + ".dll"));
				// register assembly in HKLM\Software\ObroVik\InstalledProducts\ObroVik for Internet Explorer and .NET\full-name-of-your-assembly
				using(OBDELIXRegistry.LocalMachine.CreateKey(
					@"SOFTWARE\ObroVik\InstalledProducts\ObroVik for Internet Explorer and .NET\" + 
					assembly.FullName))
				{
				}
			}
		}

		public static string[] obdelixSourceFiles = new string[0];
	}
	#endregion
}
