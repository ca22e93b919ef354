/// <summary>
/// Sent by the main menu each time it opens the quest list.
/// </summary>
public struct QuestListOpened
{
}
