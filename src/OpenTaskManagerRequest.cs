/// <summary>
/// Asks the main menu to open the quest list (or the "to be continued" cutscene when no quest is
/// left).
/// </summary>
public struct OpenTaskManagerRequest
{
}
