// Stand-in for UnityEngine.UI (Unity engine UI): the components hold their data only. Nothing is
// laid out, meshed or rendered, and no input reaches them; a test or host invokes the events.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        private Color _color = Color.white;
        private Material _material;

        public virtual Color color
        {
            get { return _color; }
            set { _color = value; }
        }

        public virtual Material material
        {
            get { return _material; }
            set { _material = value; }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        private string _text = "";
        private int _fontSize = 14;
        private int _resizeTextMaxSize = 40;

        public virtual string text
        {
            get { return _text; }
            set { _text = value; }
        }

        public int fontSize
        {
            get { return _fontSize; }
            set { _fontSize = value; }
        }

        public int resizeTextMaxSize
        {
            get { return _resizeTextMaxSize; }
            set { _resizeTextMaxSize = value; }
        }
    }

    public class Image : MaskableGraphic
    {
        private Sprite _sprite;
        private float _fillAmount = 1f;

        public Sprite sprite
        {
            get { return _sprite; }
            set { _sprite = value; }
        }

        public float fillAmount
        {
            get { return _fillAmount; }
            set { _fillAmount = Mathf.Clamp01(value); }
        }

        // Sizes the rect to the sprite's pixel size, anchors collapsed as the engine does.
        public void SetNativeSize()
        {
            if (_sprite == null)
            {
                return;
            }
            RectTransform rt = rectTransform;
            rt.anchorMax = rt.anchorMin;
            rt.sizeDelta = new Vector2(_sprite.rect.width, _sprite.rect.height);
        }
    }

    public class Selectable : UIBehaviour
    {
        private bool _interactable = true;

        public bool interactable
        {
            get { return _interactable; }
            set { _interactable = value; }
        }

        // The target graphic set in a prefab is the Image on the same object.
        public Image image
        {
            get { return GetComponent<Image>(); }
        }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        private ButtonClickedEvent _onClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return _onClick; }
            set { _onClick = value; }
        }
    }

    public class InputField : Selectable
    {
        public class SubmitEvent : UnityEvent<string>
        {
        }

        private string _text = "";
        private SubmitEvent _onEndEdit = new SubmitEvent();

        public string text
        {
            get { return _text; }
            set { _text = value; }
        }

        public SubmitEvent onEndEdit
        {
            get { return _onEndEdit; }
            set { _onEndEdit = value; }
        }

        public bool isFocused { get; private set; }

        public void ActivateInputField()
        {
            isFocused = true;
        }
    }

    public class ScrollRect : UIBehaviour
    {
        private float _verticalNormalizedPosition = 1f;
        private float _horizontalNormalizedPosition;

        public float verticalNormalizedPosition
        {
            get { return _verticalNormalizedPosition; }
            set { _verticalNormalizedPosition = value; }
        }

        public float horizontalNormalizedPosition
        {
            get { return _horizontalNormalizedPosition; }
            set { _horizontalNormalizedPosition = value; }
        }
    }

    public class ContentSizeFitter : UIBehaviour
    {
    }

    public static class LayoutRebuilder
    {
        // Layout is not simulated: sizes stay as they were set, so there is nothing to rebuild.
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
        }
    }

    public class VertexHelper
    {
        private readonly List<UIVertex> _verts = new List<UIVertex>();

        public int currentVertCount
        {
            get { return _verts.Count; }
        }

        public void AddVert(UIVertex v)
        {
            _verts.Add(v);
        }

        public void PopulateUIVertex(ref UIVertex vertex, int i)
        {
            vertex = _verts[i];
        }

        public void SetUIVertex(UIVertex vertex, int i)
        {
            _verts[i] = vertex;
        }
    }

    public abstract class BaseMeshEffect : UIBehaviour
    {
        public abstract void ModifyMesh(VertexHelper vh);
    }

    public class Outline : BaseMeshEffect
    {
        public Color effectColor = new Color(0f, 0f, 0f, 0.5f);

        // Nothing renders, so the outline copies of the text's vertices are never drawn or added.
        public override void ModifyMesh(VertexHelper vh)
        {
        }
    }
}
