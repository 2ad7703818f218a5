/*
 * Declares a COM interface through which a product reports resource ids for its splash bitmap and
 * about-box icon, and returns its name, id and details as BSTR strings, each call yielding an
 * HRESULT.
 */
using System.Runtime.InteropServices;
using Microsoft.Win32;
namespace ObroVik.SharePoint.Wizard
{
  [Guid("098FCA58-5F42-11d3-8BDC-00C04F8EC28C"),
  InterfaceType(ComInterfaceType.InterfaceIsIUnknown), ComImport]
  internal interface IVsInstalledProduct
  {
    [PreserveSig]
    int IdBmpSplash(out uint pIdBmp);

    [PreserveSig]
    int OfficialName([MarshalAs(UnmanagedType.BStr), Out] out string pbstrName);

    [PreserveSig]
    int ProductID([MarshalAs(UnmanagedType.BStr), Out] out string pbstrPID);

    [PreserveSig]
    int ProductDetails([MarshalAs(UnmanagedType.BStr), Out] out string pbstrProductDetails);

    [PreserveSig]
    int IdIcoLogoForAboutbox(out uint pIdIco);
  }
}
