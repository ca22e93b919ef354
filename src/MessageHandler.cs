using System;

/// <summary>
/// The hook every cutscene line passes through before it is shown: Processing gets the stage's raw
/// message or tag, before localisation, and hands it to whatever reacts to particular lines.
/// </summary>
public class MessageHandler
{
    public static readonly MessageHandler Instance = new MessageHandler();

    public event Action<string> MessageProcessed;

    public void Processing(string messageKey)
    {
        MessageProcessed.SafeInvoke(messageKey);
    }
}
