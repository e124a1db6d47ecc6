// Stand-in for Unity's Animator: clips started by a trigger or a bool last their length / speed and send their animation events.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        class Clip
        {
            public float length;
            public (float time, string method)[] events;
        }

        readonly Dictionary<string, Clip> clips = new Dictionary<string, Clip>();
        readonly List<string> triggers = new List<string>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        string playing;
        float clipTime;

        public float speed = 1;

        /// <summary>The animator controller's clip for a trigger or bool parameter, with its animation events (set up by the scene).</summary>
        public void AddClip(string parameter, float length, params (float time, string method)[] events)
        {
            clips[parameter] = new Clip { length = length, events = events };
        }

        public void SetTrigger(string name)
        {
            // A trigger with no clip added is dropped silently, while Unity logs a warning when
            // the parameter does not exist.
            if (clips.ContainsKey(name) && !triggers.Contains(name)) triggers.Add(name);
        }

        public void SetBool(string name, bool value) { bools[name] = value; }

        bool GetBool(string name) { return bools.TryGetValue(name, out bool v) && v; }

        internal void Step(float deltaTime)
        {
            if (playing == null)
            {
                playing = triggers.FirstOrDefault() ?? clips.Keys.FirstOrDefault(GetBool);
                triggers.Remove(playing);
                clipTime = 0;
            }
            if (playing == null) return;
            Clip clip = clips[playing];
            float before = clipTime;
            clipTime += deltaTime * speed;
            foreach (var ev in clip.events)
            {
                if (ev.time > before && ev.time <= clipTime) gameObject.SendMessage(ev.method);
            }
            if (clipTime >= clip.length)
            {
                if (GetBool(playing) && !triggers.Any()) clipTime -= clip.length;
                else playing = null;
            }
        }

        void OnDisable()
        {
            playing = null;
            triggers.Clear();
        }
    }
}
