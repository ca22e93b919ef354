using Assets.Scripts.Base.Services.UI.ViewModel;

namespace Assets.Scripts.Game.UI.ViewModels.StartMenu
{
    /// <summary>
    /// Start menu view model; its actions have no body.
    /// </summary>
    public class StartmenuViewModel : BaseUIViewModel
    {
        public void StartGame()
        {

        }

        public void SocialConnect()
        {

        }
    }
}
