// Stand-in for Unity's AsyncOperation and SceneManager. There is no scene data: a scene load only
// changes the active scene's name.
namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        volatile bool m_IsDone;
        public bool isDone { get { return m_IsDone; } protected internal set { m_IsDone = value; } }
        public float progress { get; protected internal set; }
        public bool allowSceneActivation { get; set; } = true;

        /// <summary>Called at the end of each frame while the operation is registered with the engine.</summary>
        internal virtual void EndOfFrame() { }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static Scene s_Active = new Scene { name = string.Empty };

        public static Scene GetActiveScene() { return s_Active; }

        public static void LoadScene(string sceneName) { s_Active = new Scene { name = sceneName }; }

        /// <summary>Progress stands at 0.9 at once; the load completes at the end of the first frame
        /// in which allowSceneActivation is true.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            SceneLoad op = new SceneLoad { m_SceneName = sceneName, progress = 0.9f };
            Engine.s_Operations.Add(op);
            return op;
        }

        class SceneLoad : AsyncOperation
        {
            internal string m_SceneName;

            internal override void EndOfFrame()
            {
                if (isDone || !allowSceneActivation) return;
                LoadScene(m_SceneName);
                progress = 1f;
                isDone = true;
            }
        }
    }
}
