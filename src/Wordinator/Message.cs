/*
 * Static shortcuts that pass a message, with an optional message type and optional foreground and
 * background colours, straight on to groupboxMessages.Message.
 */
using System.Drawing;
using Wordinator;

public class Message
{
    public static void Send(string strMessage)
    {
        groupboxMessages.Message(strMessage);
    }

    public static void Send(string strMessage, groupboxMessages.classMessage.enuMessageTypeNew eMessageType)
    {
        groupboxMessages.Message(strMessage, eMessageType);
    }

    public static void Send(string strMessage, groupboxMessages.classMessage.enuMessageTypeNew eMessageType, Color clrFore, Color clrBack)
    {
        groupboxMessages.Message(strMessage, eMessageType, clrFore, clrBack);
    }
}
