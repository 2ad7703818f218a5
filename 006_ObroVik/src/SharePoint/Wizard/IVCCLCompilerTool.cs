/*
 * Declares a late-bound COM view of a C/C++ compiler tool's settings, so managed code can read and
 * write them on an object it already holds. The interface is IDispatch-only, so each property
 * access goes through IDispatch::Invoke using the DispId on the accessor, not the member's
 * position. Member order here is therefore free, but each id must match the one the server
 * expects. Strings cross as BSTRs, and enum-typed settings use types from the
 * Microsoft.VisualStudio.VCProjectEngine namespace. Properties declared with only a getter cannot
 * be assigned through this view.
 */
using System;
using System.Reflection;
using Microsoft.VisualStudio.VCProjectEngine;
using System.Runtime.InteropServices;

namespace ObroVik.SharePoint.Wizard
{
  /// <summary>
  /// IVCCLCompilerTool Interface
  /// </summary>
  [ComImport]
  [Guid("52FCB856-2429-11D7-8BF6-00B0D03DAA06")]
  [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
  [DefaultMember("toolName")]
  internal interface IVCCLCompilerTool
  {
      /// <summary>
      /// The property-level DispId must agree with the ids on its get and set. The getter is
      /// invoked as a property-get and the setter as a property-put on that id, so if they
      /// differed, reads and writes would reach different members.
      /// </summary>
      [DispId(1)]
      string AdditionalOptions
      {
        // The interop marshaler converts the returned BSTR into a managed string, so callers never
        // handle the native buffer.
        [DispId(1)] [return: MarshalAs(UnmanagedType.BStr)]
        get;
        // [In] makes the value one-way: a BSTR is passed to the server and nothing is copied back
        // into the caller's string.
        [DispId(1)]
        [param: In, MarshalAs(UnmanagedType.BStr)]
        set;
    }
  
      /// <summary>
      /// DispId 0 is the dispatch default member and matches the DefaultMember attribute on the
      /// interface, so late-bound calls that name no member reach this read-only property.
      /// </summary>
      [DispId(0)]
      string toolName
      {
        // FNonBrowsable only changes how type-library browsers show the member; the getter stays
        // callable through this interface.
        [DispId(0), TypeLibFunc(TypeLibFuncFlags.FNonBrowsable)] [return: MarshalAs(UnmanagedType.BStr)]
        get;
    }
  
      /// <summary>
      /// Typed as object because the engine comes back as a raw IDispatch pointer. Callers must
      /// cast it to a COM interface or use late binding. A cast triggers QueryInterface and throws
      /// InvalidCastException if the object does not support the interface.
      /// </summary>
      [DispId(2)]
      object VCProjectEngine
      {
        [DispId(2)] [return: MarshalAs(UnmanagedType.IDispatch)]
        get;
    }
  
      /// <summary>
      /// ToolKind has only a getter, as do toolName, VCProjectEngine, ToolPath and FullIncludePath,
      /// so assigning to any of them will not compile.
      /// </summary>
      [DispId(3)]
      string ToolKind
      {
        [DispId(3)]
        [TypeLibFunc(TypeLibFuncFlags.FNonBrowsable)] [return: MarshalAs(UnmanagedType.BStr)]
        get;
    }

      /// <summary>
      /// Enum-typed settings travel as their underlying integer values, and the marshaler does not
      /// check that a value is a defined member of the enum before sending it.
      /// </summary>
      [DispId(15)]
      warningLevelOption WarningLevel
      {
        [DispId(15)]
        get;
        [DispId(15)]
        [param: In]
        set;
    }
    
      /// <summary>
      /// By default, bool is marshaled for COM as VARIANT_BOOL, where true is -1 and false is 0, so
      /// the server sees those values rather than 1 and 0.
      /// </summary>
      [DispId(17)]
      bool WarnAsError
      {
        [DispId(17)]
        get;
        [DispId(17)]
        [param: In]
        set;
    }
  
      /// <summary>
      /// DispIds are neither contiguous nor in declaration order; for example, 14 comes after 17
      /// here. Because calls are dispatched by id, moving members around is harmless, but
      /// renumbering one silently redirects it to a different setting.
      /// </summary>
      [DispId(14)]
      bool SuppressStartupBanner
      {
        [DispId(14)]
        get;
        [DispId(14)]
        [param: In]
        set;
    }
  
      [DispId(16)]
      bool Detect64BitPortabilityProblems
      {
        [DispId(16)]
        get;
        [DispId(16)]
        [param: In]
        set;
    }
  
      [DispId(12)]
      debugOption DebugInformationFormat
      {
        [DispId(12)]
        get;
        [DispId(12)]
        [param: In]
        set;
    }
  
      [DispId(13)]
      compileAsManagedOptions CompileAsManaged
      {
        [DispId(13)]
        get;
        [DispId(13)]
        [param: In]
        set;
    }
  
      /// <summary>
      /// Multi-valued settings such as include directories are a single string. This interface
      /// neither splits nor joins entries, so callers must format and parse the delimited list
      /// themselves.
      /// </summary>
      [DispId(10)]
      string AdditionalIncludeDirectories
      {
        [DispId(10)] [return: MarshalAs(UnmanagedType.BStr)]
        get;
        [DispId(10)]
        [param: In, MarshalAs(UnmanagedType.BStr)]
        set;
    }
  
      [DispId(11)]
      string AdditionalUsingDirectories
      {
        [DispId(11)] [return: MarshalAs(UnmanagedType.BStr)]
        get;
        [DispId(11)]
        [param: In, MarshalAs(UnmanagedType.BStr)]
        set;
    }

      [DispId(30)]
      optimizeOption Optimization
      {
        [DispId(30)]
        get;
        [DispId(30)]
        [param: In]
        set;
    }
  
      [DispId(32)]
      inlineExpansionOption InlineFunctionExpansion
      {
        [DispId(32)]
        get;
        [DispId(32)]
        [param: In]
        set;
    }
  
      [DispId(33)]
      bool EnableIntrinsicFunctions
      {
        [DispId(33)]
        get;
        [DispId(33)]
        [param: In]
        set;
    }
  
      [DispId(35)]
      favorSizeOrSpeedOption FavorSizeOrSpeed
      {
        [DispId(35)]
        get;
        [DispId(35)]
        [param: In]
        set;
    }
  
      [DispId(36)]
      bool OmitFramePointers
      {
        [DispId(36)]
        get;
        [DispId(36)]
        [param: In]
        set;
    }
  
      [DispId(37)]
      bool EnableFiberSafeOptimizations
      {
        [DispId(37)]
        get;
        [DispId(37)]
        [param: In]
        set;
    }
  
      [DispId(38)]
      bool WholeProgramOptimization
      {
        [DispId(38)]
        get;
        [DispId(38)]
        [param: In]
        set;
    }

      /// <summary>
      /// The setter replaces the whole string. To add one definition, a caller reads the current
      /// value, appends to it, and writes the result back; assigning only the new definition
      /// discards the existing ones.
      /// </summary>
      [DispId(60)]
      string PreprocessorDefinitions
      {
        [DispId(60)] [return: MarshalAs(UnmanagedType.BStr)]
        get;
        [DispId(60)]
        [param: In, MarshalAs(UnmanagedType.BStr)]
        set;
    }
  
      [DispId(61)]
      bool IgnoreStandardIncludePath
      {
        [DispId(61)]
        get;
        [DispId(61)]
        [param: In]
        set;
    }
  
      [DispId(62)]
      preprocessOption GeneratePreprocessedFile
      {
        [DispId(62)]
        get;
        [DispId(62)]
        [param: In]
        set;
    }
  
      [DispId(63)]
      bool KeepComments
      {
        [DispId(63)]
        get;
        [DispId(63)]
        [param: In]
        set;
    }

      [DispId(120)]
      bool StringPooling
      {
        [DispId(120)]
        get;
        [DispId(120)]
        [param: In]
        set;
    }
  
      [DispId(121)]
      bool MinimalRebuild
      {
        [DispId(121)]
        get;
        [DispId(121)]
        [param: In]
        set;
    }
  
      [DispId(122)]
      cppExceptionHandling ExceptionHandling
      {
        [DispId(122)]
        get;
        [DispId(122)]
        [param: In]
        set;
    }
  
      [DispId(124)]
      basicRuntimeCheckOption BasicRuntimeChecks
      {
        [DispId(124)]
        get;
        [DispId(124)]
        [param: In]
        set;
    }
  
      [DispId(123)]
      bool SmallerTypeCheck
      {
        [DispId(123)]
        get;
        [DispId(123)]
        [param: In]
        set;
    }
  
      [DispId(125)]
      runtimeLibraryOption RuntimeLibrary
      {
        [DispId(125)]
        get;
        [DispId(125)]
        [param: In]
        set;
    }
  
      [DispId(126)]
      structMemberAlignOption StructMemberAlignment
      {
        [DispId(126)]
        get;
        [DispId(126)]
        [param: In]
        set;
    }
  
      [DispId(127)]
      bool BufferSecurityCheck
      {
        [DispId(127)]
        get;
        [DispId(127)]
        [param: In]
        set;
    }
  
      [DispId(128)]
      bool EnableFunctionLevelLinking
      {
        [DispId(128)]
        get;
        [DispId(128)]
        [param: In]
        set;
    }
  
      [DispId(129)]
      enhancedInstructionSetType EnableEnhancedInstructionSet
      {
        [DispId(129)]
        get;
        [DispId(129)]
        [param: In]
        set;
    }
  
      /// <summary>
      /// The property name matches its enum type name. C# still resolves the identifier in the type
      /// position to the enum type, so the declaration compiles and callers reach the property
      /// through an instance.
      /// </summary>
      [DispId(130)]
      floatingPointModel floatingPointModel
      {
        [DispId(130)]
        get;
        [DispId(130)]
        [param: In]
        set;
    }
  
      [DispId(131)]
      bool FloatingPointExceptions
      {
        [DispId(131)]
        get;
        [DispId(131)]
        [param: In]
        set;
    }

      [DispId(140)]
      bool DisableLanguageExtensions
      {
        [DispId(140)]
        get;
        [DispId(140)]
        [param: In]
        set;
    }
  
      [DispId(141)]
      bool DefaultCharIsUnsigned
      {
        [DispId(141)]
        get;
        [DispId(141)]
        [param: In]
        set;
    }
  
      [DispId(142)]
      bool TreatWChar_tAsBuiltInType
      {
        [DispId(142)]
        get;
        [DispId(142)]
        [param: In]
        set;
    }
  
      [DispId(143)]
      bool ForceConformanceInForLoopScope
      {
        [DispId(143)]
        get;
        [DispId(143)]
        [param: In]
        set;
    }
  
      [DispId(144)]
      bool RuntimeTypeInfo
      {
        [DispId(144)]
        get;
        [DispId(144)]
        [param: In]
        set;
    }
  
      [DispId(145)]
      bool OpenMP
      {
        [DispId(145)]
        get;
        [DispId(145)]
        [param: In]
        set;
    }
  
  
      /// <summary>
      /// UsePrecompiledHeader works together with PrecompiledHeaderThrough and
      /// PrecompiledHeaderFile below. Each one is set by its own dispatch call, and this interface
      /// imposes no order between them.
      /// </summary>
      [DispId(161)]
      pchOption UsePrecompiledHeader
      {
        [DispId(161)]
        get;
        [DispId(161)]
        [param: In]
        set;
    }
  
      [DispId(162)]
      string PrecompiledHeaderThrough
      {
        [DispId(162)] [return: MarshalAs(UnmanagedType.BStr)]
        get;
        [DispId(162)]
        [param: In, MarshalAs(UnmanagedType.BStr)]
        set;
    }
  
      [DispId(163)]
      string PrecompiledHeaderFile
      {
        [DispId(163)] [return: MarshalAs(UnmanagedType.BStr)]
        get;
        [DispId(163)]
        [param: In, MarshalAs(UnmanagedType.BStr)]
        set;
    }

      [DispId(170)]
      bool ExpandAttributedSource
      {
        [DispId(170)]
        get;
        [DispId(170)]
        [param: In]
        set;
    }

      [DispId(171)]
      asmListingOption AssemblerOutput
      {
        [DispId(171)]
        get;
        [DispId(171)]
        [param: In]
        set;
    }
  
      [DispId(172)]
      string AssemblerListingLocation
      {
        [DispId(172)] [return: MarshalAs(UnmanagedType.BStr)]
        get;
        [DispId(172)]
        [param: In, MarshalAs(UnmanagedType.BStr)]
        set;
    }
  
      [DispId(173)]
      string ObjectFile
      {
        [DispId(173)] [return: MarshalAs(UnmanagedType.BStr)]
        get;
        [DispId(173)]
        [param: In, MarshalAs(UnmanagedType.BStr)]
        set;
    }
  
      /// <summary>
      /// Like the other path-valued settings, this is passed through as plain text; no path
      /// normalization or existence check happens on this side.
      /// </summary>
      [DispId(174)]
      string ProgramDataBaseFileName
      {
        [DispId(174)] [return: MarshalAs(UnmanagedType.BStr)]
        get;
        [DispId(174)]
        [param: In, MarshalAs(UnmanagedType.BStr)]
        set;
    }
  
      [DispId(175)]
      bool GenerateXMLDocumentationFiles
      {
        [DispId(175)]
        get;
        [DispId(175)]
        [param: In]
        set;
    }
  
      [DispId(176)]
      string XMLDocumentationFileName
      {
        [DispId(176)] [return: MarshalAs(UnmanagedType.BStr)]
        get;
        [DispId(176)]
        [param: In, MarshalAs(UnmanagedType.BStr)]
        set;
    }
  
      [DispId(181)]
      browseInfoOption BrowseInformation
      {
        [DispId(181)]
        get;
        [DispId(181)]
        [param: In]
        set;
    }
  
      [DispId(182)]
      string BrowseInformationFile
      {
        [DispId(182)] [return: MarshalAs(UnmanagedType.BStr)]
        get;
        [DispId(182)]
        [param: In, MarshalAs(UnmanagedType.BStr)]
        set;
    }

      [DispId(80)]
      callingConventionOption CallingConvention
      {
        [DispId(80)]
        get;
        [DispId(80)]
        [param: In]
        set;
    }

      [DispId(82)]
      CompileAsOptions CompileAs
      {
        [DispId(82)]
        get;
        [DispId(82)]
        [param: In]
        set;
    }

      /// <summary>
      /// Warning numbers are passed as one string, and nothing here validates the list before it
      /// reaches the server.
      /// </summary>
      [DispId(83)]
      string DisableSpecificWarnings
      {
        [DispId(83)] [return: MarshalAs(UnmanagedType.BStr)]
        get;
        [DispId(83)]
        [param: In, MarshalAs(UnmanagedType.BStr)]
        set;
    }
  
      [DispId(84)]
      string ForcedIncludeFiles
      {
        [DispId(84)] [return: MarshalAs(UnmanagedType.BStr)]
        get;
        [DispId(84)]
        [param: In, MarshalAs(UnmanagedType.BStr)]
        set;
    }
  
      [DispId(85)]
      string ForcedUsingFiles
      {
        [DispId(85)] [return: MarshalAs(UnmanagedType.BStr)]
        get;
        [DispId(85)]
        [param: In, MarshalAs(UnmanagedType.BStr)]
        set;
    }
  
      [DispId(86)]
      bool ShowIncludes
      {
        [DispId(86)]
        get;
        [DispId(86)]
        [param: In]
        set;
    }
  
      [DispId(87)]
      string UndefinePreprocessorDefinitions
      {
        [DispId(87)] [return: MarshalAs(UnmanagedType.BStr)]
        get;
        [DispId(87)]
        [param: In, MarshalAs(UnmanagedType.BStr)]
        set;
    }
  
      [DispId(88)]
      bool UndefineAllPreprocessorDefinitions
      {
        [DispId(88)]
        get;
        [DispId(88)]
        [param: In]
        set;
    }

      [DispId(89)]
      bool EnablePREfast
      {
        [DispId(89)]
        get;
        [DispId(89)]
        [param: In]
        set;
    }
  
      [DispId(90)]
      bool UseFullPaths
      {
        [DispId(90)]
        get;
        [DispId(90)]
        [param: In]
        set;
    }
  
      [DispId(91)]
      bool OmitDefaultLibName
      {
        [DispId(91)]
        get;
        [DispId(91)]
        [param: In]
        set;
    }
  
      [DispId(92)]
      compilerErrorReportingType ErrorReporting
      {
        [DispId(92)]
        get;
        [DispId(92)]
        [param: In]
        set;
    }

      /// <summary>
      /// Each get or set here becomes a separate call on the server object, and there is no local
      /// cache, so reading a value right after writing it asks the server again.
      /// </summary>
      [DispId(19)]
      bool UseUnicodeResponseFiles
      {
        [DispId(19)]
        get;
        [DispId(19)]
        [param: In]
        set;
    }
  
      [DispId(18)]
      bool CompileOnly
      {
        [DispId(18)]
        get;
        [DispId(18)]
        [param: In]
        set;
    }

      [DispId(220)]
      string ToolPath
      {
        [DispId(220), TypeLibFunc(TypeLibFuncFlags.FNonBrowsable)] [return: MarshalAs(UnmanagedType.BStr)]
        get;
    }
  
      /// <summary>
      /// Declared as a method, not a property: it takes a property name and that property's
      /// dispatch id and returns a string from the server. Despite the get_ prefix, C# calls it as
      /// an ordinary method. FHidden only hides it from type-library browsers.
      /// </summary>
      [DispId(221)]
      [TypeLibFunc(TypeLibFuncFlags.FHidden)] [return: MarshalAs(UnmanagedType.BStr)]
      string get_PropertyOption([In, MarshalAs(UnmanagedType.BStr)] string Prop, [In] int dispidProp);
      [DispId(222)]
      string FullIncludePath
      {
        [DispId(222)] [return: MarshalAs(UnmanagedType.BStr)]
        get;
    }
  
      /// <summary>
      /// Hidden and non-browsable in type-library metadata only; the property remains readable and
      /// writable through this interface.
      /// </summary>
      [DispId(226)]
      int ExecutionBucket
      {
        [DispId(226)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden | TypeLibFuncFlags.FNonBrowsable)]
        get;
        [DispId(226)]
        [param: In]
        [TypeLibFunc(TypeLibFuncFlags.FHidden | TypeLibFuncFlags.FNonBrowsable)]
        set;
    }
  }
}
