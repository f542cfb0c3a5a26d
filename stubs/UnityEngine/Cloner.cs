// Stand-in for Unity's Instantiate: copies an object tree, each component a new instance of its type taking the
// serialized state of the original (public fields and [SerializeField] ones, lists, arrays and plain classes of
// them), with references to objects inside the copied tree pointed at the copies. Other private fields keep the
// values a new instance starts with, as in Unity. The engine's own components copy their whole state.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Builds the whole copied tree first, recording each original-to-copy pair in the map, and
    /// only then fills each component's fields, so that a field referring to any object in the tree
    /// can be pointed at its copy.
    /// </summary>
    internal sealed class Cloner
    {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        const int MaxDepth = 7;   // Unity's limit for nested plain classes
        static readonly Assembly engine = typeof(Object).Assembly;

        readonly Dictionary<Object, Object> map = new Dictionary<Object, Object>();

        internal static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Cloner cloner = new Cloner();
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject copy = cloner.CopyTree(source, null, pairs);
            foreach (KeyValuePair<Component, Component> p in pairs)
                p.Value.CopyStateFrom(p.Key, cloner);

            copy.name = source.name + "(Clone)";
            Transform t = copy.transform;
            t.localPosition = position;
            t.localRotation = rotation;
            Engine.FinishBuilding(new[] { copy });
            return cloner.map[original];
        }

        GameObject CopyTree(GameObject source, Transform parent, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject go = new GameObject(source.name, true);
            go.m_Building = true;
            go.m_ActiveSelf = source.m_ActiveSelf;
            go.layer = source.layer;
            go.tag = source.tag;
            go.transform.SetParentRaw(parent);
            map[source] = go;
            map[source.transform] = go.transform;
            pairs.Add(new KeyValuePair<Component, Component>(source.transform, go.transform));
            foreach (Component c in source.m_Components)
            {
                if (c is Transform) continue;
                Component copy = go.AddComponent(c.GetType());
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (Transform child in source.transform.m_Children)
                CopyTree(child.m_GameObject, go.transform, pairs);
            return go;
        }

        // An object of the copied tree maps to its copy; anything else stays as it is.
        internal Object Map(Object o)
        {
            Object copy;
            return !ReferenceEquals(o, null) && map.TryGetValue(o, out copy) ? copy : o;
        }

        // Copies the fields of a component: every field for the engine's own types, the serialized ones for scripts.
        internal void CopyFields(Component source, Component target)
        {
            Behaviour sb = source as Behaviour;
            if (sb != null) ((Behaviour)target).m_Enabled = sb.m_Enabled;
            for (Type t = source.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool engineType = t.Assembly == engine;
                foreach (FieldInfo f in t.GetFields(Declared))
                {
                    if (f.IsInitOnly) continue;
                    if (!engineType && !IsSerialized(f)) continue;
                    if (!IsSerializable(f.FieldType, 0)) continue;
                    f.SetValue(target, CopyValue(f.GetValue(source), 0));
                }
            }
        }

        // Unity's rule: public or [SerializeField], not [NonSerialized]; the hidden field of a public auto-property
        // counts as public.
        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            if (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) return true;
            // Unity does not serialize the backing field of an auto-property unless it is marked
            // [field: SerializeField]; this stub copies that field for any auto-property with both
            // a getter and a setter.
            if (f.Name.StartsWith("<") && f.Name.EndsWith(">k__BackingField"))
            {
                PropertyInfo p = f.DeclaringType.GetProperty(f.Name.Substring(1, f.Name.IndexOf('>') - 1), Declared);
                return p != null && p.GetGetMethod() != null && p.GetSetMethod() != null;
            }
            return false;
        }

        static bool IsSerializable(Type t, int depth)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsElement(t.GetElementType(), depth);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsElement(t.GetGenericArguments()[0], depth);
            return IsPlainClass(t) && depth < MaxDepth;
        }

        static bool IsElement(Type t, int depth)
        {
            if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))) return false;
            return IsSerializable(t, depth);
        }

        static bool IsPlainClass(Type t)
        {
            // Unity serializes a plain class only when it is marked [Serializable]; this check
            // never looks for that attribute, so any such class with a parameterless constructor
            // is copied.
            return t.IsClass && !t.IsAbstract && !t.IsGenericType && !typeof(Delegate).IsAssignableFrom(t) && !typeof(Object).IsAssignableFrom(t)
                && t.Assembly != typeof(object).Assembly && (t.Namespace == null || !t.Namespace.StartsWith("System"))
                && t.GetConstructor(Declared, null, Type.EmptyTypes, null) != null;
        }

        object CopyValue(object value, int depth)
        {
            // A null plain-class field stays null in the copy here, whereas Unity's copy gives
            // that field a new default instance.
            if (value == null) return null;
            if (value is Object) return Map((Object)value);
            Type t = value.GetType();
            if (t.IsValueType || t == typeof(string)) return value;
            if (t.IsArray)
            {
                Array src = (Array)value;
                Array dst = Array.CreateInstance(t.GetElementType(), src.Length);
                for (int i = 0; i < src.Length; i++) dst.SetValue(CopyValue(src.GetValue(i), depth), i);
                return dst;
            }
            if (value is IList && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList src = (IList)value;
                IList dst = (IList)Activator.CreateInstance(t);
                foreach (object item in src) dst.Add(CopyValue(item, depth));
                return dst;
            }
            if (!IsPlainClass(t) || depth + 1 >= MaxDepth) return null;
            object copy = Activator.CreateInstance(t, true);
            for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
            {
                foreach (FieldInfo f in bt.GetFields(Declared))
                {
                    if (f.IsInitOnly || !IsSerialized(f) || !IsSerializable(f.FieldType, depth + 1)) continue;
                    f.SetValue(copy, CopyValue(f.GetValue(value), depth + 1));
                }
            }
            return copy;
        }
    }
}
