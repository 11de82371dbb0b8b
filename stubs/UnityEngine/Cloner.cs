// Stands in for the Unity engine: Instantiate's copy and the scene author's wiring of serialized fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    static class Cloner
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly object Skip = new object();

        internal static bool Serialized(FieldInfo f) => (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsNotSerialized && !f.IsInitOnly && !f.IsLiteral;
        internal static bool Engine(Type t) => t.Assembly == typeof(Object).Assembly;
        // Stand-ins' own state (engine and plug-in classes) is copied whole; project classes copy what Unity serializes.
        internal static bool StandIn(Type t) => Engine(t) || t.Assembly.GetName().Name == "Assembly-CSharp-firstpass";
        internal static bool UserSerializable(Type t) => t.IsClass && !Engine(t) && t.IsDefined(typeof(SerializableAttribute), false)
            && !typeof(Delegate).IsAssignableFrom(t) && !(t.Namespace ?? "").StartsWith("System");

        internal static Object Clone(Object original, Transform parent)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                // A shallow copy: reference fields stay shared with the original, unlike Unity,
                // which copies such an asset's serialized data into the new instance.
                var o = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
                o.nm = original.nm + "(Clone)";
                return o;
            }
            var map = new Dictionary<object, object>();
            var root = Tree(src, parent, map);
            foreach (var kv in map.ToArray()) if (kv.Key is Component c && !(c is Transform)) CopyFields(c, (Component)kv.Value, map);
            root.nm = src.nm + "(Clone)";
            if (src.prefab) root.self = true;
            if (parent == null) { root.transform.localPosition = src.transform.position; root.transform.localRotation = src.transform.rotation; }
            foreach (var g in root.Tree(true).ToArray())
                foreach (var m in g.comps.OfType<MonoBehaviour>().ToArray()) { EngineLoop.behaviours.Add(m); m.Activate(); }
            return (Object)map[original];
        }

        static GameObject Tree(GameObject src, Transform parent, Dictionary<object, object> map)
        {
            var g = new GameObject(src.nm) { self = src.self, tag = src.tag, layer = src.layer };
            Transform s = src.transform, t = g.transform;
            t.localPosition = s.localPosition; t.localRotation = s.localRotation; t.localScale = s.localScale;
            t.par = parent;
            parent?.kids.Add(t);
            map[src] = g; map[s] = t;
            foreach (var c in src.comps)
            {
                if (c is Transform) continue;
                var d = (Component)Activator.CreateInstance(c.GetType(), true);
                d.go = g;
                if (c is Behaviour b) ((Behaviour)d).on = b.on;
                g.comps.Add(d);
                map[c] = d;
            }
            foreach (var k in s.kids) Tree(k.go, t, map);
            return g;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (var x = from.GetType(); x != null && x != typeof(Object); x = x.BaseType)
            {
                if (x == typeof(Component) || x == typeof(Behaviour) || x == typeof(MonoBehaviour)) continue;
                bool eng = StandIn(x);
                foreach (var f in x.GetFields(Flags))
                {
                    if (f.IsLiteral || !eng && !Serialized(f)) continue;
                    var v = Copy(f.GetValue(from), map, 0, eng);
                    if (v != Skip) f.SetValue(to, v);
                }
            }
        }

        // share: elements that cannot be copied stay shared (stand-in state) instead of dropping the collection.
        static object Copy(object v, Dictionary<object, object> map, int depth, bool share)
        {
            if (v == null || v is string) return v;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (t.IsValueType) return v;
            if (depth > 6) return Skip;
            if (v is Array a)
            {
                var r = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) { var e = Copy(a.GetValue(i), map, depth + 1, share); if (e == Skip && !share) return Skip; r.SetValue(e == Skip ? a.GetValue(i) : e, i); }
                return r;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var r = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) { var c = Copy(e, map, depth + 1, share); if (c == Skip && !share) return Skip; r.Add(c == Skip ? e : c); }
                return r;
            }
            if (UserSerializable(t))
            {
                bool ctor = t.GetConstructor(Flags & ~BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) != null;
                var r = ctor ? Activator.CreateInstance(t, true) : System.Runtime.Serialization.FormatterServices.GetUninitializedObject(t);
                for (var x = t; x != null && x != typeof(object); x = x.BaseType)
                    foreach (var f in x.GetFields(Flags))
                    {
                        if (f.IsLiteral || ctor && !Serialized(f)) continue;
                        var c = Serialized(f) ? Copy(f.GetValue(v), map, depth + 1, share) : f.GetValue(v);
                        if (c != Skip) f.SetValue(r, c);
                    }
                return r;
            }
            return Skip;
        }
    }

    // Fills still-null serialized fields as a scene author's wiring would: mostly a child named after the field.
    static class Wiring
    {
        [ThreadStatic] static int depth;

        internal static void Wire(Component c)
        {
            if (depth >= 3) return;
            depth++;
            try
            {
                for (var x = c.GetType(); x != null && !Cloner.Engine(x); x = x.BaseType)
                {
                    if (x.Assembly.GetName().Name == "Assembly-CSharp-firstpass") continue;
                    foreach (var f in x.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!Cloner.Serialized(f) || f.GetValue(c) != null) continue;
                        var v = Value(f, c);
                        if (v != null) f.SetValue(c, v);
                    }
                }
            }
            finally { depth--; }
        }

        static object Value(FieldInfo f, Component owner)
        {
            var t = f.FieldType;
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
            // A scene author cannot see hidden fields, and points a project component field at the enclosing object's one.
            bool hidden = f.IsDefined(typeof(HideInInspector), false) || EngineLoop.Unwired.Any(u => u.IsAssignableFrom(t));
            // Unity leaves an unassigned object field null; here a project component is first
            // sought on the owner and its ancestors, and otherwise a child named after the field
            // is made, and it, its Transform or a new component on it becomes the value.
            if (!hidden && (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters
                && t != owner.GetType() && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour)))
            {
                if (t != typeof(GameObject) && !Cloner.StandIn(t))
                    for (var p = owner.transform; p != null; p = p.parent) { var c = p.gameObject.GetComponent(t); if (c != null && c != owner) return c; }
                var g = new GameObject(f.Name);
                g.transform.SetParent(owner.transform, false);
                return t == typeof(GameObject) ? g : t == typeof(Transform) ? g.transform : (object)g.AddComponent(t);
            }
            if (Cloner.UserSerializable(t) && t.GetConstructor(Type.EmptyTypes) != null)
                return Activator.CreateInstance(t);
            return null;
        }
    }
}
