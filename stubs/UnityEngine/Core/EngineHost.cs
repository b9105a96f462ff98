// Stand-in for the Unity player (no Unity here): the host's handle on the object registry, the frame loop,
// scene loading, input and the error log.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        public static float FrameTime = 1f / 30f;
        public static string ResourcesFolder = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static string PersistentDataPath = Path.Combine(Path.GetTempPath(), "unity-standin-data");
        public static Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        public static Func<string, GameObject> PrefabFactory;
        // Resources path -> type of the asset stored there when it is no prefab (e.g. a Texture2D), for untyped loads.
        public static Dictionary<string, Type> AssetTypes = new Dictionary<string, Type>();
        public static List<Action> FrameHooks = new List<Action>();
        public static List<string> Errors = new List<string>();
        public static TextWriter Log;

        public static event Action OnReset;

        // Frames run since Reset (the first Step is frame 1).
        public static int FrameCount { get; private set; }

        internal static bool InEndOfFrame;

        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static bool registryDirty;

        private sealed class PendingDestroy
        {
            public Object target;
            public float time;
        }

        private static readonly List<PendingDestroy> pendingDestroys = new List<PendingDestroy>();

        // >0 while Resources builds a prefab template: new objects are assets.
        internal static int AssetDepth;

        // >0 while a scene is built: new objects wait for Awake/OnEnable until the build ends.
        private static int buildDepth;
        private static readonly List<GameObject> deferred = new List<GameObject>();

        internal static string PendingSceneLoad;
        internal static readonly List<SceneLoadOperation> PendingAsyncLoads = new List<SceneLoadOperation>();

        // ---- the host's API ----

        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                MarkDestroyedSilently(go);
            }
            objects.Clear();
            behaviours.Clear();
            pendingDestroys.Clear();
            deferred.Clear();
            buildDepth = 0;
            AssetDepth = 0;
            Coroutines.Reset();
            Invokes.Reset();
            PendingSceneLoad = null;
            PendingAsyncLoads.Clear();
            SceneManager.activeScene = new Scene("");
            FrameCount = 0;
            InEndOfFrame = false;
            Time.ResetClock();
            Input.Reset();
            Random.rng = new System.Random();
            Resources.ClearCache();
            Errors.Clear();
            Action handlers = OnReset;
            if (handlers != null)
            {
                foreach (Action a in handlers.GetInvocationList())
                {
                    try
                    {
                        a();
                    }
                    catch (Exception e)
                    {
                        RecordException(e, "EngineHost.OnReset");
                    }
                }
            }
        }

        public static void LoadScene(string name)
        {
            PerformSceneLoad(name);
        }

        public static void Step()
        {
            FrameCount++;
            Time.Advance(FrameTime);
            Input.BeginFrame();

            foreach (SceneLoadOperation op in PendingAsyncLoads.ToArray())
            {
                // An async load whose activation is allowed finishes in one go at the start of the
                // next Step, and progress jumps straight to 1. Unity spreads the load over several
                // frames.
                if (op.allowSceneActivation && !op.isDone)
                {
                    PendingAsyncLoads.Remove(op);
                    PerformSceneLoad(op.sceneName);
                    op.progressField = 1f;
                    op.isDoneField = true;
                }
            }

            foreach (MonoBehaviour mb in Snapshot())
            {
                Lifecycle.RunStart(mb);
            }
            // FixedUpdate runs exactly once per Step here. Unity runs it zero or more times per
            // frame, so that it keeps a fixed timestep apart from the frame rate.
            RunMessage(t => t.FixedUpdate);
            TriggerPhysics.Step();
            Coroutines.Run(Coroutines.WaitKind.FixedUpdate);
            RunMessage(t => t.Update);
            Coroutines.Run(Coroutines.WaitKind.NextFrame);
            Invokes.Run();
            RunMessage(t => t.LateUpdate);
            EngineTicker.Step();
            foreach (Action hook in FrameHooks.ToArray())
            {
                try
                {
                    hook();
                }
                catch (Exception e)
                {
                    RecordException(e, "frame hook");
                }
            }
            InEndOfFrame = true;
            try
            {
                Coroutines.Run(Coroutines.WaitKind.EndOfFrame);
            }
            finally
            {
                InEndOfFrame = false;
            }
            ProcessDestroys();
            if (PendingSceneLoad != null)
            {
                string name = PendingSceneLoad;
                PendingSceneLoad = null;
                PerformSceneLoad(name);
            }
        }

        public static void Run(float seconds)
        {
            float end = Time.unscaledTime + seconds - FrameTime * 0.001f;
            while (Time.unscaledTime < end)
            {
                Step();
            }
        }

        public static void SetMouse(Vector3 position, bool held)
        {
            Input.SetMouse(position, held);
        }

        public static void SetKey(KeyCode key, bool held)
        {
            Input.SetKey(key, held);
        }

        // ---- internals used by the other stand-ins ----

        internal static void RecordException(Exception e, string where)
        {
            string text = e.GetType().Name + ": " + e.Message + " (in " + where + ")\n" + e.StackTrace;
            Errors.Add(text);
            Console.Error.WriteLine(text);
        }

        internal static void RecordError(string text)
        {
            Errors.Add(text);
            Console.Error.WriteLine(text);
        }

        internal static IEnumerable<GameObject> LiveObjects()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.IsLive)
                {
                    yield return go;
                }
            }
        }

        internal static void RegisterNewGameObject(GameObject go)
        {
            if (AssetDepth > 0)
            {
                go.isAsset = true;
                return;
            }
            objects.Add(go);
            if (buildDepth > 0)
            {
                go.activationDeferred = true;
                deferred.Add(go);
            }
        }

        internal static void RegisterComponent(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && !c.owner.isAsset)
            {
                behaviours.Add(mb);
            }
        }

        // A clone finished building: put it in the scene and wake it (or defer while a scene is built).
        internal static void GoLive(List<GameObject> tree)
        {
            foreach (GameObject go in tree)
            {
                go.isAsset = false;
                objects.Add(go);
                foreach (Component c in go.components)
                {
                    RegisterComponent(c);
                }
                if (buildDepth > 0)
                {
                    go.activationDeferred = true;
                    deferred.Add(go);
                }
            }
            if (buildDepth == 0)
            {
                Lifecycle.ActivateTree(tree[0]);
            }
        }

        internal static void RootOrderChanged(GameObject go)
        {
            if (go.transformField.parentField == null && !go.isAsset && objects.Remove(go))
            {
                objects.Add(go);
            }
        }

        internal static void ObjectsDestroyed()
        {
            registryDirty = true;
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (delay <= 0f)
            {
                obj.destroyPending = true;
            }
            pendingDestroys.Add(new PendingDestroy { target = obj, time = Time.time + delay });
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.isDestroyed)
            {
                return;
            }
            GameObject go = obj as GameObject;
            if (go != null)
            {
                Lifecycle.DestroyGameObject(go);
                return;
            }
            Component c = obj as Component;
            if (c != null)
            {
                if (c is Transform)
                {
                    Debug.LogError("Destroying the transform component is not allowed.");
                    return;
                }
                Lifecycle.DestroyComponent(c);
                if (!ReferenceEquals(c.owner, null))
                {
                    c.owner.components.Remove(c);
                }
                registryDirty = true;
                return;
            }
            obj.isDestroyed = true;
        }

        private static void ProcessDestroys()
        {
            while (true)
            {
                PendingDestroy due = null;
                foreach (PendingDestroy p in pendingDestroys)
                {
                    if (p.time <= Time.time)
                    {
                        due = p;
                        break;
                    }
                }
                if (due == null)
                {
                    break;
                }
                pendingDestroys.Remove(due);
                try
                {
                    DestroyNow(due.target);
                }
                catch (Exception e)
                {
                    RecordException(e, "Destroy");
                }
            }
            Compact();
        }

        private static void Compact()
        {
            if (!registryDirty)
            {
                return;
            }
            registryDirty = false;
            objects.RemoveAll(go => go.isDestroyed);
            behaviours.RemoveAll(mb => mb.isDestroyed);
        }

        private static MonoBehaviour[] Snapshot()
        {
            Compact();
            return behaviours.ToArray();
        }

        private static void RunMessage(Func<MessageTable, System.Reflection.MethodInfo> pick)
        {
            foreach (MonoBehaviour mb in Snapshot())
            {
                if (mb.isDestroyed || !mb.isActiveAndEnabled || !Lifecycle.IsStarted(mb))
                {
                    continue;
                }
                System.Reflection.MethodInfo m = pick(Lifecycle.Table(mb.GetType()));
                if (m != null)
                {
                    Lifecycle.Call(mb, m);
                }
            }
        }

        // Runs `build` with Awake/OnEnable of the objects it creates held back until it returns.
        internal static void Build(Action build)
        {
            buildDepth++;
            try
            {
                build();
            }
            catch (Exception e)
            {
                RecordException(e, "scene build");
            }
            finally
            {
                buildDepth--;
            }
            if (buildDepth > 0)
            {
                return;
            }
            GameObject[] list = deferred.ToArray();
            deferred.Clear();
            foreach (GameObject go in list)
            {
                go.activationDeferred = false;
            }
            foreach (GameObject go in list)
            {
                if (go.IsLive && go.activeInHierarchy)
                {
                    foreach (Component c in go.components.ToArray())
                    {
                        Lifecycle.Activate(c);
                    }
                }
            }
        }

        internal static void PerformSceneLoad(string name)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.IsLive && go.transformField.parentField == null && !go.dontDestroyOnLoad)
                {
                    try
                    {
                        Lifecycle.DestroyGameObject(go);
                    }
                    catch (Exception e)
                    {
                        RecordException(e, "unloading scene");
                    }
                }
            }
            Compact();
            SceneManager.activeScene = new Scene(name);
            Action builder;
            // Scenes come from builder delegates registered in Scenes, not from scenes in Unity's
            // build settings. For an unknown name, this stub has already destroyed the old scene's
            // roots before it records the error, while Unity leaves the current scene in place.
            if (Scenes == null || !Scenes.TryGetValue(name, out builder) || builder == null)
            {
                RecordError("Scene '" + name + "' couldn't be loaded because it has not been added to EngineHost.Scenes");
                return;
            }
            Build(builder);
        }

        private static void MarkDestroyedSilently(GameObject go)
        {
            go.isDestroyed = true;
            foreach (Component c in go.components)
            {
                c.isDestroyed = true;
            }
        }
    }
}
