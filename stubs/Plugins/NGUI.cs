// Stand-in of NGUI (the "Next-Gen UI" plug-in for Unity, in the 2.x form this game calls: the size
// of a sprite is its transform scale, UICheckbox, UIDraggablePanel, sliderValue, ...).
// Written from the game's calls only: the widgets keep their text, sprite names, colours, values and
// selections; clicks and typing come in through UICamera.Click / UICamera.Press / UICamera.Type,
// which the player stand-in calls as the user's touches. Nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>Base of everything NGUI shows: colour, alpha, pivot and depth.</summary>
public class UIWidget : MonoBehaviour
{
    public enum Pivot
    {
        TopLeft,
        Top,
        TopRight,
        Left,
        Center,
        Right,
        BottomLeft,
        Bottom,
        BottomRight,
    }

    [SerializeField] protected Color mColor = Color.white;
    [SerializeField] protected Pivot mPivot = Pivot.Center;
    [SerializeField] protected int mDepth = 0;

    protected Transform mTrans;
    protected bool mChanged = true;

    public Color color
    {
        get { return mColor; }
        set
        {
            if (mColor != value)
            {
                mColor = value;
                mChanged = true;
            }
        }
    }

    public float alpha
    {
        get { return mColor.a; }
        set
        {
            Color c = mColor;
            c.a = value;
            color = c;
        }
    }

    public Pivot pivot
    {
        get { return mPivot; }
        set
        {
            if (mPivot != value)
            {
                mPivot = value;
                mChanged = true;
            }
        }
    }

    public int depth
    {
        get { return mDepth; }
        set
        {
            if (mDepth != value)
            {
                mDepth = value;
                mChanged = true;
            }
        }
    }

    public Transform cachedTransform
    {
        get
        {
            if (mTrans == null)
            {
                mTrans = transform;
            }
            return mTrans;
        }
    }

    /// <summary>Size in local units before the transform's scale (a sprite is 1 by 1, its scale is its size).</summary>
    internal virtual Vector2 LocalSize
    {
        get { return Vector2.one; }
    }

    /// <summary>Offset of the pivot in the widget's 1x1 rectangle: (0,0) top-left, (1,-1) bottom-right.</summary>
    internal Vector2 PivotOffset
    {
        get
        {
            float x = 0.5f;
            float y = -0.5f;
            switch (mPivot)
            {
                case Pivot.TopLeft: x = 0f; y = 0f; break;
                case Pivot.Top: y = 0f; break;
                case Pivot.TopRight: x = 1f; y = 0f; break;
                case Pivot.Left: x = 0f; break;
                case Pivot.Right: x = 1f; break;
                case Pivot.BottomLeft: x = 0f; y = -1f; break;
                case Pivot.Bottom: y = -1f; break;
                case Pivot.BottomRight: x = 1f; y = -1f; break;
            }
            return new Vector2(x, y);
        }
    }

    /// <summary>Corners of the widget in its own local space: min (left,bottom) and max (right,top).</summary>
    internal void LocalCorners(out Vector3 min, out Vector3 max)
    {
        Vector2 size = LocalSize;
        Vector2 po = PivotOffset;
        float left = -po.x * size.x;
        float top = -po.y * size.y;
        min = new Vector3(left, top - size.y, 0f);
        max = new Vector3(left + size.x, top, 0f);
    }

    /// <summary>Snaps the position to whole pixels.</summary>
    public virtual void MakePixelPerfect()
    {
        Transform t = cachedTransform;
        Vector3 pos = t.localPosition;
        pos.x = Mathf.Round(pos.x);
        pos.y = Mathf.Round(pos.y);
        t.localPosition = pos;
    }
}

/// <summary>A sprite out of an atlas.</summary>
public class UISprite : UIWidget
{
    public enum Type
    {
        Simple,
        Sliced,
        Tiled,
        Filled,
    }

    [SerializeField] UIAtlas mAtlas;
    [SerializeField] string mSpriteName;
    [SerializeField] Type mType = Type.Simple;
    [SerializeField] float mFillAmount = 1f;

    public UIAtlas atlas
    {
        get { return mAtlas; }
        set
        {
            if (mAtlas != value)
            {
                mAtlas = value;
                mChanged = true;
            }
        }
    }

    public string spriteName
    {
        get { return mSpriteName; }
        set
        {
            if (mSpriteName != value)
            {
                mSpriteName = value;
                mChanged = true;
            }
        }
    }

    public Type type
    {
        get { return mType; }
        set { mType = value; }
    }

    public float fillAmount
    {
        get { return mFillAmount; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (mFillAmount != v)
            {
                mFillAmount = v;
                mChanged = true;
            }
        }
    }

    /// <summary>The atlas entry named by spriteName, or null.</summary>
    internal UIAtlas.Sprite GetAtlasSprite()
    {
        if (mAtlas == null || string.IsNullOrEmpty(mSpriteName))
        {
            return null;
        }
        return mAtlas.GetSprite(mSpriteName);
    }

    /// <summary>The sprite's own pixel size becomes its scale.</summary>
    public override void MakePixelPerfect()
    {
        UIAtlas.Sprite sp = GetAtlasSprite();
        if (sp != null && sp.outer.width > 0f && sp.outer.height > 0f)
        {
            cachedTransform.localScale = new Vector3(Mathf.Round(sp.outer.width), Mathf.Round(sp.outer.height), 1f);
        }
        base.MakePixelPerfect();
    }
}

/// <summary>A line (or lines) of text.</summary>
public class UILabel : UIWidget
{
    public enum Effect
    {
        None,
        Shadow,
        Outline,
    }

    [SerializeField] UIFont mFont;
    [SerializeField] string mText = "";
    [SerializeField] Effect mEffectStyle = Effect.None;
    [SerializeField] Material mMaterial;

    /// <summary>What a click on a name in this label means (the game's ENameType); the game sets it, the label keeps it.</summary>
    public Enum mNameType;

