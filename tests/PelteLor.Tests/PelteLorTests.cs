using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using PelteLor;
using Xunit;

namespace PelteLor.Tests
{
	/// <summary>
	/// PelteLor.exe's Main, called with the arguments the setup program passes, on a folder of the
	/// test's own that holds the Bin folder setup leaves. A timer closes each message box and keeps
	/// its text (Mono's message box form holds it in msgbox_text). Keys and folders made here are
	/// removed in Dispose.
	/// </summary>
	public class PelteLorTests : IDisposable
	{
		private const string ProductKey = @"SOFTWARE\ObroVik\InstalledProducts\ObroVik for Internet Explorer and .NET";
		private const string UserSettingsKey = @"SOFTWARE\ObroVik\User Settings\ObroVik for Internet Explorer and .NET";
		private const string UserProductKey = @"SOFTWARE\ObroVik\OBDELIX IE NET 9 Standard";
		private readonly string app = Path.Combine(Path.GetTempPath(), "PelteLorTests-" + Guid.NewGuid().ToString("N"));
		private readonly bool machineVendorKey = Exists(Registry.LocalMachine, @"SOFTWARE\ObroVik");
		private readonly bool userVendorKey = Exists(Registry.CurrentUser, @"SOFTWARE\ObroVik");
		private readonly Timer answer = new Timer();
		private readonly List<string> messages = new List<string>();

		public PelteLorTests()
		{
			Directory.CreateDirectory(Path.Combine(app, "Bin"));
			answer.Interval = 100;
			answer.Tick += delegate
			{
				Form[] forms = new Form[Application.OpenForms.Count];
				((System.Collections.ICollection)Application.OpenForms).CopyTo(forms, 0);
				foreach (Form form in forms)
				{
					FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
					messages.Add(text != null ? (string)text.GetValue(form) : form.Text);
					form.Close();
				}
			};
			answer.Start();
		}

		public void Dispose()
		{
			answer.Dispose();
			Directory.Delete(app, true);
			if (!machineVendorKey)
				Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\ObroVik", false);
			Registry.CurrentUser.DeleteSubKeyTree(UserSettingsKey, false);
			Registry.CurrentUser.DeleteSubKeyTree(UserProductKey, false);
			if (!userVendorKey)
				Registry.CurrentUser.DeleteSubKeyTree(@"SOFTWARE\ObroVik", false);
		}

		private static bool Exists(RegistryKey root, string name)
		{
			using (RegistryKey key = root.OpenSubKey(name))
				return key != null;
		}

		private static int Run(params string[] args)
		{
			return (int)typeof(MainClass).Assembly.EntryPoint.Invoke(null, new object[] { args });
		}

		[Fact]
		public void InstallWritesTheFlagsUnpacksAndStopsAtTheActivationCheck()
		{
			Assert.Equal(1, Run("Install", "\"" + app + "\"", "1", "0", "\"1\"", "0"));

			Assert.Equal(new[] { "ObroVik for Internet Explorer and .NET library is not activated!" }, messages);
			using (RegistryKey key = Registry.LocalMachine.OpenSubKey(ProductKey))
				Assert.Equal(new[] { "Edition=Standard", "VS12=1", "VS2010=1" },
					Array.ConvertAll(Sorted(key.GetValueNames()), n => n + "=" + key.GetValue(n)));
			// The extract stand-in copied the payload to the library; the tool and the payload are gone.
			Assert.Equal(new[] { "ObroVik.IE.dll" }, Array.ConvertAll(Directory.GetFiles(Path.Combine(app, "Bin")), Path.GetFileName));
		}

		[Fact]
		public void UninstallRemovesTheKeysAndPrunesEmptyParents()
		{
			using (RegistryKey key = Registry.LocalMachine.CreateSubKey(ProductKey))
			{
				key.SetValue("VS2010", 1);
				key.SetValue("Edition", "Standard");
			}
			Registry.CurrentUser.CreateSubKey(UserSettingsKey + @"\Layout").Close();
			Registry.CurrentUser.CreateSubKey(UserProductKey).Close();

			Assert.Equal(0, Run("Uninstall", "\"" + app + "\"", "1", "0", "0", "0"));

			// Each of the five libraries, absent from Bin, is reported in its own box and the rest go on.
			Assert.Equal(5, messages.Count);
			Assert.Equal(machineVendorKey, Exists(Registry.LocalMachine, @"SOFTWARE\ObroVik"));
			Assert.False(Exists(Registry.LocalMachine, ProductKey));
			Assert.False(Exists(Registry.CurrentUser, UserSettingsKey));
			Assert.False(Exists(Registry.CurrentUser, UserProductKey));
			Assert.Equal(userVendorKey, Exists(Registry.CurrentUser, @"SOFTWARE\ObroVik"));
		}

		[Fact]
		public void UninstallKeepsTheProductKeyWhileALibraryKeyRemains()
		{
			Registry.LocalMachine.CreateSubKey(ProductKey + @"\ObroVik.Other, Version=1.0.0.0").Close();

			Assert.Equal(0, Run("Uninstall", app, "0", "0", "0", "0"));

			Assert.True(Exists(Registry.LocalMachine, ProductKey));
		}

		[Fact]
		public void AMissingArgumentShowsTheErrorAndReturnsOne()
		{
			Assert.Equal(1, Run("Install", app));

			Assert.Equal(new[] { new IndexOutOfRangeException().Message }, messages);
			Assert.False(Exists(Registry.LocalMachine, ProductKey));
		}

		[Fact]
		public void UninstallShowsItsOwnErrorsAndReturnsZero()
		{
			Assert.Equal(0, Run("Uninstall", app));

			Assert.Equal(new[] { new IndexOutOfRangeException().Message }, messages);
		}

		private static string[] Sorted(string[] names)
		{
			Array.Sort(names, StringComparer.Ordinal);
			return names;
		}
	}
}
