/*
 * Two polling timers built on Time.realtimeSinceStartup. The caller calls check, or uses the timer
 * as a bool, each frame and gets true once the end time has passed, after which the timer re-arms
 * itself. ServerTimer waits a fixed interval, while ServerRandTimer waits a random span between
 * half the interval and the full interval each time. stop halts firing until next or reset re-arms
 * the timer.
 */
using UnityEngine;

namespace ServerExtension
{
    public class ServerTimer
    {
        public ServerTimer(float how_long, float delay)
        {
            m_interval = how_long;
            // The first firing comes after delay plus one interval; for example, created at 10s
            // with how_long 5 and delay 2, the timer first fires at 17s.
            m_end_time = Time.realtimeSinceStartup + delay + m_interval;
            m_stop = false;
        }

        public void reset(float how_long)
        {
            m_interval = how_long;
            m_end_time = Time.realtimeSinceStartup + m_interval;
            m_stop = false;
        }

        public void next(float delay)
        {
            m_end_time = Time.realtimeSinceStartup + delay + m_interval;
            m_stop = false;
        }

        public void stop()
        {
            m_stop = true;
        }

        public float interval
        {
            get
            {
                return m_interval;
            }
        }

        public bool check()
        {
            if (m_stop)
                return false;

            if (Time.realtimeSinceStartup < m_end_time)
                return false;

            // Re-arming counts from the current time rather than the old end time, so a late check
            // shifts all later firings.
            m_end_time = Time.realtimeSinceStartup + m_interval;

            return true;
        }

        /// <summary>
        /// Converting to bool calls check, so each if (timer) consumes a firing; a null timer reads
        /// as false.
        /// </summary>
        public static implicit operator bool(ServerTimer timer)
        {
            if (null == timer)
                return false;

            return timer.check();
        }

        private float m_interval;
        private float m_end_time;
        private bool m_stop;
    }

    public class ServerRandTimer
    {
        public ServerRandTimer(float how_long, float delay)
        {
            m_interval = how_long;
            // With how_long 4, each wait is picked between 2 and 4 seconds.
            m_end_time = Time.realtimeSinceStartup + delay + Random.Range(m_interval / 2, m_interval);
            m_stop = false;
        }

        public void reset(float how_long)
        {
            m_interval = how_long;
            m_end_time = Time.realtimeSinceStartup + Random.Range(m_interval / 2, m_interval);
            m_stop = false;
        }

        public void next(float delay)
        {
            m_end_time = Time.realtimeSinceStartup + delay + Random.Range(m_interval / 2, m_interval);
            m_stop = false;
        }

        public void stop()
        {
            m_stop = true;
        }

        public float interval
        {
            get
            {
                return m_interval;
            }
        }

        public bool check()
        {
            if (m_stop)
                return false;

            if (Time.realtimeSinceStartup < m_end_time)
                return false;

            m_end_time = Time.realtimeSinceStartup + Random.Range(m_interval / 2, m_interval);

            return true;
        }

        public static implicit operator bool(ServerRandTimer timer)
        {
            if (null == timer)
                return false;

            return timer.check();
        }

        private float m_interval;
        private float m_end_time;
        private bool m_stop;
    }
}
