/*
 * Builds one clickable EventButton per action from a prefab, parents each under Parent and keeps
 * them in a list.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace Assets.Scripts.Game.UI.Views.MainMenu
{
    public class Events : MonoBehaviour
    {
        public GameObject EventButtonObject;

        private List<EventButton> _eventButtons = new List<EventButton>();

        public Transform Parent;

        /// <summary>
        /// Buttons are created in list order, and an empty list creates none. Repeated calls append
        /// to the existing buttons.
        /// </summary>
        public void Initialize(List<Action> actoins)
        {
            foreach (var action in actoins)
            {
                var newActionButton = Instantiate(EventButtonObject).GetComponent<EventButton>();
                newActionButton.Initialize(action);
                newActionButton.transform.SetParent(Parent);
                _eventButtons.Add(newActionButton);
            }
        }
    }
}
