public partial class QuestsController
{
    /// <summary>
    /// Sent each time a quest becomes available.
    /// </summary>
    public struct NewQuestAvaliableEvent
    {
    }
}
