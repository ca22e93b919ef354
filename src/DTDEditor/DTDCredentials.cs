/*
 * Platform, key and secret credentials that XmlSerializer writes as XML attributes.
 */
using System.Xml.Serialization;

namespace DTDEditor
{
  [System.Serializable]
  public class DTDCredentials
  {
        [XmlAttribute("platform")]
        public DTDPlatform Platform;

        [XmlAttribute("key")]
        public string Key;

        [XmlAttribute("secret")]
        public string Secret;

        /// <summary>
        /// XmlSerializer needs a parameterless constructor; this one defaults Platform to Android.
        /// </summary>
        public DTDCredentials()
        {
            Platform = DTDPlatform.Android;
            Key = string.Empty;
            Secret = string.Empty;
        }
        
        public DTDCredentials(DTDPlatform platform, string key, string secret)
        {
            Platform = platform;
            Key = key;
            Secret = secret;
        }
    }

}
