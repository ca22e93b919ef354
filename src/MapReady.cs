/// <summary>
/// Sent once a map is loaded and the player stands at its start.
/// </summary>
public struct MapReady
{
}
