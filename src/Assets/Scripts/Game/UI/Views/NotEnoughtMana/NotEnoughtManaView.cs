/*
 * Handles a dialog's close and continue buttons. Close dismisses the dialog and then calls
 * OnClose, while Continue sends a PlayRequest and calls OnContinue without closing the dialog
 * itself.
 */
using System;
using Assets.Scripts.Game.UI.ViewModels.Settings;
using Assets.Scripts.Game.UI.Views.Boosters;
using RaceForNuts;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Views.NotEnoughtMana
{
	public class NotEnoughtManaView : MonoBehaviour
	{
		public TextMeshProUGUI          HeaderText;
		public TextMeshProUGUI          NutsCountText;
		public TextMeshProUGUI          BodyText;
		public TextMeshProUGUI          ButtonText;

		public Image                    ContinueImage;
		public Button                   CloseButton;
		public Button                   ContinueButton;
		public Action                   OnClose;
		public Action                   OnContinue;

        private void Awake()
        {
            CloseButton.onClick.AddListener(Close);
            ContinueButton.onClick.AddListener(Continue);
        }

        public void Close()
		{
			Dialogs.Close(this);
			OnClose.SafeInvoke();
		}
		
		public void Continue()
		{
            GlobalRequest.Request(new PlayRequest());
            OnContinue.SafeInvoke();
        }
	}
}
