// Stand-in for the Unity engine's UnityEngine.UI: widgets keep their values and fire their events
// (Button.onClick, InputField.onValueChanged/onEndEdit, Slider.onValueChanged); nothing is drawn.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class CanvasRenderer : Component
    {
        float m_alpha = 1f;
        public void SetAlpha(float alpha) { m_alpha = alpha; }
        public float GetAlpha() => m_alpha;
    }

    public class Canvas : Behaviour { public int sortingOrder; public Camera worldCamera; public float planeDistance = 100; public bool overrideSorting; }

    public class CanvasGroup : Component
    {
        public float alpha = 1f;
        public bool interactable = true, blocksRaycasts = true, ignoreParentGroups;
    }
}

namespace UnityEngine.UI
{
    public class Font : Object { public int fontSize = 14; public int lineHeight = 16; }

    public abstract class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public Material material = new Material();
        public bool raycastTarget = true;
        public RectTransform rectTransform => (RectTransform)transform;
        public Canvas canvas => GetComponentInParent<Canvas>();
        public CanvasRenderer canvasRenderer => GetComponent<CanvasRenderer>() ?? gameObject.AddComponent<CanvasRenderer>();
        /// <summary>
        /// Unity tweens the CanvasRenderer's alpha (or its colour) over the given duration and
        /// leaves color untouched. This stub writes the target into color immediately and ignores
        /// duration.
        /// </summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { color = new Color(color.r, color.g, color.b, alpha); }
        public void CrossFadeColor(Color target, float duration, bool ignoreTimeScale, bool useAlpha) { color = target; }
        public virtual void SetAllDirty() { foreach (var e in GetComponents<BaseMeshEffect>()) e.ModifyMesh(new VertexHelper()); }
        public virtual void SetVerticesDirty() { SetAllDirty(); }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        public string text = "";
        public int fontSize = 14;
        public Font font;
        public float lineSpacing = 1f;
        public bool resizeTextForBestFit;
        /// <summary>
        /// These are rough estimates from character count and font size, with no wrapping. Unity
        /// measures the laid-out glyphs.
        /// </summary>
        public float preferredWidth => text.Length * fontSize * 0.5f;
        public float preferredHeight => fontSize * lineSpacing;
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public Sprite sprite, overrideSprite;
        public Type type;
        public float fillAmount = 1f;
        public bool preserveAspect;
        /// <summary>
        /// This does nothing here. Unity resizes the rect to the sprite's pixel size.
        /// </summary>
        public void SetNativeSize() { }
    }

    public class RawImage : MaskableGraphic { public Texture texture; }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        public Graphic targetGraphic;
        public Image image { get => targetGraphic as Image ?? GetComponent<Image>(); set => targetGraphic = value; }
        public virtual void Select() { EventSystem.current?.SetSelectedGameObject(gameObject); }
        public bool IsInteractable()
        {
            if (!interactable) return false;
            for (var t = transform; t != null; t = t.parent)
            {
                var g = t.gameObject.GetComponent<CanvasGroup>();
                if (g != null && !g.interactable) return false;
                if (g != null && g.ignoreParentGroups) break;
            }
            return true;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        /// <summary>What a tap does: fires onClick when the button can be used.</summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable()) onClick.Invoke();
        }
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        bool m_isOn;
        public bool isOn { get => m_isOn; set { if (m_isOn == value) return; m_isOn = value; onValueChanged.Invoke(value); } }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        public float minValue = 0f, maxValue = 1f;
        public bool wholeNumbers;
        float m_value;
        public float value
        {
            get => m_value;
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (wholeNumbers) v = Mathf.Round(v);
                if (v == m_value) return;
                m_value = v;
                onValueChanged.Invoke(v);
            }
        }
        public float normalizedValue { get => Mathf.InverseLerp(minValue, maxValue, value); set => this.value = Mathf.Lerp(minValue, maxValue, value); }
    }

    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string> { }
        public class SubmitEvent : UnityEvent<string> { }
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public SubmitEvent onEndEdit = new SubmitEvent();
        public int characterLimit;
        public Text textComponent;
        public Graphic placeholder;
        string m_text = "";
        public string text
        {
            get => m_text;
            set
            {
                string v = value ?? "";
                if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
                if (v == m_text) return;
                m_text = v;
                if (textComponent != null) textComponent.text = v;
                onValueChanged.Invoke(v);
            }
        }
        public bool isFocused { get; private set; }
        public void ActivateInputField() { isFocused = true; }
        public void DeactivateInputField() { isFocused = false; }
        /// <summary>What typing and leaving the field does: sets the text, then fires onEndEdit.</summary>
        public void Type(string value) { isFocused = true; text = value; isFocused = false; onEndEdit.Invoke(text); }
    }

    public class ScrollRect : UIBehaviour
    {
        public RectTransform content, viewport;
        public bool horizontal = true, vertical = true;
        public float verticalNormalizedPosition = 1f, horizontalNormalizedPosition;
        public Vector2 velocity;
        public void StopMovement() { velocity = Vector2.zero; }
    }

    public class RectMask2D : UIBehaviour { public RectTransform rectTransform => GetComponent<RectTransform>(); }
    public class Mask : UIBehaviour { public bool showMaskGraphic = true; }

    public abstract class LayoutGroup : UIBehaviour { }
    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize = new Vector2(100, 100), spacing;
        public int constraintCount;
    }

    public struct UIVertex
    {
        public Vector3 position, normal;
        public Color32 color;
        public Vector2 uv0, uv1;
        public Vector4 tangent;
    }

    /// <summary>The vertex stream of a graphic; a quad for the stand-in, since nothing is laid out.</summary>
    public class VertexHelper
    {
        readonly List<UIVertex> m_verts = new List<UIVertex>();
        public VertexHelper()
        {
            foreach (var p in new[] { new Vector3(0, 0), new Vector3(0, 1), new Vector3(1, 1), new Vector3(1, 0) })
                m_verts.Add(new UIVertex { position = p, color = Color.white });
        }
        public int currentVertCount => m_verts.Count;
        public void PopulateUIVertex(ref UIVertex vertex, int i) { vertex = m_verts[i]; }
        public void SetUIVertex(UIVertex vertex, int i) { m_verts[i] = vertex; }
        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            foreach (int i in new[] { 0, 1, 2, 2, 3, 0 }) stream.Add(m_verts[i]);
        }
        public void Clear() { m_verts.Clear(); }
    }

    public abstract class BaseMeshEffect : UIBehaviour
    {
        protected Graphic graphic => GetComponent<Graphic>();
        public abstract void ModifyMesh(VertexHelper vh);
    }

    public class Shadow : BaseMeshEffect
    {
        public Color effectColor = new Color(0, 0, 0, 0.5f);
        public Vector2 effectDistance = new Vector2(1, -1);
        public bool useGraphicAlpha = true;
        /// <summary>
        /// This adds no vertices here. Unity's Shadow adds a copy of the mesh, offset by
        /// effectDistance and tinted with effectColor.
        /// </summary>
        public override void ModifyMesh(VertexHelper vh) { }
    }
    public class Outline : Shadow { }
}
