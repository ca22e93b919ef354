/*
 * Creates one MoreGame entry per data item from the prefab, initializes it, puts it under parent
 * and adds it to _moreGames.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Views.Settings.More
{
    public class MoreGames : MonoBehaviour
    {
        public GameObject MoreGameObject;
        public Transform parent;

        public List<MoreGame> _moreGames = new List<MoreGame>();

        public void Initialize(List<MoreGameData> datas)
        {
            foreach (var data in datas)
            {
                MoreGame moreGameGameObject = Instantiate(MoreGameObject).GetComponent<MoreGame>();
                moreGameGameObject.Initialize(data);
                // The false argument keeps the prefab's local layout values under the new parent.
                moreGameGameObject.transform.SetParent(parent, false);
                _moreGames.Add(moreGameGameObject);
            }
        }
    }
}
