/*
 * Unity component that shows or hides its own object and holds a shipment object, a parent
 * transform and a shipment list.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;

namespace Assets.Scripts.Game.UI.Views.Store.Money
{
    public class MoneyStore : MonoBehaviour
    {
        public GameObject MoneyShipment;
        public Transform Parent;
        public List<MoneyShipment> _moneyShipments = new List<MoneyShipment>();
        public void SetActive(bool state)
        {
            // Deactivating the GameObject also hides its children and stops this component's
            // updates.
            gameObject.SetActive(state);
        }
        public void Initialize(List<MoneyData> datas)
        {

        }
    }

}
