/*
 * Fills a popup with header and body text and passes its list of actions to the Events component,
 * which builds the popup's responses.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Game.UI.Views.MainMenu;
using UnityEngine;
using UnityEngine.UI;
using Events = Assets.Scripts.Game.UI.Views.MainMenu.Events;

namespace Assets.Scripts.Game.UI.Views.PopupWindow
{
    public class PopupWindowUIVIew : MonoBehaviour
    {
        public Events      events;
        public Text        TextField;
        public Text        header;

        public void Initialize(string headerText, string bodyText, List<Action> eventsData)
        {
            events.Initialize(eventsData);
            header.text = headerText;
            TextField.text = bodyText;
        }
    }
}
