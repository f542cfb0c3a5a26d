// Stand-in for Unity's prefab and scene files: reads the project's JSON form of them. An object has "name",
// "active", "layer" (else its parent's), "tag", "position" / "rotation" (euler) / "scale" (local), "components"
// (type name -> public fields or settable properties) and "children". A scene file's root is not made itself:
// its children become the scene's root objects. A reference to a GameObject, Transform or component is a path
// of names from the root ("." = the prefab's root), or else the Resources path of a prefab; an asset field
// (Material, Texture, Mesh, TextAsset, AudioClip) takes a Resources path.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    internal sealed class PrefabReader
    {
        static readonly JsonDocumentOptions options = new JsonDocumentOptions
        {
            AllowTrailingCommas = true,
            CommentHandling = JsonCommentHandling.Skip
        };
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<string, Type> componentTypes = new Dictionary<string, Type>();

        readonly string file;
        readonly bool live;
        GameObject root;                                   // a prefab's root
        readonly List<GameObject> tops = new List<GameObject>();   // a scene's root objects
        readonly List<KeyValuePair<object, JsonElement>> fields = new List<KeyValuePair<object, JsonElement>>();

        PrefabReader(string file, bool live)
        {
            this.file = file;
            this.live = live;
        }

        // A prefab asset: not live, so it gets no messages and is not among the scene's objects.
        internal static GameObject LoadPrefab(string file, string defaultName)
        {
            PrefabReader reader = new PrefabReader(file, false);
            using (JsonDocument doc = Parse(file))
            {
                reader.root = reader.CreateObject(doc.RootElement, null, 0, defaultName);
                reader.ApplyFields();
            }
            return reader.root;
        }

        // A scene's root objects, live but not yet woken (Engine.FinishBuilding does that).
        internal static List<GameObject> LoadScene(string file)
        {
            PrefabReader reader = new PrefabReader(file, true);
            using (JsonDocument doc = Parse(file))
            {
                JsonElement top = doc.RootElement;
                int layer = 0;
                JsonElement v;
                if (top.ValueKind == JsonValueKind.Object && top.TryGetProperty("layer", out v)) layer = v.GetInt32();
                if (top.ValueKind == JsonValueKind.Object && top.TryGetProperty("children", out v))
                    foreach (JsonElement child in v.EnumerateArray())
                        reader.tops.Add(reader.CreateObject(child, null, layer, "GameObject"));
                reader.ApplyFields();
            }
            return reader.tops;
        }

        static JsonDocument Parse(string file)
        {
            try
            {
                return JsonDocument.Parse(File.ReadAllText(file), options);
            }
            catch (JsonException e)
            {
                throw new FormatException(file + ": " + e.Message, e);
            }
        }

        Exception Error(string message)
        {
            return new FormatException(file + ": " + message);
        }

        GameObject CreateObject(JsonElement e, Transform parent, int parentLayer, string defaultName)
        {
            if (e.ValueKind != JsonValueKind.Object) throw Error("an object must be a JSON object");
            JsonElement v;
            string name = e.TryGetProperty("name", out v) ? v.GetString() : defaultName;
            GameObject go = new GameObject(name, live);
            go.m_Building = live;
            go.transform.SetParentRaw(parent);
            go.layer = parentLayer;
            JsonElement components = default(JsonElement), children = default(JsonElement);
            foreach (JsonProperty p in e.EnumerateObject())
            {
                switch (p.Name)
                {
                    case "name": break;
                    case "active": go.m_ActiveSelf = p.Value.GetBoolean(); break;
                    case "layer": go.layer = p.Value.GetInt32(); break;
                    case "tag": go.tag = p.Value.GetString(); break;
                    case "position": go.transform.localPosition = (Vector3)Convert(p.Value, typeof(Vector3), name + ".position"); break;
                    case "rotation": go.transform.localRotation = (Quaternion)Convert(p.Value, typeof(Quaternion), name + ".rotation"); break;
                    case "scale": go.transform.localScale = (Vector3)Convert(p.Value, typeof(Vector3), name + ".scale"); break;
                    case "components": components = p.Value; break;
                    case "children": children = p.Value; break;
                    default: throw Error("object '" + name + "': unknown key '" + p.Name + "'");
                }
            }
            if (components.ValueKind == JsonValueKind.Object)
            {
                foreach (JsonProperty p in components.EnumerateObject())
                {
                    Type type = ComponentType(p.Name);
                    if (type == null) throw Error("object '" + name + "': no component type named '" + p.Name + "'");
                    Component c = type == typeof(Transform) ? go.transform : go.AddComponent(type);
                    if (p.Value.ValueKind != JsonValueKind.Object) throw Error(name + "/" + p.Name + ": the fields must be a JSON object");
                    fields.Add(new KeyValuePair<object, JsonElement>(c, p.Value));
                }
            }
            if (children.ValueKind == JsonValueKind.Array)
                foreach (JsonElement child in children.EnumerateArray())
                    CreateObject(child, go.transform, go.layer, "GameObject");
            return go;
        }

        // Fields are set once every object exists, so that paths can point anywhere in the tree.
        void ApplyFields()
        {
            for (int i = 0; i < fields.Count; i++)
                SetMembers(fields[i].Key, fields[i].Value);
        }

        void SetMembers(object target, JsonElement obj)
        {
            Type type = target.GetType();
            foreach (JsonProperty p in obj.EnumerateObject())
            {
                string where = (target is Component ? ((Component)target).name + "/" : "") + type.Name + "." + p.Name;
                FieldInfo f;
                PropertyInfo prop;
                FindMember(type, p.Name, out f, out prop);
                if (f != null) f.SetValue(target, Convert(p.Value, f.FieldType, where));
                else if (prop != null) prop.SetValue(target, Convert(p.Value, prop.PropertyType, where));
                else throw Error(where + ": no public field or settable property of that name");
            }
        }

        static void FindMember(Type type, string name, out FieldInfo field, out PropertyInfo property)
        {
            field = null;
            property = null;
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, Declared);
                if (f != null && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
                {
                    field = f;
                    return;
                }
                // Unlike Unity's serializer, which stores only fields, this reader also fills a
                // settable property.
                PropertyInfo p = t.GetProperty(name, Declared);
                if (p != null && p.GetSetMethod() != null && p.GetIndexParameters().Length == 0)
                {
                    property = p;
                    return;
                }
            }
        }

        object Convert(JsonElement v, Type t, string where)
        {
            try
            {
                return ConvertValue(v, t, where);
            }
            catch (Exception e) when (!(e is FormatException))
            {
                throw Error(where + ": " + e.Message);
            }
        }

        object ConvertValue(JsonElement v, Type t, string where)
        {
            if (v.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t == typeof(string))
            {
                if (v.ValueKind != JsonValueKind.String) throw Error(where + ": a string is expected");
                return v.GetString();
            }
            if (t == typeof(bool)) return v.GetBoolean();
            if (t.IsEnum)
                return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString()) : Enum.ToObject(t, v.GetInt64());
            if (t.IsPrimitive)
            {
                if (v.ValueKind != JsonValueKind.Number) throw Error(where + ": a number is expected");
                return System.Convert.ChangeType(v.GetDouble(), t, CultureInfo.InvariantCulture);
            }
            if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t) || t == typeof(Object))
                return Reference(v, t, where);
            if (t == typeof(Shader)) return Shader.Find(v.GetString());
            if (typeof(Object).IsAssignableFrom(t))
            {
                Object asset = Resources.Load(v.GetString());
                if (asset == null || !t.IsInstanceOfType(asset)) throw Error(where + ": no " + t.Name + " at Resources path '" + v.GetString() + "'");
                return asset;
            }
            if (t.IsArray)
            {
                List<object> items = Items(v, t.GetElementType(), where);
                Array a = Array.CreateInstance(t.GetElementType(), items.Count);
                for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
                return a;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(t);
                foreach (object item in Items(v, t.GetGenericArguments()[0], where)) list.Add(item);
                return list;
            }
            if (t.IsValueType && v.ValueKind == JsonValueKind.Array) return FromNumbers(v, t, where);
            // Any class is filled here, whether or not it is marked [Serializable], which Unity's
            // serializer requires of a custom class.
            if (t.IsClass && v.ValueKind == JsonValueKind.Object)
            {
                object instance = Activator.CreateInstance(t, true);
                SetMembers(instance, v);
                return instance;
            }
            throw Error(where + ": cannot make a " + t.Name + " of " + v.GetRawText());
        }

        List<object> Items(JsonElement v, Type elementType, string where)
        {
            if (v.ValueKind != JsonValueKind.Array) throw Error(where + ": a list is expected");
            List<object> items = new List<object>();
            int i = 0;
            foreach (JsonElement item in v.EnumerateArray())
                items.Add(Convert(item, elementType, where + "[" + i++ + "]"));
            return items;
        }

        // [x,y] / [x,y,z] / [x,y,z,w] for vectors, [r,g,b(,a)] for Color, [x,y,z] (euler) or [x,y,z,w] for Quaternion.
        object FromNumbers(JsonElement v, Type t, string where)
        {
            List<float> f = new List<float>();
            foreach (JsonElement n in v.EnumerateArray()) f.Add(n.GetSingle());
            if (t == typeof(Quaternion) && f.Count == 3) return Quaternion.Euler(f[0], f[1], f[2]);
            if (t == typeof(Color) && f.Count == 3) f.Add(1f);
            foreach (ConstructorInfo c in t.GetConstructors())
            {
                ParameterInfo[] ps = c.GetParameters();
                if (ps.Length != f.Count) continue;
                bool allFloat = true;
                foreach (ParameterInfo p in ps) allFloat &= p.ParameterType == typeof(float);
                if (!allFloat) continue;
                object[] args = new object[f.Count];
                for (int i = 0; i < f.Count; i++) args[i] = f[i];
                return c.Invoke(args);
            }
            throw Error(where + ": a " + t.Name + " is not made of " + f.Count + " numbers");
        }

        // A path in the tree (or the Resources path of a prefab) to the object, or to its first component of type t.
        object Reference(JsonElement v, Type t, string where)
        {
            if (v.ValueKind != JsonValueKind.String) throw Error(where + ": a path is expected");
            string path = v.GetString();
            GameObject go = FindInTree(path) ?? Resources.Load(path) as GameObject;
            if (go == null) throw Error(where + ": no object at path '" + path + "'");
            if (t.IsAssignableFrom(typeof(GameObject))) return go;
            foreach (Component c in go.m_Components)
                if (t.IsInstanceOfType(c)) return c;
            throw Error(where + ": the object at '" + path + "' has no " + t.Name);
        }

        GameObject FindInTree(string path)
        {
            if (root != null)
            {
                if (path == ".") return root;
                Transform t = root.transform.Find(path);
                return t != null ? t.gameObject : null;
            }
            int slash = path.IndexOf('/');
            string first = slash < 0 ? path : path.Substring(0, slash);
            foreach (GameObject top in tops)
            {
                if (top.name != first) continue;
                if (slash < 0) return top;
                Transform t = top.transform.Find(path.Substring(slash + 1));
                if (t != null) return t.gameObject;
            }
            return null;
        }

        // A component type by its simple name, across the loaded assemblies that build on the engine.
        internal static Type ComponentType(string name)
        {
            Type type;
            if (componentTypes.TryGetValue(name, out type)) return type;
            foreach (string asm in new[] { "Assembly-CSharp", "NGUI" })
            {
                try { Assembly.Load(asm); }
                catch (IOException) { }
            }
            Assembly engine = typeof(Object).Assembly;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                bool usesEngine = a == engine;
                if (!usesEngine)
                    foreach (AssemblyName r in a.GetReferencedAssemblies())
                        usesEngine |= r.Name == engine.GetName().Name;
                if (!usesEngine) continue;
                Type[] types;
                try { types = a.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types; }
                foreach (Type t in types)
                {
                    if (t == null || t.Name != name || !typeof(Component).IsAssignableFrom(t) || t.IsAbstract) continue;
                    if (type != null && type != t)
                        throw new FormatException("component type name '" + name + "' is ambiguous: " + type.FullName + ", " + t.FullName);
                    type = t;
                }
            }
            if (type != null) componentTypes[name] = type;
            return type;
        }
    }
}
