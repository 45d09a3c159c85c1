using System;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>Helpers the scene builders share: objects, UI, clips and the scene's wiring.</summary>
    public static class Build
    {
        public static GameObject Obj(string name, GameObject parent, float x = 0, float y = 0, float z = 0)
        {
            GameObject g = new GameObject(name);
            if (parent != null) g.transform.SetParent(parent.transform, false);
            g.transform.localPosition = new Vector3(x, y, z);
            return g;
        }

        /// <summary>A UI object: its transform is a RectTransform.</summary>
        public static GameObject UI(string name, GameObject parent, float x = 0, float y = 0)
        {
            GameObject g = Obj(name, parent);
            g.AddComponent<RectTransform>().anchoredPosition = new Vector2(x, y);
            return g;
        }

        public static Text Label(string name, GameObject parent, string text = "")
        {
            Text t = UI(name, parent).AddComponent<Text>();
            t.text = text;
            return t;
        }

        /// <summary>A label that shows its text in the loaded language (tx_LOC).</summary>
        public static Text Localised(string name, GameObject parent, string msgid)
        {
            Text t = Label(name, parent, msgid);
            t.gameObject.AddComponent<tx_LOC>();
            return t;
        }

        /// <summary>A button with its localised label as child 0; a tap calls each handler in turn.</summary>
        public static Button Button(string name, GameObject parent, string label, params Action[] onClick)
        {
            Button b = UI(name, parent).AddComponent<Button>();
            b.gameObject.AddComponent<Image>();
            Localised(name + "Label", b.gameObject, label);
            foreach (Action a in onClick) b.onClick.AddListener(a);
            return b;
        }

        public static Toggle Toggle(string name, GameObject parent, Action<bool> onValueChanged)
        {
            Toggle t = UI(name, parent).AddComponent<Toggle>();
            t.onValueChanged.AddListener(onValueChanged);
            return t;
        }

        public static GameObject Hidden(GameObject g)
        {
            g.SetActive(false);
            return g;
        }

        public static AudioClip Clip(string name, float length = 0.3f) => new AudioClip(name, length);

        public static Sprite Sprite(string name)
        {
            Texture2D t = new Texture2D(4, 4) { name = name };
            return UnityEngine.Sprite.Create(t, new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
        }

        public static SpriteRenderer SpriteObj(string name, GameObject parent, float x = 0, float y = 0, float z = 0)
        {
            SpriteRenderer r = Obj(name, parent, x, y, z).AddComponent<SpriteRenderer>();
            r.sprite = Sprite(name);
            return r;
        }

        /// <summary>Pointer down and up on the object call these (the scene's event triggers).</summary>
        public static void OnPress(GameObject g, Action down, Action up)
        {
            PointerWiring w = g.AddComponent<PointerWiring>();
            w.down = down;
            w.up = up;
        }

        public static Color Rgb(float r, float g, float b) => new Color(r, g, b);
    }

    /// <summary>The scene's pointer-down and pointer-up triggers on an object.</summary>
    public class PointerWiring : MonoBehaviour
    {
        public Action down, up;

        void OnMouseDown() => down?.Invoke();
        void OnMouseUp() => up?.Invoke();
    }
}
