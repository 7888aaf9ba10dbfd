// The host's building blocks: what the Unity editor would hold in scene and prefab files (objects,
// components, Inspector values, blank placeholder art).
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.U2D;

public static class Parts
{
    // Canvases are scaled so that 100 canvas units make one world unit, as a camera canvas would.
    public const float CanvasScale = 0.01f;

    /// <summary>
    /// Builds a bare object with a RectTransform. A null parent leaves it at the root. SetParent
    /// with false keeps the local values, so x and y are offsets in the parent's own units. Scale
    /// is reset to one, and w and h become its sizeDelta.
    /// </summary>
    public static GameObject Node(string name, Transform parent, float x = 0, float y = 0, float w = 100, float h = 100)
    {
        var go = new GameObject(name, typeof(RectTransform));
        var rt = (RectTransform)go.transform;
        if (parent != null) rt.SetParent(parent, false);
        rt.localPosition = new Vector3(x, y, 0);
        rt.localScale = Vector3.one;
        rt.sizeDelta = new Vector2(w, h);
        return go;
    }

    /// <summary>
    /// Sizes the root node to the screen, then shrinks it by CanvasScale, so a 1280-unit-tall
    /// screen spans 12.8 world units.
    /// </summary>
    public static GameObject Canvas(string name)
    {
        var go = Node(name, null, 0, 0, Screen.width, Screen.height);
        go.AddComponent<Canvas>();
        go.transform.localScale = Vector3.one * CanvasScale;
        return go;
    }

    /// <summary>
    /// A null sprite leaves the Image with no art.
    /// </summary>
    public static Image Image(string name, Transform parent, float x = 0, float y = 0, float w = 100, float h = 100, Sprite sprite = null)
    {
        var image = Node(name, parent, x, y, w, h).AddComponent<Image>();
        image.sprite = sprite;
        return image;
    }

    /// <summary>
    /// Every label is a fixed 300 by 60, whatever its text.
    /// </summary>
    public static Text Text(string name, Transform parent, float x = 0, float y = 0, string text = "")
    {
        var label = Node(name, parent, x, y, 300, 60).AddComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// The button sits on its own 200 by 80 Image object rather than on a separate child.
    /// </summary>
    public static Button Button(string name, Transform parent, float x = 0, float y = 0)
    {
        var image = Image(name, parent, x, y, 200, 80);
        return image.gameObject.AddComponent<Button>();
    }

    // A button with a "Value" label, as the price buttons have.
    public static Button ValueButton(string name, Transform parent, float x = 0, float y = 0)
    {
        // The label is a centred child named Value, so it can be found by that name under the
        // button.
        var button = Button(name, parent, x, y);
        Text("Value", button.transform);
        return button;
    }

    public static ParticleSystem Particles(string name, Transform parent, float duration = 1f)
    {
        var ps = Node(name, parent).AddComponent<ParticleSystem>();
        ps.duration = duration;
        return ps;
    }

    /// <summary>
    /// The tag goes on the object itself, and the box size is in that object's local units.
    /// </summary>
    public static BoxCollider2D Collider(GameObject go, string tag, float w, float h)
    {
        go.tag = tag;
        var box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(w, h);
        return box;
    }

    /// <summary>
    /// Builds a blank texture of the truncated size with a centred pivot. The name is set because
    /// code elsewhere reads sprite names.
    /// </summary>
    public static Sprite Sprite(string name, float w, float h)
    {
        var sprite = UnityEngine.Sprite.Create(new Texture2D((int)w, (int)h), new Rect(0, 0, w, h), new Vector2(0.5f, 0.5f));
        sprite.name = name;
        return sprite;
    }

    public static SpriteAtlas Atlas(params Sprite[] sprites)
    {
        var atlas = new SpriteAtlas();
        foreach (var sprite in sprites) atlas.Add(sprite);
        return atlas;
    }

    // The window every popup holds: an Image named Window, with an optional close button.
    public static Transform Window(GameObject popup, bool closeButton)
    {
        // The close button sits at (250, 350), just inside the top-right corner of the 600 by 800
        // window, whose half-size is 300 by 400.
        var window = Image("Window", popup.transform, 0, 0, 600, 800);
        if (closeButton) Button("BtnClose", window.transform, 250, 350);
        return window.transform;
    }

    /// <summary>
    /// Builds a full-screen 720 by 1280 popup under a scene parent. The popup's hasBtnClose matches
    /// whether a close button was actually built.
    /// </summary>
    public static T Popup<T>(string name, Transform parent, bool closeButton) where T : SettingUI
    {
        var go = Node(name, parent, 0, 0, 720, 1280);
        var window = Window(go, closeButton);
        // An inactive window is skipped by the host's drawing walk, so a closed popup neither
        // shows nor covers the controls beneath it.
        window.gameObject.SetActive(false);
        var popup = go.AddComponent<T>();
        popup.hasBtnClose = closeButton;
        popup.windowStartPos = WStartPos.BOTTOM;
        return popup;
    }
}
