using UnityEngine;
using System;
using System.Diagnostics;

public static class DebugLog
{
    public static bool IsDebugBuild
    {
        get
        {
#if UNITY_EDITOR
            return true;
#else
            return UnityEngine.Debug.isDebugBuild;
#endif
        }
    }


    [Conditional("ENABLE_LOG")]
    public static void Log(object v)
    {
        UnityEngine.Debug.Log(v);
    }

    [Conditional("ENABLE_LOG")]
    public static void Log(object v, UnityEngine.Object o)
    {
        UnityEngine.Debug.Log(v, o);
    }

    [Conditional("ENABLE_LOG")]
    public static void LogError(object v)
    {
        UnityEngine.Debug.LogError(v);
    }

    [Conditional("ENABLE_LOG")]
    public static void LogError(object v, UnityEngine.Object o)
    {
        UnityEngine.Debug.LogError(v, o);
    }

    [Conditional("ENABLE_LOG")]
    public static void LogWarning(object v)
    {
        UnityEngine.Debug.LogWarning(v.ToString());
    }

    [Conditional("ENABLE_LOG")]
    public static void LogWarning(object v, UnityEngine.Object o)
    {
        UnityEngine.Debug.LogWarning(v.ToString(), o);
    }

    [Conditional("ENABLE_LOG")]
    public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0.0f, bool depthTest = true)
    {
        UnityEngine.Debug.DrawLine(start, end, color, duration, depthTest);
    }

    [Conditional("ENABLE_LOG")]
    public static void DrawRay(Vector3 start, Vector3 dir, Color color = default(Color), float duration = 0.0f, bool depthTest = true)
    {
        UnityEngine.Debug.DrawRay(start, dir, color, duration, depthTest);
    }

    [Conditional("ENABLE_LOG")]
    public static void Assert(bool condition)
    {
        if (!condition)
        {
            throw new Exception();
        }
    }
}
