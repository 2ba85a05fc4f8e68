/*
 * Builds a horizontal-only ScrollRect pager whose content holds a vertical-only ScrollRect list
 * that carries NestedScrollRect. It then drags on the list sideways and upwards, checking that
 * each drag moves only the rect of its direction.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>A vertical list inside a horizontal pager: NestedScrollRect hands each drag to the rect whose direction it follows.</summary>
    public class NestedScrollRectTests : EngineTest
    {
        ScrollRect pager, list;

        GameObject BuildNestedList()
        {
            pager = new GameObject("Pager").AddComponent<ScrollRect>();
            pager.vertical = false;
            pager.content = new GameObject("Pages").AddComponent<RectTransform>();
            pager.content.SetParent(pager.transform, false);
            list = new GameObject("List").AddComponent<ScrollRect>();
            list.horizontal = false;
            list.transform.SetParent(pager.content, false);
            list.content = new GameObject("Items").AddComponent<RectTransform>();
            list.content.SetParent(list.transform, false);
            // Wired as the scene wires it: the outer rect is set before the object wakes.
            list.gameObject.SetActive(false);
            list.gameObject.AddComponent<NestedScrollRect>().anotherScrollRect = pager;
            list.gameObject.SetActive(true);
            return list.gameObject;
        }

        [Fact]
        public void ASidewaysDragTurnsThePagesAndAnUpwardDragScrollsTheList()
        {
            GameObject inner = BuildNestedList();

            // A leftward drag of 200 on the inner list: the pager's content follows it exactly and
            // the list's content stays at zero.
            EventSystem.Drag(inner, new Vector2(0, 0), new Vector2(-120, 0), new Vector2(-200, 0));
            Assert.Equal(new Vector2(-200, 0), pager.content.anchoredPosition);
            Assert.Equal(Vector2.zero, list.content.anchoredPosition);
            // Neither rect is left switched off once the drag has been handed over.
            Assert.True(pager.enabled && list.enabled);

            // An upward drag of 300 now goes to the list, while the pager keeps the -200 from the
            // first drag.
            EventSystem.Drag(inner, new Vector2(0, 0), new Vector2(0, 150), new Vector2(0, 300));
            Assert.Equal(new Vector2(-200, 0), pager.content.anchoredPosition);
            Assert.Equal(new Vector2(0, 300), list.content.anchoredPosition);
        }
    }
}
