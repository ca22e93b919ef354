using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The pause panel of a level; SceneController listens to its buttons.
/// </summary>
public class PauseUIView : MonoBehaviour
{
    public Button CloseButton;
    public Button ResumeButton;
    public Button RestartButton;
    public Button HomeButton;
}
