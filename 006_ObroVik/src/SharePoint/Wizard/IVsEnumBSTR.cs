/*
 * Declares a vtable-based COM string enumerator. Its methods return raw HRESULT ints under
 * PreserveSig, so callers must check each result themselves.
 */
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Runtime.CompilerServices;
namespace ObroVik.SharePoint.Wizard
{
  #region IVsEnumBSTR

  [ComImport, Guid("A0A9C2B0-95A3-4819-ADA3-5BD9756BBD36"),
  InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  internal interface IVsEnumBSTR
  {
    [MethodImpl(MethodImplOptions.PreserveSig), PreserveSig]
    int Next([In] uint celt, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.BStr, SizeParamIndex = 0), Out] string[] rgelt, out uint pceltFetched);

    [MethodImpl(MethodImplOptions.PreserveSig), PreserveSig]
    int Skip([In] uint celt);

    [MethodImpl(MethodImplOptions.PreserveSig), PreserveSig]
    int Reset();

    [MethodImpl(MethodImplOptions.PreserveSig), PreserveSig]
    int Clone([MarshalAs(UnmanagedType.Interface), Out] out IVsEnumBSTR ppEnum);

    [MethodImpl(MethodImplOptions.PreserveSig), PreserveSig]
    int GetCount(out uint pceltCount);
  }

  #endregion
}
