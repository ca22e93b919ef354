/*
 * Ties the toggle to SoundService's effects state: it follows state-change events, shows the
 * current state at startup and flips the state when pressed.
 */
using Assets.Scripts.NewSystem;

namespace Assets.Scripts.Game.UI.Views.Settings
{
    public class FxSwitcher : BaseSwitcher
    {
        protected override void Deinitialize()
        {
            // Unsubscribes on destroy so the service does not keep calling a destroyed toggle.
            SoundService.Instance.OnSwitchFXsState -= ChangeState;
        }

        public override void Initialize()
        {
            SoundService.Instance.OnSwitchFXsState += ChangeState;
            ChangeState(SoundService.Instance.FxState);
        }

        protected override void OnStateChange() {}

        public override void OnPress()
        {
            SoundService.Instance.SwitchFxEnabledState();
        }
    }
}
