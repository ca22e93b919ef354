using TMPro;
using UnityEngine;

namespace Localization
{
    /// <summary>
    /// Shows the text of LocalizationTag in the current language on its object's text, each time
    /// the object is shown and when Localize is called.
    /// </summary>
    public class LocalizeText : MonoBehaviour
    {
        public string LocalizationTag;

        private void OnEnable()
        {
            Localize();
        }

        public void Localize()
        {
            GetComponent<TMP_Text>().text = LocalizationDB.Localize(LocalizationTag);
        }
    }
}