    public string text
    {
        get { return mText; }
        set
        {
            string v = value ?? "";
            if (mText != v)
            {
                mText = v;
                mChanged = true;
            }
        }
    }

    public UIFont font
    {
        get { return mFont; }
        set { mFont = value; }
    }

    public Effect effectStyle
    {
        get { return mEffectStyle; }
        set { mEffectStyle = value; }
    }

    /// <summary>The label's own material, else its font's.</summary>
    public Material material
    {
        get
        {
            if (mMaterial != null)
            {
                return mMaterial;
            }
            return mFont != null ? mFont.material : null;
        }
        set { mMaterial = value; }
    }

    /// <summary>
    /// Printed size of the text relative to the font size (the scale): x is the widest line, y the
    /// line count. A wide (CJK) character counts 1, any other 0.5; colour codes [rrggbb] and [-] take no room.
    /// </summary>
    public Vector2 relativeSize
    {
        get
        {
            string plain = NGUITools.StripColorCodes(mText);
            if (plain.Length == 0)
            {
                return Vector2.one;
            }
            string[] lines = plain.Split('\n');
            float widest = 0f;
            foreach (string line in lines)
            {
                float w = 0f;
                foreach (char c in line)
                {
                    if (c == '\r')
                    {
                        continue;
                    }
                    w += c < 0x2E80 ? 0.5f : 1f;
                }
                widest = Mathf.Max(widest, w);
            }
            return new Vector2(Mathf.Max(widest, 1f), lines.Length);
        }
    }

    /// <summary>Printed width in the parent's units: relative width times the scale.</summary>
    public float wight
    {
        get { return relativeSize.x * cachedTransform.localScale.x; }
    }

    internal override Vector2 LocalSize
    {
        get { return relativeSize; }
    }
}

/// <summary>A widget showing a whole texture.</summary>
public class UITexture : UIWidget
{
    [SerializeField] Texture mTexture;

    public Texture mainTexture
    {
        get { return mTexture; }
        set
        {
            if (mTexture != value)
            {
                mTexture = value;
                mChanged = true;
            }
        }
    }
}

/// <summary>A set of named sprites on one material.</summary>
public class UIAtlas : MonoBehaviour
{
    /// <summary>One sprite of the atlas: its name and its pixel rectangles.</summary>
    [Serializable]
    public class Sprite
    {
        public string name = "Unity Bug";
        public Rect outer = new Rect(0f, 0f, 1f, 1f);
        public Rect inner = new Rect(0f, 0f, 1f, 1f);
    }

    [SerializeField] Material material;
    [SerializeField] List<Sprite> sprites = new List<Sprite>();

    public List<Sprite> spriteList
    {
        get { return sprites; }
        set { sprites = value ?? new List<Sprite>(); }
    }

    public Material spriteMaterial
    {
        get { return material; }
        set { material = value; }
    }

    public Sprite GetSprite(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return null;
        }
        foreach (Sprite s in sprites)
        {
            if (s != null && s.name == name)
            {
                return s;
            }
        }
        return null;
    }
}

/// <summary>A font: a Unity dynamic font and the material it draws with.</summary>
public class UIFont : MonoBehaviour
{
    [SerializeField] Font mDynamicFont;
    [SerializeField] Material mMat;

    public Font dynamicFont
    {
        get { return mDynamicFont; }
        set { mDynamicFont = value; }
    }

    public Material material
    {
        get { return mMat; }
        set { mMat = value; }
    }
}

/// <summary>A panel: draws and clips the widgets under it.</summary>
public class UIPanel : MonoBehaviour
{
    [SerializeField] float mAlpha = 1f;
    [SerializeField] Vector4 mClipRange = Vector4.zero;

    Transform mTrans;

    public float alpha
    {
        get { return mAlpha; }
        set { mAlpha = Mathf.Clamp01(value); }
    }

    /// <summary>Clip area in the panel's local space: centre x, y and width z, height w.</summary>
    public Vector4 clipRange
    {
        get { return mClipRange; }
        set { mClipRange = value; }
    }

    public Transform cachedTransform
    {
        get
        {
            if (mTrans == null)
            {
                mTrans = transform;
            }
            return mTrans;
        }
    }

    /// <summary>Moves the panel by the offset and its clip area back by it, so the view scrolls.</summary>
    internal void Scroll(Vector3 offset)
    {
        cachedTransform.localPosition = cachedTransform.localPosition + offset;
        Vector4 cr = mClipRange;
        cr.x -= offset.x;
        cr.y -= offset.y;
        mClipRange = cr;
    }

    /// <summary>Bounds of the active widgets under the panel, in the panel's local space; false when there are none.</summary>
    internal bool CalculateContentBounds(out Vector3 min, out Vector3 max)
    {
        min = Vector3.zero;
        max = Vector3.zero;
        bool any = false;
        Transform self = cachedTransform;
        foreach (UIWidget w in GetComponentsInChildren<UIWidget>())
        {
            if (!w.enabled || !w.gameObject.activeInHierarchy)
            {
                continue;
            }
            Vector3 lmin, lmax;
            w.LocalCorners(out lmin, out lmax);
            Transform wt = w.cachedTransform;
            Vector3[] corners =
            {
                new Vector3(lmin.x, lmin.y, 0f),
                new Vector3(lmin.x, lmax.y, 0f),
                new Vector3(lmax.x, lmin.y, 0f),
                new Vector3(lmax.x, lmax.y, 0f),
            };
            foreach (Vector3 c in corners)
            {
                Vector3 p = self.InverseTransformPoint(wt.TransformPoint(c));
                if (!any)
                {
                    min = p;
                    max = p;
                    any = true;
                }
                else
                {
                    min = Vector3.Min(min, p);
                    max = Vector3.Max(max, p);
                }
            }
        }
        return any;
    }
}

/// <summary>A clipped panel whose contents are scrolled by dragging.</summary>
public class UIDraggablePanel : MonoBehaviour
{
    /// <summary>Which axes scroll: 0 on an axis locks it.</summary>
    public Vector3 scale = new Vector3(0f, 1f, 0f);
    /// <summary>Pull the contents back inside the clip area when released.</summary>
    public bool restrictWithinPanel = true;

