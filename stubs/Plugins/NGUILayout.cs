// Stand-in for NGUI layout and helpers: NGUITools, NGUIMath, UIGrid, UIScrollView, UIWidgetContainer, UIKeyNavigation,
// UIDragDropItem, UICamera, UIButtonColor, and the NGUI example inventory (InvBaseItem, InvGameItem, UIItemSlot, InvAttachmentPoint).
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
    public static float soundVolume = 1f;

    public static void SetActive(GameObject go, bool state) { if (go != null) go.SetActive(state); }
    public static bool GetActive(Behaviour mb) => mb != null && mb.enabled && mb.gameObject.activeInHierarchy;
    public static bool GetActive(GameObject go) => go != null && go.activeInHierarchy;
    public static void SetDirty(Object obj) { }
    public static int RandomRange(int min, int max) => min == max ? min : Random.Range(min, max + 1);
    public static void Destroy(Object obj) { if (obj != null) Object.Destroy(obj); }

    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = (GameObject)Object.Instantiate(prefab);
        if (parent != null)
        {
            Transform t = go.transform;
            t.parent = parent.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    public static T FindInParents<T>(GameObject go) where T : Component
    {
        for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
        {
            T comp = t.GetComponent<T>();
            if (comp != null) return comp;
        }
        return null;
    }

    public static T[] FindActive<T>() where T : Component { return Object.FindObjectsOfType<T>(); }

    /// <summary>
    /// Always Camera.main here, whatever the layer, unlike NGUI, which looks for a camera whose
    /// culling mask includes that layer; the result is null when no camera is tagged MainCamera.
    /// </summary>
    public static Camera FindCameraForLayer(int layer) => Camera.main;

    public static bool IsChild(Transform parent, Transform child)
    {
        if (parent == null || child == null) return false;
        for (; child != null; child = child.parent) if (child == parent) return true;
        return false;
    }
}

public static class NGUIMath
{
    public static Vector2 GetPivotOffset(UIWidget.Pivot pv)
    {
        int i = (int)pv;
        return new Vector2(i % 3 * 0.5f, 1f - i / 3 * 0.5f);
    }

    public static Bounds CalculateRelativeWidgetBounds(Transform trans) => CalculateRelativeWidgetBounds(trans, trans, false, true);
    public static Bounds CalculateRelativeWidgetBounds(Transform trans, bool considerInactive) => CalculateRelativeWidgetBounds(trans, trans, considerInactive, true);

    // Widgets under content (or on it only), as rectangles in the space of relativeTo (positions summed up the hierarchy).
    public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content, bool considerInactive, bool considerChildren)
    {
        Bounds b = new Bounds();
        if (content == null) return b;
        bool any = false;
        UIWidget[] widgets = considerChildren ? content.GetComponentsInChildren<UIWidget>() : content.GetComponents<UIWidget>();
        foreach (UIWidget w in widgets)
        {
            if (!considerInactive && !w.gameObject.activeInHierarchy) continue;
            Vector2 po = GetPivotOffset(w.pivot);
            Vector3 p = Vector3.zero;
            // Rotation and scale along the path are ignored, so rotated or scaled parents give
            // other bounds than NGUI, which carries each widget's corners through the full
            // transforms.
            for (Transform t = w.transform; t != null && t != relativeTo; t = t.parent) p += t.localPosition;
            Vector3 min = new Vector3(p.x - po.x * w.width, p.y - po.y * w.height, 0f);
            Vector3 max = new Vector3(min.x + w.width, min.y + w.height, 0f);
            if (!any) { b = new Bounds(); b.min = min; b.max = max; any = true; }
            else { b.Encapsulate(min); b.Encapsulate(max); }
        }
        return b;
    }
}

public class UIGrid : MonoBehaviour
{
    public float cellWidth = 200f, cellHeight = 200f;
    public int maxPerLine;
    public System.Comparison<Transform> onCustomSort;
    public System.Comparison<Transform> CustomSort { get => onCustomSort; set => onCustomSort = value; }

    public static int SortByName(Transform a, Transform b) => string.Compare(a.name, b.name);
    public static int SortHorizontal(Transform a, Transform b) => a.localPosition.x.CompareTo(b.localPosition.x);
    public static int SortVertical(Transform a, Transform b) => b.localPosition.y.CompareTo(a.localPosition.y);

