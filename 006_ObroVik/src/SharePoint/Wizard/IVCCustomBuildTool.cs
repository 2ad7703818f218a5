/*
 * Declares a late-bound COM view of a custom build step, exposing its command line, description,
 * outputs and additional dependencies as read-write strings. As with the compiler-tool view, each
 * access goes through IDispatch by the DispId on its accessor, strings cross as BSTRs, and DispId
 * 0 is the default member.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace ObroVik.SharePoint.Wizard
{
	/// <summary>
	/// IVCCustomBuildTool Interface
	/// </summary>
	[ComImport]
	[Guid("52FCB859-2429-11D7-8BF6-00B0D03DAA06")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[DefaultMember("toolName")]
	internal interface IVCCustomBuildTool
	{
		[DispId(0)]
		string toolName
		{
			[DispId(0),TypeLibFunc(TypeLibFuncFlags.FNonBrowsable)] [return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		/// <summary>
		/// Only CommandLine, Description, Outputs, AdditionalDependencies and ExecutionBucket have
		/// setters; the rest are read-only here.
		/// </summary>
		[DispId(1)]
		string CommandLine
		{
			[DispId(1)] [return: MarshalAs(UnmanagedType.BStr)]
			get;
			[DispId(1)]
			[param: In, MarshalAs(UnmanagedType.BStr)]
			set;
		}

		[DispId(2)]
		string Description
		{
			[DispId(2)] [return: MarshalAs(UnmanagedType.BStr)]
			get;
			[DispId(2)]
			[param: In, MarshalAs(UnmanagedType.BStr)]
			set;
		}

		[DispId(3)]
		string Outputs
		{
			[DispId(3)] [return: MarshalAs(UnmanagedType.BStr)]
			get;
			[DispId(3)]
			[param: In, MarshalAs(UnmanagedType.BStr)]
			set;
		}

		[DispId(4)]
		string AdditionalDependencies
		{
			[DispId(4)] [return: MarshalAs(UnmanagedType.BStr)]
			get;
			[DispId(4)]
			[param: In, MarshalAs(UnmanagedType.BStr)]
			set;
		}

		[DispId(6)]
		string ToolPath
		{
			[DispId(6), TypeLibFunc(TypeLibFuncFlags.FNonBrowsable)] [return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		/// <summary>
		/// The engine comes back as a raw IDispatch pointer, so callers must cast it or use late
		/// binding to reach its members.
		/// </summary>
		[DispId(7)]
		object VCProjectEngine
		{
			[DispId(7)] [return: MarshalAs(UnmanagedType.IDispatch)]
			get;
		}

		[DispId(8)]
		string ToolKind
		{
			[DispId(8),TypeLibFunc(TypeLibFuncFlags.FNonBrowsable)] [return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		/// <summary>
		/// ExecutionBucket has DispId 5 even though it is declared last, because dispatch uses the
		/// id rather than the member's position.
		/// </summary>
		[DispId(5)]
		int ExecutionBucket
		{
			[DispId(5),TypeLibFunc(TypeLibFuncFlags.FHidden | TypeLibFuncFlags.FNonBrowsable)]
			get;
			[DispId(5)]
			[param: In]
			[TypeLibFunc(TypeLibFuncFlags.FHidden | TypeLibFuncFlags.FNonBrowsable)]
			set;
		}
	}
}
