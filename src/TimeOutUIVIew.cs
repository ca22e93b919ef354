using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The panel shown when the level's time is up: pay gold or a life for more time, or give up.
/// SceneController listens to its buttons.
/// </summary>
public class TimeOutUIVIew : MonoBehaviour
{
    public Button Close;
    public Button Pay;
    public Button PayLife;
}
