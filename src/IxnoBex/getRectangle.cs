/*
 * A GroupBox built on the given container, tagged getRectangle on both itself and cEle.
 */
namespace IxnoBex
{
    public class getRectangle : GroupBox
    {
        public getRectangle(ref SPContainer SPContainer) : base(ref SPContainer)
        {
            cEle.eSP_ObjectType = eSP_ObjectType = enuSweepPrune_ObjectType.getRectangle;
        }
    }
}
