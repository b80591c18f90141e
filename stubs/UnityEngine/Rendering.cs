// Stand-in for Unity's rendering and asset types (UnityEngine): renderers, materials, sprites, textures,
// cameras, text assets and asset bundles hold their values (a texture holds its pixels); nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        [NonSerialized] Dictionary<string, Color> colors = new Dictionary<string, Color> { ["_Color"] = Color.white };

        public Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            colors = new Dictionary<string, Color>(source.colors);
        }

        public Color GetColor(string propertyName) => colors.TryGetValue(propertyName, out Color c) ? c : default;
        public void SetColor(string propertyName, Color value) => colors[propertyName] = value;
    }

    public class Renderer : Component
    {
        Material shared;
        // Instantiate leaves this false, so a clone makes its own copy on its first read of material.
        [NonSerialized] bool ownsMaterial;

        public Material sharedMaterial
        {
            get => shared;
            set
            {
                shared = value;
                ownsMaterial = false;
            }
        }

        // The first read gives this renderer its own copy of the shared material.
        public Material material
        {
            get
            {
                if (!ownsMaterial)
                {
                    shared = shared != null ? new Material(shared) { name = shared.name + " (Instance)" } : new Material();
                    ownsMaterial = true;
                }
                return shared;
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[0];

        public int positionCount
        {
            get => positions.Length;
            set => Array.Resize(ref positions, Math.Max(value, 0));
        }

        public void SetPosition(int index, Vector3 position) => positions[index] = position;
    }

    public class Texture2D : Object
    {
        readonly int w, h;
        readonly Color[] pixels;

        // New textures are readable and clear; Apply(false, true) makes one unreadable.
        public Texture2D(int width, int height)
        {
            w = width;
            h = height;
            pixels = new Color[width * height];
        }

        public int width => w;
        public int height => h;
        public bool isReadable { get; private set; } = true;

        void CheckReadable()
        {
            if (!isReadable)
            {
                throw new UnityException("Texture '" + name + "' is not readable, the texture memory can not be accessed from scripts.");
            }
        }

        public void SetPixel(int x, int y, Color color)
        {
            CheckReadable();
            pixels[y * w + x] = color;
        }

        public Color GetPixel(int x, int y)
        {
            CheckReadable();
            return pixels[Wrap(y, h) * w + Wrap(x, w)];
        }

        public Color32[] GetPixels32()
        {
            CheckReadable();
            return Array.ConvertAll(pixels, c => (Color32)c);
        }

        // u, v in 0..1 across the texture, repeat wrapping, as Unity samples with pixel centres at (i + 0.5) / size.
        public Color GetPixelBilinear(float u, float v)
        {
            float x = u * w - 0.5f, y = v * h - 0.5f;
            int x0 = (int)Math.Floor(x), y0 = (int)Math.Floor(y);
            float fx = x - x0, fy = y - y0;
            Color bottom = Color.Lerp(GetPixel(x0, y0), GetPixel(x0 + 1, y0), fx);
            Color top = Color.Lerp(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), fx);
            return Color.Lerp(bottom, top, fy);
        }

        public void Apply(bool updateMipmaps, bool makeNoLongerReadable)
        {
            if (makeNoLongerReadable)
            {
                isReadable = false;
            }
        }

        static int Wrap(int i, int size) => ((i % size) + size) % size;
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        // The pivot is not kept: nothing reads it.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect };
        }
    }

    public class Camera : Behaviour
    {
        public int cullingMask { get; set; } = -1;
    }

    // No input module raycasts, so nothing calls the filter through this interface.
    public interface ICanvasRaycastFilter
    {
    }

    public static class RectTransformUtility
    {
        // There is no projection: a screen point is a point on the canvas plane (x, y), whatever the camera.
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 p = rect.InverseTransformPoint(new Vector3(screenPoint.x, screenPoint.y, rect.position.z));
            localPoint = new Vector2(p.x, p.y);
            return true;
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; }
    }

    public class AssetBundle : Object
    {
        readonly Dictionary<string, Object> assets;

        internal AssetBundle(Dictionary<string, Object> assets)
        {
            this.assets = new Dictionary<string, Object>(assets, StringComparer.OrdinalIgnoreCase);
        }

        // By asset name (case-insensitive); null if the bundle has none of that name and type.
        public T LoadAsset<T>(string name) where T : Object
        {
            return assets.TryGetValue(name, out Object o) ? o as T : null;
        }
    }
}
