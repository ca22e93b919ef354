// Stand-in for UnityEngine.Sprite (engine not rebuilt): a rectangle of a texture, kept as data.
namespace UnityEngine
{
    public class Sprite : Object
    {
        [SerializeField] private Texture2D m_Texture;
        [SerializeField] private Rect m_Rect;
        [SerializeField] private Vector2 m_Pivot;

        internal Sprite()
        {
            name = "";
        }

        /// <summary>A sprite showing <paramref name="rect"/> of the texture around <paramref name="pivot"/>.</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            if (!texture)
            {
                Debug.LogError("Sprite.Create: the texture is null");
                return null;
            }
            var sprite = new Sprite();
            sprite.m_Texture = texture;
            sprite.m_Rect = rect;
            sprite.m_Pivot = pivot;
            return sprite;
        }

        public Texture2D texture
        {
            get { return m_Texture; }
        }
    }
}
