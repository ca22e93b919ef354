/*
 * Builds a row of community entries: for each data item it instantiates the prefab, initializes
 * it, places it under parent and keeps it in _comunities.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Views.Settings
{
    public class Communities : MonoBehaviour
    {
        public GameObject        ComunityObject;
        public Transform        parent;
    
        public List<Comunity>              _comunities = new List<Comunity>();
    
        
        public void Initialize(List<ComunityData> datas)
        {
            foreach (var data in datas)
            {
                Comunity moreGameGameObject = Instantiate(ComunityObject).GetComponent<Comunity>();
                moreGameGameObject.Initialize(data);
                // SetParent with false keeps the prefab's local layout values rather than its
                // world position.
                moreGameGameObject.transform.SetParent(parent, false);
                _comunities.Add(moreGameGameObject);
            }
        }
    }
}
