/*
 * Plays its particle system on Awake and destroys its own GameObject two seconds later, counted in
 * scaled time by WaitForSeconds.
 */
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.GameV2.Objects.Enemy
{
    public class Smoke : MonoBehaviour
    {
        [SerializeField]
        private ParticleSystem _smoke;

        private void Awake()
        {
            StartCoroutine(Play());
        }

        private IEnumerator Play()
        {
            _smoke.Play();
            yield return new WaitForSeconds(2f);
            Destroy(gameObject);
        }
    }
}
