/*
 * Holds debugging state: one static shared instance with an event ticket and a counter, plus a
 * static slot that pairs any object with a name.
 */
namespace Wordinator
{
    public class classDebug
    {
        public static classDebug instance = new classDebug();

        #region debug hooks
        public classEventController.classEventTicket cEventTicket = null;
        public int Counter_1 = 0;
        public static classObjectAndName var0 = null;
        #endregion

        public class classObjectAndName
        {
            public object obj = null;
            public string Name = "";

            /// <summary>
            /// obj is passed by ref but only read here, so later reassigning the caller's variable
            /// does not change this field.
            /// </summary>
            public classObjectAndName(ref object obj, string Name)
            {
                this.obj = obj;
                this.Name = Name;
            }
        }
    }
}
