/*
 * Base for settings toggles: Awake calls Initialize and OnDestroy calls Deinitialize, and
 * subclasses call ChangeState with the current on or off state.
 */
using UnityEngine;

namespace Assets.Scripts.Game.UI.Views.Settings
{
    public abstract class BaseSwitcher : MonoBehaviour
    {

        [SerializeField]
        private GameObject _statusImage;

        protected abstract void Deinitialize();
        public abstract void Initialize();

        protected abstract void OnStateChange();
        public abstract void OnPress();
        private void Awake()
        {
            Initialize();
        }

        private void OnDestroy()
        {
            Deinitialize();
        }

        protected void ChangeState(bool state)
        {
            // The status image is shown only while state is false.
            _statusImage.SetActive(!state);
            OnStateChange();
        }
    }
}
