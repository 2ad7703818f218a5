/*
 * The Win32 registry calls that OBDELIXRegistryKey makes on raw handles. Mono has no advapi32, so
 * each call here does the same work on Microsoft.Win32.Registry (Mono keeps it in files): a handle
 * is a number that maps to an open RegistryKey, the predefined roots keep their Win32 values, and
 * the results are the Win32 error codes. Mono has one registry view, so the WOW64 flags select none.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Win32;

namespace ObroVik.Projects.Common
{
	internal class WinAPI
	{
		public const int ERROR_SUCCESS = 0;
		public const int ERROR_FILE_NOT_FOUND = 2;
		public const int ERROR_ACCESS_DENIED = 5;
		public const int ERROR_INVALID_HANDLE = 6;
		public const int ERROR_MORE_DATA = 234;
		public const int ERROR_NO_MORE_ITEMS = 259;
		public const int KEY_WOW64_64KEY = 0x0100;
		public const int KEY_WOW64_32KEY = 0x0200;
		public const int REG_OPTION_NON_VOLATILE = 0;
		public const int REG_SZ = 1;
		public const int REG_EXPAND_SZ = 2;
		public const int REG_BINARY = 3;
		public const int REG_DWORD = 4;
		public const int REG_MULTI_SZ = 7;
		public const int REG_QWORD = 11;
		public const int REG_QWORD_LITTLE_ENDIAN = 11;
		private const int KEY_SET_VALUE = 0x0002;
		private const int REG_CREATED_NEW_KEY = 1;
		private const int REG_OPENED_EXISTING_KEY = 2;

		private static readonly Dictionary<int, RegistryKey> handles = new Dictionary<int, RegistryKey>();
		private static int lastHandle = 0x100;

		private static RegistryKey Key(int hKey)
		{
			switch ((OBDELIXRegistryRootKeys)hKey)
			{
				case OBDELIXRegistryRootKeys.rrkClassesRoot: return Registry.ClassesRoot;
				case OBDELIXRegistryRootKeys.rrkCurrentUser: return Registry.CurrentUser;
				case OBDELIXRegistryRootKeys.rrkLocalMachine: return Registry.LocalMachine;
				case OBDELIXRegistryRootKeys.rrkUsers: return Registry.Users;
				case OBDELIXRegistryRootKeys.rrkCurrentConfig: return Registry.CurrentConfig;
			}
			RegistryKey key;
			lock (handles)
				return handles.TryGetValue(hKey, out key) ? key : null;
		}

		private static int NewHandle(RegistryKey key)
		{
			lock (handles)
			{
				handles[++lastHandle] = key;
				return lastHandle;
			}
		}

		private static int Call(int hKey, Func<RegistryKey, int> call)
		{
			RegistryKey key = Key(hKey);
			if (key == null)
				return ERROR_INVALID_HANDLE;
			try
			{
				return call(key);
			}
			catch (UnauthorizedAccessException)
			{
				return ERROR_ACCESS_DENIED;
			}
			catch (System.Security.SecurityException)
			{
				return ERROR_ACCESS_DENIED;
			}
			catch (ArgumentException)
			{
				return ERROR_FILE_NOT_FOUND;
			}
			catch (InvalidOperationException)
			{
				return ERROR_ACCESS_DENIED;
			}
		}

		public static int RegOpenKeyEx(int hKey, ref string lpSubKey, int ulOptions, int samDesired, ref int phkResult)
		{
			string subKey = lpSubKey;
			int result = 0;
			int error = Call(hKey, key =>
			{
				RegistryKey sub = key.OpenSubKey(subKey, (samDesired & KEY_SET_VALUE) != 0);
				if (sub == null)
					return ERROR_FILE_NOT_FOUND;
				result = NewHandle(sub);
				return ERROR_SUCCESS;
			});
			if (error == ERROR_SUCCESS)
				phkResult = result;
			return error;
		}

		public static int RegCreateKeyEx(int hKey, ref string lpSubKey, int Reserved, IntPtr lpClass, int dwOptions, int samDesired,
			IntPtr lpSecurityAttributes, ref int phkResult, ref int lpdwDisposition)
		{
			string subKey = lpSubKey;
			int result = 0, disposition = 0;
			int error = Call(hKey, key =>
			{
				disposition = key.OpenSubKey(subKey) == null ? REG_CREATED_NEW_KEY : REG_OPENED_EXISTING_KEY;
				result = NewHandle(key.CreateSubKey(subKey));
				return ERROR_SUCCESS;
			});
			if (error == ERROR_SUCCESS)
			{
				phkResult = result;
				lpdwDisposition = disposition;
			}
			return error;
		}

		public static int RegCloseKey(int hKey)
		{
			RegistryKey key;
			lock (handles)
			{
				if (!handles.TryGetValue(hKey, out key))
					return ERROR_INVALID_HANDLE;
				handles.Remove(hKey);
			}
			key.Close();
			return ERROR_SUCCESS;
		}

		public static int RegSetValueEx(int hKey, ref string lpValueName, int Reserved, int dwType, IntPtr lpData, int cbData)
		{
			string name = lpValueName;
			return Call(hKey, key =>
			{
				switch (dwType)
				{
					case REG_SZ:
						key.SetValue(name, Marshal.PtrToStringUni(lpData, cbData / 2).TrimEnd('\0'), RegistryValueKind.String);
						break;
					case REG_DWORD:
						key.SetValue(name, Marshal.ReadInt32(lpData), RegistryValueKind.DWord);
						break;
					case REG_QWORD:
						key.SetValue(name, Marshal.ReadInt64(lpData), RegistryValueKind.QWord);
						break;
					default:
						byte[] data = new byte[cbData];
						Marshal.Copy(lpData, data, 0, cbData);
						key.SetValue(name, data, RegistryValueKind.Binary);
						break;
				}
				return ERROR_SUCCESS;
			});
		}

		/// <summary>
		/// With no buffer only the type and the size in bytes come back; strings are written as
		/// UTF-16 with their terminating zero.
		/// </summary>
		public static int RegQueryValueEx(int hKey, ref string lpValueName, int lpReserved, ref int lpType, IntPtr lpData, ref int lpcbData)
		{
			string name = lpValueName;
			int type = 0, size = lpcbData;
			int error = Call(hKey, key =>
			{
				object value = key.GetValue(name, null, RegistryValueOptions.DoNotExpandEnvironmentNames);
				if (value == null)
					return ERROR_FILE_NOT_FOUND;
				byte[] data;
				if (value is int)
				{
					type = REG_DWORD;
					data = BitConverter.GetBytes((int)value);
				}
				else if (value is long)
				{
					type = REG_QWORD;
					data = BitConverter.GetBytes((long)value);
				}
				else if (value is byte[])
				{
					type = REG_BINARY;
					data = (byte[])value;
				}
				else if (value is string[])
				{
					type = REG_MULTI_SZ;
					data = Encoding.Unicode.GetBytes(string.Join("\0", (string[])value) + "\0\0");
				}
				else
				{
					type = key.GetValueKind(name) == RegistryValueKind.ExpandString ? REG_EXPAND_SZ : REG_SZ;
					data = Encoding.Unicode.GetBytes(value.ToString() + "\0");
				}
				int capacity = size;
				size = data.Length;
				if (lpData == IntPtr.Zero)
					return ERROR_SUCCESS;
				if (capacity < data.Length)
					return ERROR_MORE_DATA;
				Marshal.Copy(data, 0, lpData, data.Length);
				return ERROR_SUCCESS;
			});
			if (error == ERROR_SUCCESS || error == ERROR_MORE_DATA)
			{
				lpType = type;
				lpcbData = size;
			}
			return error;
		}

		public static int RegDeleteValue(int hKey, ref string lpValueName)
		{
			string name = lpValueName;
			return Call(hKey, key =>
			{
				if (key.GetValue(name) == null)
					return ERROR_FILE_NOT_FOUND;
				key.DeleteValue(name);
				return ERROR_SUCCESS;
			});
		}

		/// <summary>
		/// Like its Win32 namesake, it deletes only a key that has no subkeys.
		/// </summary>
		public static int RegDeleteKey(int hKey, ref string lpSubKey)
		{
			string subKey = lpSubKey;
			return Call(hKey, key =>
			{
				using (RegistryKey sub = key.OpenSubKey(subKey))
				{
					if (sub == null)
						return ERROR_FILE_NOT_FOUND;
					if (sub.SubKeyCount > 0)
						return ERROR_ACCESS_DENIED;
				}
				key.DeleteSubKey(subKey);
				return ERROR_SUCCESS;
			});
		}

		public static int RegDeleteKeyEx(int hKey, ref string lpSubKey, int samDesired, int Reserved)
		{
			return RegDeleteKey(hKey, ref lpSubKey);
		}

		public static int RegQueryInfoKey(int hKey, IntPtr lpClass, IntPtr lpcClass, IntPtr lpReserved, ref int lpcSubKeys, ref int lpcMaxSubKeyLen,
			IntPtr lpcMaxClassLen, ref int lpcValues, ref int lpcMaxValueNameLen, ref int lpcMaxValueLen, IntPtr lpcbSecurityDescriptor, IntPtr lpftLastWriteTime)
		{
			int subKeys = 0, maxSubKeyLen = 0, values = 0, maxValueNameLen = 0;
			int error = Call(hKey, key =>
			{
				string[] subKeyNames = key.GetSubKeyNames(), valueNames = key.GetValueNames();
				subKeys = subKeyNames.Length;
				values = valueNames.Length;
				foreach (string name in subKeyNames) maxSubKeyLen = Math.Max(maxSubKeyLen, name.Length);
				foreach (string name in valueNames) maxValueNameLen = Math.Max(maxValueNameLen, name.Length);
				return ERROR_SUCCESS;
			});
			if (error == ERROR_SUCCESS)
			{
				lpcSubKeys = subKeys;
				lpcMaxSubKeyLen = maxSubKeyLen;
				lpcValues = values;
				lpcMaxValueNameLen = maxValueNameLen;
				lpcMaxValueLen = 0;
			}
			return error;
		}

		public static int RegEnumKeyEx(int hKey, int dwIndex, IntPtr lpName, ref int lpcName, IntPtr lpReserved, IntPtr lpClass, IntPtr lpcClass,
			ref System.Runtime.InteropServices.ComTypes.FILETIME lpftLastWriteTime)
		{
			int length = lpcName;
			int error = Call(hKey, key => CopyName(key.GetSubKeyNames(), dwIndex, lpName, ref length));
			lpcName = length;
			return error;
		}

		public static int RegEnumValue(int hKey, int dwIndex, IntPtr lpValueName, ref int lpcValueName, IntPtr lpReserved, IntPtr lpType,
			IntPtr lpData, IntPtr lpcbData)
		{
			int length = lpcValueName;
			int error = Call(hKey, key => CopyName(key.GetValueNames(), dwIndex, lpValueName, ref length));
			lpcValueName = length;
			return error;
		}

		/// <summary>
		/// Writes names[index] with its terminating zero into a buffer of length characters; length
		/// comes back as the name's length without the zero.
		/// </summary>
		private static int CopyName(string[] names, int index, IntPtr buffer, ref int length)
		{
			if (index >= names.Length)
				return ERROR_NO_MORE_ITEMS;
			string name = names[index];
			if (name.Length + 1 > length)
				return ERROR_MORE_DATA;
			char[] chars = (name + "\0").ToCharArray();
			Marshal.Copy(chars, 0, buffer, chars.Length);
			length = name.Length;
			return ERROR_SUCCESS;
		}

		/// <summary>
		/// A cursor showing the bitmap, with its hot spot at (xHotSpot, yHotSpot). The bitmap is
		/// written as a 32-bit .cur image (alpha kept, empty AND mask) that Cursor reads from a
		/// stream, so no user32 call is needed.
		/// </summary>
		public static System.Windows.Forms.Cursor CreateCursor(System.Drawing.Bitmap bmp, int xHotSpot, int yHotSpot)
		{
			// Widths are padded with transparent pixels to a multiple of 8, the bit rows Mono's
			// X11 cursor code packs.
			int width = (bmp.Width + 7) / 8 * 8;
			int height = bmp.Height;
			int maskStride = ((width + 31) / 32) * 4;
			int imageSize = 40 + width * height * 4 + maskStride * height;
			System.IO.MemoryStream stream = new System.IO.MemoryStream();
			System.IO.BinaryWriter writer = new System.IO.BinaryWriter(stream);
			// ICONDIR (type 2 = cursor) and its one entry, whose planes/bit count hold the hot spot.
			writer.Write((short)0);
			writer.Write((short)2);
			writer.Write((short)1);
			writer.Write((byte)(width >= 256 ? 0 : width));
			writer.Write((byte)(height >= 256 ? 0 : height));
			writer.Write((byte)0);
			writer.Write((byte)0);
			writer.Write((short)xHotSpot);
			writer.Write((short)yHotSpot);
			writer.Write(imageSize);
			writer.Write(6 + 16);
			// BITMAPINFOHEADER: the height counts the colour rows and the mask rows.
			writer.Write(40);
			writer.Write(width);
			writer.Write(height * 2);
			writer.Write((short)1);
			writer.Write((short)32);
			writer.Write(0);
			writer.Write(width * height * 4 + maskStride * height);
			writer.Write(0);
			writer.Write(0);
			writer.Write(0);
			writer.Write(0);
			for (int y = height - 1; y >= 0; y--)
			{
				for (int x = 0; x < width; x++)
					writer.Write(x < bmp.Width ? bmp.GetPixel(x, y).ToArgb() : 0);
			}
			writer.Write(new byte[maskStride * height]);
			writer.Flush();
			stream.Position = 0;
			return new System.Windows.Forms.Cursor(stream);
		}
	}
}
