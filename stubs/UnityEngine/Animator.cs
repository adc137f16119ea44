// Stand-in for the Unity engine: an Animator plays named clips, whose events call methods on the object's scripts.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationEvent
    {
        public float time;
        public string functionName;
    }

    public class AnimationClip : Object
    {
        public AnimationEvent[] events = new AnimationEvent[0];
    }

    public class Animator : Behaviour
    {
        public AnimationClip[] clips = new AnimationClip[0];
        private Dictionary<string, bool> parameters = new Dictionary<string, bool>();
        private float clipTime;

        public AnimationClip currentClip { get; private set; }

        public void Play(string stateName)
        {
            currentClip = System.Array.Find(clips, c => c.name == stateName);
            clipTime = 0f;
        }

        public void SetBool(string name, bool value)
        {
            parameters[name] = value;
        }

        public void SetTrigger(string name)
        {
            parameters[name] = true;
        }

        public bool GetBool(string name)
        {
            return parameters.GetValueOrDefault(name);
        }

        /// <summary>
        /// Moves the clip on by one frame and fires the events it passes, while the Animator is enabled.
        /// </summary>
        internal void Advance()
        {
            if (currentClip == null || !isActiveAndEnabled)
            {
                return;
            }
            float from = clipTime;
            clipTime += Time.deltaTime;
            foreach (AnimationEvent animationEvent in currentClip.events)
            {
                if (enabled && animationEvent.time > from && animationEvent.time <= clipTime)
                {
                    gameObject.SendMessage(animationEvent.functionName);
                }
            }
        }

        internal override Component Clone()
        {
            Animator copy = (Animator)base.Clone();
            copy.parameters = new Dictionary<string, bool>(parameters);
            return copy;
        }
    }
}
