/*
 * Builds a Windows Forms cursor from a bitmap at runtime with a chosen hotspot. The bitmap is
 * turned into an icon handle, its ICONINFO is read back through GetIconInfo, and the hotspot and
 * cursor flag are overwritten. CreateIconIndirect then makes a new handle from that info, and a
 * Cursor wraps it.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Windows.Forms;

namespace ObdeRen
{
    public class classIconMaker
    {
        // enables you to make runtime images for your cursors

        [StructLayout(LayoutKind.Sequential)]
        private struct ICONINFO
        {
            /// <summary>
            /// Sequential layout keeps the fields in the order of the native ICONINFO, so the field
            /// order must not change.
            /// </summary>
            public bool fIcon;
            public Int32 xHotspot;
            public Int32 yHotspot;
            public IntPtr hbmMask;
            public IntPtr hbmColor;
        };
        [DllImport("user32.dll")]
        private static extern bool GetIconInfo(IntPtr hIcon, out ICONINFO piconinfo);

        [DllImport("user32.dll")]
        private static extern IntPtr CreateIconIndirect([In] ref ICONINFO piconinfo);
        public static Cursor BitmapToCursor(Bitmap bmp)
        {
            // Integer division centres the hotspot, for example a 32x32 bitmap gives (16,16) and a
            // 33-pixel width gives 16.
            return BitmapToCursor(bmp, bmp.Width / 2, bmp.Height / 2);
        }
        public static Cursor BitmapToCursor(Bitmap bmp, int hot_x, int hot_y)
        {
            ICONINFO tmp = new ICONINFO();
            IntPtr pointer = bmp.GetHicon();
            // Fills the mask and colour bitmap handles from the icon, and the hotspot fields are
            // replaced on the next lines.
            GetIconInfo(pointer, out tmp);
            tmp.xHotspot = hot_x;
            tmp.yHotspot = hot_y;
            // False asks CreateIconIndirect for a cursor, which uses xHotspot and yHotspot.
            tmp.fIcon = false;
            IntPtr ptrCursor = CreateIconIndirect(ref tmp);
            return new Cursor(ptrCursor);
        }
    }
}
