/*
 * Fills one community entry's icon and label from ComunityData and makes its button call the
 * data's action.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Views.Settings
{
    public class Comunity : MonoBehaviour
    {
        public Image icon;
        public Text text;
        public Button button;

        public void Initialize(ComunityData data)
        {
            icon.sprite = data.icon;
            text.text = data.Text;
            // Each call adds another listener, so initializing the same entry twice fires the
            // action twice per click.
            button.onClick.AddListener(data.action.Invoke);
        }
    }

    public class ComunityData
    {
        public Sprite   icon;
        public string   Text;
        public Action   action;
    }
}
