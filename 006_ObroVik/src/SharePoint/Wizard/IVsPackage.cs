/*
 * Declares the vtable-based COM interface that a package exposes to its host. Under PreserveSig
 * every result is returned as an HRESULT int, and any real output travels through out parameters
 * such as pfCanClose or ppDisp.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using VSPROPSHEETPAGE = Microsoft.VisualStudio.Shell.Interop.VSPROPSHEETPAGE;
namespace ObroVik.SharePoint.Wizard
{
  #region IVsPackage

  [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
  Guid("D4F3F4B1-E900-4e51-ADB3-D532348F83CB")]
  internal interface IVsPackage 
  {
    [PreserveSig]
    int SetSite([In, MarshalAs(UnmanagedType.Interface)] IOleServiceProvider psp);

    [PreserveSig]
    int QueryClose(out int pfCanClose);

    [PreserveSig]
    int Close();

    [PreserveSig]
    int GetAutomationObject([In, MarshalAs(UnmanagedType.LPWStr)] string pszPropName, [MarshalAs(UnmanagedType.IDispatch), Out] out object ppDisp);

    [PreserveSig]
    int CreateTool([In] ref Guid rguidPersistenceSlot);

    [PreserveSig]
    int ResetDefaults([In] uint grfFlags);

    /// <summary>
    /// The page array is marshaled in both directions, so values the callee writes into its
    /// elements are copied back into the caller's array.
    /// </summary>
    [PreserveSig]
    int GetPropertyPage([In] ref Guid rguidPage, [In, Out, MarshalAs(UnmanagedType.LPArray)] VSPROPSHEETPAGE[] ppage);
  }
}
#endregion
