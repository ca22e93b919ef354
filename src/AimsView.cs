/*
 * Animates collected items flying into the HUD slots and fills those slots. On each
 * collectable-taken event it spawns an icon at the pickup's position and tweens it over one second
 * to the world point under the nut slot or a free mana slot, then marks that slot active. Mana
 * slots are reserved in manaFlying while their icon flies, so quick pickups target different
 * slots. SetUp restores slot states for a level without per-pickup animation, and the bus
 * subscription taken in Awake is released in OnDestroy.
 */
using UnityEngine;
using System.Linq;
using Object = UnityEngine.Object;
using System.Collections;
using System.Collections.Generic;
using Utils;
using System;
using RaceForNuts;

public class AimsView : MonoBehaviour {
    public AimItem Nut;
    public List<AimItem> Mana;
    /// <summary>
    /// Accumulates the unsubscribe delegates returned by GlobalEventBus.Subscribe; invoked once in
    /// OnDestroy.
    /// </summary>
    Action DisposeActions;
    // Slots whose icon is still in flight, so a second pickup picks the next slot.
    List<AimItem> manaFlying = new List<AimItem>();

    public GameObject manaAnimationPrefab;
    public GameObject nutAnimationPrefab;

    void Awake () {
        DisposeActions += GlobalEventBus.Subscribe<Collectable.CollectableTaked>(OnCollectibleTaken);
    }

    void OnCollectibleTaken (Collectable.CollectableTaked e) {
        int posNoiseScale = UnityEngine.Random.Range(1, 2);
        int noiseFreq = UnityEngine.Random.Range(1, 2);
        if(e.current is NutScript) {
            Vector3 localTarget = Nut.transform.position;
            var worldTarget = Camera.main.ScreenToWorldPoint(localTarget);
            var animation = GameObject.Instantiate(nutAnimationPrefab);
            animation.transform.position = e.current.transform.position;
            YieldUtils.Then(YieldUtils.Run(SimpleTween.Move(animation, new TargetTransform() {
                position = worldTarget,
                positionEasing = Easing.WithNoise(Easing.InOutQuad, (t) => Mathf.Sin(t * Mathf.PI * noiseFreq) * posNoiseScale)
            }, 1, Easing.InOutQuad)), () => {
                Nut.Active = true;
            });
        } else if(e.current is Assets.RaceForNuts.Objects.ManaScript) {
            Vector3 localTarget;
            // Picks the first slot that is neither filled nor already targeted; when every slot is
            // taken the pickup gets no animation.
            var manaItem = Mana.FirstOrDefault(m => !m.Active && !manaFlying.Contains(m));
            if(manaItem == null) return;
            manaFlying.Add(manaItem);
            localTarget = manaItem.transform.position;
            var worldTarget = Camera.main.ScreenToWorldPoint(localTarget);
            var animation = GameObject.Instantiate(manaAnimationPrefab);
            animation.transform.position = e.current.transform.position;
            YieldUtils.Then(YieldUtils.Run(SimpleTween.Move(animation, new TargetTransform() {
                position = worldTarget,
                positionEasing = Easing.WithNoise(Easing.InOutQuad, (t) => Mathf.Sin(t * Mathf.PI * noiseFreq) * posNoiseScale)
            }, 1, Easing.InOutQuad)), () => {
                manaFlying.Remove(manaItem);
                manaItem.Active = true;
            });
        }
    }

    public void SetUp(bool nutCollected, int manaCollected, int manaCount) {
        YieldUtils.Run(SetUpAnimate(nutCollected, manaCollected, manaCount));
    }

    public IEnumerator SetUpAnimate(bool nutCollected, int manaCollected, int manaCount) {
        // Delays one real-time second, unaffected by Time.timeScale, only when something will be
        // shown as collected.
        if(nutCollected || manaCollected > 0) {
            yield return new WaitForSecondsRealtime(1);
        }
        Nut.Active = nutCollected;
        // Slots past manaCount are hidden, and shown slots are filled for indices below
        // manaCollected: with five slots, manaCount 3 and manaCollected 2, slots 0 and 1 are
        // filled, slot 2 is empty and slots 3 and 4 are hidden.
        for(int i = 0; i < Mana.Count; i++) {
            var m = Mana [i];
            if(i >= manaCount) {
                m.gameObject.SetActive(false);
            } else {
                m.gameObject.SetActive(true);
                m.Active = manaCollected > i;
            }
        }
    }

    void OnDestroy () {
        DisposeActions.SafeInvoke();
    }
}
