using System.Drawing;
using Wordinator;

public class Message
{
    public static void Send(string strMessage)
    {
        if (groupboxMessages.instance == null) return;
        groupboxMessages.Message(strMessage);
    }

    public static void Send(string strMessage, groupboxMessages.classMessage.enuMessageTypeNew eMessageType)
    {
        if (groupboxMessages.instance == null) return;
        groupboxMessages.Message(strMessage, eMessageType);
    }

    public static void Send(string strMessage, groupboxMessages.classMessage.enuMessageTypeNew eMessageType, Color clrFore, Color clrBack)
    {
        if (groupboxMessages.instance == null) return;
        groupboxMessages.Message(strMessage, eMessageType, clrFore, clrBack);
    }
}
