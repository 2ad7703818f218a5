/*
 * The Win32 SIZE structure GetTextExtentPoint32 fills.
 */
using System.Runtime.InteropServices;

namespace ObroVik.SharePoint.Design
{
    [StructLayout(LayoutKind.Sequential)]
    internal struct SIZE
    {
        public int cX;
        public int cY;
    }
}
