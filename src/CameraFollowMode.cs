/// <summary>
/// Camera follow styles Smart, Fixed and Smooth; Smart is the zero default.
/// </summary>
public enum CameraFollowMode
{
    Smart,
    Fixed,
    Smooth
}
