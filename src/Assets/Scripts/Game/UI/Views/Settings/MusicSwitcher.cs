/*
 * The music counterpart of FxSwitcher: it follows SoundService's music state events, shows the
 * initial state and flips music when pressed.
 */
using Assets.Scripts.NewSystem;

namespace Assets.Scripts.Game.UI.Views.Settings
{
    public class MusicSwitcher : BaseSwitcher
    {
        protected override void Deinitialize()
        {
            // Removes the handler that Initialize added so the service no longer calls this
            // destroyed object.
            SoundService.Instance.OnSwitchMusicState -= ChangeState;
        }

        public override void Initialize()
        {
            SoundService.Instance.OnSwitchMusicState += ChangeState;
            ChangeState(SoundService.Instance.MusicState);
        }

        protected override void OnStateChange() {}

        public override void OnPress()
        {
            SoundService.Instance.SwitchMusicEnabledState();
        }
    }
}
