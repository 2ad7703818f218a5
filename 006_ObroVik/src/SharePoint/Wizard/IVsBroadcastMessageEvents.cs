/*
 * Declares a vtable-based COM callback that receives a message number with two pointer-sized
 * arguments. PreserveSig lets the implementer return an HRESULT int instead of throwing.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Runtime.CompilerServices;
namespace ObroVik.SharePoint.Wizard
{
  #region IVsBroadcastMessageEvents

  [ComImport, Guid("FC5EF273-DCE3-4dbb-AEE3-F54F91F00286"),
  InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  internal interface IVsBroadcastMessageEvents
  {
    [MethodImpl(MethodImplOptions.PreserveSig), PreserveSig]
    int OnBroadcastMessage([In] uint msg, [In] IntPtr wParam, [In] IntPtr lParam);
  }

  #endregion
}
