/*
 * The user32 calls VisualDesigner makes directly.
 */
using System.Runtime.InteropServices;

namespace ObroVik.Design
{
    internal class Win32
    {
        /// <summary>
        /// The high-order bit (0x8000, seen by callers as 0x100 of the low short's sign) is set while
        /// the key is down.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern short GetKeyState(int nVirtKey);
    }
}
