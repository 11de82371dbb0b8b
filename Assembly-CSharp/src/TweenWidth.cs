/*
 * Tweens a UIWidget's width between FromWidth and ToWidth, writing the rounded interpolated value
 * to the widget on each update. The widget is fetched on first use and cached. When RetryLookup is
 * set, each update also marks an enclosing TableLayout for repositioning. Begin starts a tween
 * from the widget's present width, and a non-positive duration jumps straight to the end value.
 */
using UnityEngine;
[AddComponentMenu("NGUI/Tween/Tween Width"), RequireComponent(typeof(UIWidget))]
public class TweenWidth : UITweener {
    /// <summary>
    /// When true, updates mark a parent TableLayout for repositioning; it is reset to false if no
    /// such parent exists, so the search stops.
    /// </summary>
    public bool RetryLookup;
    public int FromWidth = 100;
    public int ToWidth = 100;
    private UIWidget cachedWidget;
    private TableLayout table;
    [ContextMenu("Assume value of 'From'")]
    private void SetCurrentValueToStart() {
        this.CurrentWidth = this.FromWidth;
    }
    protected override void OnUpdate(float a, bool b) {
        // Linear blend, rounded; From 100, To 200, a 0.25 gives 125.
        this.CurrentWidth = Mathf.RoundToInt(this.FromWidth * (1f - a) + this.ToWidth * a);
        if (this.RetryLookup) {
            if (this.table == null) {
                this.table = NGUITools.FindInParents<TableLayout>(base.gameObject);
                if (this.table == null) {
                    this.RetryLookup = false;
                    return;
                }
            }
            this.table.RepositionPending = true;
        }
    }
    public UIWidget Widget {
        get {
            if (cachedWidget == null) {
                cachedWidget = base.GetComponent<UIWidget>();
            }
            return cachedWidget;
        }
    }
    public int CurrentWidth {
        get {
            return Widget.width;
        }
        set {
            Widget.width = value;
        }
    }
    [System.Obsolete("Use 'value' instead")]
    public int LegacyCurrentWidth {
        get {
            return this.CurrentWidth;
        }
        set {
            this.CurrentWidth = value;
        }
    }
    [ContextMenu("Assume value of 'To'")]
    private void SetCurrentValueToEnd() {
        this.CurrentWidth = this.ToWidth;
    }
    [ContextMenu("Set 'To' to current value")]
    public override void SetEndToCurrentValue() {
        this.ToWidth = this.CurrentWidth;
    }
    public static TweenWidth Begin(UIWidget a, float b, int c) {
        TweenWidth e = UITweener.Begin<TweenWidth>(a.gameObject, b);
        // The tween starts from the widget's present width.
        e.FromWidth = a.width;
        e.ToWidth = c;
        // A zero or negative duration applies the end width at once and disables the tweener.
        if (b <= 0f) {
            e.Sample(1f, true);
            e.enabled = false;
        }
        return e;
    }
    [ContextMenu("Set 'From' to current value")]
    public override void SetStartToCurrentValue() {
        this.FromWidth = this.CurrentWidth;
    }
}
