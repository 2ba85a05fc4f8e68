/*
 * Sets draw order once at start: UI objects get a Canvas, added if missing, that overrides sorting
 * with order; otherwise every Renderer on this object and its children gets order.
 */
using UnityEngine;

public class UIDepth : MonoBehaviour {
    public int order;
    public bool isUI = true;
	void Start () {
        if (isUI)
        {
            Canvas canvas = GetComponent<Canvas>();
            if (canvas == null)
            {
                canvas = gameObject.AddComponent<Canvas>();
            }
            canvas.overrideSorting = true;
            canvas.sortingOrder = order;
        }
        else
        {
            Renderer[] render = GetComponentsInChildren<Renderer>();
            foreach (Renderer rend in render)
            {
                rend.sortingOrder = order;
            }
        }
	}
}
