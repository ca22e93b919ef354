/*
 * A dialog that lists incoming Facebook app requests as rows: a "SendLife" request becomes a row
 * that grants one health, and an "AskLife" request becomes a row that queues a reply. Each time it
 * is enabled, it clears the rows, waits for the SDK, logs in and fetches the requests, and it
 * closes if login fails. Queued replies collect in pendingRequests and go out together through
 * SendLifes. The dialog closes itself when its last row is removed and refreshes every InboxButton
 * counter when disabled.
 */
using System;
using Assets.Scripts.Game.UI.Views.Settings;
using Assets.Scripts.Game.UI.ViewModels.MainMenu;
using Facebook.Unity;
using RaceForNuts;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using TMPro;
using DevToDev;

public class LifeRequestsInbox : MonoBehaviour
{
    public const bool ConsumeRequests = false;

    public Transform ItemsParent;
    public LifeRequestItem SendPrefab;
    public LifeRequestItem AcceptPrefab;

    private List<LifeRequestItem> items = new List<LifeRequestItem>();
    private List<Request> pendingRequests = new List<Request>();

    /// <summary>
    /// Pairs the sender to reply to with the request being answered, so both sequences passed to
    /// SendLifesTo stay in the same order.
    /// </summary>
    private struct Request
    {
        public string userId;
        public string requestId;
    }

    public void OnEnable()
    {
        YieldUtils.Run(UpdateList());
    }

    private void ClearList()
    {
        items.ForEach(i => Destroy(i.gameObject));
        items.Clear();
    }

    private void ShowMessage(string message)
    {
        GlobalRequest.Request(new ShowCutsceneDialogRequest() { messages = new[] { (CutSceneStage)message } });
    }

    private IEnumerator UpdateList()
    {
        ClearList();

        while (!FB.IsInitialized)
        {
            yield return null;
        }

        Settings.FBLogin(() => { YieldUtils.Run(Main.LifeRequestController.GetAppRequests(requests =>
            {
                foreach (var request in requests)
                {
                    // Requests with any other data produce no row.
                    if (request.data == "SendLife")
                    {
                        var item = AddAcceptItem(request.from, LocalizationDB.Localize("@@LifeSendItem.Message"));
                        item.Action += () =>
                        {
                            // At full health the message is shown and both the row and the request
                            // are kept, so the request can be accepted later.
                            if (DataBase.instance.ResourcesData.Health.Value.Data.Count >= Health.MaxHealthCount)
                            {
                                ShowMessage(LocalizationDB.Localize("@@LifeInboxDialog.Full"));
                                return;
                            }
                            DataBase.instance.ResourcesData.Health.Value = DataBase.instance.ResourcesData.Health.Value.AddOne();
                            if (MainMenuViewModel.instance != null)
                                MainMenuViewModel.instance.SyncResources();
                            Destroy(item.gameObject);
                            items.Remove(item);
                            // The request is deleted and the shared count marked for refresh only
                            // after the health has been granted.
                            request.Delete();
                            Main.LifeRequestController.NeedRequestsUpdate();
                            CloseIfEmpty();
                            DevToDev.Analytics.CustomEvent("AcceptLife");
                        };
                    }
                    if (request.data == "AskLife")
                    {
                        var item = AddSendtItem(request.from, LocalizationDB.Localize("@@LifeRequestItem.Message"));
                        item.Action += () =>
                        {
                            Destroy(item.gameObject);
                            items.Remove(item);

                            // The reply is only queued here. The row is removed, but nothing is
                            // sent until SendLifes runs.
                            pendingRequests.Add(new Request { userId = request.from, requestId = request.requestId });

                            // Each click schedules a delayed send, and the first one to run sends
                            // everything queued so far. Replies clicked in quick succession
                            // therefore go out in one call.
                            YieldUtils.DelayedCall(SendLifes, 1);
                            CloseIfEmpty();
                        };
                    }
                }
            },false));}, () => Close());
    }

    private void CloseIfEmpty()
    {
        if (items.Count == 0)
            Close();
    }

    public void SendAll()
    {
        // Runs each row's action on a snapshot, since the list can change during the loop, and
        // then sends the queued replies at once.
        items.ToList().ForEach(i => { i.PerformAction(); });
        SendLifes();
        Close();
    }

    private void SendLifes()
    {
        // The queue is copied and cleared before sending, so repeated calls, such as Close
        // followed by OnDisable, send each reply only once, and an empty queue does nothing.
        var requests = pendingRequests.ToArray();
        pendingRequests.Clear();

        if (requests.Length == 0)
            return;

        Main.LifeRequestController.SendLifesTo(requests.Select(u => u.userId), requests.Select(u => u.requestId));
    }

    public void OnDisable()
    {
        SendLifes();

        var buttons = FindObjectsOfType<InboxButton>();
        foreach (var button in buttons)
        {
            button.UpdateState();
        }
    }

    public void Close()
    {
        Dialogs.Close(this);
        SendLifes();
    }

    private LifeRequestItem AddSendtItem(string id, string message)
    {
        var item = Instantiate(SendPrefab, ItemsParent);
        item.Set(id, message);
        items.Add(item);
        return item;
    }

    private LifeRequestItem AddAcceptItem(string id, string message)
    {
        var item = Instantiate(AcceptPrefab, ItemsParent);
        item.Set(id, message);
        items.Add(item);
        return item;
    }
}
