/*
 * Social network wrapper whose Login and GetUserName report back through callbacks, with an
 * IsLoggedIn flag; SocialLoginResult gives Error, Canceled or Acces as the login outcome.
 */
using System;
using Assets;

namespace Assets.Scripts.Core.Interfaces.Wrappers
{
    public interface ISocialNetworkWrapper
    {
        void Initialize();
        void Login(Action<SocialLoginResult> callback);
        void Logout();
        bool IsLoggedIn { get; }
        void GetUserName(Action<string> callback);
        void GetFriends();
    }

    public enum SocialLoginResult
    {
        Error,
        Canceled,
        Acces
    }
}
