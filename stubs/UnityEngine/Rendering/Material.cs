// Stand-in for UnityEngine.Material (engine not rebuilt): the colour properties a renderer is drawn with, kept as data.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private const string MainColor = "_Color";

        // Named colours, in the order first set (a list, so that Instantiate copies it).
        [SerializeField] private List<ColorProperty> m_Colors = new List<ColorProperty>();

        /// <summary>Host side: a material with the default shader, whose main colour starts white.</summary>
        public Material()
        {
            name = "";
            SetColor(MainColor, Color.white);
        }

        public void SetColor(string propertyName, Color value)
        {
            int index = m_Colors.FindIndex(p => p.name == propertyName);
            var property = new ColorProperty { name = propertyName, value = value };
            if (index < 0)
                m_Colors.Add(property);
            else
                m_Colors[index] = property;
        }

        /// <summary>The colour last set under that name; a property never set reads as clear black.</summary>
        public Color GetColor(string propertyName)
        {
            int index = m_Colors.FindIndex(p => p.name == propertyName);
            return index < 0 ? Color.clear : m_Colors[index].value;
        }

        private struct ColorProperty
        {
            public string name;
            public Color value;
        }
    }
}
