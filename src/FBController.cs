/*
 * Declares an empty MonoBehaviour that has no fields or methods.
 */
using System.Diagnostics;
using Facebook.Unity;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class FBController : MonoBehaviour
{
}
