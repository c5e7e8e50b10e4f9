// Stand-in for the Unity engine: 2D physics types (Rigidbody2D, RigidbodyConstraints2D, Collision2D).
using System;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints2D
    {
        None = 0,
        FreezePositionX = 1,
        FreezePositionY = 2,
        FreezePosition = 3,
        FreezeRotation = 4,
        FreezeAll = 7,
    }

    public class Rigidbody2D : Component
    {
        public RigidbodyConstraints2D constraints;
    }

    // What a contact reports: the other object.
    public class Collision2D
    {
        public Collision2D(GameObject other) { gameObject = other; }
        public GameObject gameObject { get; }
        public Transform transform => gameObject.transform;
    }
}
