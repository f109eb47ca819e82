// Stand-in for the Unity engine (not the real UnityEngine): scenes in the build's order, read from
// ProjectSettings/EditorBuildSettings.asset. A loaded scene starts empty; the host builds its objects.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        static List<string> s_buildScenes;
        static Scene s_active = new Scene { name = "", buildIndex = -1 };
        static Scene? s_pending;

        public static event UnityAction<Scene> sceneUnloaded;

        static List<string> BuildScenes
        {
            get
            {
                if (s_buildScenes == null)
                {
                    s_buildScenes = new List<string>();
                    string path = Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "EditorBuildSettings.asset");
                    bool enabled = false;
                    foreach (string line in File.ReadAllLines(path))
                    {
                        string text = line.Trim().TrimStart('-', ' ');
                        if (text.StartsWith("enabled:"))
                        {
                            enabled = text.EndsWith("1");
                        }
                        else if (text.StartsWith("path:") && enabled)
                        {
                            s_buildScenes.Add(Path.GetFileNameWithoutExtension(text.Substring(5).Trim()));
                        }
                    }
                }
                return s_buildScenes;
            }
        }

        public static int sceneCountInBuildSettings => BuildScenes.Count;

        public static Scene GetActiveScene() => s_active;

        /// <summary>
        /// Unity also accepts a scene's path here. This stub matches only the exact bare file name,
        /// so a path, or a name with its extension, logs the build-settings error.
        /// </summary>
        public static void LoadScene(string sceneName) => LoadScene(BuildScenes.IndexOf(sceneName), sceneName);

        public static void LoadScene(int sceneBuildIndex) => LoadScene(sceneBuildIndex, sceneBuildIndex.ToString());

        // Like Unity, the load takes effect at the end of the frame.
        static void LoadScene(int index, string requested)
        {
            if (index < 0 || index >= BuildScenes.Count)
            {
                Debug.LogError("Scene '" + requested + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            s_pending = new Scene { name = BuildScenes[index], buildIndex = index };
        }

        internal static void LoadPending()
        {
            if (s_pending == null)
            {
                return;
            }
            Scene old = s_active;
            s_active = s_pending.Value;
            s_pending = null;
            foreach (GameObject go in Engine.SceneObjects().ToArray())
            {
                Engine.DestroyNow(go);
            }
            if (sceneUnloaded != null)
            {
                sceneUnloaded(old);
            }
        }

        internal static void Reset()
        {
            s_active = new Scene { name = "", buildIndex = -1 };
            s_pending = null;
            sceneUnloaded = null;
        }
    }
}
