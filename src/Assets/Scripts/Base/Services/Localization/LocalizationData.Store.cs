namespace Assets.Scripts.Base.Services.Localization
{
    public partial class LocalizationData
    {
        public partial struct UI
        {
            /// <summary>
            /// The store view's strings; the view reads none of them yet.
            /// </summary>
            [System.Serializable]
            public struct Store
            {
            }
        }
    }
}
