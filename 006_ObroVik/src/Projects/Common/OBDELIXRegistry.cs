/*
 * Wraps the Windows registry in two ways: OBDELIXRegistryKey and the static OBDELIXRegistry
 * helpers call the native Reg functions through WinAPI with a 32-bit or 64-bit view flag, while
 * OBDELIXRegistry instances wrap Microsoft.Win32.RegistryKey objects opened along a path. Native
 * wrappers begin at the Wow32/Wow64 root getters, which hold a predefined handle that is never
 * closed. Each OpenSubKey, CreateSubKey, OpenKey or CreateKey on a wrapper returns a new closable
 * wrapper whose Name is the full path from that root, and SwapPlatform uses that path to reopen
 * the key in the other view. The static Create, Delete, Set and Get helpers open a path under a
 * root for one call, close it in finally and report failure by returning false. Managed instances
 * keep every RegistryKey opened along the current path in a list and close them together on the
 * next OpenKey, CreateKey or IDisposable.Dispose.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace ObroVik.Projects.Common
{
	/// <summary>
	/// Owns one native registry handle plus the view flag used for every open, create and delete
	/// made through it; child wrappers must be disposed so their handles are closed.
	/// </summary>
	[ComVisible(false)]
	internal class OBDELIXRegistryKey : IDisposable
	{
		/// <summary>
		/// Access masks passed as samDesired; the view flag is OR-ed onto them at each call, and
		/// KEY_READ_WRITE is the union used when creating keys and when emptying a tree.
		/// </summary>
		internal const int KEY_READ = 0x20019;
		internal const int KEY_WRITE = 0x20006;
		internal const int KEY_READ_WRITE = KEY_READ | KEY_WRITE;

		/// <summary>
		/// Predefined root this key lives under; SwapPlatform reopens Name from here.
		/// </summary>
		private OBDELIXRegistryRootKeys hBaseKey;
		/// <summary>
		/// Native handle; SetValue, GetValue and DeleteValue return false without a native call
		/// when it is 0.
		/// </summary>
		private int hkey = 0;
		private bool disposed = false;
		/// <summary>
		/// False for the root wrappers handed out by OBDELIXRegistry, so Dispose leaves predefined
		/// handles open.
		/// </summary>
		private bool closable = true;
		/// <summary>
		/// True selects the 64-bit view; SwapPlatform flips it together with x64Redirect.
		/// </summary>
		private bool x64Support = false;
		/// <summary>
		/// Backslash-separated path from BaseKey, empty for a root wrapper.
		/// </summary>
		private string name = string.Empty;
		/// <summary>
		/// View flag OR-ed into every samDesired this wrapper builds; Wow32_64 exposes it to the
		/// static helpers.
		/// </summary>
		private int x64Redirect = 0;
		private bool writable = false;
		/// <summary>
		/// Takes ownership of hkey when closable is true; Dispose then closes it.
		/// </summary>
		internal OBDELIXRegistryKey(int hkey, OBDELIXRegistryRootKeys hBaseKey, string name, bool closable, bool x64Support, bool writable)
		{
			this.hkey = hkey;
			this.name = name;
			this.writable = writable;
			this.hBaseKey = hBaseKey;
			this.closable = closable;
			this.x64Support = x64Support;
			// The 64-bit view is used when x64Support is true; otherwise the 32-bit view is used
			// when Utilities.IsXPAndAbove() is true, and no view flag at all when it is false.
			this.x64Redirect = x64Support ? WinAPI.KEY_WOW64_64KEY : (Utilities.IsXPAndAbove() ? WinAPI.KEY_WOW64_32KEY : 0);
		}
		public int HKey
		{
			get
			{
				return hkey;
			}
		}
		public string Name
		{
			get
			{
				return name;
			}
		}
		public OBDELIXRegistryRootKeys BaseKey
		{
			get
			{
				return hBaseKey;
			}
		}
		public bool Writable
		{
			get
			{
				return writable;
			}
		}
		internal OBDELIXTargetRegistryHive TargetRegistryHive
		{
			get
			{
				// Maps the view to the hive enum by underlying value: 1 for the 64-bit view, 0 for
				// the 32-bit view or for no flag.
				return (OBDELIXTargetRegistryHive)(x64Redirect == WinAPI.KEY_WOW64_64KEY ? 1 : 0);
			}
		}
		/// <summary>
		/// Raw view flag, read by the static OBDELIXRegistry.CreateKey and OpenKey so children use
		/// the same view as their parent.
		/// </summary>
		internal int Wow32_64
		{
			get
			{
				return x64Redirect;
			}
		}
		/// <summary>
		/// Moves this wrapper to the other registry view and returns true, or returns false and
		/// changes nothing when IsXPAndAbove is false or the reopen fails.
		/// </summary>
		public bool SwapPlatform()
		{
			if (Utilities.IsXPAndAbove())
			{
				// A handle equal to the base key's integer value is treated as a predefined root:
				// there is nothing to reopen, so only the view flags flip.
				if ((int)this.hBaseKey == hkey)
				{
					x64Support = !x64Support;
					x64Redirect = x64Support ? WinAPI.KEY_WOW64_64KEY : WinAPI.KEY_WOW64_32KEY;
					return true;
				}
				else
				{
					int hNewKey = 0;
					// Picks the opposite of the current view: a key now in the 64-bit view is
					// reopened with KEY_WOW64_32KEY, and the reverse.
					int x64RedirectNew = !x64Support ? WinAPI.KEY_WOW64_64KEY : WinAPI.KEY_WOW64_32KEY;
					int samDesired = KEY_READ | x64RedirectNew;
					if (writable)
						samDesired |= KEY_WRITE;
					// Reopens by full Name from the root rather than from a parent handle, which
					// the wrapper does not hold, and asks for the same read or read/write access
					// as before.
					if (WinAPI.RegOpenKeyEx((int)hBaseKey, ref name, 0, samDesired, ref hNewKey) == WinAPI.ERROR_SUCCESS)
					{
						// The old handle is closed only after the new one opened, so a failed swap
						// leaves the wrapper usable in its old view.
						WinAPI.RegCloseKey(hkey);
						hkey = hNewKey;
						x64Support = !x64Support;
						x64Redirect = x64Support ? WinAPI.KEY_WOW64_64KEY : WinAPI.KEY_WOW64_32KEY;
						return true;
					}
				}
			}
			return false;
		}
		/// <summary>
		/// Writes value under the name strValue, mapping string to REG_SZ, byte[] to REG_BINARY,
		/// Int32 or UInt32 to REG_DWORD and Int64 or UInt64 to REG_QWORD; any other type leaves
		/// dwType at 0 and returns false without writing.
		/// </summary>
		public bool SetValue(string strValue, object value)
		{
			IntPtr pData = IntPtr.Zero;
			try
			{
				if (hkey != 0)
				{
					int cbData = 0;
					int dwType = 0;
					if (value is string)
					{
						dwType = WinAPI.REG_SZ;
						pData = Marshal.StringToHGlobalUni((string)value);
						// This is the size in bytes of the UTF-16 characters plus the terminating
						// null; a 3-character string gives 8.
						cbData = (((string)value).Length + 1) * 2;
					}
					else if (value is byte[])
					{
						dwType = WinAPI.REG_BINARY;
						cbData = ((byte[])value).Length;
						pData = Marshal.AllocHGlobal(cbData);
						Marshal.Copy((byte[])value, 0, pData, cbData);
					}
					else if (value is Int32 || value is UInt32)
					{
						dwType = WinAPI.REG_DWORD;
						cbData = Marshal.SizeOf(typeof(Int32));
						pData = Marshal.AllocHGlobal(cbData);
						// Unsigned values keep their bit pattern: UInt32 4294967295 is written as
						// Int32 -1, the same four bytes.
						Marshal.WriteInt32(pData, value is UInt32 ? unchecked((Int32)(UInt32)value) : (Int32)value);
					}
					else if (value is Int64 || value is UInt64)
					{
						dwType = WinAPI.REG_QWORD;
						cbData = Marshal.SizeOf(typeof(Int64));
						pData = Marshal.AllocHGlobal(cbData);
						Marshal.WriteInt64(pData, value is UInt64 ? unchecked((Int64)(UInt64)value) : (Int64)value);
					}
					if (dwType != 0)
					{
						if (WinAPI.RegSetValueEx(hkey, ref strValue, 0, dwType, pData, cbData) == WinAPI.ERROR_SUCCESS)
						{
							return true;
						}
					}
				}
			}
			finally
			{
				// The unmanaged buffer is freed on every path, including a failed write or an
				// exception.
				if (pData != IntPtr.Zero)
					Marshal.FreeHGlobal(pData);
			}
			return false;
		}
		/// <summary>
		/// Reads in two calls: the first, with a null buffer, reports the data type and size in
		/// bytes; a buffer of that size is then filled by the second. Returns false, leaving value
		/// untouched, when the handle is 0, the value is missing or either query fails.
		/// </summary>
		public bool GetValue(string strValue, ref object value)
		{
			IntPtr pData = IntPtr.Zero;
			try
			{
				if (hkey != 0)
				{
					int cbData = 0;
					int dwType = 0;
					if (WinAPI.RegQueryValueEx(hkey, ref strValue, 0, ref dwType, IntPtr.Zero, ref cbData) == WinAPI.ERROR_SUCCESS)
						pData = Marshal.AllocHGlobal(cbData);
					// A failed size query leaves pData at zero, so the read is skipped.
					if (dwType != 0 && pData != IntPtr.Zero)
					{
						if (WinAPI.RegQueryValueEx(hkey, ref strValue, 0, ref dwType, pData, ref cbData) == WinAPI.ERROR_SUCCESS)
						{
							// For a registry type outside the branches below, value keeps what the
							// caller passed but true is still returned.
							if (dwType == WinAPI.REG_SZ || dwType == WinAPI.REG_EXPAND_SZ || dwType == WinAPI.REG_MULTI_SZ)
							{
								value = Marshal.PtrToStringAuto(pData);
							}
							else if (dwType == WinAPI.REG_BINARY)
							{
								// Binary data is copied out using the byte count the second query
								// reported.
								value = new byte[cbData];
								Marshal.Copy(pData, (byte[])value, 0, cbData);
							}
							else if (dwType == WinAPI.REG_DWORD)
							{
								value = Marshal.ReadInt32(pData, 0);
							}
							else if (dwType == WinAPI.REG_QWORD || dwType == WinAPI.REG_QWORD_LITTLE_ENDIAN)
							{
								value = Marshal.ReadInt64(pData, 0);
							}
							return true;
						}
					}
				}
			}
			finally
			{
				if (pData != IntPtr.Zero)
					Marshal.FreeHGlobal(pData);
			}
			return false;
		}
		/// <summary>
		/// Returns true only when RegDeleteValue succeeds on a nonzero handle.
		/// </summary>
		public bool DeleteValue(string strValue)
		{
			if (hkey != 0)
			{
				if (WinAPI.RegDeleteValue(hkey, ref strValue) == WinAPI.ERROR_SUCCESS)
					return true;
			}
			return false;
		}
		/// <summary>
		/// Creates or opens subKeyName with read/write access in this key's view and returns a new
		/// owning wrapper, or null for an empty name or a failed call. The child's Name extends
		/// this path: parent Software\A and subkey B give Software\A\B, while under a root wrapper
		/// the child's Name is just B.
		/// </summary>
		public OBDELIXRegistryKey CreateSubKey(string subKeyName)
		{
			if (!Utilities.IsNullOrEmpty(subKeyName))
			{
				int hKey = 0;
				int dwDisposition = 0;
				if (WinAPI.RegCreateKeyEx(hkey, ref subKeyName, 0, IntPtr.Zero, WinAPI.REG_OPTION_NON_VOLATILE,
					KEY_READ_WRITE | x64Redirect, IntPtr.Zero, ref hKey, ref dwDisposition) == WinAPI.ERROR_SUCCESS)
				{
					string subName = subKeyName;
					if (!Utilities.IsNullOrEmpty(name))
						subName = name + "\\" + subName;
					return new OBDELIXRegistryKey(hKey, BaseKey, subName, true, x64Support, true);
				}
			}
			return null;
		}
		/// <summary>
		/// Like CreateSubKey but only opens an existing key, asking for write access only when
		/// writable is true; the child records that flag so a later SwapPlatform asks for the same
		/// access.
		/// </summary>
		public OBDELIXRegistryKey OpenSubKey(string subKeyName, bool writable)
		{
			if (!Utilities.IsNullOrEmpty(subKeyName))
			{
				int hKey = 0;
				int samDesired = KEY_READ | x64Redirect;
				if (writable)
					samDesired |= KEY_WRITE;
				if (WinAPI.RegOpenKeyEx(hkey, ref subKeyName, 0, samDesired, ref hKey) == WinAPI.ERROR_SUCCESS)
				{
					string subName = subKeyName;
					if (!Utilities.IsNullOrEmpty(name))
						subName = name + "\\" + subName;
					return new OBDELIXRegistryKey(hKey, BaseKey, subName, true, x64Support, writable);
				}
			}
			return null;
		}
        /// <summary>
        /// Deletes every subkey below hRootKey, deepest first, but not hRootKey itself. Names are
        /// collected during enumeration and deleted afterwards, because deleting inside the loop
        /// would shift the indexes RegEnumKeyEx walks.
        /// </summary>
        private void DeleteSubKeyTree(int hRootKey, bool is64Bits)
        {
            int cSubKeys = GetSubKeysCount(hRootKey);
            if (cSubKeys > 0)
            {
                // The buffer holds 255 UTF-16 characters; dwNameLen is reset before each call
                // because RegEnumKeyEx overwrites it with the length it wrote.
                int dwNameLen = 255;
                IntPtr subKeyName = Marshal.AllocHGlobal(dwNameLen * sizeof(char));
                System.Runtime.InteropServices.ComTypes.FILETIME lastWriteTime = new System.Runtime.InteropServices.ComTypes.FILETIME();
                try
                {
                    int hSubKey = 0;
                    string subKeyNameString;
                    ArrayList subKeysList = new ArrayList();
                    int samDesired = KEY_READ_WRITE | x64Redirect;
                    for (int i = 0; i < cSubKeys; i++)
                    {
                        dwNameLen = 255;
                        if (WinAPI.RegEnumKeyEx(hRootKey, i, subKeyName, ref dwNameLen, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, ref lastWriteTime) == WinAPI.ERROR_SUCCESS)
                        {
                            subKeyNameString = Marshal.PtrToStringUni(subKeyName);
                            // A subkey is queued for deletion only if it opens with read/write
                            // access in this view; one that cannot be opened is skipped and stays
                            // in place.
                            if (WinAPI.RegOpenKeyEx(hRootKey, ref subKeyNameString, 0, samDesired, ref hSubKey) == WinAPI.ERROR_SUCCESS)
                            {
                                subKeysList.Add(subKeyNameString);
                                if (GetSubKeysCount(hSubKey) > 0) // open recursively only if the subkey has subkeys of its own
                                    DeleteSubKeyTree(hSubKey, is64Bits);
                                WinAPI.RegCloseKey(hSubKey);
                            }
                        }
                    }
                    // Every queued child has been emptied by the recursion above, so each delete
                    // removes a leaf key. With is64Bits the view flag goes to RegDeleteKeyEx so
                    // the key is removed from the view it was opened in.
                    for (int i = 0; i < subKeysList.Count; i++)
                    {
                        subKeyNameString = (string)subKeysList[i];
                        if (is64Bits)
                            WinAPI.RegDeleteKeyEx(hRootKey, ref subKeyNameString, x64Redirect, 0);
                        else
                            WinAPI.RegDeleteKey(hRootKey, ref subKeyNameString);
                    }
                }
                finally
                {
                    if (subKeyName != IntPtr.Zero)
                        Marshal.FreeHGlobal(subKeyName);
                }
            }
        }
		
		/// <summary>
		/// Deletes subKeyName below this key and returns true only if the final delete succeeds.
		/// With recursive set, the subkey is first opened writable and emptied by DeleteSubKeyTree;
		/// without it, a subkey that still has children is not removed, since the native delete
		/// calls only remove keys without subkeys.
		/// </summary>
		public bool DeleteSubKey(string subKeyName, bool recursive)
		{
			bool local_net_src = true;
			// is64Bits chooses between RegDeleteKeyEx with this key's view flag and plain
			// RegDeleteKey; it is worked out once per call.
			bool is64Bits = Utilities.CheckSystemWow64Support(ref local_net_src);
			if (!Utilities.IsNullOrEmpty(subKeyName))
			{
				if (recursive)
				{
					// The using block closes the temporary wrapper before the key itself is
					// deleted.
					using (OBDELIXRegistryKey hSubKey = OpenSubKey(subKeyName, true))
					{
						if (hSubKey != null)
                            DeleteSubKeyTree(hSubKey.HKey, is64Bits);
					}
				}
				if (is64Bits)
				{
					if (WinAPI.RegDeleteKeyEx(hkey, ref subKeyName, x64Redirect, 0) == WinAPI.ERROR_SUCCESS)
						return true;
				}
				else
				{
					if (WinAPI.RegDeleteKey(hkey, ref subKeyName) == WinAPI.ERROR_SUCCESS)
						return true;
				}
			}
			return false;
		}
		/// <summary>
		/// A failed query also reads as false, since GetSubKeysCount returns 0 then.
		/// </summary>
		public bool HasSubKeys
		{
			get
			{
				return GetSubKeysCount(hkey) > 0;
			}
		}
        /// <summary>
        /// Asks RegQueryInfoKey only for the subkey count; the other outputs are filled but
        /// ignored. Returns 0 on failure, so an error looks like an empty key.
        /// </summary>
        private int GetSubKeysCount(int hSubKey)
        {
            int cSubKeys = 0;
            int dwNameLen = 0;
            int cValues = 0;
            int cbMaxValueDataLen = 0;
            int cbMaxValueNameLen = 0;
            if (WinAPI.RegQueryInfoKey(hSubKey, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, ref cSubKeys, ref dwNameLen, IntPtr.Zero, ref cValues, ref cbMaxValueNameLen, ref cbMaxValueDataLen, IntPtr.Zero, IntPtr.Zero) == WinAPI.ERROR_SUCCESS)
            {
                return cSubKeys;
            }
            return 0;
        }
        /// <summary>
        /// Returns the names of the direct subkeys, or an empty array when there are none or the
        /// query fails. An index whose enumeration fails is skipped, so the array can be shorter
        /// than the count.
        /// </summary>
        public string[] GetSubKeyNames()
        {
            int cValues = 0;
            int dwNameLen = 0;
            int cSubKeys = 0;
            int cbMaxValueDataLen = 0;
            int cbMaxValueNameLen = 0;
            if (WinAPI.RegQueryInfoKey(hkey, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, ref cSubKeys, ref dwNameLen, IntPtr.Zero, ref cValues, ref cbMaxValueNameLen, ref cbMaxValueDataLen, IntPtr.Zero, IntPtr.Zero) == WinAPI.ERROR_SUCCESS)
            {
                if (cSubKeys > 0)
                {
                    // 255 is the buffer size in characters, reset each pass because RegEnumKeyEx
                    // writes the name length back into sbLen.
                    int sbLen = 255;
                    ArrayList list = new ArrayList();
                    IntPtr subKeyNameStr = Marshal.AllocHGlobal(sbLen * sizeof(char));
                    System.Runtime.InteropServices.ComTypes.FILETIME lastWriteTime = new System.Runtime.InteropServices.ComTypes.FILETIME();
                    try
                    {
                        for (int i = 0; i < cSubKeys; i++)
                        {
                            sbLen = 255;
                            if (WinAPI.RegEnumKeyEx(hkey, i, subKeyNameStr, ref sbLen, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, ref lastWriteTime) == WinAPI.ERROR_SUCCESS)
                            {
                                list.Add(Marshal.PtrToStringUni(subKeyNameStr));
                            }
                        }
                    }
                    finally
                    {
                        if (subKeyNameStr != IntPtr.Zero)
                            Marshal.FreeHGlobal(subKeyNameStr);
                    }
                    return (string[])list.ToArray(typeof(string));
                }
            }
            return new string[0];
        }
        /// <summary>
        /// Same pattern as GetSubKeyNames, enumerating value names with RegEnumValue into a
        /// 16383-character buffer; names that fail to enumerate are skipped.
        /// </summary>
        public string[] GetValueNames()
        {
            int cValues = 0;
            int dwNameLen = 0;
            int cSubKeys = 0;
            int cbMaxValueDataLen = 0;
            int cbMaxValueNameLen = 0;
            if (WinAPI.RegQueryInfoKey(hkey, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, ref cSubKeys, ref dwNameLen, IntPtr.Zero, ref cValues, ref cbMaxValueNameLen, ref cbMaxValueDataLen, IntPtr.Zero, IntPtr.Zero) == WinAPI.ERROR_SUCCESS)
            {
                if (cValues > 0)
                {
                    int sbLen = 16383;
                    ArrayList list = new ArrayList();
                    IntPtr subKeyNameStr = Marshal.AllocHGlobal(sbLen * sizeof(char));
                    try
                    {
                        for (int i = 0; i < cValues; i++)
                        {
                            sbLen = 16383;
                            if (WinAPI.RegEnumValue(hkey, i, subKeyNameStr, ref sbLen, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero) == WinAPI.ERROR_SUCCESS)
                            {
                                list.Add(Marshal.PtrToStringUni(subKeyNameStr));
                            }
                        }
                    }
                    finally
                    {
                        if (subKeyNameStr != IntPtr.Zero)
                            Marshal.FreeHGlobal(subKeyNameStr);
                    }
                    return (string[])list.ToArray(typeof(string));
                }
            }
            return new string[0];
        }
		/// <summary>
		/// Only the first call acts; later calls do nothing. Root wrappers, built with closable
		/// false, never close their predefined handle.
		/// </summary>
		public void Dispose()
		{
			if (!disposed)
			{
				disposed = true;
				if (hkey != 0)
				{
					if (closable)
						WinAPI.RegCloseKey(hkey);
				}
			}
			GC.SuppressFinalize(this);
		}
	}

    /// <summary>
    /// Managed wrapper over Microsoft.Win32.RegistryKey that tracks the key chain opened along a
    /// path, and host of the static native helpers that address a key by root, path and view.
    /// </summary>
    [ComVisible(false)]
    internal class OBDELIXRegistry : IDisposable
    {

        /// <summary>
        /// Copied into each instance created by the static root properties and by the static
        /// OpenSubKey and CreateSubKey; changing it later does not affect existing instances.
        /// </summary>
        public static bool RecursiveMode = false;

        /// <summary>
        /// Gets/sets the access type for subkeys
        /// true: recursive mode, a path to subkeys may be specified
        /// false: direct mode, subkeys are open directly from root, this mode is faster 
        /// but allows you to open only the first-level subkeys
        /// </summary>
        public bool recursive = false;

        /// <summary>
        /// Current rootkey
        /// </summary>
        private RegistryKey rootKey = null;

        /// <summary>
        /// Last opened key
        /// </summary>
        private RegistryKey currentKey = null;

        /// <summary>
        /// Collection of opened keys
        /// </summary>
        private ArrayList keys = null;

        /// <summary>
        /// The HKEY_CLASSES_ROOT key
        /// </summary>
        public static OBDELIXRegistry ClassesRoot
        {
            get
            {
                // Each read builds a new instance, so the caller should dispose it to close any
                // keys it opens.
                return new OBDELIXRegistry(Registry.ClassesRoot, RecursiveMode);
            }
        }

        /// <summary>
        /// The HKEY_CURRENT_USER key
        /// </summary>
        public static OBDELIXRegistry CurrentUser
        {
            get
            {
                return new OBDELIXRegistry(Registry.CurrentUser, RecursiveMode);
            }
        }

        /// <summary>
        /// The HKEY_LOCAL_MACHINE key
        /// </summary>
        public static OBDELIXRegistry LocalMachine
        {
            get
            {
                return new OBDELIXRegistry(Registry.LocalMachine, RecursiveMode);
            }
        }

        /// <summary>
        /// The HKEY_USERS key
        /// </summary>
        public static OBDELIXRegistry Users
        {
            get
            {
                return new OBDELIXRegistry(Registry.Users, RecursiveMode);
            }
        }

		#region Wow32
		/// <summary>
		/// Windows 32-bit on Windows 64-bit. The HKEY_CLASSES_ROOT key.
		/// </summary>
		/// <remarks>For additional information, see KEY_WOW64_32KEY</remarks>
		public static OBDELIXRegistryKey ClassesRoot32
		{
			get
			{
				// A fresh non-closable wrapper over a predefined root handle with x64Support
				// false, so its view flag is KEY_WOW64_32KEY when IsXPAndAbove is true and 0
				// otherwise. Each 32/64 getter pair uses the same handle and root and differs only
				// in that flag.
				return new OBDELIXRegistryKey(Int32.MinValue, OBDELIXRegistryRootKeys.rrkClassesRoot, string.Empty, false, false, true);
			}
		}

		/// <summary>
		/// Windows 32-bit on Windows 64-bit. The HKEY_CURRENT_USER key.
		/// </summary>
		/// <remarks>For additional information, see KEY_WOW64_32KEY</remarks>
		public static OBDELIXRegistryKey CurrentUser32
		{
			get
			{
				return new OBDELIXRegistryKey(Int32.MinValue + 1, OBDELIXRegistryRootKeys.rrkCurrentUser, string.Empty, false, false, true);
			}
		}

		/// <summary>
		/// Windows 32-bit on Windows 64-bit. The HKEY_LOCAL_MACHINE key.
		/// </summary>
		/// <remarks>For additional information, see KEY_WOW64_32KEY</remarks>
		public static OBDELIXRegistryKey LocalMachine32
		{
			get
			{
				return new OBDELIXRegistryKey(Int32.MinValue + 2, OBDELIXRegistryRootKeys.rrkLocalMachine, string.Empty, false, false, true);
			}
		}

		/// <summary>
		/// Windows 32-bit on Windows 64-bit. The HKEY_USERS key.
		/// </summary>
		/// <remarks>For additional information, see KEY_WOW64_32KEY</remarks>
		public static OBDELIXRegistryKey Users32
		{
			get
			{
				return new OBDELIXRegistryKey(Int32.MinValue + 3, OBDELIXRegistryRootKeys.rrkUsers, string.Empty, false, false, true);
			}
		}

		/// <summary>
		/// Windows 32-bit on Windows 64-bit. The HKEY_CURRENT_CONFIG key.
		/// </summary>
		/// <remarks>For additional information, see KEY_WOW64_32KEY</remarks>
		public static OBDELIXRegistryKey CurrentConfig32
		{
			get
			{
				return new OBDELIXRegistryKey(Int32.MinValue + 5, OBDELIXRegistryRootKeys.rrkCurrentConfig, string.Empty, false, false, true);
			}
		}

		/// <summary>
		/// Windows 32-bit on Windows 64-bit. The HKEY_DYN_DATA key.
		/// </summary>
		/// <remarks>For additional information, see KEY_WOW64_32KEY</remarks>
		public static OBDELIXRegistryKey DynData32
		{
			get
			{
				return new OBDELIXRegistryKey(Int32.MinValue + 6, OBDELIXRegistryRootKeys.rrkDynData, string.Empty, false, false, true);
			}
		}

		/// <summary>
		/// Windows 32-bit on Windows 64-bit. The HKEY_PERFORMANCE_DATA key.
		/// </summary>
		/// <remarks>For additional information, see KEY_WOW64_32KEY</remarks>
		public static OBDELIXRegistryKey PerformanceData32
		{
			get
			{
				return new OBDELIXRegistryKey(Int32.MinValue + 4, OBDELIXRegistryRootKeys.rrkPerformanceData, string.Empty, false, false, true);
			}
		}
		#endregion
        
		#region Wow64

		/// <summary>
		/// Windows 64-bit on Windows 64-bit. The HKEY_CLASSES_ROOT key.
		/// </summary>
		/// <remarks>For additional information, see KEY_WOW64_64KEY</remarks>
		public static OBDELIXRegistryKey ClassesRoot64
		{
			get
			{
				// Same handle and root as ClassesRoot32, but with x64Support true, so every open
				// or create through it uses KEY_WOW64_64KEY.
				return new OBDELIXRegistryKey(Int32.MinValue, OBDELIXRegistryRootKeys.rrkClassesRoot, string.Empty, false, true, true);
			}
		}

		/// <summary>
		/// Windows 64-bit on Windows 64-bit. The HKEY_CURRENT_USER key.
		/// </summary>
		/// <remarks>For additional information, see KEY_WOW64_64KEY</remarks>
		public static OBDELIXRegistryKey CurrentUser64
		{
			get
			{
				return new OBDELIXRegistryKey(Int32.MinValue + 1, OBDELIXRegistryRootKeys.rrkCurrentUser, string.Empty, false, true, true);
			}
		}

		/// <summary>
		/// Windows 64-bit on Windows 64-bit. The HKEY_LOCAL_MACHINE key.
		/// </summary>
		/// <remarks>For additional information, see KEY_WOW64_64KEY</remarks>
		public static OBDELIXRegistryKey LocalMachine64
		{
			get
			{
				return new OBDELIXRegistryKey(Int32.MinValue + 2, OBDELIXRegistryRootKeys.rrkLocalMachine, string.Empty, false, true, true);
			}
		}

		/// <summary>
		/// Windows 64-bit on Windows 64-bit. The HKEY_USERS key.
		/// </summary>
		/// <remarks>For additional information, see KEY_WOW64_64KEY</remarks>
		public static OBDELIXRegistryKey Users64
		{
			get
			{
				return new OBDELIXRegistryKey(Int32.MinValue + 3, OBDELIXRegistryRootKeys.rrkUsers, string.Empty, false, true, true);
			}
		}

		/// <summary>
		/// Windows 64-bit on Windows 64-bit. The HKEY_CURRENT_CONFIG key.
		/// </summary>
		/// <remarks>For additional information, see KEY_WOW64_64KEY</remarks>
		public static OBDELIXRegistryKey CurrentConfig64
		{
			get
			{
				return new OBDELIXRegistryKey(Int32.MinValue + 5, OBDELIXRegistryRootKeys.rrkCurrentConfig, string.Empty, false, true, true);
			}
		}

		/// <summary>
		/// Windows 64-bit on Windows 64-bit. The HKEY_DYN_DATA key.
		/// </summary>
		/// <remarks>For additional information, see KEY_WOW64_64KEY</remarks>
		public static OBDELIXRegistryKey DynData64
		{
			get
			{
				return new OBDELIXRegistryKey(Int32.MinValue + 6, OBDELIXRegistryRootKeys.rrkDynData, string.Empty, false, true, true);
			}
		}

		/// <summary>
		/// Windows 64-bit on Windows 64-bit. The HKEY_PERFORMANCE_DATA key.
		/// </summary>
		/// <remarks>For additional information, see KEY_WOW64_64KEY</remarks>
		public static OBDELIXRegistryKey PerformanceData64
		{
			get
			{
				return new OBDELIXRegistryKey(Int32.MinValue + 4, OBDELIXRegistryRootKeys.rrkPerformanceData, string.Empty, false, true, true);
			}
		}
		#endregion

        /// <summary>
        /// Gets the current key
        /// </summary>
        public Microsoft.Win32.RegistryKey CurrentKey
        {
            // Null after a failed OpenKey or CreateKey. A key this instance opened is closed by
            // its next OpenKey, CreateKey or Dispose, so it must not be kept past those calls.
            get
            {
                return currentKey;
            }
        }

        /// <summary>
        /// Opens a subkey from a rootKey and returns it as an OBDELIXRegistry
        /// </summary>
        public static OBDELIXRegistry OpenSubKey(OBDELIXRegistry rootKey, string name, bool writable)
        {
			// The new instance roots at the caller's current key without adding it to its own
			// list, so disposing the returned instance leaves the caller's key open. A null
			// CurrentKey makes the open throw inside OpenKey's try block, which yields a null
			// CurrentKey.
			OBDELIXRegistry reg = new OBDELIXRegistry(rootKey.CurrentKey, RecursiveMode);
            return reg.OpenKey(name, writable);
        }

        /// <summary>
        /// Creates a subkey in rootKey and returns it as an OBDELIXRegistry
        /// </summary>
        public static OBDELIXRegistry CreateSubKey(OBDELIXRegistry rootKey, string name)
        {
            // Same ownership rule as OpenSubKey; the chain created below rootKey's current key
            // belongs to the returned instance.
            OBDELIXRegistry reg = new OBDELIXRegistry(rootKey.CurrentKey, RecursiveMode);
            return reg.CreateKey(name);
        }

        /// <summary>
        /// Finalizer
        /// </summary>
        ~OBDELIXRegistry()
        {
            // Dispose(false) frees nothing, so the RegistryKey objects in keys are closed only
            // through IDisposable.Dispose or the next OpenKey or CreateKey.
            Dispose(false);
        }

        /// <summary>
        /// Implementation of IDisposable
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose all resources
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                Free();
            }
        }

        /// <summary>
        /// Free all resources for all opened keys
        /// </summary>
        private void Free()
        {
            // Closes the opened chain from the deepest key back to the first, then empties the
            // list. rootKey is never in the list, so it stays open.
            RegistryKey key;
            for (int i = keys.Count - 1; i >= 0; i--)
            {
                key = keys[i] as RegistryKey;
                if (key != null)
                {
                    key.Close();
                    key.Dispose();
                }
            }
            keys.Clear();
        }

		/// <summary>
		/// Starts with CurrentKey equal to rootKey and an empty chain; keys must be created here
		/// because Free reads it.
		/// </summary>
		private OBDELIXRegistry(RegistryKey rootKey, bool recursive)
        {
            this.rootKey = rootKey;
			this.recursive = recursive;
            keys = new ArrayList();
			currentKey = this.rootKey;
        }

        /// <summary>
        /// Opens the specified subkey
        /// </summary>
        public OBDELIXRegistry OpenKey(string name, bool writable)
        {
            // Any chain from an earlier call is released first.
            currentKey = null;
            Free();

            if (recursive)
            {
                // Recursive mode walks the path one segment at a time: for A\B\C it opens A under
                // rootKey, B under A and C under B, adding each to keys so the parents stay open
                // until Free, and CurrentKey ends as C. A missing segment stops the walk with
                // CurrentKey null.
                string[] names = name.Split('\\');
                if (names.Length > 0)
                {
                    try
                    {
                        currentKey = rootKey;
                        for (int i = 0; i < names.Length; i++)
                        {
                            currentKey = currentKey.OpenSubKey(names[i], writable);
                            if (currentKey != null)
                                keys.Add(currentKey);
                            else
                                break;
                        }
                    }
                    catch
                    {
                        currentKey = null;
                    }
                }
            }
            else
            {
                try
                {
                    // Direct mode makes one call with the whole name and keeps only that key.
                    currentKey = rootKey.OpenSubKey(name, writable);
                    if (currentKey != null)
                        keys.Add(currentKey);
                }
                catch
                {
                    currentKey = null;
                }
            }
            // On failure the partial chain is closed right away. The instance itself is always
            // returned, so callers test CurrentKey for null.
            if (currentKey == null)
                Free();
            return this;
        }

        /// <summary>
        /// Creates the specified subkey
        /// </summary>
        public OBDELIXRegistry CreateKey(string name)
        {
            // Mirrors OpenKey using RegistryKey.CreateSubKey, which opens a segment that exists
            // and creates one that does not, returning it with write access.
            Free();
            currentKey = null;

            if (recursive)
            {
                // In recursive mode each missing segment of the path is created in turn; for
                // example, A\B creates A and then B inside it.
                string[] names = name.Split('\\');
                if (names.Length > 0)
                {
                    try
                    {
                        currentKey = rootKey;
                        for (int i = 0; i < names.Length; i++)
                        {
                            currentKey = currentKey.CreateSubKey(names[i]);
                            if (currentKey != null)
                                keys.Add(currentKey);
                            else
                                break;
                        }
                    }
                    catch
                    {
                        currentKey = null;
                    }
                }
            }
            else
            {
                try
                {
                    currentKey = rootKey.CreateSubKey(name);
                    if (currentKey != null)
                        keys.Add(currentKey);
                }
                catch
                {
                    currentKey = null;
                }
            }
            // As in OpenKey, a failed step closes whatever was opened along the way; keys already
            // created in the registry remain.
            if (currentKey == null)
                Free();
            return this;
        }

        /// <summary>
		/// Creates the specified 32-bit subkey.
		/// For additional information, see <see cref="ObroVik.Projects.Common.OBDELIXRegistry.CreateKey64"/>.
		/// </summary>
		public static bool CreateKey32(OBDELIXRegistryRootKeys hRoot, string strPath, string NewKeyName)
		{
			// Thin wrapper that fixes the 32-bit view; CreateKey64 differs only in passing the
			// 64-bit flag.
			return CreateKeyInternal(hRoot, strPath, NewKeyName, WinAPI.KEY_WOW64_32KEY);
		}

		/// <summary>
		/// Creates the specified 64-bit subkey.
		/// Platform-specific operation, Windows XP and above. For additional information, see <see cref="KEY_WOW64_64KEY"/>.
		/// </summary>
		public static bool CreateKey64(OBDELIXRegistryRootKeys hRoot, string strPath, string NewKeyName)
		{
			return CreateKeyInternal(hRoot, strPath, NewKeyName, WinAPI.KEY_WOW64_64KEY);
		}
		
		/// <summary>
		/// An empty strPath creates NewKeyName directly under the predefined root. Otherwise
		/// strPath is opened read/write in the given view, and a failed open leaves hRootKey 0, so
		/// nothing is created and false is returned. The new key's handle is closed at once, so
		/// only the bool reaches the caller.
		/// </summary>
		private static bool CreateKeyInternal(OBDELIXRegistryRootKeys hRoot, string strPath, string NewKeyName, int x64Redirect)
		{
			// aux_var marks a handle opened here; finally closes only that one, never the
			// predefined root.
			bool aux_var = false;
			int hRootKey = (int)hRoot;
			try
			{
				if (!Utilities.IsNullOrEmpty(strPath))
				{
					hRootKey = 0;
					if (WinAPI.RegOpenKeyEx((int)hRoot, ref strPath, 0, OBDELIXRegistryKey.KEY_READ_WRITE | x64Redirect, ref hRootKey) == WinAPI.ERROR_SUCCESS)
					aux_var = true;
				}
				if (hRootKey != 0)
				{
					int hNewKey = 0, dwDisposition = 0;
					if (WinAPI.RegCreateKeyEx(hRootKey, ref NewKeyName, 0, IntPtr.Zero, WinAPI.REG_OPTION_NON_VOLATILE, 
						OBDELIXRegistryKey.KEY_READ_WRITE | x64Redirect, IntPtr.Zero, ref hNewKey, ref dwDisposition) == WinAPI.ERROR_SUCCESS)
					{
						WinAPI.RegCloseKey(hNewKey);
						return true;
					}
				}
			}
			finally
			{
				if (aux_var)
					WinAPI.RegCloseKey(hRootKey);
			}
			return false;
		}

		/// <summary>
		/// Creates the specified subkey under hRoot, in the registry view of hRoot.
		/// </summary>
		public static OBDELIXRegistryKey CreateKey(OBDELIXRegistryKey hRoot, string NewKeyName)
		{
			// Uses hRoot's own view flag, so a child of a 64-bit wrapper is created in the 64-bit
			// view.
			return CreateKeyInternal(hRoot, NewKeyName, hRoot.Wow32_64);
		}

		/// <summary>
		/// The child is marked as 64-bit capable only when x64Redirect selects the 64-bit view,
		/// and the access uses x64Redirect.
		/// </summary>
		private static OBDELIXRegistryKey CreateKeyInternal(OBDELIXRegistryKey hRoot, string NewKeyName, int x64Redirect)
		{
			// A wrapper whose handle is 0 gives null without a native call.
			int hRootKey = hRoot.HKey;
			if (hRootKey != 0)
			{
				int hKey = 0, dwDisposition = 0;
				if (WinAPI.RegCreateKeyEx(hRootKey, ref NewKeyName, 0, IntPtr.Zero, WinAPI.REG_OPTION_NON_VOLATILE, 
					OBDELIXRegistryKey.KEY_READ_WRITE | x64Redirect, IntPtr.Zero, ref hKey, ref dwDisposition) == WinAPI.ERROR_SUCCESS)
				{
					string subName = NewKeyName;
					if (!Utilities.IsNullOrEmpty(hRoot.Name))
						subName = hRoot.Name + "\\" + subName;
					// The child's own view flag is recomputed by the OBDELIXRegistryKey
					// constructor from the bool passed here.
					return new OBDELIXRegistryKey(hKey, hRoot.BaseKey, subName, true, x64Redirect == WinAPI.KEY_WOW64_64KEY, true);
				}
			}
			return null;
		}

		/// <summary>
		/// Opens the specified subkey under hRoot, in the registry view of hRoot.
		/// </summary>
		public static OBDELIXRegistryKey OpenKey(OBDELIXRegistryKey hRoot, string subKeyName, bool writable)
		{
			return OpenKeyInternal(hRoot, subKeyName, writable, hRoot.Wow32_64);
		}

		/// <summary>
		/// Like CreateKeyInternal, the wrapper is marked 64-bit capable only when x64Redirect selects the 64-bit view.
		/// </summary>
		private static OBDELIXRegistryKey OpenKeyInternal(OBDELIXRegistryKey hRoot, string subKeyName, bool writable, int x64Redirect)
		{
			int hRootKey = hRoot.HKey;
			if (hRootKey != 0)
			{
				int hKey = 0;
				int samDesired = OBDELIXRegistryKey.KEY_READ | x64Redirect;
				if (writable) samDesired |= OBDELIXRegistryKey.KEY_WRITE;
				if (WinAPI.RegOpenKeyEx(hRootKey, ref subKeyName, 0, samDesired, ref hKey) == WinAPI.ERROR_SUCCESS)
				{
					string subName = subKeyName;
					if (!Utilities.IsNullOrEmpty(hRoot.Name))
						subName = hRoot.Name + "\\" + subName;
					// writable is recorded so that a later SwapPlatform on the child reopens it
					// with the same access.
					return new OBDELIXRegistryKey(hKey, hRoot.BaseKey, subName, true, x64Redirect == WinAPI.KEY_WOW64_64KEY, writable);
				}
			}
			return null;
		}

        /// <summary>
		/// Removes the specified subkey.
		/// For additional information, see <see cref="ObroVik.Projects.Common.OBDELIXRegistry.DeleteKey64"/>.
		/// </summary>
		public static bool DeleteKey32(OBDELIXRegistryRootKeys hRoot, string strPath, bool recursive)
		{
			// Thin wrapper that fixes the 32-bit view; DeleteKey64 differs only in the flag.
			return DeleteKeyInternal(hRoot, strPath, recursive, WinAPI.KEY_WOW64_32KEY);
		}

		/// <summary>
		/// Removes the specified subkey.
		/// Platform-specific operation, Windows XP and above. For additional information, see <see cref="KEY_WOW64_64KEY"/>.
		/// </summary>
		public static bool DeleteKey64(OBDELIXRegistryRootKeys hRoot, string strPath, bool recursive)
		{
			return DeleteKeyInternal(hRoot, strPath, recursive, WinAPI.KEY_WOW64_64KEY);
		}
        
        /// <summary>
        /// Same count query as the instance GetSubKeysCount, usable from the static helpers;
        /// returns 0 on failure.
        /// </summary>
        private static int GetSubKeysCount(int hSubKey)
        {
            int cSubKeys = 0;
            int dwNameLen = 0;
            int cValues = 0;
            int cbMaxValueDataLen = 0;
            int cbMaxValueNameLen = 0;
            if (WinAPI.RegQueryInfoKey(hSubKey, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, ref cSubKeys, ref dwNameLen, IntPtr.Zero, ref cValues, ref cbMaxValueNameLen,
                ref cbMaxValueDataLen, IntPtr.Zero, IntPtr.Zero) == WinAPI.ERROR_SUCCESS)
            {
                return cSubKeys;
            }
            return 0;
        }
        
        /// <summary>
        /// Static twin of OBDELIXRegistryKey.DeleteSubKeyTree: it empties hRootKey deepest first,
        /// leaves hRootKey itself, and uses the view given by x64Redirect.
        /// </summary>
        private static void DeleteKeyTree(int hRootKey, int x64Redirect, bool is64Bits)
        {
            int cSubKeys = GetSubKeysCount(hRootKey);
            if (cSubKeys > 0)
            {
                // The buffer and enumeration rules match DeleteSubKeyTree: 255 characters, the
                // length is reset before each call, and deletes wait until enumeration ends.
                int dwNameLen = 255;
                IntPtr subKeyName = Marshal.AllocHGlobal(dwNameLen * sizeof(char));
                System.Runtime.InteropServices.ComTypes.FILETIME lastWriteTime = new System.Runtime.InteropServices.ComTypes.FILETIME();
                try
                {
                    int hSubKey = 0;
                    string subKeyNameString;
                    ArrayList subKeysList = new ArrayList();
                    int samDesired = OBDELIXRegistryKey.KEY_READ_WRITE | x64Redirect;
                    for (int i = 0; i < cSubKeys; i++)
                    {
                        dwNameLen = 255;
                        if (WinAPI.RegEnumKeyEx(hRootKey, i, subKeyName, ref dwNameLen, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, ref lastWriteTime) == WinAPI.ERROR_SUCCESS)
                        {
                            subKeyNameString = Marshal.PtrToStringUni(subKeyName);
                            if (WinAPI.RegOpenKeyEx(hRootKey, ref subKeyNameString, 0, samDesired, ref hSubKey) == WinAPI.ERROR_SUCCESS)
                            {
                                subKeysList.Add(subKeyNameString);
                                if (GetSubKeysCount(hSubKey) > 0) // open recursively only if the subkey has subkeys of its own
                                    DeleteKeyTree(hSubKey, x64Redirect, is64Bits);
                                WinAPI.RegCloseKey(hSubKey);
                            }
                        }
                    }
                    for (int i = 0; i < subKeysList.Count; i++)
                    {
                        subKeyNameString = (string)subKeysList[i];
                        if (is64Bits)
                            WinAPI.RegDeleteKeyEx(hRootKey, ref subKeyNameString, x64Redirect, 0);
                        else
                            WinAPI.RegDeleteKey(hRootKey, ref subKeyNameString);
                    }
                }
                finally
                {
                    if (subKeyName != IntPtr.Zero)
                        Marshal.FreeHGlobal(subKeyName);
                }
            }
        }
        
		/// <summary>
		/// Deletes strPath under the predefined root and returns true only if that final delete
		/// succeeds; an empty strPath returns false, so a root itself is never targeted. With
		/// recursive set, strPath is opened read/write in the given view, emptied by DeleteKeyTree
		/// and closed before the delete.
		/// </summary>
		private static bool DeleteKeyInternal(OBDELIXRegistryRootKeys hRoot, string strPath, bool recursive, int x64Redirect)
		{
			bool local_net_src = true;
			// is64Bits decides whether the deletes go through RegDeleteKeyEx with the view flag or
			// through RegDeleteKey.
			bool is64Bits = Utilities.CheckSystemWow64Support(ref local_net_src);
			if (!Utilities.IsNullOrEmpty(strPath))
			{
				if (recursive)
				{
					// Deletes a key recursively
					int oldHKey = 0;
					int rootHKey = (int) hRoot;
					int samDesired = OBDELIXRegistryKey.KEY_READ_WRITE | x64Redirect;
					// If the open fails, the tree step is skipped and the delete below is still
					// tried.
					if (WinAPI.RegOpenKeyEx(rootHKey, ref strPath, 0, samDesired, ref oldHKey) == WinAPI.ERROR_SUCCESS)
					{
                        DeleteKeyTree(oldHKey, x64Redirect, is64Bits);
						WinAPI.RegCloseKey(oldHKey);
					}
				}
				if (is64Bits)
				{
					if (WinAPI.RegDeleteKeyEx((int) hRoot, ref strPath, x64Redirect, 0) == WinAPI.ERROR_SUCCESS)
						return true;
				}
				else
				{
					if (WinAPI.RegDeleteKey((int) hRoot, ref strPath) == WinAPI.ERROR_SUCCESS)
						return true;
				}
			}
			return false;
		}

        /// <summary>
		/// Sets data to the value of a specified 32-bit registry key.
		/// For additional information, see <see cref="ObroVik.Projects.Common.OBDELIXRegistry.SetValue64"/>.
		/// </summary>
		public static bool SetValue32(OBDELIXRegistryRootKeys hRoot, string strPath, string strValue, object value)
		{
			// Thin wrapper that fixes the 32-bit view; SetValue64 differs only in the flag.
			return SetValueInternal(hRoot, strPath, strValue, value, WinAPI.KEY_WOW64_32KEY);
		}

		/// <summary>
		/// Sets data to the value of a specified 64-bit registry key.
		/// Platform-specific operation, Windows XP and above. For additional information, see <see cref="KEY_WOW64_64KEY"/>.
		/// </summary>
		public static bool SetValue64(OBDELIXRegistryRootKeys hRoot, string strPath, string strValue, object value)
		{
			return SetValueInternal(hRoot, strPath, strValue, value, WinAPI.KEY_WOW64_64KEY);
		}

		/// <summary>
		/// An empty strPath writes the value directly on the predefined root. Type handling and
		/// sizes are the same as in OBDELIXRegistryKey.SetValue, for example a 2-character string gives
		/// 6 bytes.
		/// </summary>
		private static bool SetValueInternal(OBDELIXRegistryRootKeys hRoot, string strPath, string strValue, object value, int x64Redirect)
		{
			bool aux_var = false;
			int hRootKey = (int) hRoot;
			IntPtr pData = IntPtr.Zero;
			try
			{
				if (!Utilities.IsNullOrEmpty(strPath))
				{
					hRootKey = 0;
					// A path that cannot be opened read/write leaves hRootKey 0, so nothing is
					// written and false is returned.
					if (WinAPI.RegOpenKeyEx((int) hRoot, ref strPath, 0, OBDELIXRegistryKey.KEY_READ_WRITE | x64Redirect, ref hRootKey) == WinAPI.ERROR_SUCCESS)
						aux_var = true;
				}
				if (hRootKey != 0)
				{
					int cbData = 0;
					int dwType = 0;
					if (value is string)
					{
						dwType = WinAPI.REG_SZ;
						pData = Marshal.StringToHGlobalUni((string) value);
						cbData = (((string) value).Length + 1) * 2;
					}
					else if (value is byte[])
					{
						dwType = WinAPI.REG_BINARY;
						cbData = ((byte[]) value).Length;
						pData = Marshal.AllocHGlobal(cbData);
						Marshal.Copy((byte[]) value, 0, pData, cbData);
					}
					else if (value is Int32 || value is UInt32)
					{
						dwType = WinAPI.REG_DWORD;
						cbData = Marshal.SizeOf(typeof(Int32));
						pData = Marshal.AllocHGlobal(cbData);
						Marshal.WriteInt32(pData, value is UInt32 ? unchecked((Int32)(UInt32) value) : (Int32) value);
					}
					else if (value is Int64 || value is UInt64)
					{
						dwType = WinAPI.REG_QWORD;
						cbData = Marshal.SizeOf(typeof(Int64));
						pData = Marshal.AllocHGlobal(cbData);
						Marshal.WriteInt64(pData, value is UInt64 ? unchecked((Int64)(UInt64) value) : (Int64) value);
					}
					// Unsupported CLR types leave dwType 0 and skip the write.
					if (dwType != 0)
					{
						if (WinAPI.RegSetValueEx(hRootKey, ref strValue, 0, dwType, pData, cbData) == WinAPI.ERROR_SUCCESS)
						{
							return true;
						}
					}
				}
			}
			finally
			{
				if (pData != IntPtr.Zero)
					Marshal.FreeHGlobal(pData);
				// Same ownership rule as CreateKeyInternal: only a handle opened from strPath is
				// closed, and it is closed after the data buffer is freed.
				if (aux_var)
					WinAPI.RegCloseKey(hRootKey);
			}
			return false;
		}

        /// <summary>
		/// Retrieves the data for a specified 32-bit value name associated with a registry key.
		/// If the key is not found, the return value is false.
		/// For additional information, see <see cref="ObroVik.Projects.Common.OBDELIXRegistry.GetValue64"/>.
		/// </summary>
		public static bool GetValue32(OBDELIXRegistryRootKeys hRoot, string strPath, string strValue, ref object value)
		{
			return GetValueInternal(hRoot, strPath, strValue, ref value, WinAPI.KEY_WOW64_32KEY);
		}

		/// <summary>
		/// Retrieves the data for a specified 64-bit value name associated with a registry key.
		/// If the key is not found, the return value is false.
		/// Platform-specific operation, Windows XP and above. For additional information, see <see cref="KEY_WOW64_64KEY"/>.
		/// </summary>
		public static bool GetValue64(OBDELIXRegistryRootKeys hRoot, string strPath, string strValue, ref object value)
		{
			return GetValueInternal(hRoot, strPath, strValue, ref value, WinAPI.KEY_WOW64_64KEY);
		}

		/// <summary>
		/// Opens strPath with read access only in the given view, or reads from the predefined root
		/// when strPath is empty, then uses the same two-call size-then-data pattern and type
		/// mapping as OBDELIXRegistryKey.GetValue. Being public, it lets callers pass a view flag
		/// directly.
		/// </summary>
		public static bool GetValueInternal(OBDELIXRegistryRootKeys hRoot, string strPath, string strValue, ref object value, int x64Redirect)
		{
			bool aux_var = false;
			int hRootKey = (int) hRoot;
			IntPtr pData = IntPtr.Zero;
			try
			{
				if (!Utilities.IsNullOrEmpty(strPath))
				{
					hRootKey = 0;
					if (WinAPI.RegOpenKeyEx((int) hRoot, ref strPath, 0, OBDELIXRegistryKey.KEY_READ | x64Redirect, ref hRootKey) == WinAPI.ERROR_SUCCESS)
						aux_var = true;
				}
				if (hRootKey != 0)
				{
					int cbData = 0;
					int dwType = 0;
					// The first query passes a null buffer to learn the type and size; a missing
					// value leaves pData zero and the method returns false.
					if (WinAPI.RegQueryValueEx(hRootKey, ref strValue, 0, ref dwType, IntPtr.Zero, ref cbData) == WinAPI.ERROR_SUCCESS)
						pData = Marshal.AllocHGlobal(cbData);
					if (dwType != 0 && pData != IntPtr.Zero)
					{
						if (WinAPI.RegQueryValueEx(hRootKey, ref strValue, 0, ref dwType, pData, ref cbData) == WinAPI.ERROR_SUCCESS)
						{
							if (dwType == WinAPI.REG_SZ || dwType == WinAPI.REG_EXPAND_SZ || dwType == WinAPI.REG_MULTI_SZ)
							{
								value = Marshal.PtrToStringAuto(pData);
							}
							else if (dwType == WinAPI.REG_BINARY)
							{
								value = new byte[cbData];
								Marshal.Copy(pData, (byte[]) value, 0, cbData);
							}
							else if (dwType == WinAPI.REG_DWORD)
							{
								value = Marshal.ReadInt32(pData, 0);
							}
							else if (dwType == WinAPI.REG_QWORD || dwType == WinAPI.REG_QWORD_LITTLE_ENDIAN)
							{
								value = Marshal.ReadInt64(pData, 0);
							}
							// Types outside the branches above keep the caller's value yet still
							// return true.
							return true;
						}
					}
				}
			}
			finally
			{
				if (pData != IntPtr.Zero)
					Marshal.FreeHGlobal(pData);
				// The handle opened from strPath is closed after the buffer is freed, on every
				// path.
				if (aux_var)
					WinAPI.RegCloseKey(hRootKey);
			}
			return false;
		}
        
		/// <summary>
		/// Removes a named 32-bit value from a specified registry key.
		/// For additional information, see <see cref="ObroVik.Projects.Common.OBDELIXRegistry.DeleteValue64"/>.
		/// </summary>
		public static bool DeleteValue32(OBDELIXRegistryRootKeys hRoot, string strPath, string strValue)
		{
			return DeleteValueInternal(hRoot, strPath, strValue, WinAPI.KEY_WOW64_32KEY);
		}

		/// <summary>
		/// Removes a named 64-bit value from a specified registry key.
		/// Platform-specific operation, Windows XP and above. For additional information, see <see cref="KEY_WOW64_64KEY"/>.
		/// </summary>
		public static bool DeleteValue64(OBDELIXRegistryRootKeys hRoot, string strPath, string strValue)
		{
			return DeleteValueInternal(hRoot, strPath, strValue, WinAPI.KEY_WOW64_64KEY);
		}

		/// <summary>
		/// Opens strPath read/write in the given view, or uses the predefined root when strPath is
		/// empty, and removes the value strValue; returns true only when RegDeleteValue succeeds,
		/// and a path that fails to open gives false.
		/// </summary>
		private static bool DeleteValueInternal(OBDELIXRegistryRootKeys hRoot, string strPath, string strValue, int x64Redirect)
		{
			bool aux_var = false;
			int hRootKey = (int) hRoot;
			try
			{
				if (!Utilities.IsNullOrEmpty(strPath))
				{
					hRootKey = 0;
					if (WinAPI.RegOpenKeyEx((int) hRoot, ref strPath, 0, OBDELIXRegistryKey.KEY_READ_WRITE | x64Redirect, ref hRootKey) == WinAPI.ERROR_SUCCESS)
						aux_var = true;
				}
				if (hRootKey != 0)
				{
					if (WinAPI.RegDeleteValue(hRootKey, ref strValue) == WinAPI.ERROR_SUCCESS)
						return true;
				}
			}
			finally
			{
				if (aux_var)
					WinAPI.RegCloseKey(hRootKey);
			}
			return false;
		}

    }
}
