using System;
using System.Collections.Generic;
using Assets.Scripts.Base.Services.UI.View;
using RaceForNuts;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Views.KnowledgeBase
{
    /// <summary>
    /// The quest list (tab 0) and the knowledge base. The list follows the quests' state; an open
    /// quest is completed by paying its price in nuts, which fly from the counter to its row.
    /// </summary>
    public class KnowledgeBaseUiView : MonoBehaviour
    {
        [SerializeField] private TabGroup tabs;
        [SerializeField] private Component[] _tabs;
        [SerializeField] private QuestItemView _questItem;
        [SerializeField] private Transform _questsParent;
        [SerializeField] private Button _close;

        private readonly List<QuestItemView> _items = new List<QuestItemView>();
        private Action DisposeActions;
        private bool _paying;

        private void Awake()
        {
            _close.onClick.AddListener(Close);
            tabs.SetStates(_tabs);
        }

        private void OnDestroy()
        {
            ClearList();
        }

        public void Show(int tab)
        {
            tabs.SetTab(tab);
            ClearList();
            foreach (var quest in GlobalRequest.Request<QuestsController.QuestsRequest>().quests)
            {
                var data = quest;
                var item = Instantiate(_questItem, _questsParent, false);
                item.Text.text = data.text;
                item.Price.text = data.price.ToString();
                item.CompleteButton.onClick.AddListener(() => Complete(data, item));
                Action update = () => item.SetState(data.available.Value, data.completed.Value);
                DisposeActions += data.available.Bind(b => update());
                DisposeActions += data.completed.Bind(b => update());
                update();
                _items.Add(item);
            }
        }

        public void Close()
        {
            Dialogs.Close(this);
        }

        /// <summary>
        /// The nuts are taken when the animation ends, after the main menu has put its counter back,
        /// so the counter drops once; then the list closes to show the map and the quest completes.
        /// </summary>
        private void Complete(QuestsController.QuestData quest, QuestItemView item)
        {
            var nuts = DataBase.instance.ResourcesData.Nuts;
            if (_paying || nuts.Value < quest.price)
            {
                return;
            }

            _paying = true;
            GlobalRequest.Request(new AniamateNutsSpend
            {
                amount = quest.price,
                target = item.transform.position,
                onComplete = () =>
                {
                    _paying = false;
                    nuts.Value -= quest.price;
                    PersistentStorage.Save();
                    Close();
                    quest.CompleteStep(true);
                }
            });
        }

        private void ClearList()
        {
            DisposeActions.SafeInvoke();
            DisposeActions = null;
            foreach (var item in _items)
            {
                Destroy(item.gameObject);
            }
            _items.Clear();
        }
    }
}
