/*
 * Each physics step, pushes any body inside the trigger along this object's up axis, with the
 * acceleration given as a multiple of gravity's magnitude.
 */
using VSripting;
using UnityEngine;
using UnityEngine.Events;

namespace RaceForNuts.Objects
{
    public class VelocityField : MonoBehaviour
    {
        public float acceleration;

        void OnTriggerStay2D(Collider2D collider)
        {
            // Inside OnTriggerStay2D, Time.deltaTime is the fixed step. With acceleration 1 and up
            // pointing against gravity, the added velocity matches gravity's pull at a gravity
            // scale of 1.
            collider.attachedRigidbody.velocity += (Vector2)transform.up * (acceleration * Physics2D.gravity.magnitude) * Time.deltaTime;
        }
    }
}
