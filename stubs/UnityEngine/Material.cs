// Stand-in for UnityEngine.Material and UnityEngine.Shader: a material keeps its shader and the colours and
// numbers set on it (color is the "_Color" property, as in Unity). Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        Shader m_Shader;
        readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
        readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();

        /// <summary>
        /// Only internal constructors exist here; Unity's Material has public ones that take a
        /// Shader or a Material.
        /// </summary>
        internal Material()
        {
            m_Shader = Shader.Find("Diffuse");
        }

        internal Material(Material source)
        {
            m_Shader = source.m_Shader;
            m_Colors = new Dictionary<string, Color>(source.m_Colors);
            m_Floats = new Dictionary<string, float>(source.m_Floats);
        }

        public Shader shader
        {
            get { return m_Shader; }
            set { m_Shader = value; }
        }

        public Color color
        {
            get
            {
                Color c;
                return m_Colors.TryGetValue("_Color", out c) ? c : Color.white;
            }
            set { m_Colors["_Color"] = value; }
        }

        public void SetColor(string propertyName, Color color)
        {
            m_Colors[propertyName] = color;
        }

        public void SetFloat(string propertyName, float value)
        {
            m_Floats[propertyName] = value;
        }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

        Shader(string name)
        {
            this.name = name;
        }

        // One shader object per name.
        public static Shader Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            Shader s;
            // Any name makes a shader here; Unity's Shader.Find gives null for a shader that does
            // not exist.
            if (!shaders.TryGetValue(name, out s))
            {
                s = new Shader(name);
                shaders[name] = s;
            }
            return s;
        }
    }
}
