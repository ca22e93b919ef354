/*
 * Unity asset for one locale, created from the Localizations menu, holding the language, interface
 * strings and the text and image of each quest, all filled in through the inspector.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Base.Services.Localization
{
    [CreateAssetMenu(fileName = "Locale", menuName = "Localizations/New locale", order = 1)]
    public partial class LocalizationData : ScriptableObject
    {
        public Language Language;

        public UI UserInterface;

        public Quests LocalizationQuestData;

        [System.Serializable]
        public partial struct UI
        {
            /// <summary>
            /// Serializable lets Unity store and show these nested types inside the asset.
            /// </summary>
            [System.Serializable]
            public struct MainMenu
            {
                public string FullLivesString;
            }

            public MainMenu MainMenuView;
            public Store StoreView;
        }

        [System.Serializable]
        public struct Quests
        {
            [System.Serializable]
            public class QuestLocalizationData
            {
                public int Id;
                public string Text;
                public Sprite Image;
            }

            /// <summary>
            /// Entries are kept in inspector order with no lookup by Id here.
            /// </summary>
            public List<QuestLocalizationData> QuestData;
        }
    }
}
