/*
 * The user32 calls VisualDesigner makes directly.
 */
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ObroVik.Design
{
    internal class Win32
    {
        /// <summary>
        /// The high-order bit (0x8000, seen by callers as 0x100 of the low short's sign) is set while
        /// the key is down.
        /// Mono has no user32 GetKeyState: the managed equivalent reads Control.ModifierKeys for the keys
        /// asked (160-165: left/right Shift, Control, Alt) and gives -128 (0xFF80) for a key that is down.
        /// </summary>
        public static short GetKeyState(int nVirtKey)
        {
            Keys modifier = nVirtKey < 162 ? Keys.Shift : (nVirtKey < 164 ? Keys.Control : Keys.Alt);
            return (short)((Control.ModifierKeys & modifier) == modifier ? -128 : 0);
        }
    }
}
