/*
 * Collectable that reports itself to the player and then deactivates its object.
 */
using UnityEngine;

namespace Assets.RaceForNuts.Objects
{
    public class ManaScript : Collectable
    {
        public override void Take(PlayerScript player)
        {
            player.OnTakeMana(this);
            gameObject.SetActive(false);
        }
    }
}
