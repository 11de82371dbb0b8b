using UnityEngine;

/// <summary>
/// 測試 Model
/// </summary>
public class Test : MonoBehaviour {
    // Public Properties
    /// <summary>
    /// 起點
    /// </summary>
    public Vector3 start = Vector3.zero;
    /// <summary>
    /// 終點
    /// </summary>
    public Vector3 end = Vector3.zero;

    // Private Properties
    /// <summary>
    /// 方向
    /// </summary>
    private Vector3 m_direction = Vector3.zero;


    // Private Methods
    /// <summary>
    /// 一開始執行
    /// </summary>
    void Start() {
        // Offset from start to end, applied whole each second, so the move takes about one second.
        m_direction = end - start;
    }

    /// <summary>
    /// 每個畫格執行
    /// </summary>
    void Update () {
        // 還沒移到
        if(end.y < transform.localPosition.y) {
            // Example: y 5 to 0 moves 5 units per second. Only y stops it, so it can overshoot by
            // one frame.
            transform.localPosition += m_direction * Time.deltaTime;
        }
	}
}