    UIPanel mPanel;
    Vector3 mStartPosition;
    Vector4 mStartClip;
    bool mStartKept;
    bool mPressed;

    UIPanel Panel
    {
        get
        {
            if (mPanel == null)
            {
                mPanel = GetComponent<UIPanel>();
            }
            return mPanel;
        }
    }

    void Awake()
    {
        KeepStart();
    }

    void KeepStart()
    {
        if (mStartKept)
        {
            return;
        }
        mStartKept = true;
        mStartPosition = transform.localPosition;
        mStartClip = Panel != null ? Panel.clipRange : Vector4.zero;
    }

    /// <summary>Scrolls the contents by the offset (the panel moves, its clip area stays on screen).</summary>
    public void MoveRelative(Vector3 relative)
    {
        KeepStart();
        StopSpring();
        if (Panel != null)
        {
            Panel.Scroll(relative);
        }
        else
        {
            transform.localPosition = transform.localPosition + relative;
        }
    }

    /// <summary>Scrolls so the top-left of the contents sits at the top-left of the clip area.</summary>
    public void ResetPosition()
    {
        KeepStart();
        UIPanel panel = Panel;
        Vector3 min, max;
        if (panel == null || !panel.CalculateContentBounds(out min, out max))
        {
            return;
        }
        Vector4 clip = panel.clipRange;
        float clipLeft = clip.x - clip.z * 0.5f;
        float clipTop = clip.y + clip.w * 0.5f;
        Vector3 offset = new Vector3(clipLeft - min.x, clipTop - max.y, 0f);
        if (scale.x == 0f) offset.x = 0f;
        if (scale.y == 0f) offset.y = 0f;
        MoveRelative(offset);
    }

    /// <summary>Undoes every scroll since the panel woke: back to its first position and clip area.</summary>
    public void ResetRelative()
    {
        KeepStart();
        StopSpring();
        transform.localPosition = mStartPosition;
        if (Panel != null)
        {
            Panel.clipRange = mStartClip;
        }
    }

    /// <summary>A touch on the contents: on release the contents spring back inside the clip area.</summary>
    public void Press(bool pressed)
    {
        KeepStart();
        mPressed = pressed;
        if (pressed)
        {
            StopSpring();
            return;
        }
        if (restrictWithinPanel)
        {
            RestrictWithinBounds();
        }
    }

    void StopSpring()
    {
        SpringPanel sp = GetComponent<SpringPanel>();
        if (sp != null)
        {
            sp.enabled = false;
        }
    }

    /// <summary>Springs the contents back so they cover the clip area (or lie inside it when smaller).</summary>
    void RestrictWithinBounds()
    {
        UIPanel panel = Panel;
        Vector3 min, max;
        if (panel == null || !panel.CalculateContentBounds(out min, out max))
        {
            return;
        }
        Vector4 clip = panel.clipRange;
        if (clip.z <= 0f || clip.w <= 0f)
        {
            return;
        }
        float dx = ConstrainAxis(min.x, max.x, clip.x - clip.z * 0.5f, clip.x + clip.z * 0.5f, true);
        float dy = ConstrainAxis(min.y, max.y, clip.y - clip.w * 0.5f, clip.y + clip.w * 0.5f, false);
        Vector3 offset = new Vector3(scale.x == 0f ? 0f : dx, scale.y == 0f ? 0f : dy, 0f);
        if (offset.sqrMagnitude > 0.0001f)
        {
            SpringPanel.Begin(gameObject, transform.localPosition + offset, 13f);
        }
    }

    /// <summary>How far the contents [min,max] must move to stay within the clip [cmin,cmax].</summary>
    static float ConstrainAxis(float min, float max, float cmin, float cmax, bool alignStart)
    {
        float size = max - min;
        float clipSize = cmax - cmin;
        if (size <= clipSize)
        {
            // Smaller than the view: the contents sit at the start (left or top) of the view.
            return alignStart ? cmin - min : cmax - max;
        }
        if (min > cmin) return cmin - min;
        if (max < cmax) return cmax - max;
        return 0f;
    }
}

/// <summary>Put on the items of a draggable panel: a touch on them is a touch on the panel.</summary>
public class UIDragPanelContents : MonoBehaviour
{
    public UIDraggablePanel draggablePanel;

    void Start()
    {
        if (draggablePanel == null)
        {
            draggablePanel = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
        }
    }

    void OnPress(bool pressed)
    {
        if (enabled && draggablePanel != null)
        {
            draggablePanel.Press(pressed);
        }
    }
}

/// <summary>Moves a panel towards a target position, scrolling its clip area along.</summary>
public class SpringPanel : MonoBehaviour
{
    public Vector3 target = Vector3.zero;
    public float strength = 10f;

    UIPanel mPanel;

    void Update()
    {
        if (mPanel == null)
        {
            mPanel = GetComponent<UIPanel>();
        }
        Vector3 before = transform.localPosition;
        float f = 1f - Mathf.Exp(-strength * Time.deltaTime);
        Vector3 after = Vector3.Lerp(before, target, f);
        bool done = (target - after).sqrMagnitude < 0.0001f;
        if (done)
        {
            after = target;
        }
        Vector3 offset = after - before;
        if (mPanel != null)
        {
            mPanel.Scroll(offset);
        }
        else
        {
            transform.localPosition = after;
        }
        if (done)
        {
            enabled = false;
        }
    }

    /// <summary>Starts (or retargets) the spring on the object and returns it.</summary>
    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel sp = go.GetComponent<SpringPanel>();
        if (sp == null)
        {
            sp = go.AddComponent<SpringPanel>();
        }
        sp.target = pos;
        sp.strength = strength;
        sp.enabled = true;
        return sp;
    }
}

