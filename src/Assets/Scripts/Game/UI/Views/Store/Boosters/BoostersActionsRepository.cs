/*
 * Static effects for the three boosters. Their state lives in static fields, which stay set across
 * calls and scenes until ResetBoostersDatasActions clears them. BoosterAction1 freezes one trap.
 * It picks a random object tagged "Trap" once and afterwards finds the same object again by its
 * remembered name. It then pauses its path movement, mutes its sound, hides named parts, shows
 * FreezeSprite and disables enemy, collider and animator components throughout its hierarchy.
 * BoosterAction2 spawns every coin through a cached CoinsSpawner. BoosterAction3 makes the player
 * immortal.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.RaceForNuts.Objects.Enemy;
using Assets.Scripts.GameV2.Objects.Enemy;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Scripts.Game.UI.Views.Store.Boosters
{
    [System.Serializable]
    public class BoostersActionsRepository: MonoBehaviour
    {
        /// <summary>
        /// Once a name is stored, later calls re-target the object with that name instead of
        /// choosing again.
        /// </summary>
        private static string _trapName = string.Empty;
        private static GameObject[] _traps;
        private static CoinsSpawner _coinsSpawner;
        private static GameObject _trapToDeactivate;
        private static PlayerScript _playerScript;
        private static PlayerViewScript _playerViewScript;

        public static void BoosterAction1()
        {
            _traps = GameObject.FindGameObjectsWithTag("Trap");

            if (_traps != null && _traps.Length > 0 && _trapName == string.Empty)
            {
                // Next(n) returns a value from 0 to n - 1, so with 4 traps the index is 0, 1, 2 or
                // 3.
                int i = new System.Random().Next(_traps.Length);
            
                _trapName = _traps[i].gameObject.name;
                _trapToDeactivate = _traps[i].gameObject;
            }
            else
            {
                // GameObject.Find returns only active objects, so a trap that has been deactivated
                // is not found and the method returns early.
                _trapToDeactivate = GameObject.Find(_trapName);
            }

            // A map with no trap has nothing to freeze.
            if (_trapToDeactivate == null)
                return;

            MovePathEnemy movePath = _trapToDeactivate.GetComponent<MovePathEnemy>();

            if (movePath != null)
            {
                movePath.SetState(EnemyState.Pause);
                movePath.Animator.enabled = false;
            }

            var trapAs = _trapToDeactivate.GetComponent<AudioSource>();

            if (trapAs != null)
            {
                trapAs.mute = true;
            }

            // The true argument includes inactive children, and the result also contains the
            // trap's own transform.
            var children = _trapToDeactivate.GetComponentsInChildren<Transform>(true);
            
            foreach (var child in children.Where(child =>
                         child.name == "Sprites" || child.name == "Skelet"
                                                 || child.name == "bulletPosition"
                                                 || child.name == "Particle System"
                                                 || child.name == "kol"))
            {
                child.gameObject.SetActive(false);
            }

            foreach (var child in children.Where(child => child.name == "FreezeSprite"))
            {
                child.gameObject.SetActive(true);
            }
            
             
            DeactivateComponents(_trapToDeactivate.GetComponentsInChildren<BaseEnemy>(true));
            DeactivateComponents(_trapToDeactivate.GetComponentsInChildren<Collider2D>(true));
            DeactivateComponents(_trapToDeactivate.GetComponentsInChildren<Animator>(true));
            
            Debug.Log("booster 1: ");
        }

        /// <summary>
        /// The Behaviour constraint provides the enabled property, which BaseEnemy, Collider2D and
        /// Animator all have.
        /// </summary>
        private static void DeactivateComponents<T>(IEnumerable<T> components) where T : Behaviour
        {
            foreach (var component in components)
            {
                component.enabled = false;
            }
        }

        public static void BoosterAction2()
        {
            // Unity's null comparison also catches a destroyed spawner, so after a scene change
            // the new spawner is looked up again.
            _coinsSpawner = _coinsSpawner == null ? FindObjectOfType<CoinsSpawner>() : _coinsSpawner;

            if (_coinsSpawner != null)
            {
                _coinsSpawner.SpawnAll();
            }

            Debug.Log("booster 2");
        }

        public static void BoosterAction3()
        {
            _playerScript = FindObjectOfType<PlayerScript>();
            _playerViewScript = FindObjectOfType<PlayerViewScript>();
            
            _playerScript.isImmortal = true;

            // Each call adds one more listener. On kill, the listener puts the PlayerViewScript
            // found here back into the player.
            _playerScript.OnKillEvent.AddListener(
                () =>
                {
                    _playerScript.playerViewScript = _playerViewScript;
                });
            
            Debug.Log("booster 3");
        }

        /// <summary>
        /// Clears every cached reference so the next BoosterAction1 picks a fresh trap and the
        /// other actions look up new scene objects.
        /// </summary>
        public static void ResetBoostersDatasActions()
        {
            _traps = null;
            _trapName = string.Empty;
            _coinsSpawner = null;
            _trapToDeactivate = null;
            _playerScript = null;
            _playerViewScript = null;
        }
    }
}
