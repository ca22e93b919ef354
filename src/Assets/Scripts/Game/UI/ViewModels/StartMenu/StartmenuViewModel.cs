using Assets.Scripts.Base.Services.UI.ViewModel;
using Assets.Scripts.GameV2.UI.Loading;

namespace Assets.Scripts.Game.UI.ViewModels.StartMenu
{
    /// <summary>
    /// Start menu view model: start goes to the home screen, social connect signs in to Facebook.
    /// </summary>
    public class StartmenuViewModel : BaseUIViewModel
    {
        public void StartGame()
        {
            LoadingUI.GoHome();
        }

        public void SocialConnect()
        {
            Views.Settings.Settings.FBLogin(null, null);
        }
    }
}
