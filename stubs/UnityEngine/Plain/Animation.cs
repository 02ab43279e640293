// Stand-in for Unity's Animator and ParticleSystem (UnityEngine): parameters are kept, nothing animates or plays.
// There is no controller: parameters are those set so far, and no state is ever current.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorControllerParameterType
    {
        Float = 1,
        Int = 3,
        Bool = 4,
        Trigger = 9
    }

    public class AnimatorControllerParameter
    {
        public string name;
        public AnimatorControllerParameterType type;
    }

    public struct AnimatorStateInfo
    {
        private readonly string m_Name;

        internal AnimatorStateInfo(string name)
        {
            m_Name = name;
        }

        public bool IsName(string name)
        {
            return m_Name != null && (name == m_Name || name == "Base Layer." + m_Name);
        }
    }

    public class Animator : Behaviour
    {
        private Dictionary<string, object> m_Values = new Dictionary<string, object>();
        private List<AnimatorControllerParameter> m_Parameters = new List<AnimatorControllerParameter>();
        private string m_State;

        public bool keepAnimatorControllerStateOnDisable;

        public AnimatorControllerParameter[] parameters
        {
            get { return m_Parameters.ToArray(); }
        }

        public void SetTrigger(string name)
        {
            Set(name, true, AnimatorControllerParameterType.Trigger);
        }

        public void SetBool(string name, bool value)
        {
            Set(name, value, AnimatorControllerParameterType.Bool);
        }

        public void SetFloat(string name, float value)
        {
            Set(name, value, AnimatorControllerParameterType.Float);
        }

        public void SetInteger(string name, int value)
        {
            Set(name, value, AnimatorControllerParameterType.Int);
        }

        public bool GetBool(string name)
        {
            return Get<bool>(name);
        }

        public int GetInteger(string name)
        {
            return Get<int>(name);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(m_State);
        }

        private void Set(string name, object value, AnimatorControllerParameterType type)
        {
            if (!m_Values.ContainsKey(name))
            {
                m_Parameters.Add(new AnimatorControllerParameter { name = name, type = type });
            }
            m_Values[name] = value;
        }

        private T Get<T>(string name)
        {
            object value;
            return m_Values.TryGetValue(name, out value) && value is T ? (T)value : default(T);
        }
    }

    public class ParticleSystem : Component
    {
        public void Play(bool withChildren = true)
        {
        }
    }
}
