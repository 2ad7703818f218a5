/*
 * Declares a link-time code generation enum and two fixed-layout structs for native interop:
 * OLECMD holds two 32-bit fields in 8 bytes, and LARGE_INTEGER wraps one 64-bit value.
 */
using System.Runtime.InteropServices;
namespace ObroVik.SharePoint.Wizard
{
  internal enum LinkTimeCodeGenerationOption
  {
    LinkTimeCodeGenerationOptionDefault = 0,
    LinkTimeCodeGenerationOptionUse = 1,
    LinkTimeCodeGenerationOptionInstrument = 2,
    LinkTimeCodeGenerationOptionOptimize = 3,
    LinkTimeCodeGenerationOptionUpdate = 4
  }
}
namespace ObroVik.SharePoint.Wizard
{
  [StructLayout(LayoutKind.Sequential, Pack=4)]
  public struct OLECMD
  {
    public uint cmdID;
    public uint cmdf;
  }
}
namespace ObroVik.SharePoint.Wizard
{
  [StructLayout(LayoutKind.Sequential, Pack=8)]  
  internal struct LARGE_INTEGER
  {
    public long QuadPart;
  }
}
