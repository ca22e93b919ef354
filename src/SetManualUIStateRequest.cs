/// <summary>
/// Asks the game screen to show or hide the on-screen controls of the manual mode.
/// </summary>
public struct SetManualUIStateRequest
{
    public bool state;
}
