// Stand-in for UnityEngine ParticleSystem, Animator and Light (state only, nothing drawn), not the real engine.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        // Nothing is drawn, so the sheet's sprites are not kept.
        public struct TextureSheetAnimationModule
        {
            public void SetSprite(int index, Sprite sprite) { }
        }

        private float playTime;
        public float duration { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public bool isPlaying { get; private set; }
        public TextureSheetAnimationModule textureSheetAnimation => default;

        public void Play() { isPlaying = true; playTime = 0; }

        // A burst plays for `duration` seconds.
        private void Update()
        {
            if (!isPlaying) return;
            playTime += Time.deltaTime;
            if (playTime >= duration) isPlaying = false;
        }
    }

    public class Animator : Behaviour
    {
        public void Rebind() { }
    }

    public class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;
    }
}
