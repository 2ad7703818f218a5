/*
 * Runs as an installer custom action: the first argument selects Install or Uninstall, the second
 * is the quoted install folder, and arguments three to six are per-version flags. Install writes
 * those flags and an edition under a machine-wide product key, unpacks two embedded resources into
 * the Bin folder, runs the unpacked tool to turn the encrypted file into the library, calls
 * InstallWorkflow.AfterInstall and lists Bin under AssemblyFoldersEx for each framework version.
 * Uninstall reverses these steps, then prunes each parent key that is left empty in the machine
 * and user hives. Main returns 0 unless an error reaches its outer handler, which returns 1.
 */
using System;
using ObroVik.Projects.Common;
using System.Security;
using System.Windows.Forms;
using System.IO;
using System.Globalization;
using Microsoft.Win32;

namespace PelteLor {

  public class MainClass : System.Windows.Forms.Form {
    private System.ComponentModel.Container components = null;

    public MainClass() {
      //
      // Required for Windows Form Designer support
      //
      InitializeComponent();
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing ) {
      if( disposing ) {
        if (components != null) {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }

    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
      this.ClientSize = new System.Drawing.Size(292, 266);
      this.Name = "MainClass";
      this.Text = "Form1";

    }
    #endregion

    // The main entry point for the application.
    [STAThread]
    static int Main(string[] args) {

      // Too few arguments throw IndexOutOfRangeException, which the outer handler shows before
      // returning 1. A first argument other than Install or Uninstall matches no case, so Main
      // returns 0 having done nothing.
      try {
        string targetDir = string.Empty;
        string appPath = string.Empty;
        switch (args[0]) {
          case "Install": {
              try {
                // Quotes are stripped before Path.Combine, so a quoted "C:\App" becomes C:\App and
                // targetDir becomes C:\App\Bin.
                appPath = args[1].Replace("\"", string.Empty);
                targetDir = Path.Combine(args[1].Replace("\"", string.Empty), "Bin");
                args[2] = args[2].Replace("\"", string.Empty);
                args[3] = args[3].Replace("\"", string.Empty);
                args[4] = args[4].Replace("\"", string.Empty);
                args[5] = args[5].Replace("\"", string.Empty);

                using (OBDELIXRegistry reg = OBDELIXRegistry.LocalMachine.CreateKey(@"SOFTWARE\ObroVik\InstalledProducts\ObroVik for Internet Explorer and .NET\")) {
                  if (reg.CurrentKey != null) {
                    // A version value is written only when its flag compares equal to "1". Any
                    // other flag writes nothing and removes nothing for that version.
                    if (InstallWorkflow.CompareOBDELIXStrings(args[2], "1")) reg.CurrentKey.SetValue("VS2010", 1);
                    if (InstallWorkflow.CompareOBDELIXStrings(args[3], "1")) reg.CurrentKey.SetValue("VS11", 1);
                    if (InstallWorkflow.CompareOBDELIXStrings(args[4], "1")) reg.CurrentKey.SetValue("VS12", 1);
                    if (InstallWorkflow.CompareOBDELIXStrings(args[5], "1")) reg.CurrentKey.SetValue("VS14", 1);
                    // Edition is written on every install, whatever the flags are.
                    reg.CurrentKey.SetValue("Edition","Standard");
                  }
                }

                // Both resources must be on disk before the checks below, because extract.exe is
                // the tool that ProcessFile runs on adxie.crypt to produce the library in the same
                // folder.
                InstallWorkflow.ExtractResource("PelteLor.encryptexe", "encrypt", Path.Combine(targetDir, "extract.exe"));
                InstallWorkflow.ExtractResource("PelteLor.adxie", "ie", Path.Combine(targetDir, "adxie.crypt"));

                // A missing file throws here, but the finally block below still runs and removes
                // whatever was unpacked.
                if (!File.Exists(Path.Combine(targetDir, "extract.exe"))) throw new ApplicationException(@"The extract.exe file doesn't exist in the target directory.");
                string obdelixPDatxdialog = Path.Combine(targetDir, "adxie.crypt");
                string obdelixPDatxdialog1 = Path.Combine(targetDir, "ObroVik.IE.dll");
                if (File.Exists(obdelixPDatxdialog)) {
                  // The tool path and both file arguments are each wrapped in quotes, so folders
                  // with spaces still reach the tool as single arguments.
                  InstallWorkflow.ProcessFile(@"""" + Path.Combine(targetDir, "extract.exe") + @"""", @"""" + obdelixPDatxdialog + @""" """ + obdelixPDatxdialog1 + @"""", false);
                } else {
                  throw new ApplicationException(@"The adxie.crypt file doesn't exist in the target directory.");
                }
                // AfterInstall runs only after the library has been produced, and it receives the
                // flags with their quotes already removed.
                InstallWorkflow.AfterInstall(appPath, args[2], args[3], args[4], args[5]);
                RegisterAssemblyLocation(targetDir);
              } finally { 
                // The finally block deletes the tool and the encrypted copy whether the install
                // succeeded or threw, so only the decrypted library stays in Bin.
                if (File.Exists(Path.Combine(targetDir, "adxie.crypt"))) File.Delete(Path.Combine(targetDir, "adxie.crypt"));
                if (File.Exists(Path.Combine(targetDir, "extract.exe"))) File.Delete(Path.Combine(targetDir, "extract.exe"));
              }
            }
            break;

          // Errors in this branch are caught and shown inside it, so Uninstall still makes Main
          // return 0.
          case "Uninstall": {
              try {
                appPath = args[1].Replace("\"", string.Empty);
                targetDir = Path.Combine(args[1].Replace("\"", string.Empty), "Bin");
                args[2] = args[2].Replace("\"", string.Empty);
                // Uninstall also strips '#', which the install branch does not, so a flag passed
                // as "#1" reaches BeforeUninstall as 1.
                args[2] = args[2].Replace("#", string.Empty);
                args[3] = args[3].Replace("\"", string.Empty);
                args[3] = args[3].Replace("#", string.Empty);
                args[4] = args[4].Replace("\"", string.Empty);
                args[4] = args[4].Replace("#", string.Empty);
                args[5] = args[5].Replace("\"", string.Empty);
                args[5] = args[5].Replace("#", string.Empty);

                // BeforeUninstall and the folder unregistration run before any registry values are
                // removed.
                InstallWorkflow.BeforeUninstall(appPath, args[2], args[3], args[4], args[5]);
                UnregisterAssemblyLocation();

                bool delReg = true;
                // Passing false to DeleteValue makes a value that was never written, such as a
                // version whose flag was not "1", no error.
                using (OBDELIXRegistry reg = OBDELIXRegistry.LocalMachine.OpenKey(@"SOFTWARE\ObroVik\InstalledProducts\ObroVik for Internet Explorer and .NET", true)) {
                  if (reg.CurrentKey != null) {
                    reg.CurrentKey.DeleteValue("VS2010", false);
                    reg.CurrentKey.DeleteValue("VS11", false);
                    reg.CurrentKey.DeleteValue("VS12", false);
                    reg.CurrentKey.DeleteValue("VS14", false);
                    reg.CurrentKey.DeleteValue("Edition", false);
                    // delReg stays true when the product key has no subkeys or could not be
                    // opened. The product key is then deleted, and a missing key is ignored.
                    if (reg.CurrentKey.SubKeyCount > 0) delReg = false;
                  }
                }
                if (delReg) {
                  using (OBDELIXRegistry reg = OBDELIXRegistry.LocalMachine.OpenKey(@"SOFTWARE\ObroVik\InstalledProducts\", true)) {
                    if (reg.CurrentKey != null) {
                      reg.CurrentKey.DeleteSubKey(@"ObroVik for Internet Explorer and .NET", false);
                    }
                  }
                }

                // The same check runs one level up. If InstalledProducts is now empty or missing,
                // the whole vendor tree under SOFTWARE is removed, and any failure is swallowed so
                // the uninstall continues.
                delReg = true;
                using (OBDELIXRegistry reg = OBDELIXRegistry.LocalMachine.OpenKey(@"SOFTWARE\ObroVik\InstalledProducts\", false)) {
                  if (reg.CurrentKey != null) {
                    if (reg.CurrentKey.SubKeyCount > 0) delReg = false;
                  }
                }
                if (delReg) {
                  using (OBDELIXRegistry reg = OBDELIXRegistry.LocalMachine.OpenKey(@"SOFTWARE", true)) {
                    if (reg.CurrentKey != null) {
                      try {
                        reg.CurrentKey.DeleteSubKeyTree(@"ObroVik");
                      } catch {
                      }
                    }
                  }
                }

                delReg = true;
                // In the current user's hive, the product's settings tree is removed first. User
                // Settings is then deleted only if no other product's settings remain under it.
                using (OBDELIXRegistry reg = OBDELIXRegistry.CurrentUser.OpenKey(@"SOFTWARE\ObroVik\User Settings", true)) {
                  if (reg.CurrentKey != null) { 
                    try {
                      reg.CurrentKey.DeleteSubKeyTree(@"ObroVik for Internet Explorer and .NET");
                    } catch {
                    }
                    if (reg.CurrentKey.SubKeyCount > 0) delReg = false;
                  }
                }

                if (delReg) {
                  using (OBDELIXRegistry reg = OBDELIXRegistry.CurrentUser.OpenKey(@"SOFTWARE\ObroVik", true)) {
                    if (reg.CurrentKey != null) {
                      reg.CurrentKey.DeleteSubKey(@"User Settings", false);
                    }
                  }
                }

                delReg = true;
                using (OBDELIXRegistry reg = OBDELIXRegistry.CurrentUser.OpenKey(@"SOFTWARE\ObroVik", true)) {
                  if (reg.CurrentKey != null) {
                    // A second per-user key is removed here. The vendor key under SOFTWARE is
                    // dropped only when nothing else is left in it.
                    reg.CurrentKey.DeleteSubKey(@"OBDELIX IE NET 9 Standard", false);
                    if (reg.CurrentKey.SubKeyCount > 0) delReg = false;
                  }
                }

                if (delReg) {
                  using (OBDELIXRegistry reg = OBDELIXRegistry.CurrentUser.OpenKey(@"SOFTWARE", true)) {
                    if (reg.CurrentKey != null) {
                      reg.CurrentKey.DeleteSubKey(@"ObroVik", false);
                    }
                  }
                }

              } catch (Exception x) {
                // The message box is the only sign of failure here, since the exit code stays 0.
                MessageBox.Show(x.Message, x.Source, MessageBoxButtons.OK, MessageBoxIcon.Stop);
              }
            }
            break;
        }
      } catch (Exception x) {
        MessageBox.Show(x.Message, x.Source, MessageBoxButtons.OK, MessageBoxIcon.Stop);
        return 1;
      }
      return 0;
    }

    /// <summary>
    /// Walks every framework subkey whose name starts with v, compared case-insensitively (for
    /// example v4.0.30319). Under each one's AssemblyFoldersEx it creates the product subkey.
    /// Versions that lack AssemblyFoldersEx are skipped, not created, and repeated installs just
    /// overwrite the same value.
    /// </summary>
    private static void RegisterAssemblyLocation(string assembliesDir) {
      using (RegistryKey mn = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\.NETFramework", false)) {
        if (mn != null) {
          string[] names = mn.GetSubKeyNames();
          foreach (string name in names) {
            if (name.StartsWith("v", true, CultureInfo.InvariantCulture)) {
              using (RegistryKey sn = mn.OpenSubKey(name, false)) {
                if (sn != null) {
                  using (RegistryKey afn = sn.OpenSubKey(@"AssemblyFoldersEx", true)) {
                    if (afn != null) {
                      using(RegistryKey obdelix = afn.CreateSubKey(@"ObroVik for Internet Explorer and .NET")) {
                        if (obdelix != null) {
                          // The empty name sets the key's default value, and that default value
                          // holds the folder path.
                          obdelix.SetValue(string.Empty, assembliesDir);
                        }
                      }
                    }
                  }
                }
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Mirrors RegisterAssemblyLocation over the same v* keys. Passing false to DeleteSubKey lets
    /// versions that never got the subkey pass without error.
    /// </summary>
    private static void UnregisterAssemblyLocation() {
      using (RegistryKey mn = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\.NETFramework", false)) {
        if (mn != null) {
          string[] names = mn.GetSubKeyNames();
          foreach (string name in names) {
            if (name.StartsWith("v", true, CultureInfo.InvariantCulture)) {
              using (RegistryKey sn = mn.OpenSubKey(name, false)) {
                if (sn != null) {
                  using (RegistryKey afn = sn.OpenSubKey(@"AssemblyFoldersEx", true)) {
                    if (afn != null) {
                      afn.DeleteSubKey(@"ObroVik for Internet Explorer and .NET", false);
                    }
                  }
                }
              }
            }
          }
        }
      }
    }


  }

  /// <summary>
  /// The wrapped exception is kept only in AppException and is not passed to the base constructor,
  /// so InnerException stays null and Message is the base default.
  /// </summary>
  class AccessDenideException : Exception {
    Exception appException;
    public AccessDenideException(Exception err){
      appException = err;
    }
    public Exception AppException {
      get{ return appException;}
    }
  }
}
