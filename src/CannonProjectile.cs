/*
 * Projectile that spawns a Smoke effect at its own position just before DestroyOnCollision removes
 * it.
 */
using Assets.Scripts.GameV2.Objects;
using Assets.Scripts.GameV2.Objects.Enemy;
using UnityEngine;

public class CannonProjectile : DestroyOnCollision
{
    [SerializeField]
    private Smoke Smoke;

    private void Awake()
    {
        BeforeDestroy += PlaySmoke;
    }

    private void PlaySmoke()
    {
        var smoke = Instantiate(Smoke);
        // The smoke is parented to the projectile's parent rather than the projectile, so it
        // survives the projectile's destruction; the handler then unsubscribes itself.
        smoke.transform.SetParent(transform.parent);
        smoke.transform.position = transform.position;
        BeforeDestroy -= PlaySmoke;
    }
}
