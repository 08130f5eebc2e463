// Stand-in for Unity's UI components (Image, Text, Button, CanvasGroup, Canvas), Camera, the pointer
// event interfaces, RectTransformUtility, UnityEvent, assets (Sprite, AudioClip, Font,
// ScriptableObject), AudioSource and Resources. Nothing is drawn or heard: the components hold the
// state that a renderer or mixer would read.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class Font : Object
    {
    }

    public class AudioClip : Object
    {
        // In seconds, from the WAV file's header.
        internal float length;
    }

    public class Camera : Behaviour
    {
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
    }

    public enum RenderMode
    {
        ScreenSpaceOverlay
    }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode;
    }

    public enum TextAnchor
    {
        MiddleCenter
    }

    /// <summary>
    /// Plays nothing: isPlaying is true from Play until Stop or Pause.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool playOnAwake = true;
        public bool loop;
        public bool mute;
        public float volume = 1;

        bool playing;
        float endTime;

        // A looping source plays on; any other stops once its clip's length has passed, on the
        // clock that ignores the time scale, as audio does.
        public bool isPlaying => playing && (loop || Time.unscaledTime < endTime);

        public void Play()
        {
            playing = true;
            endTime = Time.unscaledTime + (clip != null ? clip.length : 0);
        }

        public void Stop()
        {
            playing = false;
        }

        public void Pause()
        {
            playing = false;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new()
        {
            var so = new T { name = typeof(T).Name };
            Serializer.ApplyDefaults(so);
            return so;
        }
    }

    public static class Resources
    {
        /// <summary>
        /// Every object of the type, inactive ones and prefabs too, in the order they were made.
        /// </summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            return Engine.objects.Where(go => !go.destroyed)
                .SelectMany(go => go.components.OfType<T>().Where(c => !c.destroyed)).ToArray();
        }

        /// <summary>
        /// A named clip, as long as its WAV's data, for each file under the shipped Resources folder;
        /// null when absent.
        /// </summary>
        public static T Load<T>(string path) where T : Object, new()
        {
            var dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            var name = Path.GetFileName(path);
            var file = Directory.Exists(dir) ? Directory.EnumerateFiles(dir, name + ".*").FirstOrDefault() : null;
            if (file == null)
                return null;
            var asset = new T { name = name };
            if (asset is AudioClip clip)
            {
                // A PCM WAV header: bytes a second at 28, the data's size at 40.
                var header = File.ReadAllBytes(file);
                clip.length = BitConverter.ToInt32(header, 40) / (float)BitConverter.ToInt32(header, 28);
            }
            return asset;
        }

        public static T GetBuiltinResource<T>(string path) where T : Object, new()
        {
            return new T { name = Path.GetFileNameWithoutExtension(path) };
        }
    }

    /// <summary>
    /// Maps screen points with an identity camera: screen x, y are world x, y.
    /// </summary>
    public static class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            var local = screenPoint - (Vector2)rect.position;
            var s = rect.lossyScale;
            localPoint = new Vector2(s.x != 0 ? local.x / s.x : local.x, s.y != 0 ? local.y / s.y : local.y);
            return true;
        }

        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = new Vector3(screenPoint.x, screenPoint.y, rect.position.z);
            return true;
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void Invoke()
        {
            listeners.ToList().ForEach(l => l());
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
        public Camera enterEventCamera;
    }

    public interface IEventSystemHandler
    {
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;

        public RectTransform rectTransform => (RectTransform)transform;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1;

        /// <summary>
        /// Blank sprites have no size, so the rect is left as it is.
        /// </summary>
        public void SetNativeSize()
        {
        }
    }

    public class Text : Graphic
    {
        public string text;
        public Font font;
        public int fontSize = 14;
        public TextAnchor alignment;
    }

    /// <summary>
    /// Clicks when its object is active and it is interactable.
    /// </summary>
    public class Button : Behaviour, IPointerClickHandler
    {
        public class ButtonClickedEvent : Events.UnityEvent
        {
        }

        [NonSerialized]
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public bool interactable = true;

        public Image image => GetComponent<Image>();

        public void OnPointerClick(PointerEventData eventData)
        {
            if (interactable && enabled)
                onClick.Invoke();
        }
    }
}
