/*
 * Hidden developer console drawn with immediate-mode GUI. Every left click is mapped to a screen
 * quadrant and checked against an eight-step secret sequence. Completing the sequence calls Show,
 * which hooks OnGUI and turns on the persisted DeveloperMode flag that the constructor had
 * cleared. OnGUI draws the action menu or the captured log, chosen by the state field, until Close
 * unhooks it.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Plugins.LocalNotifications;
using Assets.Scripts.Base.Services.Http;
using Assets.Scripts.Game.UI.ViewModels.MainMenu;
using RaceForNuts;

namespace Debuging
{
	public class DebugConsole
	{

		private enum State
		{
			Menu,
			Log
		}


		private int clickCount = 0;

		private enum ClickPos
		{
			TopLeft,
			TopRight,
			BottomLeft,
			BottomRight
		}

		/// <summary>
		/// A wrong quadrant resets progress to zero even when it matches the first step: tapping
		/// TopLeft three times fails on the third tap and leaves the count at 0, not 1.
		/// </summary>
		private ClickPos[] clickPass = new ClickPos[8]{ClickPos.TopLeft, ClickPos.TopLeft, ClickPos.BottomRight, ClickPos.BottomRight, ClickPos.TopRight,ClickPos.TopLeft,ClickPos.BottomRight,ClickPos.BottomLeft};

		private State state = State.Menu;

		private string log;


		public DebugConsole ()
		{
			UnityEvents.OnUpdate += OnUpdate;
			DeveloperMode = false;
		}

		/// <summary>
		/// Persisted as 1 or 0 in PlayerPrefs; reads false when the key has never been written.
		/// </summary>
		public static bool DeveloperMode
		{
				get
				{
						return PlayerPrefs.HasKey ("DeveloperMode") && PlayerPrefs.GetInt ("DeveloperMode") != 0;
				}

				set
				{
						PlayerPrefs.SetInt ("DeveloperMode", value ? 1 : 0);
				}
		}


		private void HandleClick (Vector2 position)
		{
			Vector2 percPos = position;
			// Mouse coordinates start at the bottom-left, so after scaling to 0..1 and shifting by
			// 0.5, a negative y means the bottom half. On a 1000×800 screen, a click at (200, 700)
			// becomes (-0.3, 0.375), which is TopLeft.
			percPos.Scale (new Vector2 (1f / Screen.width, 1f / Screen.height));
			percPos -= Vector2.one * 0.5f;

			ClickPos currentClickPos;

			if (percPos.x < 0 && percPos.y < 0f)
			{
				currentClickPos = ClickPos.BottomLeft;
			}
			else if (percPos.x > 0 && percPos.y < 0f)
			{
				currentClickPos = ClickPos.BottomRight;
			}
			else if (percPos.x < 0 && percPos.y > 0f)
			{
				currentClickPos = ClickPos.TopLeft;
			}
			else
			{
				currentClickPos = ClickPos.TopRight;
			}

			if (clickPass[clickCount] == currentClickPos)
			{
				this.clickCount++;
				if (clickCount == clickPass.Length)
				{
					Show ();
					this.clickCount = 0;
				}
			}
			else
			{
				this.clickCount = 0;
			}
		}

		public void Show ()
		{
			// Unsubscribing first keeps OnGUI from being attached twice, which would draw the menu
			// twice per GUI pass; removing an absent handler does nothing.
			Hide ();
			UnityEvents.OnGUICallback += OnGUI;
			DeveloperMode = true;
		}

		public void Hide ()
		{
			UnityEvents.OnGUICallback -= OnGUI;
		}

		private void OnUpdate (float obj)
		{
			if (Input.GetMouseButtonDown (0))
			{
				HandleClick (Input.mousePosition);
			}
		}

		private void DrawMenu ()
		{
			GUILayout.BeginArea (new Rect (0, 0, Screen.width, Screen.height));



			if (GUILayout.Button ("Notification",
								  GUILayout.ExpandHeight (true)))
			{
				LocalNotification.SendNotification (150, new System.TimeSpan (0, 0, 15), "Test notification", "Test message",
					Color.green, true, true, true,
					"app_icon");
			}
			if (GUILayout.Button ("Coins +100",
								  GUILayout.ExpandHeight (true)))
			{
				DataBase.instance.ResourcesData.Gold.Value += 100;
                // The resource is edited in DataBase directly, so the menu's copies are refreshed
                // afterwards.
                MainMenuViewModel.instance.SyncResources();
			}
			if (GUILayout.Button ("Nuts++",
								  GUILayout.ExpandHeight (true)))
			{
				DataBase.instance.ResourcesData.Nuts.Value++;
			    MainMenuViewModel.instance.SyncResources();
			}
			if (GUILayout.Button ("Fill Health",
								  GUILayout.ExpandHeight (true)))
			{
				// Full sets ChargedTime to now, so the health reads as its maximum plus bonus.
				DataBase.instance.ResourcesData.Health.Value = DataBase.instance.ResourcesData.Health.Value.Full ();
                MainMenuViewModel.instance.SyncResources();
			}
			if (GUILayout.Button ("Reset Persistent Data",
								  GUILayout.ExpandHeight (true)))
			{
				PersistentStorage.Reset (dropData:false);
			}
			if (GUILayout.Button ("Reset Persistent Data(On server)",
								  GUILayout.ExpandHeight (true)))
			{
				PersistentStorage.Reset (dropData:true);
			}
			if (GUILayout.Button ("Reset cache",
								  GUILayout.ExpandHeight (true)))
			{
				Caching.CleanCache ();
			}
			if (GUILayout.Button ("Send Log",
								  GUILayout.ExpandHeight (true)))
			{
                ErrorsLog.SendNow();
			}
			if (GUILayout.Button ("Show Log",
								  GUILayout.ExpandHeight (true)))
			{
				// The log is captured once here and is not refreshed while it is shown.
				log = ErrorsLog.GetLog ();
				state = State.Log;
			}

			if (GUILayout.Button ("Close",
								  GUILayout.ExpandHeight (true)))
			{
				Hide ();
			}


			GUILayout.EndArea ();
		}

		private void DrawLog ()
		{
			GUILayout.BeginArea (new Rect (0, 0, Screen.width, Screen.height));

			GUILayout.TextArea (log, GUILayout.MinHeight (Screen.height*2f/3));

			if (GUILayout.Button ("Show Menu",
								  GUILayout.ExpandHeight (true)))
			{
				state = State.Menu;
			}

			GUILayout.EndArea ();
		}

		private void OnGUI ()
		{
			switch (state)
			{
				case State.Menu:
					DrawMenu ();
					break;

				case State.Log:
					DrawLog ();
					break;
			}
		}


	}
}
