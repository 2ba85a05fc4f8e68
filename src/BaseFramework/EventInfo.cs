/*
 * The payload of an event whose listeners take one argument (MyUnityEvent, EventDispatcher listeners of
 * EventInfo): integer values by name, such as "itemIndex" and "itemValue" of a purchase.
 */
using System.Collections.Generic;

namespace BaseFramework
{
    public class EventInfo
    {
        public Dictionary<string, int> eventInteger = new Dictionary<string, int>();
    }
}
