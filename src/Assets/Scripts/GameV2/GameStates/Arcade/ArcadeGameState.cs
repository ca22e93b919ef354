/*
 * Game state that wraps a Timer constructed with 60. Start, Resume and Restart forward to the
 * timer, while Die and Complete both stop it.
 */
using Assets.Scripts.Core.Helpers;
using Assets.Scripts.Core.Interfaces;

namespace Assets.Scripts.GameV2.GameStates.Arcade
{
    public class ArcadeGameState : IGameState
    {
        private readonly Timer _timer = new Timer(60f);

        public void Initialize()
        {
        }

        public void Deinitialize()
        {
        }

        public void Enter(params object[] args)
        {
            // Each Enter adds the handler once and each Exit removes it, so the calls must come in
            // pairs or the handler is added again.
            _timer.OnTimeOver += OnTimeOver;
        }

        private void OnTimeOver()
        {

        }

        public void Exit()
        {
            _timer.OnTimeOver -= OnTimeOver;
        }

        public void Start()
        {
            _timer.Start();
        }

        public void Resume()
        {
            _timer.Resume();
        }

        public void Restart()
        {
            _timer.Restart();
        }

        public void Die()
        {
            _timer.Stop();
        }

        public void Complete()
        {
            _timer.Stop();
        }
    }
}
