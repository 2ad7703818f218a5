/*
 * Unregisters a library in a domain of its own, through UnregistrationHelper, so that the loaded
 * file is released when the domain is unloaded and Bin can be cleaned afterwards.
 */
using System;

namespace PelteLor
{
	internal class OBDELIXUninstaller
	{
		public static void WizardUninstall(string fileName)
		{
			Run(fileName, true);
		}

		public static void AssemblyUninstall(string fileName)
		{
			Run(fileName, false);
		}

		private static void Run(string fileName, bool wizard)
		{
			AppDomain domain = AppDomain.CreateDomain("OBDELIXUninstaller");
			try
			{
				UnregistrationHelper helper = (UnregistrationHelper)domain.CreateInstanceAndUnwrap(
					typeof(UnregistrationHelper).Assembly.FullName, typeof(UnregistrationHelper).FullName);
				if (wizard)
					helper.WizardUnregister(fileName);
				else
					helper.AssemblyUnregister(fileName);
			}
			finally
			{
				AppDomain.Unload(domain);
			}
		}
	}
}
