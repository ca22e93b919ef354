/*
 * Wires a UI button so that each click invokes the action given to Initialize.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Views.MainMenu
{
    public class EventButton : MonoBehaviour
    {
        public Button Button;
        public void Initialize(Action action)
        {
            Button.onClick.AddListener(action.Invoke);
        }
    }
}
