/*
 * The comctl32 image-list drag calls the tree pane uses to show the dragged node's image.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ObroVik.Design
{
    internal class DragHelper
    {
        [DllImport("comctl32.dll")]
        public static extern bool InitCommonControls();

        // Mono has no comctl32: the managed equivalent of the image-list drag. Like comctl32, the
        // dragged image is drawn on the window the drag is locked to (client coordinates), with the
        // hotspot at the given point; hiding it lets the window repaint what was under it.
        private static Image dragImage;
        private static Point hotspot;
        private static Control lockControl;
        private static Point position;
        private static Rectangle shown = Rectangle.Empty;

        public static bool ImageList_BeginDrag(ImageList himlTrack, int iTrack, int dxHotspot, int dyHotspot)
        {
            dragImage = himlTrack.Images[iTrack];
            hotspot = new Point(dxHotspot, dyHotspot);
            return true;
        }

        public static bool ImageList_DragMove(int x, int y)
        {
            bool visible = shown != Rectangle.Empty;
            ImageList_DragShowNolock(false);
            position = new Point(x, y);
            return !visible || ImageList_DragShowNolock(true);
        }

        public static void ImageList_EndDrag()
        {
            ImageList_DragShowNolock(false);
            dragImage = null;
            lockControl = null;
        }

        public static bool ImageList_DragEnter(IntPtr hwndLock, int x, int y)
        {
            lockControl = Control.FromHandle(hwndLock);
            position = new Point(x, y);
            return ImageList_DragShowNolock(true);
        }

        public static bool ImageList_DragLeave(IntPtr hwndLock)
        {
            ImageList_DragShowNolock(false);
            lockControl = null;
            return true;
        }

        public static bool ImageList_DragShowNolock(bool fShow)
        {
            if (lockControl == null || dragImage == null)
                return false;
            if (shown != Rectangle.Empty)
            {
                lockControl.Invalidate(shown);
                lockControl.Update();
                shown = Rectangle.Empty;
            }
            if (fShow)
            {
                shown = new Rectangle(position.X - hotspot.X, position.Y - hotspot.Y, dragImage.Width, dragImage.Height);
                using (Graphics graphics = lockControl.CreateGraphics())
                {
                    graphics.DrawImage(dragImage, shown);
                }
            }
            return true;
        }
    }
}
