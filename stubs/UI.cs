// Stand-in for Unity's UI (UnityEngine.UI), its event system (UnityEngine.EventSystems),
// TextMesh Pro's world text (TMPro) and the LeanTween tweening library.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
    }

    public class Text : Behaviour
    {
        public string text = string.Empty;
        public Color color = new Color(0.2f, 0.2f, 0.2f);
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        /// <summary>Where the button sits on the screen, in pixels; set by the scene.</summary>
        public Rect screenRect;

        public class ButtonClickedEvent
        {
            readonly List<Action> listeners = new List<Action>();
            public void AddListener(Action call) => listeners.Add(call);

            public void Invoke()
            {
                foreach (Action call in listeners.ToList()) call();
            }
        }
    }

    public class ScrollRect : Behaviour { }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour
    {
        public static EventSystem current => Object.FindObjectsOfType<EventSystem>().FirstOrDefault();

        /// <summary>A hit for each active button with an enabled Image whose screen rectangle holds the point.</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            // RaycastAll here hits only Buttons with an enabled Image, by a screenRect set by
            // hand, and each hit is an empty RaycastResult; Unity's EventSystem asks every
            // raycaster, can hit any graphic marked as a raycast target, and fills in each hit's
            // data.
            foreach (UI.Button button in Object.FindObjectsOfType<UI.Button>())
            {
                bool target = button.GetComponent<UI.Image>() is UI.Image image && image.enabled;
                if (target && button.screenRect.Contains(eventData.position)) raycastResults.Add(new RaycastResult());
            }
        }
    }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }
        public Vector2 position { get; set; }
    }

    public struct RaycastResult { }
}

namespace TMPro
{
    public class TextMeshPro : Behaviour
    {
        public string text = string.Empty;
    }
}

/// <summary>Moves an object's y to a value, frame by frame.</summary>
public static class LeanTween
{
    internal static readonly List<(GameObject target, float from, float to, float time, float elapsed)> tweens =
        new List<(GameObject, float, float, float, float)>();

    /// <summary>
    /// moveY here returns nothing and only records the move, while LeanTween's moveY returns an
    /// LTDescr.
    /// </summary>
    public static void moveY(GameObject gameObject, float to, float time)
    {
        tweens.Add((gameObject, gameObject.transform.position.y, to, time, 0f));
    }

    internal static void Step(float seconds)
    {
        for (int i = tweens.Count - 1; i >= 0; i--)
        {
            (GameObject target, float from, float to, float time, float elapsed) = tweens[i];
            elapsed += seconds;
            if (target)
            {
                Vector3 position = target.transform.position;
                position.y = from + (to - from) * Mathf.Clamp01(time <= 0f ? 1f : elapsed / time);
                target.transform.position = position;
            }
            if (!target || elapsed >= time) tweens.RemoveAt(i);
            else tweens[i] = (target, from, to, time, elapsed);
        }
    }
}
