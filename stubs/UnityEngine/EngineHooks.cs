// Stand-in for Unity's engine internals (engine not available here): hooks the other stand-ins use to run inside the frame loop.
using System;

namespace UnityEngine
{
    public static class EngineHooks
    {
        /// <summary>Raised each frame after Update and coroutines, before LateUpdate; argument = Time.deltaTime.</summary>
        public static event Action<float> AfterUpdate;

        /// <summary>Raised when the host resets or a scene ends.</summary>
        public static event Action SceneUnloaded;

        internal static void RaiseAfterUpdate(float dt)
        {
            Action<float> h = AfterUpdate;
            if (h == null) return;
            foreach (Action<float> d in h.GetInvocationList())
            {
                try { ((Action<float>)d)(dt); }
                catch (Exception e) { Host.LogException(e); }
            }
        }

        internal static void RaiseSceneUnloaded()
        {
            Action h = SceneUnloaded;
            if (h == null) return;
            foreach (Action d in h.GetInvocationList())
            {
                try { ((Action)d)(); }
                catch (Exception e) { Host.LogException(e); }
            }
        }
    }
}
