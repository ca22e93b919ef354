/*
 * Serializable list of six target platforms, from Android to WinStore.
 */
using System;

namespace DTDEditor
{
    [Serializable]
    public enum DTDPlatform
    {
        Android,
        iOS,
        MacOS,
        Windows,
        WebGL,
        WinStore
    }
}
