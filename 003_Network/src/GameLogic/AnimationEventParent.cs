/*
 * Holds the runtime playback state of one animation clip for the event trigger: the clip and its
 * AnimationState, pause and rewind markers, loop and activation flags, the event instances with
 * their passed and triggered marks, and timed speed modifiers. Each clear method resets one group
 * of these fields, so callers can restart events, actions or state on their own, while reset wipes
 * them together.
 */
using System.Collections.Generic;
using UnityEngine;
using Protocols;

namespace GameLogic
{
    public class AnimationEventParent
    {
        public string anim_name = "";
        public AnimationState anim_state = null;
        public float clip_length = 0;
        public float baseScale = 1.0f;
        public bool state_enabled = false;
        public float state_time = 0.0f;
        /// <summary>
        /// -1 marks no pending pause; clearActions and reset restore that value.
        /// </summary>
        public float pause_time = -1.0f;
        public float pause_end = 0.0f;
        public float rewind_time = -1.0f;
        public int loop_count = 0;
        public bool actived = false;
        public bool deactived = false;
        public List<AnimationEventInstance> events = new List<AnimationEventInstance>();
        public List<AnimScaleInfo> scaleInfos = new List<AnimScaleInfo>();

        /// <summary>
        /// 清空所有，当清空clip的时候 inc_clip 设置true
        /// </summary>
        public void reset(bool inc_clip)
        {
            // The clip fields survive unless inc_clip is true; baseScale and rewind_time keep
            // their values either way.
            if (inc_clip)
            {
                this.anim_name = "";
                this.anim_state = null;
                this.clip_length = 0;
            }

            this.state_enabled = false;
            this.state_time = 0;
            this.pause_time = -1;
            this.pause_end = 0;
            this.loop_count = 0;
            this.actived = false;
            this.deactived = false;

            this.events.Clear();
            this.scaleInfos.Clear();
        }

        /// <summary>
        /// Reading this property also prunes modifiers whose end_time has passed, and active ones
        /// multiply onto baseScale: base 1 with an active 0.5 and an expired 2.0 returns 0.5 and
        /// drops the 2.0 entry.
        /// </summary>
        public float SpeedScale
        {
            get
            {
                if (scaleInfos.Count == 0)
                {
                    return this.baseScale;
                }

                float gt = AnimationEventTrigger.get_engine_time();
                float scale = baseScale;
                List<AnimScaleInfo> toBeRemove = new List<AnimScaleInfo>();

                foreach (AnimScaleInfo si in this.scaleInfos)
                {
                    if (gt > si.end_time)
                    {
                        toBeRemove.Add(si);
                    }
                    else
                    {
                        scale *= si.scale;
                    }
                }
                foreach (AnimScaleInfo si in toBeRemove)
                {
                    scaleInfos.Remove(si);
                }
                // A product at or below 0.00001, including zero or negative, falls back to normal
                // speed 1.
                if (scale <= 0.00001f)
                {
                    scale = 1.0f;
                }
                return scale;
            }
        }

        public void clearAllPassThrough()
        {
            this.clearAllPassThrough(false);
        }

        /// <summary>
        /// Only events flagged Reverse and timed after the rewind point are re-armed, so they fire
        /// again when playback passes them once more.
        /// </summary>
        public void clearRewindPassthrough(float time)
        {
            foreach (AnimationEventInstance e in this.events)
            {
                if (0 != (e._event.flag & AnimEventFlag.Reverse))
                {
                    if (e._event.time > time)
                    {
                        e.passed = false;
                    }
                }
            }
        }

        /// <summary>
        /// 清除所有pass through的标记，only_event为true时只清除事件
        /// </summary>
        public void clearAllPassThrough(bool only_event)
        {
            // With only_event false the activation flags and loop count restart too.
            if (!only_event)
            {
                this.actived = false;
                this.deactived = false;
                this.loop_count = 0;
            }

            foreach (AnimationEventInstance e in this.events)
            {
                e.passed = false;
            }
        }

        // clear action info
        public void clearActions()
        {
            this.pause_time = -1;
            this.pause_end = 0;
        }

        // clear state
        public void clearState()
        {
            this.state_enabled = false;
            this.state_time = 0;
        }

        /// <summary>
        /// Separate from passed: this re-arms the triggered and repeat_count marks that
        /// clearAllPassThrough leaves alone.
        /// </summary>
        public void clearTriggered()
        {
            foreach (AnimationEventInstance e in this.events)
            {
                e.triggered = false;
                e.repeat_count = 0;
            }
        }
    }
}
