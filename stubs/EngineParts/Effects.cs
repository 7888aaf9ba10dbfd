// Stand-in for UnityEngine ParticleSystem, Animator and Light (state only, nothing drawn), not the real engine.
using System.Collections.Generic;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        // Like Unity's module structs: a view onto its ParticleSystem.
        public struct TextureSheetAnimationModule
        {
            private readonly ParticleSystem system;
            internal TextureSheetAnimationModule(ParticleSystem system) { this.system = system; }
            public void SetSprite(int index, Sprite sprite)
            {
                while (system.sheetSprites.Count <= index) system.sheetSprites.Add(null);
                system.sheetSprites[index] = sprite;
            }
        }

        private List<Sprite> sheetSprites = new List<Sprite>();
        private float playTime;
        public float duration { get; set; } = 1f;
        public bool loop { get; set; }
        public Color startColor { get; set; } = Color.white;
        public bool isPlaying { get; private set; }
        public TextureSheetAnimationModule textureSheetAnimation => new TextureSheetAnimationModule(this);

        public void Play() { isPlaying = true; playTime = 0; }

        // A burst plays for `duration` seconds unless it loops.
        private void Update()
        {
            if (!isPlaying || loop) return;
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
