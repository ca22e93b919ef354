/*
 * Spawns copies of a prefab at an offset from this object, under a parent chosen by parentMode,
 * and gives them a starting velocity and spin if they have a Rigidbody2D. Every copy is added to a
 * list so DestroyCreated can remove them all later. The gizmo shows the spawn point and the launch
 * velocity in the editor.
 */
using Assets.Scripts.GameV2.Objects.Enemy;
using System.Collections.Generic;
using UnityEngine;

namespace VSripting
{
    public class ObjectGenerator : BaseEnemy
    {
        public enum ParentMode
        {
            Current, Map, Parent
        }

        public ParentMode parentMode;
        public GameObject prefab;
        public Vector2 initLinearVelocity;
        public float initAngularVelocity;
        public float angle;
        public Vector2 startRelativePosition;

        private List<GameObject> createdObjects = new List<GameObject>();

        [ScriptMethod]
        public void Generate()
        {
            var parent = GetParent();
            // The offset is added in world axes and is not rotated with this object.
            var position = transform.position + (Vector3)startRelativePosition;
            // angle is a z rotation in degrees; the new object is parented at the world position
            // given, not one relative to the parent.
            var obj = Instantiate(prefab, position, Quaternion.Euler(0, 0, angle), parent);
            createdObjects.Add(obj);
            var body = obj.GetComponent<Rigidbody2D>();
            if (body)
            {
                body.velocity = initLinearVelocity;
                body.angularVelocity = initAngularVelocity;
            }
        }

        void OnDrawGizmos()
        {
            // The ray's length equals the velocity's magnitude, so its length shows launch speed.
            Gizmos.DrawRay(transform.position + (Vector3)startRelativePosition, initLinearVelocity);
        }

        [ScriptMethod]
        public void DestroyCreated()
        {
            foreach (var created in createdObjects)
            {
                // Destroy is deferred until the end of the frame.
                Destroy(created);
            }
        }

        private Transform GetParent()
        {
            switch (parentMode)
            {
                case ParentMode.Current:
                    return transform;
                case ParentMode.Map:
                    // GetComponentInParent also checks this object itself before its ancestors.
                    return GetComponentInParent<MapScript>().transform;
                case ParentMode.Parent:
                    return transform.parent;
                default:
                    break;
            }
            return transform.parent;
        }
    }
}
