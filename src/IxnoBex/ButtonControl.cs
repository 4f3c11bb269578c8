/*
 * Button subclass whose constructor tags both the object and its element with the ButtonControl
 * object type.
 */
namespace IxnoBex
{
    public class ButtonControl : Button
    {
        public ButtonControl(ref SPContainer SPContainer) : base(ref SPContainer)
        {
            cEle.eSP_ObjectType = eSP_ObjectType = enuSweepPrune_ObjectType.ButtonControl;
        }
    }
}
