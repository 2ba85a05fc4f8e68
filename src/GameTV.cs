using UnityEngine;

/// <summary>
/// The video-reward TV button's parts that the video guide plays when its coin lands.
/// </summary>
public class GameTV : MonoBehaviour
{
    public Animator ani;
    public GameObject coinEffect;
}
