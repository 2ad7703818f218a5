/*
 * The assembly cache as the installer uses it: install, look up, count and remove by display
 * name. Mono has no fusion IAssemblyCache, so each call runs Mono's own gacutil, which keeps the
 * cache that Mono loads from.
 */
using System;
using System.Diagnostics;
using System.Text.RegularExpressions;

namespace PelteLor
{
	internal class GACInstall
	{
		public static bool IsInstalled(string assemblyName)
		{
			return GetReferenceCount(assemblyName) > 0;
		}

		/// <summary>
		/// The number of cache entries that match the display name.
		/// </summary>
		public static int GetReferenceCount(string assemblyName)
		{
			Match match = Regex.Match(Gacutil("-l \"" + ShortName(assemblyName) + "\""), @"Number of items = (\d+)");
			return match.Success ? int.Parse(match.Groups[1].Value) : 0;
		}

		public static void AddAssemblyToCache(string assemblyPath, string reference)
		{
			Gacutil("-i \"" + assemblyPath + "\"");
		}

		public static void RemoveAssemblyFromCache(string assemblyName, string reference)
		{
			Gacutil("-u \"" + ShortName(assemblyName) + "\"");
		}

		// gacutil takes the name, version, culture and key token, not the processor architecture.
		private static string ShortName(string assemblyName)
		{
			return Regex.Replace(assemblyName, @",\s*processorArchitecture=[^,]*", string.Empty);
		}

		private static string Gacutil(string arguments)
		{
			ProcessStartInfo info = new ProcessStartInfo("gacutil", arguments);
			info.UseShellExecute = false;
			info.RedirectStandardOutput = true;
			using (Process process = Process.Start(info))
			{
				string output = process.StandardOutput.ReadToEnd();
				process.WaitForExit();
				if (process.ExitCode != 0)
					throw new ApplicationException(output);
				return output;
			}
		}
	}
}
