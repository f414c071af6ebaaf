// Stand-in for the Unity engine's objects and components: no rendering and no audio output,
// only the state that the game's scripts set and read, and the hierarchy a host builds scenes with.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps objects, components and parent links in plain lists. Every new GameObject joins
    /// Runtime.objects and every MonoBehaviour joins Runtime.behaviours, for the frame loop.
    /// </summary>
    public class Object
    {
        public string name;

        public static void Destroy(Object obj)
        {
            // Destroys at once, unlike Unity, which delays destruction until the end of the frame.
            Runtime.Destroy(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject root = target is Component component ? component.gameObject : (GameObject)target;
            while (root.parent != null)
            {
                root = root.parent;
            }
            root.keptOnLoad = true;
        }
    }

    public class GameObject : Object
    {
        public readonly GameObject parent;
        public readonly List<GameObject> children = new List<GameObject>();
        public readonly List<Component> components = new List<Component>();
        public readonly RectTransform transform = new RectTransform();
        internal bool keptOnLoad;

        public GameObject(string name, GameObject parent = null)
        {
            this.name = name;
            this.parent = parent;
            if (parent != null)
            {
                parent.children.Add(this);
            }
            Runtime.objects.Add(this);
        }

        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy
        {
            get { return activeSelf && (parent == null || parent.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            // Only sets the flag, unlike Unity, which also calls OnEnable or OnDisable.
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            // Awake waits for the next frame or scene load, unlike Unity, which calls it inside
            // AddComponent on an active object.
            T component = new T();
            component.gameObject = this;
            component.name = name;
            components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                Runtime.behaviours.Add(behaviour);
            }
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return default(T);
        }

        public T GetComponentInChildren<T>()
        {
            // Also searches inactive children, unlike Unity, which by default skips inactive
            // objects.
            T found = GetComponent<T>();
            foreach (GameObject child in children)
            {
                if (found == null)
                {
                    found = child.GetComponentInChildren<T>();
                }
            }
            return found;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }
    }

    // In Unity a component of every object; here only its scale.
    public class Transform
    {
        public Vector2 localScale = new Vector2(1, 1);
    }

    public class RectTransform : Transform
    {
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    // A blank picture: only its name tells which art it stands for.
    public class Sprite : Object
    {
        public Sprite(string name)
        {
            this.name = name;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
        internal bool destroyed;

        public void StartCoroutine(IEnumerator routine)
        {
            Runtime.StartCoroutine(this, routine);
        }

        public void StopAllCoroutines()
        {
            Runtime.StopCoroutines(this);
        }
    }

    public class Camera : Behaviour
    {
    }

    // Plays no animation: remembers the state last asked for.
    public class Animator : Behaviour
    {
        public string playing;

        public void Play(string stateName)
        {
            playing = stateName;
        }

        public void SetBool(string name, bool value)
        {
        }
    }

    public class CanvasGroup : Behaviour
    {
        private float value = 1;

        public float alpha
        {
            get { return value; }
            set { this.value = Math.Clamp(value, 0f, 1f); }
        }
    }

    // Makes no sound: keeps whether it plays, its pitch and its volume.
    public class AudioSource : Behaviour
    {
        public float pitch = 1;
        public float volume = 1;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Pause()
        {
            isPlaying = false;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }
}
