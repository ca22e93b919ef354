// Stand-in for OnePF.Options (OpenIAB billing plugin, not rebuilt): the settings handed to OpenIAB.init.
// The enums OnePF.OptionsVerifyMode and OnePF.SearchStrategy live in the game's own tree (src/OnePF/), which this
// project cannot see, so the two fields hold them as System.Enum; the game assigns its enum values unchanged.

using System;
using System.Collections.Generic;

namespace OnePF
{
    public class Options
    {
        public Enum verifyMode;
        public Enum storeSearchStrategy;
        public Dictionary<string, string> storeKeys = new Dictionary<string, string>();
    }
}
