using UnityEngine;

namespace Assets.Scripts.Game.UI.Views.Settings
{
    /// <summary>
    /// The news tab of the settings window.
    /// </summary>
    public class News : MonoBehaviour
    {
    }
}
