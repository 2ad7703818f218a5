/*
 * Declares a COM dispatch interface for a Visual C++ resource compiler tool. It has read-write
 * options for defines, include paths, culture, progress output and the output file name, and
 * read-only path and identity values. Every member is reached through IDispatch by its DispId, so
 * the numbers decide what is called, not the declaration order. That is why ToolKind can use 8 and
 * ExecutionBucket 15 even though both are declared later.
 */
using System.Runtime.InteropServices;
using System.Reflection;
using Microsoft.VisualStudio.VCProjectEngine;
using Microsoft.Win32;
namespace ObroVik.SharePoint.Wizard
{
  #region IVCResourceCompilerTool

  [ComImport, Guid("52FCB861-2429-11d7-8BF6-00B0D03DAA06"), DefaultMember("toolName"),
  InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
  internal interface IVCResourceCompilerTool
  {
    [DispId(0)]
    string toolName
    {
      [DispId(0), TypeLibFunc((short) 0x400)]
      [return: MarshalAs(UnmanagedType.BStr)]
      get;
    }

    [DispId(1)]
    string AdditionalOptions
    {
      [DispId(1)]
      [return: MarshalAs(UnmanagedType.BStr)]
      get;
      [DispId(1)]
      [param: MarshalAs(UnmanagedType.BStr), In]
      set;
    }

    [DispId(2)]
    string PreprocessorDefinitions
    {
      [DispId(2)]
      [return: MarshalAs(UnmanagedType.BStr)]
      get;
      [DispId(2)]
      [param: MarshalAs(UnmanagedType.BStr), In]
      set;
    }

    [DispId(3)]
    enumResourceLangID Culture
    {
      [DispId(3)]
      get;
      [DispId(3)]
      [param: In]
      set;
    }

    [DispId(4)]
    string AdditionalIncludeDirectories
    {
      [DispId(4)]
      [return: MarshalAs(UnmanagedType.BStr)]
      get;
      [DispId(4)]
      [param: MarshalAs(UnmanagedType.BStr), In]
      set;
    }

    [DispId(5)]
    bool IgnoreStandardIncludePath
    {
      [DispId(5)]
      get;
      [DispId(5)]
      [param: In]
      set;
    }

    [DispId(6)]
    bool ShowProgress
    {
      [DispId(6)]
      get;
      [DispId(6)]
      [param: In]
      set;
    }

    [DispId(7)]
    string ResourceOutputFileName
    {
      [DispId(7)]
      [return: MarshalAs(UnmanagedType.BStr)]
      get;
      [DispId(7)]
      [param: MarshalAs(UnmanagedType.BStr), In]
      set;
    }

    [DispId(9)]
    string ToolPath
    {
      [DispId(9), TypeLibFunc((short) 0x400)]
      [return: MarshalAs(UnmanagedType.BStr)]
      get;
    }

    /// <summary>
    /// This is a method rather than a property because it takes arguments: the property name and
    /// its DispId. TypeLibFunc 0x40 marks it hidden.
    /// </summary>
    [DispId(10), TypeLibFunc(0x40)]
    [return: MarshalAs(UnmanagedType.BStr)]
    string get_PropertyOption([MarshalAs(UnmanagedType.BStr), In] string Prop, [In] int dispidProp);

    [DispId(11)]
    string FullIncludePath
    {
      [DispId(11)]
      [return: MarshalAs(UnmanagedType.BStr)]
      get;
    }

    [DispId(12)]
    object VCProjectEngine
    {
      [DispId(12)]
      [return: MarshalAs(UnmanagedType.IDispatch)]
      get;
    }

    [DispId(8)]
    string ToolKind
    {
      [DispId(8), TypeLibFunc((short) 0x400)]
      [return: MarshalAs(UnmanagedType.BStr)]
      get;
    }

    [DispId(15)]
    int ExecutionBucket
    {
      // 0x440 combines the hidden and nonbrowsable flags and is set on both accessors.
      [DispId(15), TypeLibFunc((short) 0x440)]
      get;
      [DispId(15), TypeLibFunc((short) 0x440)]
      [param: In]
      set;
    }
  }

  #endregion
}
