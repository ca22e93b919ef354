/*
 * A single booster slot. UpdateView shows the stored count, or "+" when there are none, along with
 * the selection mark, the booster icon and an in-stock or out-of-stock mark. Clicking through
 * SelectBooster changes the selection in BoostersManager and redraws only this slot.
 */
using Assets.Scripts.Game.UI.Views.Store.Boosters;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BoosterUIView : MonoBehaviour
{
   public BoosterType bType;
   private int _count;
   public TextMeshProUGUI countText;
   public GameObject selectedIcon;
   public GameObject InStockMarkSprite;
   public Sprite MarkSpriteOutOfStock;
   public Sprite MarkSpriteInStock;

   public int count
   {
      get => _count;
      // The setter writes only the label: a value of 3 shows "3", and 0 shows "+".
      set => countText.text = value > 0? value.ToString() : "+";
   }


   public void SelectBooster()
   { 
      BoostersManager.Instance.SelectBooster(bType);
      UpdateView(BoostersStore.Instance.BoosterDatasDictionary[bType]);
   }

   public void UpdateView(BoosterData data)
   {
      count = data.count;
      selectedIcon.SetActive(BoostersManager.Instance.IsSelected(bType));
      GetComponent<Image>().sprite = data.Icon;
      
      // data.count is read from persistent storage on each access.
      if (data.count == 0)
      {
         InStockMarkSprite.GetComponent<Image>().sprite = MarkSpriteOutOfStock;
      }
      else
      {
         InStockMarkSprite.GetComponent<Image>().sprite = MarkSpriteInStock;
      }
   }
}
