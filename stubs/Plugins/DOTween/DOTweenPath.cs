// Stand-in for DOTween Pro's DOTweenPath component (DG.Tweening, Demigiant): holds the waypoints set in the
// inspector (none here, since scenes are not shipped), which the game reads to fly its own tweens.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public class DOTweenPath : MonoBehaviour
    {
        public List<Vector3> wps = new List<Vector3>();
    }
}