/// <summary>Lays out its children in rows and columns.</summary>
public class UIGrid : MonoBehaviour
{
    public enum Arrangement
    {
        Horizontal,
        Vertical,
    }

    public Arrangement arrangement = Arrangement.Horizontal;
    /// <summary>Cells per row (horizontal) or per column (vertical); 0 means one line.</summary>
    public int maxPerLine = 0;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    /// <summary>Children in name order rather than hierarchy order.</summary>
    public bool sorted = false;
    /// <summary>Inactive children take no cell.</summary>
    public bool hideInactive = true;

    void Start()
    {
        Reposition();
    }

    /// <summary>Places the children in cells: x grows right by cellWidth, y grows down by cellHeight.</summary>
    public void Reposition()
    {
        Transform t = transform;
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < t.childCount; ++i)
        {
            Transform child = t.GetChild(i);
            if (child != null && (!hideInactive || child.gameObject.activeSelf))
            {
                list.Add(child);
            }
        }
        if (sorted)
        {
            list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
        }
        int x = 0;
        int y = 0;
        foreach (Transform child in list)
        {
            float depth = child.localPosition.z;
            child.localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(cellWidth * x, 0f - cellHeight * y, depth)
                : new Vector3(cellWidth * y, 0f - cellHeight * x, depth);
            if (++x >= maxPerLine && maxPerLine > 0)
            {
                x = 0;
                ++y;
            }
        }
    }
}

/// <summary>Tints a widget while the object is pressed.</summary>
public class UIButtonColor : MonoBehaviour
{
    /// <summary>The object whose widget is tinted; this object when empty.</summary>
    public GameObject tweenTarget;
    public Color pressed = new Color(0.72f, 0.72f, 0.72f, 1f);

    protected Color mColor;
    protected bool mColorKept;
    protected UIWidget mWidget;

    protected UIWidget Widget
    {
        get
        {
            if (mWidget == null)
            {
                GameObject target = tweenTarget != null ? tweenTarget : gameObject;
                mWidget = target.GetComponentInChildren<UIWidget>();
                if (mWidget != null && !mColorKept)
                {
                    mColor = mWidget.color;
                    mColorKept = true;
                }
            }
            return mWidget;
        }
    }

    /// <summary>The widget's colour when neither pressed nor disabled.</summary>
    public Color defaultColor
    {
        get
        {
            UIWidget w = Widget;
            return mColorKept ? mColor : (w != null ? w.color : Color.white);
        }
    }

    protected virtual void OnPress(bool isPressed)
    {
        UIWidget w = Widget;
        if (w != null && enabled)
        {
            w.color = isPressed ? pressed : defaultColor;
        }
    }
}

/// <summary>A button: tints on press and can be switched off, so clicks no longer reach it.</summary>
public class UIButton : UIButtonColor
{
    public Color disabledColor = new Color(0.5f, 0.5f, 0.5f, 1f);

    [SerializeField] bool mIsEnabled = true;

    /// <summary>Off: the object's collider is off and clicks pass it by (UICamera.Click refuses it).</summary>
    public bool isEnabled
    {
        get
        {
            Collider col = GetComponent<Collider>();
            return mIsEnabled && (col == null || col.enabled);
        }
        set
        {
            mIsEnabled = value;
            Collider col = GetComponent<Collider>();
            if (col != null)
            {
                col.enabled = value;
            }
            UIWidget w = Widget;
            if (w != null)
            {
                w.color = value ? defaultColor : disabledColor;
            }
        }
    }

    protected override void OnPress(bool isPressed)
    {
        if (isEnabled)
        {
            base.OnPress(isPressed);
        }
    }
}

/// <summary>Hands the clicks on its object to delegates; one listener per object and index.</summary>
public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void VoidDelegateIndex(GameObject go, int index);

    /// <summary>Passed to onClickIndex; -1 when the listener was got without one.</summary>
    public int index = -1;
    public VoidDelegate onClick;
    public VoidDelegateIndex onClickIndex;

    void OnClick()
    {
        if (onClick != null)
        {
            onClick(gameObject);
        }
        if (onClickIndex != null)
        {
            onClickIndex(gameObject, index);
        }
    }

    public static UIEventListener Get(GameObject go)
    {
        return Get(go, -1);
    }

    /// <summary>The object's listener for that index, added when there is none yet.</summary>
    public static UIEventListener Get(GameObject go, int index)
    {
        foreach (UIEventListener l in go.GetComponents<UIEventListener>())
        {
            if (l.index == index)
            {
                return l;
            }
        }
        UIEventListener listener = go.AddComponent<UIEventListener>();
        listener.index = index;
        return listener;
    }
}

/// <summary>
/// Set on a button of a view: a click sends functionName to target (this object when empty), with
/// the button as the argument, as the game's views name the screen methods their buttons call.
/// </summary>
public class UIButtonMessage : MonoBehaviour
{
    public GameObject target;
    public string functionName;

    void OnClick()
    {
        GameObject go = target != null ? target : gameObject;
        if (!string.IsNullOrEmpty(functionName))
        {
            go.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
        }
    }
}

/// <summary>A progress bar: the foreground fills (a filled sprite) or stretches to the value.</summary>
public class UISlider : MonoBehaviour
{
    public enum Direction
    {
        Horizontal,
        Vertical,
    }

    public Transform foreground;
    public Direction direction = Direction.Horizontal;

    [SerializeField] float rawValue = 1f;

    Vector3 mFullSize;
    bool mSizeKept;

    public float sliderValue
    {
        get { return rawValue; }
        set
        {
            rawValue = Mathf.Clamp01(value);
            Apply();
        }
    }

    void Start()
    {
        Apply();
    }

    void Apply()
    {
        if (foreground == null)
        {
            return;
        }
        UISprite sprite = foreground.GetComponent<UISprite>();
        if (sprite != null && sprite.type == UISprite.Type.Filled)
        {
            sprite.fillAmount = rawValue;
            return;
        }
        if (!mSizeKept)
        {
            mFullSize = foreground.localScale;
            mSizeKept = true;
        }
        Vector3 s = mFullSize;
        if (direction == Direction.Horizontal)
        {
            s.x = mFullSize.x * rawValue;
        }
        else
        {
            s.y = mFullSize.y * rawValue;
        }
        foreground.localScale = s;
    }
}

