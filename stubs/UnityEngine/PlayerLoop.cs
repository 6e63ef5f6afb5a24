// Stand-in for the Unity engine's player loop, scene loading, coroutines and WWW requests.
// The host (example/) registers the scenes, loads the first one and runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        internal static double now;
        internal static AsyncOperation loading;
        private static readonly List<(MonoBehaviour owner, IEnumerator routine, int frame)> routines =
            new List<(MonoBehaviour, IEnumerator, int)>();

        /// <summary>One frame: a scene switch that is allowed, Start, Update, coroutines, then rendering.</summary>
        public static void Frame(float deltaTime)
        {
            Time.frameCount++;
            Time.deltaTime = deltaTime;
            now += deltaTime;
            if (loading is { allowSceneActivation: true })
            {
                // Unity's LoadLevelAsync loads the scene in the background over several frames,
                // but this stub builds the whole scene at once, at the start of the first frame in
                // which allowSceneActivation is true, before that frame's Start and Update calls.
                SceneManagement.SceneManager.LoadScene(loading.scene);
                loading.isDone = true;
                loading = null;
            }
            var behaviours = Behaviours();
            foreach (var b in behaviours.Where(b => !b.started))
                if (Runs(b)) { b.started = true; Call(b, "Start"); }
            foreach (var b in behaviours.Where(b => b.started))
                if (Runs(b)) Call(b, "Update");
            foreach (var r in routines.ToList())
            {
                if (r.frame == Time.frameCount || (r.routine.Current as YieldInstruction)?.keepWaiting == true) continue;
                routines.Remove(r);
                if (r.owner && r.owner.gameObject.activeInHierarchy) Resume(r.owner, r.routine);
            }
            var renderers = Object.FindObjectsOfType<Renderer>(false).Where(r => r.enabled).ToList();
            foreach (var camera in Object.FindObjectsOfType<Camera>(false).Where(c => c.enabled))
            {
                Camera.current = camera;
                // Each enabled renderer gets OnWillRenderObject once for every enabled camera,
                // with no culling, unlike Unity, which sends it only for cameras that the object
                // is visible to.
                renderers.ForEach(r => r.gameObject.SendMessage("OnWillRenderObject"));
            }
            Camera.current = null;
        }

        private static bool Runs(MonoBehaviour b) => b && b.enabled && b.gameObject.activeInHierarchy;

        private static List<MonoBehaviour> Behaviours() =>
            GameObject.all.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

        internal static void Awaken()
        {
            foreach (var b in Behaviours().Where(b => !b.awoken && b.gameObject.activeInHierarchy))
            {
                b.awoken = true;
                Call(b, "Awake");
            }
        }

        /// <summary>Runs a coroutine to its next yield; an exception ends it and is printed, as Unity logs it.</summary>
        internal static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            try
            {
                if (routine.MoveNext()) routines.Add((owner, routine, Time.frameCount));
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
            }
        }

        /// <summary>Calls a script's message method, public or not; an exception is printed, as Unity logs it, and the frame goes on.</summary>
        internal static object Call(MonoBehaviour b, string method, object[] args = null)
        {
            try
            {
                return b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(b, args);
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine(e.InnerException);
                return null;
            }
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time => (float)PlayerLoop.now;
        public static int frameCount { get; internal set; }
    }

    public static class Application
    {
        /// <summary>The scene is built in the first frame after allowSceneActivation is true.</summary>
        public static AsyncOperation LoadLevelAsync(string name) => PlayerLoop.loading = new AsyncOperation { scene = name };
    }

    public class YieldInstruction
    {
        internal virtual bool keepWaiting => false;
    }

    public class WaitForSeconds : YieldInstruction
    {
        private readonly double until;
        public WaitForSeconds(float seconds) => until = PlayerLoop.now + seconds - 1e-6;
        internal override bool keepWaiting => PlayerLoop.now < until;
    }

    public class AsyncOperation : YieldInstruction
    {
        internal string scene;
        public bool allowSceneActivation { get; set; } = true;
        public bool isDone { get; internal set; }
        internal override bool keepWaiting => !isDone;
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
    }

    /// <summary>A real HTTP POST of the form; the standard http_proxy setting applies.</summary>
    public class WWW : YieldInstruction
    {
        private readonly Task request;
        public string text { get; private set; }
        public string error { get; private set; }
        public bool isDone => request.IsCompleted;
        internal override bool keepWaiting => !isDone;

        public WWW(string url, WWWForm form) => request = Post(url, form);

        private async Task Post(string url, WWWForm form)
        {
            try
            {
                using var client = new HttpClient();
                var response = await client.PostAsync(url, new FormUrlEncodedContent(form.fields));
                text = await response.Content.ReadAsStringAsync();
                if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();

        /// <summary>The host's part: what building the scene NAME does.</summary>
        public static void Register(string name, Action build) => scenes[name] = build;

        /// <summary>Destroys every object not kept by DontDestroyOnLoad, builds the scene and wakes its scripts.</summary>
        public static void LoadScene(string name)
        {
            GameObject.all.Where(g => !g.keep && !g.transform.parent).ToList().ForEach(Object.Destroy);
            Console.WriteLine("* scene: " + name);
            scenes[name]();
            PlayerLoop.Awaken();
        }
    }
}
