/*
 * Shows and sizes four edge panels that fill any gap between UICamera's virtual size and its real
 * size scaled by 200. It recomputes at Start, after every scene load, and whenever UICamera raises
 * onScreenSizeChanged. The handler is removed before it is added, so repeated calls leave it
 * subscribed only once. UICamera.instance must exist when Start or a scene load runs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
public class Cover : MonoBehaviour
{
    public RectTransform left;
    public RectTransform right;
    public RectTransform above;
    public RectTransform below;

    void Start()
    {
        UpdateCover();
        UICamera.instance.onScreenSizeChanged -= UpdateCover;
        UICamera.instance.onScreenSizeChanged += UpdateCover;
    }

    void OnEnable()
    {
        SceneManager.sceneLoaded += OnLevelFinishedLoading;
    }

    void OnDisable()
    {
        SceneManager.sceneLoaded -= OnLevelFinishedLoading;
    }

    void OnDestroy()
    {
        if (UICamera.instance != null)
            UICamera.instance.onScreenSizeChanged -= UpdateCover;
    }

    void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
    {
        UpdateCover();
        UICamera.instance.onScreenSizeChanged -= UpdateCover;
        UICamera.instance.onScreenSizeChanged += UpdateCover;
    }

    void UpdateCover()
    { 
        float uiRealWidth = UICamera.instance.GetWidth();
        float uiRealHeight = UICamera.instance.GetHeight();
        float uiWidth = UICamera.instance.virtualWidth;
        float uiHeight = UICamera.instance.virtualHeight;

        // This is the gap on each side. For example, a virtual width of 1080 and a real width of 5
        // give (1080 − 1000) × 0.5 = 40, so each side panel needs to be 40 wide.
        float px = (uiWidth - uiRealWidth * 200) * 0.5f;
        float py = (uiHeight - uiRealHeight * 200) * 0.5f;

        left.gameObject.SetActive(px > 0.0001f);
        right.gameObject.SetActive(px > 0.0001f);
        above.gameObject.SetActive(py > 0.0001f);
        below.gameObject.SetActive(py > 0.0001f);

        var sizes = UICamera.instance.landscape ? new Vector2(400, 800) : new Vector2(800, 400);

        // A pair of panels is stretched to the gap only when it is currently smaller than the gap.
        // Otherwise it is set to the default from sizes: 400 wide and 800 high in landscape,
        // swapped otherwise.
        if (left.sizeDelta.x < px)
        {
            left.sizeDelta = new Vector2(px, left.sizeDelta.y);
            right.sizeDelta = new Vector2(px, right.sizeDelta.y);
        }
        else
        {
            left.sizeDelta = new Vector2(sizes.x, left.sizeDelta.y);
            right.sizeDelta = new Vector2(sizes.x, right.sizeDelta.y);
        }

        if (above.sizeDelta.y < py)
        {
            above.sizeDelta = new Vector2(above.sizeDelta.x, py);
            below.sizeDelta = new Vector2(below.sizeDelta.x, py);
        }
        else
        {
            above.sizeDelta = new Vector2(above.sizeDelta.x, sizes.y);
            below.sizeDelta = new Vector2(below.sizeDelta.x, sizes.y);
        }
    }
}
