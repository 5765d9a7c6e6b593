// Stand-in for UnityEngine.SceneManagement.SceneManager: loads the scenes that the host registered with Engine.RegisterScene.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        const float Progress_Per_Frame = 0.3f;
        static readonly List<KeyValuePair<string, AsyncOperation>> loading = new List<KeyValuePair<string, AsyncOperation>>();

        /// <summary>Progress climbs to 0.9 over a few frames; the scene replaces the current one once activation is allowed.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            loading.Add(new KeyValuePair<string, AsyncOperation>(sceneName, op));
            return op;
        }

        internal static void Tick()
        {
            foreach (var entry in loading.ToArray())
            {
                AsyncOperation op = entry.Value;
                if (op.progress < 0.9f)
                {
                    op.progress = Mathf.Min(0.9f, op.progress + Progress_Per_Frame);
                    continue;
                }
                if (!op.allowSceneActivation) continue;
                loading.Remove(entry);
                Engine.LoadScene(entry.Key);
                op.progress = 1f;
                op.isDone = true;
            }
        }
    }
}
