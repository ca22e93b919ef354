/*
 * Lets a dropdown choose between English and Russian: index 0 is English, index 1 is Russian.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SettingsLanguageSwitch : MonoBehaviour
{
    public TMP_Dropdown dropDown;

    void Start()
    {
        dropDown.onValueChanged.AddListener(OnChanged);
        // Any language other than English shows index 1. The listener is added first, so changing
        // the value here can call OnChanged.
        dropDown.value = LocalizationDB.currentLanguage == SystemLanguage.English ? 0 : 1;
    }

    void OnChanged(int index)
    {
        LocalizationDB.SetLanguage(new[] {SystemLanguage.English, SystemLanguage.Russian}[index], true);
    }
}