/// <summary>A scroll bar: the position of the bar and its size, both 0..1.</summary>
public class UIScrollBar : MonoBehaviour
{
    [SerializeField] float mScroll = 0f;
    [SerializeField] float mSize = 1f;

    public float scrollValue
    {
        get { return mScroll; }
        set { mScroll = Mathf.Clamp01(value); }
    }

    public float barSize
    {
        get { return mSize; }
        set { mSize = Mathf.Clamp01(value); }
    }
}

/// <summary>A check box; with a radio root, checking one unchecks the others under that root.</summary>
public class UICheckbox : MonoBehaviour
{
    public delegate void OnStateChange(bool state);

    /// <summary>Shown when checked, hidden (alpha 0) when not.</summary>
    public UISprite checkSprite;
    public bool startsChecked = true;
    public Transform radioButtonRoot;
    public bool optionCanBeNone = false;
    /// <summary>Gets functionName(bool) on each change; this object when empty.</summary>
    public GameObject eventReceiver;
    public string functionName = "OnActivate";
    public OnStateChange onStateChange;

    bool mChecked = true;
    bool mStarted;

    public bool isChecked
    {
        get { return mChecked; }
        set
        {
            if (!mStarted)
            {
                startsChecked = value;
            }
            else if (radioButtonRoot == null || value || optionCanBeNone)
            {
                Set(value);
            }
        }
    }

    void Start()
    {
        mChecked = !startsChecked;
        mStarted = true;
        Set(startsChecked);
    }

    void OnClick()
    {
        if (enabled)
        {
            isChecked = !isChecked;
        }
    }

    void Set(bool state)
    {
        if (mChecked == state)
        {
            return;
        }
        if (state && radioButtonRoot != null)
        {
            foreach (UICheckbox other in radioButtonRoot.GetComponentsInChildren<UICheckbox>(true))
            {
                if (other != this && other.radioButtonRoot == radioButtonRoot)
                {
                    if (other.mStarted)
                    {
                        other.Set(false);
                    }
                    else
                    {
                        other.startsChecked = false;
                    }
                }
            }
        }
        mChecked = state;
        if (checkSprite != null)
        {
            checkSprite.alpha = state ? 1f : 0f;
        }
        if (!string.IsNullOrEmpty(functionName))
        {
            GameObject receiver = eventReceiver != null ? eventReceiver : gameObject;
            receiver.SendMessage(functionName, state, SendMessageOptions.DontRequireReceiver);
        }
        if (onStateChange != null)
        {
            onStateChange(state);
        }
    }
}

/// <summary>A drop-down list of strings; the chosen one is the selection.</summary>
public class UIPopupList : MonoBehaviour
{
    public delegate void OnSelectionChange(string item);

    public List<string> items = new List<string>();
    /// <summary>Shows the selection.</summary>
    public UILabel textLabel;
    /// <summary>Gets functionName(string) on each change; this object when empty.</summary>
    public GameObject eventReceiver;
    public string functionName = "OnSelectionChange";
    public OnSelectionChange onSelectionChange;

    [SerializeField] string mSelectedItem;

    public string selection
    {
        get { return mSelectedItem; }
        set
        {
            if (mSelectedItem == value)
            {
                return;
            }
            mSelectedItem = value;
            if (textLabel != null)
            {
                textLabel.text = value;
            }
            if (!string.IsNullOrEmpty(functionName))
            {
                GameObject receiver = eventReceiver != null ? eventReceiver : gameObject;
                receiver.SendMessage(functionName, value, SendMessageOptions.DontRequireReceiver);
            }
            if (onSelectionChange != null)
            {
                onSelectionChange(value);
            }
        }
    }

    void Start()
    {
        if (string.IsNullOrEmpty(mSelectedItem) && items.Count > 0)
        {
            selection = items[0];
        }
        else if (textLabel != null && mSelectedItem != null)
        {
            textLabel.text = mSelectedItem;
        }
    }

    /// <summary>A tap opens NGUI's list; the player shows no list, so the tap takes the next entry.</summary>
    void OnClick()
    {
        if (enabled && items.Count > 0)
        {
            selection = items[(items.IndexOf(mSelectedItem) + 1) % items.Count];
        }
    }
}

/// <summary>A text box: keeps what is typed into it and shows it on its label.</summary>
public class UIInput : MonoBehaviour
{
    public UILabel label;
    /// <summary>Longest text kept; 0 for no limit.</summary>
    public int maxChars = 0;

    [SerializeField] string mText = "";

    bool mSelected;

    public string text
    {
        get { return mText; }
        set
        {
            string v = value ?? "";
            if (maxChars > 0 && v.Length > maxChars)
            {
                v = v.Substring(0, maxChars);
            }
            mText = v;
            if (label != null)
            {
                label.text = v;
            }
        }
    }

    public bool selected
    {
        get { return mSelected; }
    }

    void OnSelect(bool isSelected)
    {
        mSelected = isSelected;
    }

    /// <summary>Typed characters: appended; a backspace removes the last one; a line break is dropped.</summary>
    void OnInput(string input)
    {
        if (!mSelected || string.IsNullOrEmpty(input))
        {
            return;
        }
        string t = mText;
        foreach (char c in input)
        {
            if (c == '\b')
            {
                if (t.Length > 0)
                {
                    t = t.Substring(0, t.Length - 1);
                }
            }
            else if (c != '\n' && c != '\r')
            {
                t += c;
            }
        }
        text = t;
    }
}

/// <summary>The root of the UI: the height the UI is laid out for.</summary>
public class UIRoot : MonoBehaviour
{
    /// <summary>Take the screen height (within min and max) rather than manualHeight.</summary>
    public bool automatic = true;
    public int manualHeight = 720;
    public int minimumHeight = 320;
    public int maximumHeight = 1536;

