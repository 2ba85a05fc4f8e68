// Stand-in for Unity's colliders and 2D collision data. There is no physics simulation: colliders keep their
// enabled flag, and no trigger or collision message is ever sent.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class BoxCollider : Collider { }

    public class Collider2D : Behaviour { }

    public class Collision2D { }
}
