// Stand-in for the Unity engine (UnityEngine.UI): the UI controls keep their state (text, isOn,
// interactable, sprite, colour) in serialized fields, so Instantiate copies them as Unity does.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] protected Color m_Color = Color.white;
        [SerializeField] public bool m_RaycastTarget = true;
        public virtual Color color { get => m_Color; set => m_Color = value; }
        public bool raycastTarget { get => m_RaycastTarget; set => m_RaycastTarget = value; }
        public RectTransform rectTransform => (RectTransform)transform;
        public Material material { get; set; }
        public Canvas canvas => GetComponentInParent<Canvas>();
        public virtual void SetVerticesDirty() { }
        public virtual void SetAllDirty() { }
        public virtual void SetNativeSize() { }
        /// <summary>
        /// This sets the colour's alpha at once and ignores duration and ignoreTimeScale. Unity
        /// leaves color alone and fades the canvas renderer's alpha over the duration.
        /// </summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) => m_Color.a = alpha;
    }
    public abstract class MaskableGraphic : Graphic { public bool maskable { get; set; } = true; }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

    public class Text : MaskableGraphic
    {
        [SerializeField] protected string m_Text = "";
        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
        public Font font;
        public int fontSize = 14;
        public FontStyle fontStyle;
        public TextAnchor alignment;
        public bool supportRichText = true;
        public float lineSpacing = 1;
        /// <summary>
        /// The width is the character count times fontSize, so "abc" at size 14 gives 42, and the
        /// height is just fontSize. Unity measures the laid-out text with the font.
        /// </summary>
        public float preferredWidth => m_Text.Length * fontSize;
        public float preferredHeight => fontSize;
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }
        [SerializeField] Sprite m_Sprite;
        [SerializeField] Sprite m_OverrideSprite;
        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public Sprite overrideSprite { get => m_OverrideSprite ?? m_Sprite; set => m_OverrideSprite = value; }
        public Type type;
        public FillMethod fillMethod;
        public float fillAmount = 1f;
        public bool preserveAspect;
    }

    public class RawImage : MaskableGraphic { public Texture texture; }

    [Serializable] public struct ColorBlock { public Color normalColor, highlightedColor, pressedColor, disabledColor; }
    [Serializable] public struct SpriteState { public Sprite highlightedSprite, pressedSprite, disabledSprite; }

    public class Selectable : UIBehaviour
    {
        [SerializeField] bool m_Interactable = true;
        public Graphic targetGraphic;
        public ColorBlock colors;
        public SpriteState spriteState;
        public Image image { get => targetGraphic as Image; set => targetGraphic = value; }
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        public virtual bool IsInteractable() => m_Interactable && isActiveAndEnabled && (GetComponentInParent<CanvasGroup>()?.interactable ?? true);
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }
        /// <summary>A click: runs onClick when the button is active and interactable.</summary>
        public virtual void OnPointerClick(PointerEventData eventData) { if (IsInteractable()) m_OnClick.Invoke(); }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        [SerializeField] bool m_IsOn;
        [SerializeField] ToggleGroup m_Group;
        public ToggleEvent onValueChanged = new ToggleEvent();
        public Graphic graphic;
        public ToggleGroup group { get => m_Group; set { m_Group = value; if (value != null && m_IsOn) value.NotifyToggleOn(this); } }
        public bool isOn
        {
            get => m_IsOn;
            set
            {
                if (m_IsOn == value) return;
                if (!value && m_Group != null && !m_Group.allowSwitchOff && m_Group.ActiveToggles().All(t => t == this)) return;
                m_IsOn = value;
                if (value) m_Group?.NotifyToggleOn(this);
                onValueChanged.Invoke(m_IsOn);
            }
        }
        public void OnPointerClick(PointerEventData eventData) { if (IsInteractable()) isOn = !isOn; }
    }

    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff;
        internal void NotifyToggleOn(Toggle on) { foreach (var t in Toggles().Where(t => t != on && t.isOn)) { t.group = null; t.isOn = false; t.group = this; } }
        IEnumerable<Toggle> Toggles() => EngineLoop.Roots.ToArray().SelectMany(r => r.GetComponentsInChildren<Toggle>(true)).Where(t => t.group == this).ToArray();
        public IEnumerable<Toggle> ActiveToggles() => Toggles().Where(t => t.isOn && t.isActiveAndEnabled);
        public bool AnyTogglesOn() => ActiveToggles().Any();
        public void SetAllTogglesOff() { foreach (var t in Toggles()) { var g = t.group; t.group = null; t.isOn = false; t.group = g; } }
        /// <summary>
        /// Registration does nothing in this stub, where Unity adds the toggle to the group's list.
        /// Here members are found instead by scanning every root object for toggles whose group is
        /// this one, so inactive toggles are included.
        /// </summary>
        public void RegisterToggle(Toggle t) { }
    }

    public class InputField : Selectable
    {
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
        public enum InputType { Standard, AutoCorrect, Password }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [SerializeField] string m_Text = "";
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public SubmitEvent onEndEdit = new SubmitEvent();
        public int characterLimit;
        public ContentType contentType;
        public InputType inputType;
        public Graphic placeholder;
        public Text textComponent;
        public bool readOnly;
        /// <summary>
        /// This is always false in this stub, unlike Unity, where it is true while the field is
        /// being edited.
        /// </summary>
        public bool isFocused => false;
        public string text
        {
            get => m_Text;
            set
            {
                value = value ?? "";
                if (characterLimit > 0 && value.Length > characterLimit) value = value.Substring(0, characterLimit);
                if (m_Text == value) return;
                m_Text = value;
                onValueChanged.Invoke(m_Text);
            }
        }
        public void ActivateInputField() { }
        public void DeactivateInputField() { }
        /// <summary>The player typed: sets the text, then ends the edit.</summary>
        public void Type(string value) { text = value; onEndEdit.Invoke(m_Text); }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        [SerializeField] float m_Value;
        public float minValue, maxValue = 1;
        public SliderEvent onValueChanged = new SliderEvent();
        /// <summary>
        /// onValueChanged is invoked on every set, even when the clamped value is unchanged. Unity
        /// returns early and invokes nothing when the value does not change.
        /// </summary>
        public float value { get => m_Value; set { m_Value = Mathf.Clamp(value, minValue, maxValue); onValueChanged.Invoke(m_Value); } }
    }

    public class ScrollRect : UIBehaviour
    {
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
        public RectTransform content;
        public RectTransform viewport;
        public bool horizontal = true, vertical = true;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();
        public Vector2 velocity;
        [SerializeField] Vector2 m_Normalized = new Vector2(0, 1);
        /// <summary>
        /// The position is only stored and reported here, and nothing moves content. Unity reads
        /// and writes it through the content's position relative to the viewport.
        /// </summary>
        public Vector2 normalizedPosition { get => m_Normalized; set { m_Normalized = value; onValueChanged.Invoke(value); } }
        public float verticalNormalizedPosition { get => m_Normalized.y; set => normalizedPosition = new Vector2(m_Normalized.x, value); }
        public float horizontalNormalizedPosition { get => m_Normalized.x; set => normalizedPosition = new Vector2(value, m_Normalized.y); }
        public void StopMovement() => velocity = Vector2.zero;
    }

    public class Scrollbar : Selectable { public float value; public float size; }

    [Serializable] public class RectOffset { public int left, right, top, bottom; }
    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding = new RectOffset();
        public TextAnchor childAlignment;
        public virtual float preferredWidth => padding.left + padding.right + transform.childCount * 100f;
    }
    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing;
        public bool childForceExpandWidth, childForceExpandHeight, childControlWidth, childControlHeight;
    }
    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public class GridLayoutGroup : LayoutGroup { public Vector2 cellSize, spacing; public int constraintCount; }
    public class ContentSizeFitter : UIBehaviour { }
    public class LayoutElement : UIBehaviour { public float preferredWidth, preferredHeight, minWidth, minHeight; }
    /// <summary>
    /// No layout is computed in this stub, so sizes and positions stay as they were set.
    /// </summary>
    public static class LayoutRebuilder { public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { } }

    public class Mask : UIBehaviour { public bool showMaskGraphic = true; }
    public class RectMask2D : UIBehaviour { }

    public class VertexHelper : IDisposable
    {
        readonly List<UIVertex> mVerts = new List<UIVertex>();
        public int currentVertCount => mVerts.Count;
        /// <summary>
        /// This returns the vertex count, unlike Unity, which counts the triangle indices.
        /// </summary>
        public int currentIndexCount => mVerts.Count;
        public void PopulateUIVertex(ref UIVertex vertex, int i) => vertex = mVerts[i];
        public void SetUIVertex(UIVertex vertex, int i) => mVerts[i] = vertex;
        public void AddVert(UIVertex v) => mVerts.Add(v);
        public void GetUIVertexStream(List<UIVertex> stream) { stream.Clear(); stream.AddRange(mVerts); }
        public void AddUIVertexTriangleStream(List<UIVertex> verts) => mVerts.AddRange(verts);
        public void Clear() => mVerts.Clear();
        public void Dispose() { }
    }
    public struct UIVertex
    {
        public Vector3 position;
        public Vector3 normal;
        public Color32 color;
        public Vector2 uv0, uv1;
        public static UIVertex simpleVert => new UIVertex { color = new Color32(255, 255, 255, 255) };
    }

    public abstract class BaseMeshEffect : UIBehaviour
    {
        public Graphic graphic => GetComponent<Graphic>();
        public abstract void ModifyMesh(VertexHelper vh);
        public virtual void ModifyMesh(Mesh mesh) { }
    }
    public class Shadow : BaseMeshEffect
    {
        public Color effectColor = new Color(0, 0, 0, 0.5f);
        public Vector2 effectDistance = new Vector2(1, -1);
        public bool useGraphicAlpha = true;
        /// <summary>
        /// No shadow vertices are added here, so the mesh is left unchanged. Unity's Shadow (and
        /// Outline) adds offset copies of the vertices.
        /// </summary>
        public override void ModifyMesh(VertexHelper vh) { }
    }
    public class Outline : Shadow { }
    public class CanvasScaler : UIBehaviour { }
    public class GraphicRaycaster : UIBehaviour { }
}

namespace UnityEngine
{
    public static class RectTransformUtility
    {
        /// <summary>Screen point to the rectangle's local space (screen space is the canvas space here).</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // The camera and the rectangle's rotation and scale are ignored, and this always
            // returns true. Unity projects the point through the camera onto the rectangle's plane
            // and returns false when that fails.
            localPoint = screenPoint - (Vector2)rect.position;
            return true;
        }
        /// <summary>
        /// The camera is ignored and the point's x and y are returned as they are, unlike Unity,
        /// which projects through the camera.
        /// </summary>
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => worldPoint;
    }
    public class Mesh : Object { }
    public class CanvasRenderer : Component { }
}