    public int activeHeight
    {
        get
        {
            if (!automatic)
            {
                return manualHeight;
            }
            return Mathf.Clamp(Screen.height, minimumHeight, maximumHeight);
        }
    }

    /// <summary>UI units per screen pixel.</summary>
    public float pixelSizeAdjustment
    {
        get
        {
            int height = Screen.height;
            if (height <= 0)
            {
                return 1f;
            }
            return (float)activeHeight / height;
        }
    }
}

/// <summary>Stretches its widget to the screen or a container; kept as set, nothing to lay out without a screen.</summary>
public class UIStretch : MonoBehaviour
{
}

/// <summary>Plays the sprites of the atlas whose names start with namePrefix, in name order.</summary>
public class UISpriteAnimation : MonoBehaviour
{
    public int framesPerSecond = 30;
    public string namePrefix = "";
    public bool loop = true;

    UISprite mSprite;
    List<string> mNames;
    float mDelta;
    int mIndex;

    void Start()
    {
        mSprite = GetComponent<UISprite>();
        mNames = new List<string>();
        if (mSprite != null && mSprite.atlas != null)
        {
            foreach (UIAtlas.Sprite s in mSprite.atlas.spriteList)
            {
                if (s != null && s.name != null && (string.IsNullOrEmpty(namePrefix) || s.name.StartsWith(namePrefix, StringComparison.Ordinal)))
                {
                    mNames.Add(s.name);
                }
            }
            mNames.Sort(string.CompareOrdinal);
        }
    }

    void Update()
    {
        if (mSprite == null || mNames == null || mNames.Count < 2 || framesPerSecond <= 0)
        {
            return;
        }
        mDelta += Time.deltaTime;
        float rate = 1f / framesPerSecond;
        while (mDelta >= rate)
        {
            mDelta -= rate;
            if (++mIndex >= mNames.Count)
            {
                if (!loop)
                {
                    mIndex = mNames.Count - 1;
                    enabled = false;
                    break;
                }
                mIndex = 0;
            }
            mSprite.spriteName = mNames[mIndex];
        }
    }
}

/// <summary>
/// The UI's input: the player stand-in calls Click, Press and Type with the object the user touches.
/// currentTouch is the touch being handled while its messages run.
/// </summary>
public class UICamera : MonoBehaviour
{
    /// <summary>One touch: the object under it and the object it went down on.</summary>
    public class MouseOrTouch
    {
        public Vector2 pos;
        public GameObject current;
        public GameObject pressed;
    }

    static readonly List<UICamera> s_list = new List<UICamera>();

    public static MouseOrTouch currentTouch;
    /// <summary>The object that last got OnSelect(true): the text box being typed into.</summary>
    public static GameObject selectedObject;

    /// <summary>The camera of the first enabled UICamera.</summary>
    public static Camera mainCamera
    {
        get
        {
            foreach (UICamera c in s_list)
            {
                if (c != null && c.enabled)
                {
                    Camera cam = c.GetComponent<Camera>();
                    if (cam != null)
                    {
                        return cam;
                    }
                }
            }
            return null;
        }
    }

    void OnEnable()
    {
        if (!s_list.Contains(this))
        {
            s_list.Add(this);
        }
    }

    void OnDisable()
    {
        s_list.Remove(this);
    }

    /// <summary>Whether a touch can land on the object: active in the hierarchy, its collider (if any) on, its button (if any) enabled.</summary>
    public static bool IsTouchable(GameObject go)
    {
        if (go == null || !go.activeInHierarchy)
        {
            return false;
        }
        Collider col = go.GetComponent<Collider>();
        if (col != null && !col.enabled)
        {
            return false;
        }
        UIButton button = go.GetComponent<UIButton>();
        if (button != null && !button.isEnabled)
        {
            return false;
        }
        return true;
    }

