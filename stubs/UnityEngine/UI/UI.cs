// Stand-in for UnityEngine.UI: the UI components hold the state that the code sets and reads (text, color, fill,
// interactable, isOn...) and raise their events (Button.onClick, Toggle.onValueChanged) when a pointer event reaches
// them; scrolling moves the content by the drag. Nothing is laid out or drawn.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        static Material defaultGraphicMaterial;
        [SerializeField] Material m_Material;
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] bool m_RaycastTarget = true;

        /// <summary>The material set on this graphic, else the default UI material that all graphics share.</summary>
        public virtual Material material
        {
            get { return m_Material != null ? m_Material : defaultGraphicMaterial ?? (defaultGraphicMaterial = new Material { name = "Default UI Material" }); }
            set { m_Material = value; }
        }

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }
        public RectTransform rectTransform => (RectTransform)transform;
    }

    public class Text : Graphic
    {
        [SerializeField] string m_Text = "";
        [SerializeField] int m_FontSize = 14;

        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
        public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
    }

    public class Image : Graphic
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] float m_FillAmount = 1;
        Sprite m_OverrideSprite;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public Sprite overrideSprite { get { return m_OverrideSprite != null ? m_OverrideSprite : m_Sprite; } set { m_OverrideSprite = value; } }

        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }

        /// <summary>Sizes the rect to the size in pixels of the sprite shown.</summary>
        public void SetNativeSize()
        {
            Sprite shown = overrideSprite;
            if (shown != null) rectTransform.sizeDelta = shown.rect.size;
        }
    }

    public class RawImage : Graphic
    {
        [SerializeField] Texture m_Texture;
        [SerializeField] Rect m_UVRect = new Rect(0, 0, 1, 1);

        public Texture texture { get { return m_Texture; } set { m_Texture = value; } }
        public Rect uvRect { get { return m_UVRect; } set { m_UVRect = value; } }
    }

    public class Selectable : UIBehaviour
    {
        [SerializeField] bool m_Interactable = true;

        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
        /// <summary>Interactable, and no CanvasGroup above it turns interaction off.</summary>
        public virtual bool IsInteractable() => m_Interactable && EventSystem.GroupsAllow(transform, g => g.interactable);
    }

    /// <summary>A click that reaches an active, interactable button raises onClick.</summary>
    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable()) m_OnClick.Invoke();
        }
    }

    /// <summary>A click on an active, interactable toggle flips isOn; every change of isOn raises onValueChanged.</summary>
    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] bool m_IsOn;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable()) isOn = !isOn;
        }
    }

    public class InputField : Selectable
    {
        [SerializeField] string m_Text = "";
        public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
    }

    /// <summary>Moves its content with each drag delta, along the axes it scrolls, while it is active and enabled.</summary>
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [SerializeField] RectTransform m_Content;
        [SerializeField] RectTransform m_Viewport;
        [SerializeField] bool m_Horizontal = true;
        [SerializeField] bool m_Vertical = true;
        bool dragging;

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }
        public RectTransform viewport { get { return m_Viewport; } set { m_Viewport = value; } }
        public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }
        public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }

        public virtual void OnBeginDrag(PointerEventData eventData) { dragging = IsActive(); }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!dragging || !IsActive() || m_Content == null) return;
            Vector2 d = eventData.delta;
            m_Content.anchoredPosition += new Vector2(m_Horizontal ? d.x : 0, m_Vertical ? d.y : 0);
        }

        public virtual void OnEndDrag(PointerEventData eventData) { dragging = false; }
    }

    public class CanvasScaler : UIBehaviour
    {
        [SerializeField] float m_MatchWidthOrHeight;
        public float matchWidthOrHeight { get { return m_MatchWidthOrHeight; } set { m_MatchWidthOrHeight = value; } }
    }

    public class GraphicRaycaster : UIBehaviour { }

    public class Shadow : UIBehaviour { }

    public class Outline : Shadow { }

    public class ContentSizeFitter : UIBehaviour
    {
        public enum FitMode { Unconstrained, PreferredSize }

        [SerializeField] FitMode m_VerticalFit;
        public FitMode verticalFit { get { return m_VerticalFit; } set { m_VerticalFit = value; } }
    }
}
