// Stand-in for the Unity player loop. Its API is the stand-in's own, not Unity's: the host (example/Host, tests)
// calls tick(seconds) for each frame, pause(bool) and quit(); reset() gives tests a fresh scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Each tick is one frame: Time moves on, the answers queued by later run first, each live
    /// behaviour not yet started gets Start, then each live one gets Update, and last each
    /// unfinished coroutine whose wait is over runs to its next yield. Messages are found by
    /// reflection up the class chain, by name and argument count, and cached per type. Unlike
    /// Unity, a message of any name that returns an IEnumerator, Update included, is started as a
    /// coroutine.
    /// </summary>
    public static class EngineHost
    {
        private static readonly List<GameObject> s_objects = new List<GameObject>();
        private static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> s_methods = new Dictionary<(Type, string, int), MethodInfo>();
        private static readonly List<Action> s_later = new List<Action>();
        private static int s_frame;

        public static int FrameCount { get { return s_frame; } }

        /// <summary>Runs one frame of the given length: Start, Update, then the coroutines that may go on.</summary>
        public static void tick(float seconds)
        {
            Time.advance(seconds);
            s_frame++;
            var answers = s_later.ToArray();
            s_later.Clear();
            foreach (var answer in answers) answer();
            var behaviours = all_behaviours();
            foreach (var behaviour in behaviours)
            {
                if (behaviour.m_destroyed || behaviour.m_started) continue;
                behaviour.m_started = true;
                send(behaviour, "Start");
            }
            foreach (var behaviour in behaviours)
            {
                if (!behaviour.m_destroyed) send(behaviour, "Update");
            }
            foreach (var coroutine in s_coroutines.ToArray())
            {
                if (!coroutine.m_done && coroutine.is_ready(s_frame)) advance(coroutine);
            }
        }

        /// <summary>Runs frames of the given length until the time has passed.</summary>
        public static void run(float seconds, float frame_seconds = 0.1f)
        {
            for (int frames = (int)Math.Round(seconds / frame_seconds); frames > 0; frames--) tick(frame_seconds);
        }

        public static void pause(bool paused)
        {
            foreach (var behaviour in all_behaviours()) send(behaviour, "OnApplicationPause", paused);
        }

        public static void quit()
        {
            foreach (var behaviour in all_behaviours()) send(behaviour, "OnApplicationQuit");
            PlayerPrefs.Save();
        }

        /// <summary>Destroys every object and restarts time, as a new start of the player.</summary>
        public static void reset()
        {
            foreach (var game_object in s_objects.ToArray()) Object.Destroy(game_object);
            s_objects.Clear();
            s_coroutines.Clear();
            s_later.Clear();
            s_frame = 0;
            GameCenterStandIn.reset();
            Time.reset();
            Resources.reset();
            PlayerPrefs.reset();
        }

        /// <summary>Runs a service's answer at the start of the next frame.</summary>
        internal static void later(Action answer) { s_later.Add(answer); }

        internal static void register(GameObject game_object) { s_objects.Add(game_object); }

        internal static void unregister(GameObject game_object) { s_objects.Remove(game_object); }

        internal static bool is_in_scene(GameObject game_object) { return s_objects.Contains(game_object); }

        internal static GameObject[] scene_objects() { return s_objects.ToArray(); }

        private static List<MonoBehaviour> all_behaviours()
        {
            var behaviours = new List<MonoBehaviour>();
            foreach (var game_object in s_objects.ToArray())
            {
                behaviours.AddRange(game_object.GetComponents<MonoBehaviour>());
            }
            return behaviours;
        }

        /// <summary>Calls a message method (public or not) on the component; false when it has none.</summary>
        internal static bool send(Component component, string method_name, params object[] args)
        {
            var type = component.GetType();
            var key = (type, method_name, args.Length);
            if (!s_methods.TryGetValue(key, out var method))
            {
                for (var t = type; t != null && method == null; t = t.BaseType)
                {
                    foreach (var candidate in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (candidate.Name == method_name && candidate.GetParameters().Length == args.Length) { method = candidate; break; }
                    }
                }
                s_methods[key] = method;
            }
            if (method == null) return false;
            try
            {
                var result = method.Invoke(component, args);
                if (result is IEnumerator routine && component is MonoBehaviour behaviour) start_coroutine(behaviour, routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return true;
        }

        internal static Coroutine start_coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine(owner, routine);
            owner.m_coroutines.Add(coroutine);
            s_coroutines.Add(coroutine);
            advance(coroutine);
            return coroutine;
        }

        internal static void stop_coroutine(Coroutine coroutine)
        {
            coroutine.m_done = true;
            coroutine.m_owner.m_coroutines.Remove(coroutine);
            s_coroutines.Remove(coroutine);
        }

        /// <summary>Runs the coroutine to its next yield and records what it waits for.</summary>
        private static void advance(Coroutine coroutine)
        {
            coroutine.m_frame = s_frame;
            bool more;
            try
            {
                more = coroutine.m_routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (coroutine.m_done) return;
            if (!more)
            {
                stop_coroutine(coroutine);
                return;
            }
            object wait = coroutine.m_routine.Current;
            if (!(wait is YieldInstruction) && !(wait is CustomYieldInstruction) && wait is IEnumerator nested)
            {
                wait = start_coroutine(coroutine.m_owner, nested);
            }
            coroutine.wait_for(wait);
        }
    }
}
