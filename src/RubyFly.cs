/*
 * A flying coin of the coin animations; it removes itself once its flight is over.
 */
using UnityEngine;

public class RubyFly : MonoBehaviour
{
    public void DelayDestroy(float time = 1f)
    {
        Destroy(gameObject, time);
    }
}
