/*
 * Social network contract with parameterless Initialize, Login and Logout.
 */
namespace Assets.Scripts.Core.Interfaces
{
    public interface ISocialNetwork
    {
        void Initialize();
        void Login();
        void Logout();
    }
}
