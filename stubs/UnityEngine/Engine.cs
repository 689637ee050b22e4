// Stand-in for Unity's player loop: not Unity's API, but what the host (the example, the tests) uses
// to hold the scene and run its frames.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<GameObject> Destroyed = new List<GameObject>();
        static float unstepped;

        // Empties the scene and sets time, input and cursor as at start.
        public static void Reset()
        {
            Objects.Clear();
            Destroyed.Clear();
            Physics.touching.Clear();
            Input.held.Clear();
            Input.down.Clear();
            unstepped = 0;
            Time.timeScale = 1;
            Cursor.visible = true;
        }

        // Takes an object and its children out of the scene, to serve as a prefab.
        public static void MakePrefab(GameObject prefab) => Unlist(prefab, false);

        static void Unlist(GameObject obj, bool destroy)
        {
            Objects.Remove(obj);
            obj.destroyed |= destroy;
            obj.components.ForEach(component => component.destroyed |= destroy);
            obj.transform.children.ForEach(child => Unlist(child.gameObject, destroy));
        }

        // One frame: Start for behaviours new to it, the physics steps its time holds (FixedUpdate, then
        // trigger messages), Update, then the frame's destroys. What the frame makes joins the next one.
        public static void Frame()
        {
            MonoBehaviour[] live = Objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToArray();
            foreach (MonoBehaviour behaviour in live.Where(b => Runs(b) && !b.started))
            {
                behaviour.started = true;
                Send(behaviour, "Start");
            }
            for (unstepped += Time.frameTime * Time.timeScale; unstepped >= Time.fixedDeltaTime; unstepped -= Time.fixedDeltaTime)
            {
                Time.deltaTime = Time.fixedDeltaTime;
                Call(live, "FixedUpdate");
                Physics.Step();
            }
            Time.deltaTime = Time.frameTime * Time.timeScale;
            Call(live, "Update");
            foreach (GameObject obj in Destroyed.Where(o => o != null).ToArray())
            {
                obj.transform.SetParent(null, false);
                Unlist(obj, true);
            }
            Destroyed.Clear();
            Input.down.Clear();
        }

        // Only enabled behaviours on active objects get Start, Update and FixedUpdate.
        static bool Runs(MonoBehaviour behaviour) => behaviour.enabled && behaviour.gameObject.activeInHierarchy;

        static void Call(MonoBehaviour[] live, string message)
        {
            foreach (MonoBehaviour behaviour in live.Where(b => b.started && Runs(b)))
            {
                Send(behaviour, message);
            }
        }

        // Calls a message method by name, private too; an exception is logged and the frame goes on.
        internal static void Send(Component target, string message, params object[] args)
        {
            try
            {
                target.GetType().GetMethod(message, Members)?.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine(e.InnerException);
            }
        }
    }
}
