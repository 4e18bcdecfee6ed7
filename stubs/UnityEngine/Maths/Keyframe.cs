// Plain stand-in for the engine (UnityEngine): Keyframe, one key of an AnimationCurve.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Keyframe
    {
        private float m_Time;
        private float m_Value;
        private float m_InTangent;
        private float m_OutTangent;

        public Keyframe(float time, float value)
        {
            m_Time = time;
            m_Value = value;
            m_InTangent = 0.0f;
            m_OutTangent = 0.0f;
        }

        public float time
        {
            get { return m_Time; }
        }

        public float value
        {
            get { return m_Value; }
            set { m_Value = value; }
        }

        // Slope (value per unit time) arriving at the key.
        public float inTangent
        {
            get { return m_InTangent; }
        }

        // Slope (value per unit time) leaving the key.
        public float outTangent
        {
            get { return m_OutTangent; }
        }
    }
}
