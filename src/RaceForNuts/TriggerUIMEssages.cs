/*
 * Declares two serializable structs: WorldEvents, holding one UnityEvent, and UIImages, holding
 * active and inactive tab sprites and tab text colors.
 */
using UnityEngine;
using UnityEngine.Events;

namespace RaceForNuts
{
    [System.Serializable]
    public struct WorldEvents
    {
        public UnityEvent GoldEvent;
    }

    [System.Serializable]
    public struct UIImages
    {
        public Sprite ActiveTab;
        public Sprite NotActiveTab;
        public Color ActiveTabTextColor;
        public Color InactiveTabTextColor;
    }
}
