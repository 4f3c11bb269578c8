using System;
using System.Drawing;
using Math3;
using System.Windows.Forms;

namespace ObdeRen
{
    /* This class is all about Control classes */
    public class classControl
    {
        /// <summary>
        /// Both sides are in screen coordinates. The control's origin is mapped to screen space so
        /// that it compares directly with Control.MousePosition.
        /// </summary>
        public static bool MouseOverControl(Control ctrl)
        {
            Point mousePos = Control.MousePosition;
            Point controlPosition = ctrl.PointToScreen(new Point(0, 0));
            Rectangle ctrlScreenSpaceRectangle = new Rectangle(controlPosition, ctrl.Size);
            bool bolResult = classMath3.PointIsInsideARectangle(mousePos, ctrlScreenSpaceRectangle);
            return bolResult;
        }
        public static Point Location(ref Control ctrl)
        {
            return Location(ref ctrl, new Point(0, 0));
        }
        /// <summary>
        /// This adds Left and Top at each level, walking up Parent until it reaches a control with
        /// no parent. For example, a control at Left 10 in a Sizable form at Left 100 gives X = 10
        /// + 100 + 8 = 118.
        /// </summary>
        public static Point Location(ref Control ctrl, Point pt)
        {
            pt.X += ctrl.Left;
            pt.Y += ctrl.Top;
            Control ctrlParent = ctrl.Parent;
            if (ctrl.Parent == null)
            {
                // This is a Form with no parent control.
                // A form with a window styleFixedSingle, FixedDialog, Sizable, or FixedToolWindow
                //  has a window title bar that adds to the height of the form.
                try
                {
                    // A parentless control that is not a Form throws on this cast. The catch then
                    // returns the offsets summed so far, unchanged.
                    Form form = (Form)ctrl;
                    switch (form.FormBorderStyle)
                    {
                        case FormBorderStyle.FixedToolWindow:
                        case FormBorderStyle.FixedSingle:
                        case FormBorderStyle.FixedDialog:
                        case FormBorderStyle.Sizable:
                            pt.Y += 31;
                            pt.X += 8;
                            break;
                        default:
                            break;
                    }
                }
                catch (Exception) { }
                return pt;
            }
            else
            {
                return Location(ref ctrlParent, pt);
            }
        }
    }
}
