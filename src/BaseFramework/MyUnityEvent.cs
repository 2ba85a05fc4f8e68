/*
 * Declares a concrete event type whose listeners receive a single EventInfo argument.
 */
using UnityEngine;
using UnityEngine.Events;
namespace BaseFramework
{
    public class MyUnityEvent : UnityEvent<EventInfo>
    {
       
    }
}