    static void Select(GameObject go)
    {
        if (selectedObject == go)
        {
            return;
        }
        GameObject old = selectedObject;
        selectedObject = go;
        if (old != null && old.activeInHierarchy)
        {
            old.SendMessage("OnSelect", false, SendMessageOptions.DontRequireReceiver);
        }
        if (go != null && go.activeInHierarchy)
        {
            go.SendMessage("OnSelect", true, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// A tap on the object, as a real touch does it: selection moves to it (OnSelect), then
    /// OnPress(true), OnPress(false) and OnClick are sent to it (its UIEventListener's onClick and
    /// onClickIndex fire from OnClick). False when the object can't be touched.
    /// </summary>
    public static bool Click(GameObject go)
    {
        if (!IsTouchable(go))
        {
            return false;
        }
        MouseOrTouch touch = new MouseOrTouch();
        touch.current = go;
        touch.pressed = go;
        currentTouch = touch;
        try
        {
            Select(go);
            if (go.activeInHierarchy)
            {
                go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
            }
            if (go.activeInHierarchy)
            {
                go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
            }
            if (go.activeInHierarchy)
            {
                go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
            }
        }
        finally
        {
            currentTouch = null;
        }
        return true;
    }

    /// <summary>
    /// Half a tap: the touch goes down on the object (pressed = true) or is lifted over it
    /// (pressed = false), for hold-to-act buttons. No OnClick. False when the object can't be touched.
    /// </summary>
    public static bool Press(GameObject go, bool pressed)
    {
        if (pressed ? !IsTouchable(go) : (go == null || !go.activeInHierarchy))
        {
            return false;
        }
        MouseOrTouch touch = new MouseOrTouch();
        touch.current = go;
        touch.pressed = go;
        currentTouch = touch;
        try
        {
            if (pressed)
            {
                Select(go);
            }
            go.SendMessage("OnPress", pressed, SendMessageOptions.DontRequireReceiver);
        }
        finally
        {
            currentTouch = null;
        }
        return true;
    }

    /// <summary>
    /// Typing into the object: it becomes the selected object, then a UIInput on it gets the text
    /// as its whole new text, a UIPopupList gets it as its selection (when it is one of its items),
    /// and any other object gets the characters as an OnInput message. False when the object can't be touched.
    /// </summary>
    public static bool Type(GameObject go, string text)
    {
        if (!IsTouchable(go))
        {
            return false;
        }
        Select(go);
        UIInput input = go.GetComponent<UIInput>();
        if (input != null)
        {
            input.text = text;
            return true;
        }
        UIPopupList popup = go.GetComponent<UIPopupList>();
        if (popup != null)
        {
            if (text == null || !popup.items.Contains(text))
            {
                return false;
            }
            popup.selection = text;
            return true;
        }
        go.SendMessage("OnInput", text ?? "", SendMessageOptions.DontRequireReceiver);
        return true;
    }
}

/// <summary>Base of the tweens: runs from 0 to 1 over duration (after delay), then calls onFinished.</summary>
public abstract class UITweener : MonoBehaviour
{
    public enum Method
    {
        Linear,
        EaseIn,
        EaseOut,
        EaseInOut,
    }

    public enum Style
    {
        Once,
        Loop,
        PingPong,
    }

    public delegate void OnFinished(UITweener tween);

    public Method method = Method.Linear;
    public Style style = Style.Once;
    public float duration = 1f;
    public float delay = 0f;
    public OnFinished onFinished;
    /// <summary>Gets callWhenFinished(this tween) when a Once tween ends.</summary>
    public GameObject eventReceiver;
    public string callWhenFinished;

    float mFactor = 0f;
    float mDirection = 1f;
    float mDelayLeft;
    bool mStarted;

    public float tweenFactor
    {
        get { return mFactor; }
    }

    void Update()
    {
        float delta = Time.deltaTime;
        if (!mStarted)
        {
            mStarted = true;
            mDelayLeft = delay;
        }
        if (mDelayLeft > 0f)
        {
            mDelayLeft -= delta;
            if (mDelayLeft > 0f)
            {
                return;
            }
            delta = -mDelayLeft;
        }

        float step = duration > 0f ? delta / duration : 1000f;
        mFactor += step * mDirection;
        bool finished = false;
        if (style == Style.Loop)
        {
            if (mFactor > 1f)
            {
                mFactor -= Mathf.Floor(mFactor);
            }
        }
        else if (style == Style.PingPong)
        {
            if (mFactor > 1f)
            {
                mFactor = 1f - (mFactor - 1f);
                mDirection = -1f;
            }
            else if (mFactor < 0f)
            {
                mFactor = -mFactor;
                mDirection = 1f;
            }
            mFactor = Mathf.Clamp01(mFactor);
        }
        else if (mFactor >= 1f || mFactor <= 0f)
        {
            mFactor = Mathf.Clamp01(mFactor);
            finished = true;
        }

        Sample(mFactor, finished);

        if (finished)
        {
            enabled = false;
            if (onFinished != null)
            {
                onFinished(this);
            }
            if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
            {
                eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    /// <summary>Applies the eased factor.</summary>
    void Sample(float factor, bool isFinished)
    {
        float val = Mathf.Clamp01(factor);
        switch (method)
        {
            case Method.EaseIn:
                val = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - val));
                break;
            case Method.EaseOut:
                val = Mathf.Sin(0.5f * Mathf.PI * val);
                break;
            case Method.EaseInOut:
                val = val - Mathf.Sin(val * 2f * Mathf.PI) / (2f * Mathf.PI);
                break;
        }
        OnUpdate(val, isFinished);
    }

    protected abstract void OnUpdate(float factor, bool isFinished);

    /// <summary>The object's tween of that kind (added when missing), restarted from 0 forwards, Once.</summary>
    public static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = go.GetComponent<T>();
        if (comp == null)
        {
            comp = go.AddComponent<T>();
        }
        comp.mStarted = false;
        comp.mFactor = 0f;
        comp.mDirection = 1f;
        comp.duration = duration;
        comp.style = Style.Once;
        comp.enabled = true;
        return comp;
    }

    /// <summary>A tween of no duration jumps to its end at once and stays off.</summary>
    protected void FinishNowIfInstant(float duration)
    {
        if (duration <= 0f)
        {
            Sample(1f, true);
            enabled = false;
        }
    }
}

/// <summary>Tweens the local position.</summary>
public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    public Vector3 position
    {
        get { return transform.localPosition; }
        set { transform.localPosition = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        position = from * (1f - factor) + to * factor;
    }

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        TweenPosition comp = Begin<TweenPosition>(go, duration);
        comp.from = comp.position;
        comp.to = pos;
        comp.FinishNowIfInstant(duration);
        return comp;
    }
}

/// <summary>Tweens the local scale.</summary>
public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    public Vector3 scale
    {
        get { return transform.localScale; }
        set { transform.localScale = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        scale = from * (1f - factor) + to * factor;
    }

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        TweenScale comp = Begin<TweenScale>(go, duration);
        comp.from = comp.scale;
        comp.to = scale;
        comp.FinishNowIfInstant(duration);
        return comp;
    }
}

/// <summary>Tweens the alpha of the object's widget (or else its panel).</summary>
public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    public float alpha
    {
        get
        {
            UIWidget w = GetComponent<UIWidget>();
            if (w != null)
            {
                return w.alpha;
            }
            UIPanel p = GetComponent<UIPanel>();
            return p != null ? p.alpha : 1f;
        }
        set
        {
            UIWidget w = GetComponent<UIWidget>();
            if (w != null)
            {
                w.alpha = value;
                return;
            }
            UIPanel p = GetComponent<UIPanel>();
            if (p != null)
            {
                p.alpha = value;
            }
        }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        alpha = Mathf.Lerp(from, to, factor);
    }

    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        TweenAlpha comp = Begin<TweenAlpha>(go, duration);
        comp.from = comp.alpha;
        comp.to = alpha;
        comp.FinishNowIfInstant(duration);
        return comp;
    }
}