    // Lays out the (active) children left to right, top to bottom; maxPerLine 0 keeps one row.
    public void Reposition()
    {
        List<Transform> list = new List<Transform>();
        Transform tr = transform;
        for (int i = 0; i < tr.childCount; i++)
        {
            Transform t = tr.GetChild(i);
            if (t.gameObject.activeSelf) list.Add(t);
        }
        if (onCustomSort != null) list.Sort(onCustomSort);
        for (int i = 0; i < list.Count; i++)
        {
            int x = maxPerLine > 0 ? i % maxPerLine : i, y = maxPerLine > 0 ? i / maxPerLine : 0;
            list[i].localPosition = new Vector3(cellWidth * x, -cellHeight * y, list[i].localPosition.z);
        }
    }
}

public class UIScrollView : MonoBehaviour
{
    Vector3 mStart;
    bool mHasStart;
    void Awake() { mStart = transform.localPosition; mHasStart = true; }
    /// <summary>
    /// Returns to the position recorded in Awake; NGUI's ResetPosition instead scrolls the content
    /// back to its top-left start.
    /// </summary>
    public void ResetPosition() { if (mHasStart) transform.localPosition = mStart; }
    /// <summary>
    /// Does nothing here; NGUI's UIScrollView updates its attached scroll bars to the content
    /// bounds.
    /// </summary>
    public void UpdateScrollbars(bool recalculateBounds) { }
}

public class UIWidgetContainer : MonoBehaviour
{
    public void SetEnabled(bool state) { enabled = state; }
    public void SetActiveState(bool state) { gameObject.SetActive(state); }
}

public class UIKeyNavigation : MonoBehaviour
{
    public GameObject onUp, onDown, onLeft, onRight, onClick;
    protected virtual void OnEnable() { }
}

public class UIDragDropItem : MonoBehaviour
{
    protected virtual void OnDragDropRelease(GameObject surface) { }
}

public class UICamera : MonoBehaviour
{
    public enum ClickNotification { None }
    public struct RaycastInfo { public Vector3 normal; }
    public class MouseOrTouch
    {
        public Vector2 pos;
        public GameObject pressed;
        public ClickNotification clickNotification;
    }
    public static MouseOrTouch currentTouch = new MouseOrTouch();
    public static Vector3 lastWorldPosition;
    public static RaycastInfo lastHit;
    public static GameObject hoveredObject;
    public bool useMouse = true, useTouch = true;
    public static bool IsHighlighted(GameObject go) => go != null && hoveredObject == go;
}

public class UIButtonColor : MonoBehaviour
{
    public enum State { Normal, Hover, Pressed, Disabled }

    [System.NonSerialized] protected bool mInit;
    [System.NonSerialized] protected State mState = State.Normal;
    [System.NonSerialized] protected UIWidget mWidget;

    public State state { get => mState; set => SetState(value, false); }
    public virtual bool IsEnabled { get => enabled; set => enabled = value; }

    protected virtual void OnInit()
    {
        mInit = true;
        mWidget = GetComponent<UIWidget>();
    }
    protected virtual void OnEnable() { if (mInit) OnHover(UICamera.IsHighlighted(gameObject)); }
    protected virtual void OnHover(bool isOver) { if (IsEnabled) { if (!mInit) OnInit(); SetState(isOver ? State.Hover : State.Normal, false); } }
    protected virtual void OnDragOver() { if (IsEnabled) SetState(State.Pressed, false); }
    protected virtual void OnDragOut() { if (IsEnabled) SetState(State.Normal, false); }
    public virtual void SetState(State state, bool instant)
    {
        if (!mInit) OnInit();
        // Only records the state; NGUI's UIButtonColor also tweens the target widget to the color
        // set for that state.
        mState = state;
    }
}

public class InvBaseItem
{
    public enum EquipSlot { None }
    public int id16;
    public string name;
    public EquipSlot slot = EquipSlot.None;
    public int minItemLevel = 1, maxItemLevel = 50;
    public GameObject attachment;
    public Color color = Color.white;
}

public class InvGameItem
{
    public enum ItemQuality { }
    public ItemQuality quality;
    public int itemLevel = 1;
    public readonly int id;
    public readonly InvBaseItem baseItem;
    public InvGameItem(int id, InvBaseItem bi) { this.id = id; baseItem = bi; }
}

public class InvAttachmentPoint : MonoBehaviour
{
    public InvBaseItem.EquipSlot slot;
    GameObject mChild;
    public GameObject Attach(GameObject prefab)
    {
        // Replaces the child on every call, even for the prefab already attached, whereas NGUI's
        // example keeps the existing child when the prefab is unchanged.
        if (mChild != null) Object.Destroy(mChild);
        mChild = prefab != null ? NGUITools.AddChild(gameObject, prefab) : null;
        return mChild;
    }
}

public abstract class UIItemSlot : MonoBehaviour
{
    protected abstract InvGameItem CurrentItem { get; }
    protected abstract InvGameItem Replace(InvGameItem item);
}
