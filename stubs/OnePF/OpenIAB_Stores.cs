// Stand-in for OnePF.OpenIAB_iOS and OnePF.OpenIAB_Android (OpenIAB billing plugin, not rebuilt): the store names
// that OpenIAB.mapSku and Options.storeKeys are keyed by.

namespace OnePF
{
    public class OpenIAB_iOS
    {
        public const string STORE = "appstore";
    }

    public class OpenIAB_Android
    {
        public const string STORE_GOOGLE = "com.google.play";
    }
}