/// <summary>Helpers for building and switching UI objects.</summary>
public static class NGUITools
{
    /// <summary>A new empty child of the parent, at its origin, on its layer.</summary>
    public static GameObject AddChild(GameObject parent)
    {
        GameObject go = new GameObject();
        Attach(parent, go);
        return go;
    }

    /// <summary>A copy of the prefab made a child of the parent, at its origin with scale one, on its layer.</summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        if (prefab == null)
        {
            return null;
        }
        GameObject go = UnityEngine.Object.Instantiate(prefab) as GameObject;
        Attach(parent, go);
        return go;
    }

    static void Attach(GameObject parent, GameObject go)
    {
        if (go == null || parent == null)
        {
            return;
        }
        Transform t = go.transform;
        t.parent = parent.transform;
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
        go.layer = parent.layer;
    }

    /// <summary>A new child holding a widget of that type, drawn above the parent's other widgets.</summary>
    public static T AddWidget<T>(GameObject go) where T : UIWidget
    {
        int depth = CalculateNextDepth(go);
        GameObject child = AddChild(go);
        child.name = typeof(T).Name;
        T widget = child.AddComponent<T>();
        widget.depth = depth;
        return widget;
    }

    /// <summary>A new sprite child showing that sprite of the atlas.</summary>
    public static UISprite AddSprite(GameObject go, UIAtlas atlas, string spriteName)
    {
        UISprite sprite = AddWidget<UISprite>(go);
        sprite.atlas = atlas;
        sprite.spriteName = spriteName;
        return sprite;
    }

    /// <summary>A box collider on the object covering its widgets (in its local space), added when missing.</summary>
    public static BoxCollider AddWidgetCollider(GameObject go)
    {
        if (go == null)
        {
            return null;
        }
        BoxCollider box = go.GetComponent<BoxCollider>();
        if (box == null)
        {
            box = go.AddComponent<BoxCollider>();
        }
        Transform self = go.transform;
        bool any = false;
        Vector3 min = Vector3.zero;
        Vector3 max = Vector3.zero;
        foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>())
        {
            Vector3 lmin, lmax;
            w.LocalCorners(out lmin, out lmax);
            Vector3 a = self.InverseTransformPoint(w.cachedTransform.TransformPoint(lmin));
            Vector3 b = self.InverseTransformPoint(w.cachedTransform.TransformPoint(lmax));
            Vector3 wmin = Vector3.Min(a, b);
            Vector3 wmax = Vector3.Max(a, b);
            if (!any)
            {
                min = wmin;
                max = wmax;
                any = true;
            }
            else
            {
                min = Vector3.Min(min, wmin);
                max = Vector3.Max(max, wmax);
            }
        }
        if (any)
        {
            box.center = (min + max) * 0.5f;
            Vector3 size = max - min;
            size.z = 0f;
            box.size = size;
        }
        return box;
    }

    /// <summary>
    /// Turns the object on or off together with everything under it (so a shown panel shows all of
    /// its parts).
    /// </summary>
    public static void SetActive(GameObject go, bool state)
    {
        if (go == null)
        {
            return;
        }
        if (state)
        {
            go.SetActive(true);
            SetChildrenActive(go.transform, true);
        }
        else
        {
            SetChildrenActive(go.transform, false);
            go.SetActive(false);
        }
    }

    static void SetChildrenActive(Transform t, bool state)
    {
        for (int i = 0; i < t.childCount; ++i)
        {
            Transform child = t.GetChild(i);
            child.gameObject.SetActive(state);
            SetChildrenActive(child, state);
        }
    }

    /// <summary>Reads the colour written as six hex digits rrggbb at the offset; white when they aren't hex.</summary>
    public static Color ParseColor(string text, int offset)
    {
        if (text == null || offset < 0 || text.Length < offset + 6)
        {
            return Color.white;
        }
        int r = HexByte(text, offset);
        int g = HexByte(text, offset + 2);
        int b = HexByte(text, offset + 4);
        if (r < 0 || g < 0 || b < 0)
        {
            return Color.white;
        }
        return new Color(r / 255f, g / 255f, b / 255f, 1f);
    }

    static int HexByte(string text, int at)
    {
        int hi = HexDigit(text[at]);
        int lo = HexDigit(text[at + 1]);
        return hi < 0 || lo < 0 ? -1 : (hi << 4) | lo;
    }

    static int HexDigit(char c)
    {
        if (c >= '0' && c <= '9') return c - '0';
        if (c >= 'a' && c <= 'f') return c - 'a' + 10;
        if (c >= 'A' && c <= 'F') return c - 'A' + 10;
        return -1;
    }

    /// <summary>The text without colour codes [rrggbb] and [-].</summary>
    internal static string StripColorCodes(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return "";
        }
        System.Text.StringBuilder sb = new System.Text.StringBuilder(text.Length);
        for (int i = 0; i < text.Length; ++i)
        {
            char c = text[i];
            if (c == '[')
            {
                if (i + 2 < text.Length && text[i + 1] == '-' && text[i + 2] == ']')
                {
                    i += 2;
                    continue;
                }
                if (i + 7 < text.Length && text[i + 7] == ']' && HexByte(text, i + 1) >= 0 && HexByte(text, i + 3) >= 0 && HexByte(text, i + 5) >= 0)
                {
                    i += 7;
                    continue;
                }
            }
            sb.Append(c);
        }
        return sb.ToString();
    }

    /// <summary>The nearest component of that type on the object or above it.</summary>
    internal static T FindInParents<T>(GameObject go) where T : Component
    {
        for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
        {
            T comp = t.GetComponent<T>();
            if (comp != null)
            {
                return comp;
            }
        }
        return null;
    }

    /// <summary>One more than the highest widget depth under the object.</summary>
    static int CalculateNextDepth(GameObject go)
    {
        int depth = -1;
        if (go != null)
        {
            foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>(true))
            {
                depth = Mathf.Max(depth, w.depth);
            }
        }
        return depth + 1;
    }
}
