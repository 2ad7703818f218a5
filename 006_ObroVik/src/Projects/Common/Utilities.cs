using System;

namespace ObroVik.Projects.Common
{
	/// <summary>
	/// Small system and string helpers shared by the parts of the kit.
	/// </summary>
	internal class Utilities
	{
		/// <summary>
		/// Windows XP (5.1) and above know the 32-bit and 64-bit registry views.
		/// </summary>
		public static bool IsXPAndAbove()
		{
			OperatingSystem os = Environment.OSVersion;
			return os.Platform == PlatformID.Win32NT && os.Version >= new Version(5, 1);
		}

		/// <summary>
		/// True on a 64-bit system, where 32-bit programs run under WOW64. isNet20 tells whether
		/// the running framework is 2.0 or later, which is what the check itself needs.
		/// </summary>
		public static bool CheckSystemWow64Support(ref bool isNet20)
		{
			isNet20 = Environment.Version.Major >= 2;
			return Environment.Is64BitOperatingSystem;
		}

		public static bool IsNullOrEmpty(string str)
		{
			return str == null || str.Length == 0;
		}

		/// <summary>
		/// Case-insensitive comparison under the invariant culture; two nulls are equal, null and
		/// a string are not.
		/// </summary>
		public static bool CompareOBDELIXStrings(string str1, string str2)
		{
			return string.Compare(str1, str2, true, System.Globalization.CultureInfo.InvariantCulture) == 0;
		}

		/// <summary>
		/// Case-sensitive counterpart of CompareOBDELIXStrings: two nulls are equal, null and a
		/// string are not.
		/// </summary>
		public static bool CompareSensitiveOBDELIXStrings(string str1, string str2)
		{
			return string.Compare(str1, str2, false, System.Globalization.CultureInfo.InvariantCulture) == 0;
		}

		/// <summary>
		/// Upper case under the invariant culture, so project kind GUIDs compare the same way in
		/// every user culture.
		/// </summary>
		public static string ToUpperOBDELIXString(string str)
		{
			return str.ToUpper(System.Globalization.CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// The product's bin folder: the folder this assembly was loaded from, where the product's
		/// libraries (ObroVik.SharePoint.Ribbon.dll among them) are installed.
		/// </summary>
		public static string GetOBDELIXProductBinDirectory()
		{
			return System.IO.Path.GetDirectoryName(typeof(Utilities).Assembly.Location);
		}

		/// <summary>
		/// Opens a help link of the designer: a web address in the browser; a help topic id
		/// through the help URL of the Visual Studio version (dteVersion) and product.
		/// </summary>
		public static void StartHelpProcess(string dteVersion, string topic, string product)
		{
			string target = topic;
			if (!topic.StartsWith("http://", StringComparison.OrdinalIgnoreCase) &&
				!topic.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
			{
				target = "ms-xhelp:///?Id=" + Uri.EscapeDataString(topic) +
					"&product=" + Uri.EscapeDataString(product) +
					"&productVersion=" + Uri.EscapeDataString(dteVersion);
			}
			try
			{
				System.Diagnostics.Process.Start(target);
			}
			catch (System.ComponentModel.Win32Exception)
			{
				// Mono's Process.Start does not hand an address to the desktop; xdg-open does.
				System.Diagnostics.Process.Start("xdg-open", "\"" + target + "\"");
			}
		}

		/// <summary>
		/// The executable registered as the local server of the host's class id, in the 32-bit
		/// and then the 64-bit view; the first that exists is the installed host.
		/// </summary>
		public static bool IsValidHostInstalled(string id, ref string exePath)
		{
			System.Collections.ArrayList paths = GetInstalledHostExecutables(id);
			if (paths.Count == 0)
				return false;
			exePath = (string)paths[0];
			return true;
		}

		/// <summary>
		/// The folders of every installed copy of the host (32- and 64-bit), each once.
		/// </summary>
		public static System.Collections.ArrayList GetInstalledHostDirectories(string id)
		{
			System.Collections.ArrayList directories = new System.Collections.ArrayList();
			foreach (string exePath in GetInstalledHostExecutables(id))
			{
				string directory = System.IO.Path.GetDirectoryName(exePath);
				if (!directories.Contains(directory))
					directories.Add(directory);
			}
			return directories;
		}

		private static System.Collections.ArrayList GetInstalledHostExecutables(string id)
		{
			System.Collections.ArrayList paths = new System.Collections.ArrayList();
			foreach (OBDELIXRegistryKey root in new OBDELIXRegistryKey[] { OBDELIXRegistry.ClassesRoot32, OBDELIXRegistry.ClassesRoot64 })
			{
				using (OBDELIXRegistryKey serverKey = root.OpenSubKey("CLSID\\" + id + "\\LocalServer32", false))
				{
					object value = null;
					if (serverKey != null && serverKey.GetValue(string.Empty, ref value) && value is string)
					{
						// The command line may quote the path and carry switches ("... /automation").
						string command = ((string)value).Trim();
						string exePath = command.StartsWith("\"")
							? command.Substring(1, Math.Max(0, command.IndexOf('"', 1) - 1))
							: command.Split(new string[] { " /", " -" }, StringSplitOptions.None)[0].Trim();
						if (System.IO.File.Exists(exePath) && !paths.Contains(exePath))
							paths.Add(exePath);
					}
				}
			}
			return paths;
		}
	}
}
