/*
 * A Button set up as a Label. Its color setters write the same value to both the dull and the
 * highlight color, so it looks the same whether or not it is highlighted. The getters read the
 * colors currently held by cEle.
 */
using System.Drawing;
using System.Windows.Forms;

namespace IxnoBex
{
    public class Label : Button
    {
        public Label(ref SPContainer SPContainer) : base(ref SPContainer)
        {
            this.SPContainer = SPContainer;
            enuSweepPrune_ObjectType eSP_ObjectType = enuSweepPrune_ObjectType.Label;
            cEle.eSP_ObjectType = eSP_ObjectType;
            this.eSP_ObjectType = eSP_ObjectType;
            cEle.obj = this;
            cEle.Name = "Label";
        }

        public override Color BackColor
        {
            get
            {
                return cEle.BackColor;
            }
            set
            {
                BackColor_Dull = BackColor_Highlight = value;
            }
        }
        public override Color ForeColor
        {
            get
            {
                return cEle.ForeColor;
            }
            set
            {
                ForeColor_Dull = ForeColor_Highlight = value;
            }
        }
    }
}
