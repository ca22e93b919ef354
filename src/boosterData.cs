/*
 * A serializable booster description. Its count is not stored in the object but read from and
 * written to PersistentStorage by type, so entries of the same type share one count.
 */
using System;
using Assets.Scripts.Game.UI.Views.Store.Boosters;
using RaceForNuts;
using UnityEngine;

[Serializable]
public class BoosterData
{
    public string name;
    public int Price;
    public int RewardValue;
    public int PayValue;
    public Sprite Icon;
    public bool HasMark;
    public BoosterType type;
    public Sprite iconInStore;
    /// <summary>
    /// BoostersStore.Awake assigns this at runtime; Unity does not serialize delegate fields.
    /// </summary>
    public Action ApplyBooster;
    public string localizeBoosterDescriptionTag;

    public int count
    {
        get => PersistentStorage.data.GetBoostersCount(type);
        set => PersistentStorage.data.SetBoostersCount(type, value);
    }
}
