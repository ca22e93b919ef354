/// <summary>
/// Sent when a Facebook account is linked to the game.
/// </summary>
public struct FBLinkEvent
{
}
