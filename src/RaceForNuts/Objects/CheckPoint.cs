/*
 * The first entry by a collider carrying PlayerScript marks the checkpoint visited and reports it
 * to the MapScript in its parents; later entries are ignored.
 */
using UnityEngine;

namespace RaceForNuts.Objects{
    public class CheckPoint : MonoBehaviour {
        public CheckPointType type;
        private bool visited;

        private void OnTriggerEnter2D(Collider2D collider) {
            if (visited)
                return;

            var player = collider.GetComponent<PlayerScript>();
            if (player == null)
                return;

            visited = true;
            GetComponentInParent<MapScript>().OnCheckpoint(this);
        }

    }



}
