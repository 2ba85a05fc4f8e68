/*
 * Lifts GiftMax above other UI by giving it its own Canvas with sorting order 230 on the "UI"
 * layer and a raycaster so it still takes clicks. OnDisable turns the sorting override off again.
 */
using UnityEngine;

public class HalloweenGiftBoxGuide : MonoBehaviour
{
    public GameObject GiftMax;

	void Start ()
    {
        if (GiftMax != null)
        {
            Canvas can = GiftMax.AddComponent<Canvas>();
            can.overrideSorting = true;
            can.sortingLayerName = "UI";
            can.sortingOrder = 230;
			GiftMax.AddComponent<UnityEngine.UI.GraphicRaycaster>();
        }
    }
    private void OnDisable()
    {
        if (GiftMax != null)
        {
            Canvas can = GiftMax.GetComponent<Canvas>();
            can.overrideSorting = false;
        }
    }

    void Update ()
    {
		
	}
}
