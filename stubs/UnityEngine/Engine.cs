// Stand-in for the part of the Unity engine that runs a scene's scripts, driven by a host program:
// Awake and OnEnable when an object is first active, OnDisable when it goes off, Start before a
// script's first Update, Update on active objects, coroutines stepped each frame, and engine
// messages handed to the components that have the method. Not part of Unity's API.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        private class Coroutine
        {
            public MonoBehaviour owner;
            public IEnumerator routine;
            public int frame;
            public double until;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static bool running;
        private static int frameCount;
        private static double time;

        /// <summary>Switches the built scene on: Awake and OnEnable on its active objects.</summary>
        public static void LoadScene()
        {
            running = true;
            foreach (GameObject go in objects.ToArray())
            {
                if (go.activeInHierarchy)
                {
                    Wake(go);
                }
            }
        }

        /// <summary>
        /// Switches the scene off (OnDisable) and forgets it, so a new one can be built; the scripts'
        /// static fields go back to their defaults, as at a new start of the program.
        /// </summary>
        public static void UnloadScene()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.activeInHierarchy)
                {
                    Sleep(go);
                }
            }
            objects.Clear();
            coroutines.Clear();
            running = false;
            Time.timeScale = 1f;
            Input.touches.Clear();
            Input.keysDown.Clear();
            Input.acceleration = Vector3.zero;
            Application.hasQuit = false;
            // Unlike Unity, which keeps static fields across scene loads, this sets every static
            // field declared on a MonoBehaviour subclass back to 0, false or null; const and
            // static readonly fields keep their values.
            foreach (System.Type type in typeof(Engine).Assembly.GetTypes())
            {
                if (type.IsSubclassOf(typeof(MonoBehaviour)))
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!field.IsLiteral && !field.IsInitOnly)
                        {
                            field.SetValue(null, field.FieldType.IsValueType ? System.Activator.CreateInstance(field.FieldType) : null);
                        }
                    }
                }
            }
        }

        /// <summary>Runs one frame of the given length in seconds, scaled by Time.timeScale.</summary>
        public static void Frame(float seconds)
        {
            Time.deltaTime = seconds * Time.timeScale;
            time += Time.deltaTime;
            frameCount++;
            List<MonoBehaviour> scripts = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
            {
                if (go.activeInHierarchy)
                {
                    foreach (Component component in go.components)
                    {
                        if (component is MonoBehaviour script)
                        {
                            scripts.Add(script);
                        }
                    }
                }
            }
            foreach (MonoBehaviour script in scripts)
            {
                if (!script.started && script.enabled && script.gameObject.activeInHierarchy)
                {
                    script.started = true;
                    // Start's return value is dropped here, so a Start that returns IEnumerator
                    // does not run its body, while Unity runs such a Start as a coroutine.
                    Call(script, "Start");
                }
            }
            foreach (MonoBehaviour script in scripts)
            {
                if (script.enabled && script.gameObject.activeInHierarchy)
                {
                    Call(script, "Update");
                }
            }
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (coroutines.Contains(coroutine) && coroutine.frame < frameCount && time + 1e-6 >= coroutine.until)
                {
                    Step(coroutine);
                }
            }
            for (int i = 0; i < Input.touches.Count; i++)
            {
                if (Input.touches[i].phase == TouchPhase.Began)
                {
                    Input.touches[i] = new Touch { position = Input.touches[i].position, phase = TouchPhase.Stationary };
                }
            }
            Input.keysDown.Clear();
        }

        /// <summary>Sends a message to every active object of the scene, as a native plug-in does.</summary>
        public static void Broadcast(string methodName, params object[] args)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.activeInHierarchy)
                {
                    go.SendMessage(methodName, args);
                }
            }
        }

        internal static object Call(object target, string methodName, params object[] args)
        {
            for (System.Type type = target.GetType(); type != null; type = type.BaseType)
            {
                foreach (MethodInfo method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (method.Name == methodName && method.GetParameters().Length == args.Length)
                    {
                        return method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
                    }
                }
            }
            return null;
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(coroutine);
            Step(coroutine);
        }

        private static void Step(Coroutine coroutine)
        {
            coroutine.frame = frameCount;
            if (!coroutine.routine.MoveNext())
            {
                coroutines.Remove(coroutine);
                return;
            }
            WaitForSeconds wait = coroutine.routine.Current as WaitForSeconds;
            // Only WaitForSeconds delays a coroutine here; any other yielded value, a nested
            // coroutine included, resumes it on the next frame, where Unity would wait for that
            // coroutine to finish.
            coroutine.until = wait == null ? 0 : time + wait.seconds;
        }

        internal static void ActiveChanged(GameObject go)
        {
            if (!running)
            {
                return;
            }
            if (go.activeInHierarchy)
            {
                Wake(go);
            }
            else
            {
                Sleep(go);
            }
            foreach (Transform child in go.transform)
            {
                if (child.gameObject.activeSelf)
                {
                    ActiveChanged(child.gameObject);
                }
            }
        }

        private static void Wake(GameObject go)
        {
            foreach (Component component in go.components.ToArray())
            {
                if (component is MonoBehaviour script)
                {
                    if (!script.awoken)
                    {
                        script.awoken = true;
                        Call(script, "Awake");
                    }
                    if (script.enabled)
                    {
                        Call(script, "OnEnable");
                    }
                }
            }
        }

        private static void Sleep(GameObject go)
        {
            foreach (Component component in go.components.ToArray())
            {
                if (component is MonoBehaviour script && script.awoken && script.enabled)
                {
                    Call(script, "OnDisable");
                    coroutines.RemoveAll(coroutine => coroutine.owner == script);
                }
            }
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}
