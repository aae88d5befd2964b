// Stand-in for Unity's UnityEngine.Animator, RuntimeAnimatorController, AnimationClip and
// AnimationEvent. A controller is a text file, Resources/AnimatorControllers/<Name>.txt, one
// line a clip: "<clipName> <lengthSeconds> <trigger or -> [now] [loop]" ('#' starts a comment
// line); the trigger field may name several triggers, comma-separated; `now` marks a clip that its
// trigger starts at once, whatever plays (a transition without exit time).
// The first clip is where the animator starts. SetTrigger(t) plays the first clip with trigger t
// from its start: at the animator's next Update while a looping clip plays, else when the clip
// that doesn't loop ends; with no trigger set by then, that clip returns to the first clip.
// Clip events fire when play time crosses their time (time 0 included on a clip's first
// advance), by name on the animator's GameObject.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// A call to a method by name at a time within a clip.
    /// </summary>
    public class AnimationEvent
    {
        /// <summary>Name of the method to call.</summary>
        public string functionName;
        /// <summary>Time in seconds from the clip's start.</summary>
        public float time;
    }

    /// <summary>
    /// One clip of a controller: its name, length, loop flag, trigger and events.
    /// </summary>
    public class AnimationClip : Object
    {
        /// <summary>Length in seconds.</summary>
        public float length;
        /// <summary>Whether the clip starts over when it ends.</summary>
        internal bool isLooping;
        /// <summary>The triggers that play the clip, comma-separated, or null.</summary>
        internal string trigger;
        /// <summary>Whether the trigger starts the clip at once, whatever plays.</summary>
        internal bool atOnce;
        /// <summary>Events in time order.</summary>
        internal readonly List<AnimationEvent> events = new List<AnimationEvent>();

        /// <summary>
        /// Adds evt to the clip, after any event at the same or an earlier time.
        /// </summary>
        public void AddEvent(AnimationEvent evt)
        {
            int i = events.FindLastIndex(e => e.time <= evt.time);
            events.Insert(i + 1, evt);
        }
    }

    /// <summary>
    /// An animator controller asset: its clips, read from the controller file.
    /// </summary>
    public class RuntimeAnimatorController : Object, IResourceAsset
    {
        private AnimationClip[] clips = new AnimationClip[0];

        /// <summary>
        /// The controller's clips, in file order. The clips are shared by every animator using
        /// this controller, so events added to them reach all of them.
        /// </summary>
        public AnimationClip[] animationClips => clips;

        /// <summary>
        /// Reads the clip lines of the controller file.
        /// </summary>
        public void LoadFromFile(string resourcePath, string filePath)
        {
            List<AnimationClip> list = new List<AnimationClip>();
            foreach (string raw in File.ReadAllLines(filePath))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                List<string> parts = new List<string>(line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries));
                bool loop = parts[parts.Count - 1] == "loop";
                if (loop)
                {
                    parts.RemoveAt(parts.Count - 1);
                }
                bool atOnce = parts[parts.Count - 1] == "now";
                if (atOnce)
                {
                    parts.RemoveAt(parts.Count - 1);
                }
                string trigger = parts[parts.Count - 1];
                float length = float.Parse(parts[parts.Count - 2], CultureInfo.InvariantCulture);
                string name = string.Join(" ", parts.GetRange(0, parts.Count - 2));
                list.Add(new AnimationClip { name = name, length = length, isLooping = loop, atOnce = atOnce, trigger = trigger == "-" ? null : trigger });
            }
            clips = list.ToArray();
        }
    }

    /// <summary>
    /// Plays the clips of its controller, driven by triggers, and fires their events.
    /// </summary>
    public class Animator : Behaviour
    {
        /// <summary>The controller whose clips play.</summary>
        public RuntimeAnimatorController runtimeAnimatorController;
        /// <summary>Playback speed; 0 freezes clips and events.</summary>
        public float speed = 1f;
        /// <summary>Whether animation moves the object (kept, no effect here).</summary>
        public bool applyRootMotion = true;

        private RuntimeAnimatorController playing;
        private int clipIndex;
        private float time;
        private bool fresh = true;
        private int playCount;
        private readonly List<string> triggers = new List<string>();

        /// <summary>
        /// Sets trigger name; the animator's next Update plays its clip, or at once a clip marked
        /// to start at once.
        /// </summary>
        public void SetTrigger(string name)
        {
            triggers.Remove(name);
            triggers.Add(name);
            int index = playing != null ? Triggered(playing.animationClips) : -1;
            if (index >= 0 && playing.animationClips[index].atOnce)
            {
                triggers.Clear();
                if (index != clipIndex)
                {
                    Play(index);
                }
            }
        }

        /// <summary>
        /// Clears trigger name.
        /// </summary>
        public void ResetTrigger(string name)
        {
            triggers.Remove(name);
        }

        /// <summary>
        /// Back to the first clip at its start, with no trigger set.
        /// </summary>
        public void Rebind()
        {
            triggers.Clear();
            Play(0);
        }

        private void Play(int index)
        {
            clipIndex = index;
            time = 0f;
            fresh = true;
            playCount++;
        }

        private void OnDisable()
        {
            Rebind();
        }

        private void Update()
        {
            if (playing != runtimeAnimatorController)
            {
                playing = runtimeAnimatorController;
                Play(0);
            }
            if (playing == null || playing.animationClips.Length == 0)
            {
                return;
            }
            AnimationClip[] clips = playing.animationClips;
            // A looping clip hands over at once to another triggered clip (its own trigger doesn't
            // restart it); a clip that doesn't loop plays to its end first.
            int index = Triggered(clips);
            if (index >= 0 && clips[clipIndex].isLooping)
            {
                triggers.Clear();
                if (index != clipIndex)
                {
                    Play(index);
                }
            }
            float delta = Time.deltaTime * speed;
            if (delta > 0f)
            {
                Advance(clips, delta);
            }
        }

        /// <summary>The clip of the latest trigger set that has one, or -1.</summary>
        private int Triggered(AnimationClip[] clips)
        {
            for (int t = triggers.Count - 1; t >= 0; t--)
            {
                int index = Array.FindIndex(clips, c => c.trigger != null && Array.IndexOf(c.trigger.Split(','), triggers[t]) >= 0);
                if (index >= 0)
                {
                    return index;
                }
            }
            return -1;
        }

        /// <summary>
        /// Moves play time on by delta, firing the events crossed; a clip that ends loops or
        /// hands over to the clip of a trigger set meanwhile, else the first clip.
        /// </summary>
        private void Advance(AnimationClip[] clips, float delta)
        {
            int id = playCount;
            AnimationClip clip = clips[clipIndex];
            float from = time, to = time + delta;
            bool first = fresh;
            fresh = false;
            while (true)
            {
                float end = Math.Min(to, clip.length);
                foreach (AnimationEvent e in clip.events.ToArray())
                {
                    if ((first ? e.time >= from : e.time > from) && e.time <= end)
                    {
                        EngineHost.SendMessage(gameObject, e.functionName, null);
                        if (id != playCount)
                        {
                            return;
                        }
                    }
                }
                if (to < clip.length)
                {
                    time = to;
                    return;
                }
                if (!clip.isLooping)
                {
                    int next = Triggered(clips);
                    triggers.Clear();
                    Play(Math.Max(next, 0));
                    return;
                }
                if (clip.length <= 0f)
                {
                    time = 0f;
                    return;
                }
                to -= clip.length;
                from = 0f;
                first = true;
            }
        }
    }
}
