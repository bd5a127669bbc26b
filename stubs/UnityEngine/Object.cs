// Stand-in for the Unity engine's scene objects: only what Game.cs and its scene use. The engine is not rebuilt.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static T FindObjectOfType<T> () where T : Object
        {
            return GameObject.ActiveComponents ().OfType<T> ().FirstOrDefault ();
        }
    }

    public class GameObject : Object
    {
        internal static List<GameObject> Scene = new List<GameObject> ();
        private List<Component> components = new List<Component> ();
        private bool active = true;

        public GameObject (string name)
        {
            this.name = name;
            Scene.Add (this);
        }

        public T AddComponent<T> () where T : Component, new ()
        {
            T component = new T ();
            component.gameObject = this;
            components.Add (component);
            return component;
        }

        public T GetComponent<T> () where T : Component
        {
            return components.OfType<T> ().FirstOrDefault ();
        }

        public void SetActive (bool value)
        {
            active = value;
        }

        public static GameObject Find (string name)
        {
            return Scene.Find (o => o.active && o.name == name);
        }

        internal static List<Component> ActiveComponents ()
        {
            return Scene.Where (o => o.active).SelectMany (o => o.components).ToList ();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
    }

    public class Behaviour : Component
    {
    }

    /// <summary>
    /// Has no enabled flag, so every behaviour on an active object gets Start and Update; Unity
    /// calls neither on a disabled behaviour.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        public bool useGUILayout = true;
        internal bool started;
    }

    public class GUITexture : Behaviour
    {
        public Texture texture;
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }

    public class AudioClip : Object
    {
    }

    public class TextAsset : Object
    {
        public string text;
    }
}
