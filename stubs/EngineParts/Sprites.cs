// Stand-in for UnityEngine Sprite, Texture2D and UnityEngine.U2D.SpriteAtlas (blank, sized), not the real engine.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture2D : Object
    {
        public Texture2D(int width, int height) { }
    }

    public class Sprite : Object
    {
        public Rect rect { get; set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { rect = rect };
        }
    }
}

namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        private readonly List<Sprite> sprites = new List<Sprite>();

        // Stand-in only: the host fills the atlas.
        public void Add(Sprite sprite) { sprites.Add(sprite); }

        public Sprite GetSprite(string name)
        {
            foreach (var s in sprites) if (s != null && s.name == name) return s;
            return null;
        }
    }
}
