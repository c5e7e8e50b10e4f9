// Stand-in for the Unity engine: 2D physics types (Rigidbody2D, RigidbodyConstraints2D, Collision2D).
using System;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints2D
    {
        FreezeRotation = 4,
        FreezeAll = 7,
    }

    public class Rigidbody2D : Component
    {
        public RigidbodyConstraints2D constraints;
    }

    // What a contact reports (the scripts read nothing of it).
    public class Collision2D { }
}
