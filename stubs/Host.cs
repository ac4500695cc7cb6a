// Stand-in for the Unity engine's player loop: frames (input edges, Start, Update, coroutines,
// tweens, 2D triggers, destroys, time), Awake on activation, messages sent by the host, and
// coroutines with their yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static HashSet<(BoxCollider2D, BoxCollider2D)> touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();

        /// <summary>Runs one frame of the given length.</summary>
        public static void Frame(float seconds)
        {
            Time.Advance(seconds);
            Input.Advance();
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
            {
                if (!behaviour.started && Running(behaviour))
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
            }
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
            {
                if (behaviour.started && Running(behaviour)) Call(behaviour, "Update");
            }
            foreach (Coroutine coroutine in coroutines.ToList()) coroutine.Step();
            coroutines.RemoveAll(c => c.done);
            LeanTween.Step(seconds);
            // Trigger messages are sent here after Update, coroutines and tweens. Unity instead
            // sends OnTriggerEnter2D and OnTriggerExit2D in its physics step, which runs before
            // Update.
            Triggers();
            foreach (Object obj in destroyQueue.ToList()) Kill(obj);
            destroyQueue.Clear();
        }

        /// <summary>Sends a message, such as OnApplicationPause or OnApplicationQuit, to every active script.</summary>
        public static void Send(string message, params object[] args)
        {
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
            {
                if (behaviour && behaviour.gameObject.activeInHierarchy) Call(behaviour, message, args);
            }
        }

        /// <summary>Destroys everything and sets the engine back to its first state.</summary>
        public static void Clear()
        {
            foreach (Component component in components)
            {
                component.destroyed = true;
                component.gameObject.destroyed = true;
            }
            components.Clear();
            destroyQueue.Clear();
            coroutines.Clear();
            touching.Clear();
            LeanTween.tweens.Clear();
            Time.Advance(0f);
            Time.now = 0;
            Input.Reset();
            PlayerPrefs.Load(null);
            Application.Reset();
            AndroidJavaClass.calls.Clear();
            Social.reported.Clear();
            Services.Ads.shown = 0;
            Services.Store.paid = false;
        }

        static bool Running(MonoBehaviour behaviour) => behaviour && behaviour.enabled && behaviour.gameObject.activeInHierarchy;

        /// <summary>Awake, once, for each component of an object that is now active in the hierarchy.</summary>
        internal static void Wake(GameObject gameObject)
        {
            if (!gameObject.activeInHierarchy) return;
            foreach (Component component in gameObject.components.ToList())
            {
                if (component.awoken) continue;
                component.awoken = true;
                if (component is MonoBehaviour behaviour) Call(behaviour, "Awake");
            }
            foreach (Transform child in gameObject.transform.children.ToList()) Wake(child.gameObject);
        }

        internal static MethodInfo Method(Type type, string name)
        {
            for (; type != null && type != typeof(MonoBehaviour); type = type.BaseType)
            {
                MethodInfo method = type.GetMethod(name, Object.AllFields);
                if (method != null) return method;
            }
            return null;
        }

        static void Call(MonoBehaviour behaviour, string message, params object[] args)
        {
            MethodInfo method = Method(behaviour.GetType(), message);
            if (method == null) return;
            try
            {
                method.Invoke(behaviour, method.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                // As in Unity, a script's exception is logged and the frame goes on.
                Console.Error.WriteLine(e.InnerException);
            }
        }

        /// <summary>Enter when two active boxes start to overlap, exit when they part.</summary>
        static void Triggers()
        {
            // Here any two enabled, active boxes raise trigger messages, with no isTrigger flag
            // and no Rigidbody2D needed. Unity sends trigger messages only when one collider is a
            // trigger and one of the two objects has a Rigidbody2D.
            List<BoxCollider2D> boxes = components.OfType<BoxCollider2D>().Where(c => c && c.enabled && c.gameObject.activeInHierarchy).ToList();
            var now = new HashSet<(BoxCollider2D, BoxCollider2D)>();
            for (int i = 0; i < boxes.Count; i++)
            {
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    if (boxes[i].Overlaps(boxes[j])) now.Add((boxes[i], boxes[j]));
                }
            }
            foreach ((BoxCollider2D a, BoxCollider2D b) in now.Where(p => !touching.Contains(p)).ToList())
            {
                Message(a, "OnTriggerEnter2D", b);
                Message(b, "OnTriggerEnter2D", a);
            }
            foreach ((BoxCollider2D a, BoxCollider2D b) in touching.Where(p => !now.Contains(p)).ToList())
            {
                if (!a || !b || !a.gameObject.activeInHierarchy || !b.gameObject.activeInHierarchy) continue;
                Message(a, "OnTriggerExit2D", b);
                Message(b, "OnTriggerExit2D", a);
            }
            touching = now;
        }

        static void Message(Component target, string message, Collider2D other)
        {
            foreach (MonoBehaviour behaviour in target.gameObject.components.OfType<MonoBehaviour>().ToList())
            {
                if (behaviour) Call(behaviour, message, other);
            }
        }

        static void Kill(Object obj)
        {
            if (obj is GameObject gameObject)
            {
                foreach (Transform child in gameObject.transform.children.ToList()) Kill(child.gameObject);
                foreach (Component component in gameObject.components.ToList()) Kill(component);
                gameObject.transform.parentTransform?.children.Remove(gameObject.transform);
            }
            else if (obj is Component component)
            {
                components.Remove(component);
                component.gameObject.components.Remove(component);
            }
            obj.destroyed = true;
        }
    }

    public sealed class Coroutine
    {
        readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        object wait;
        int yieldFrame;
        double yieldTime;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal void Resume()
        {
            bool more = false;
            try
            {
                more = routine.MoveNext();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
            }
            if (!more)
            {
                done = true;
                return;
            }
            wait = routine.Current;
            yieldFrame = Time.frameCount;
            yieldTime = Time.now;
        }

        /// <summary>Stops when its object is deactivated or destroyed.</summary>
        internal void Step()
        {
            if (done) return;
            if (!owner || !owner.gameObject.activeInHierarchy)
            {
                done = true;
                return;
            }
            bool ready = wait switch
            {
                WaitForSeconds seconds => Time.now - yieldTime >= seconds.seconds - 1e-4,
                WaitUntil until => until.predicate(),
                Coroutine other => other.done,
                _ => Time.frameCount > yieldFrame,
            };
            if (ready) Resume();
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitUntil
    {
        internal readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
    }
}
