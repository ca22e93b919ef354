/*
 * View model adding nothing to what BaseUIViewModel already provides.
 */
using Assets.Scripts.Base.Services.UI.ViewModel;

namespace Assets.Scripts.Game.UI.ViewModels.Settings
{
    public class SettingsViewModel : BaseUIViewModel
    {

    }
}
