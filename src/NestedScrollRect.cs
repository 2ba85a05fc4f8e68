using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public class NestedScrollRect : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    /// <summary>
    /// 相邻scrollRect
    /// </summary>
    public ScrollRect anotherScrollRect;
    /// <summary>
    /// 默认左右滚动else上下
    /// </summary>
    public bool thisIsUpAndDown = true;
    /// <summary>
    /// 当前scrollRect
    /// </summary>
    private ScrollRect thisScrollRect;
    private PageView aPageView;
    private bool m_finishedAdjugeDirection;
    private bool m_anotherScrollEnabled;
    /// <summary>
    /// The bool that check this rect has scrolled for some space.
    /// </summary>
    private bool m_thisScrolledForSomeSpace;
    const float m_dotweenDuration = 0.3f;

    // Use this for initialization
    void Awake()
    {
        thisScrollRect = GetComponent<ScrollRect>();
        if(anotherScrollRect == null)
        {
            // Index 1 skips this object's own ScrollRect, which comes first in the parent search.
            // It throws if there is no outer ScrollRect.
            anotherScrollRect = this.GetComponentsInParent<ScrollRect>()[1];
        }
        aPageView = anotherScrollRect.GetComponent<PageView>();
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        //Initial adjudging of touch responding rect.
        m_finishedAdjugeDirection = false;

        //Scroll previous ScrollView.
        anotherScrollRect.OnBeginDrag(eventData);
        if(aPageView != null)
        {
            //Additional judging condition for main scroll rect.
            aPageView.OnBeginDrag(eventData);
        }
    }

    /// <summary>
    /// Process every received touch response.
    /// Weather set scroll enabled.
    /// </summary>
    /// <param name="eventData">Event data.</param>
    public void OnDrag(PointerEventData eventData)
    {
        if (!m_finishedAdjugeDirection)
        {
            // Only the first drag delta decides the direction. An angle over 45 and under 115
            // degrees from up counts as horizontal, and the band is not symmetric.
            float aAngle = Vector2.Angle(eventData.delta, Vector2.up);
            if (aAngle > 45 && aAngle < 115)
            {
                // A horizontal drag goes to this rect when it scrolls left-right, and a vertical
                // drag when it scrolls up-down. The other rect gets the opposite.
                thisScrollRect.enabled = !thisIsUpAndDown;
                SetOthersDragEnableState(thisIsUpAndDown);
            }
            else
            {
                SetOthersDragEnableState(!thisIsUpAndDown);
                thisScrollRect.enabled = thisIsUpAndDown;
            }
        }
        m_finishedAdjugeDirection = true;
        if (m_anotherScrollEnabled)
        {
            // The outer rect's drag is forwarded by hand because it only gets the begin and end
            // events from here.
            anotherScrollRect.OnDrag(eventData);
        }
    }

    #region IEndDragHandler implementation

    public void OnEndDrag(PointerEventData eventData)
    {
        anotherScrollRect.OnEndDrag(eventData);
        if(aPageView != null)
        {
            aPageView.OnEndDrag(eventData);
        }
        // Both rects are re-enabled so the next drag starts unbiased.
        SetOthersDragEnableState(true);
        thisScrollRect.enabled = true;

        //After drag end, set bool for next touch judging control.
        m_finishedAdjugeDirection = true;
    }
    #endregion

    private void SetOthersDragEnableState(bool aState)
    {
        m_anotherScrollEnabled = aState;
        anotherScrollRect.enabled = aState;
        if(aPageView != null)
        {
            aPageView.enabled = aState;
        }
    }
}
