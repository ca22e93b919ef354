using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The panel of a lost level; SceneController listens to its buttons.
/// </summary>
public class LooserUIView : MonoBehaviour
{
    public TextMeshProUGUI Header;
    public Button Close;
    public Button Retry;

    public void SetHeader(int level)
    {
        Header.text = LocalizationDB.Localize("Level") + " " + level;
    }
}
