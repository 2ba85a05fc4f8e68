/*
 * A map level type that inherits MapBaseLevel behaviour unchanged.
 */
using UnityEngine;

namespace Com.BDFramework.BeatyEliminate
{
    public class MapSpecialLevel : MapBaseLevel
    {
    }
}
