// Stand-in for the engine's objects and components: only what src/ calls. It does no drawing,
// and a Transform holds its values as given, with no hierarchy maths.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        // A copy of the GameObject with its components and children, active and in the scene.
        public static T Instantiate<T>(T original) where T : Object => (T)(Object)Copy(original as GameObject, null);

        /// <summary>
        /// Only GameObjects are copied here. Unity's Instantiate also takes a component and returns
        /// the copy's matching component, but here such an argument arrives as null.
        /// </summary>
        static GameObject Copy(GameObject original, Transform parent)
        {
            GameObject g = new GameObject(original.name);
            g.components = original.components.Select(c => (Component)c.MemberwiseClone()).ToList();
            g.components.ForEach(c => c.gameObject = g);
            g.transform.children = new List<Transform>();
            g.transform.parentTransform = null;
            g.transform.parent = parent;
            original.transform.children.ForEach(c => Copy(c.gameObject, g.transform));
            return g;
        }

        public static T FindObjectOfType<T>() where T : Object =>
            PlayerLoop.scene.Where(g => g.active).Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        public bool activeSelf { get; private set; } = true;
        internal bool active => activeSelf && (transform.parent == null || transform.parent.gameObject.active);
        public Transform transform => (Transform)components[0];

        public GameObject(string name)
        {
            this.name = name;
            components.Add(new Transform { gameObject = this });
            PlayerLoop.scene.Add(this);
        }

        /// <summary>
        /// Unity also calls OnEnable or OnDisable on the affected behaviours; here only the flag
        /// changes.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T { gameObject = this };
            if (c is Transform t)
            {
                // A RectTransform takes the Transform's place.
                t.parent = transform.parent;
                transform.children.ToList().ForEach(child => child.parent = t);
                transform.parent = null;
                components[0] = t;
            }
            else
            {
                components.Add(c);
            }
            return c;
        }

        public static GameObject Find(string name) => PlayerLoop.scene.FirstOrDefault(g => g.active && g.name == name);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();

        // Itself, then its children depth first.
        public T GetComponentInChildren<T>() =>
            new[] { GetComponent<T>() }.Concat(transform.children.Select(c => c.GetComponentInChildren<T>()))
                .FirstOrDefault(c => c != null);
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public int childCount => children.Count;

        // A direct child, also when inactive.
        public Transform Find(string name) => children.FirstOrDefault(c => c.gameObject.name == name);
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
    }

    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time) => PlayerLoop.Invoke(this, methodName, time);
    }

    public class Light : Behaviour
    {
        public Color color;
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Unity returns the first enabled camera tagged MainCamera; this stub ignores tags and
        /// takes any Camera on an active object.
        /// </summary>
        public static Camera main => FindObjectOfType<Camera>();
    }

    public class Canvas : Behaviour
    {
        // Nothing is laid out here, so there is nothing to bring up to date.
        public static void ForceUpdateCanvases()
        {
        }
    }

    public class Material : Object
    {
    }

    public class MeshRenderer : Component
    {
        public Material sharedMaterial;
        public bool receiveShadows;
        public Rendering.ShadowCastingMode shadowCastingMode;
    }

    public static class StaticBatchingUtility
    {
        // Nothing is drawn here, so there is nothing to batch.
        public static void Combine(GameObject root)
        {
        }
    }

    public class HideInInspector : Attribute
    {
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off,
        On
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color;
    }
}

namespace TMPro
{
    public class TMP_FontAsset : UnityEngine.Object
    {
    }

    public class TMP_InputField : UnityEngine.Behaviour
    {
        public string text = "";
    }

    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text = "";
        public TMP_FontAsset font;
    }
}
