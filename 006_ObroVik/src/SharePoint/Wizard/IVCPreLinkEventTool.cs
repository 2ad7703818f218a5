/*
 * Declares a COM dispatch interface for a pre-link build event tool, with a read-write command
 * line, description and exclusion flag and read-only tool identity values. Calls go through
 * IDispatch by the DispId on each member, so the order of members here is free, but each DispId
 * must stay as declared.
 */
using System.Runtime.InteropServices;
using System.Reflection;
using Microsoft.Win32;
namespace ObroVik.SharePoint.Wizard
{
  #region IVCPreLinkEventTool

  [ComImport, Guid("52FCB865-2429-11d7-8BF6-00B0D03DAA06"),
  DefaultMember("toolName"),
  InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
  internal interface IVCPreLinkEventTool
  {
    /// <summary>
    /// DispId 0 is the dispatch default value, which is why DefaultMember names this property.
    /// </summary>
    [DispId(0)]
    string toolName
    {
      // TypeLibFunc 0x400 is the nonbrowsable flag, and with no setter the name is read-only.
      [DispId(0), TypeLibFunc((short) 0x400)]
      [return: MarshalAs(UnmanagedType.BStr)]
      get;
    }

    [DispId(1)]
    string CommandLine
    {
      [DispId(1)]
      [return: MarshalAs(UnmanagedType.BStr)]
      get;
      [DispId(1)]
      [param: MarshalAs(UnmanagedType.BStr), In]
      set;
    }

    [DispId(2)]
    string Description
    {
      [DispId(2)]
      [return: MarshalAs(UnmanagedType.BStr)]
      get;
      [DispId(2)]
      [param: MarshalAs(UnmanagedType.BStr), In]
      set;
    }

    [DispId(3)]
    bool ExcludedFromBuild
    {
      [DispId(3)]
      get;
      [DispId(3)]
      [param: In]
      set;
    }

    [DispId(5)]
    string ToolPath
    {
      [DispId(5), TypeLibFunc((short) 0x400)]
      [return: MarshalAs(UnmanagedType.BStr)]
      get;
    }

    [DispId(6)]
    object VCProjectEngine
    {
      [DispId(6)]
      [return: MarshalAs(UnmanagedType.IDispatch)]
      get;
    }

    [DispId(7)]
    string ToolKind
    {
      [DispId(7), TypeLibFunc((short) 0x400)]
      [return: MarshalAs(UnmanagedType.BStr)]
      get;
    }

    [DispId(4)]
    int ExecutionBucket
    {
      [DispId(4), TypeLibFunc((short) 0x440)]
      get;
      [DispId(4), TypeLibFunc((short) 0x440)]
      [param: In]
      set;
    }
  }

  #endregion
}
