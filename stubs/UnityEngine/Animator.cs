// Stand-in for UnityEngine.Animator, AnimatorStateInfo and StateMachineBehaviour (Unity engine): there are no clips or
// controllers; it stores parameters, speed, layer weights and the state last played on each layer.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        // Runtime state, not kept by Instantiate (as in Unity).
        [NonSerialized] public float speed = 1f;

        private static bool hooked;
        private State state;

        public Animator()
        {
            if (!hooked)
            {
                hooked = true;
                PlayerLoop.onAfterUpdate += AdvanceAll;
            }
        }

        // The runtime state; a copy made by cloning the object starts fresh, as Unity resets an instantiated animator.
        private State S
        {
            get
            {
                if (state == null || !ReferenceEquals(state.owner, this))
                {
                    state = new State(this);
                }
                return state;
            }
        }

        public void SetBool(string name, bool value)
        {
            S.bools[name] = value;
        }

        // Also reads a trigger: true while set and not reset.
        public bool GetBool(string name)
        {
            bool v;
            return S.bools.TryGetValue(name, out v) && v;
        }

        public void SetFloat(string name, float value)
        {
            S.floats[name] = value;
        }

        public float GetFloat(string name)
        {
            float v;
            return S.floats.TryGetValue(name, out v) ? v : 0f;
        }

        public void SetInteger(string name, int value)
        {
            S.ints[name] = value;
        }

        public int GetInteger(string name)
        {
            int v;
            return S.ints.TryGetValue(name, out v) ? v : 0;
        }

        // No controller consumes it, so a trigger stays set.
        public void SetTrigger(string name)
        {
            S.bools[name] = true;
        }

        // "Base Layer" is 0; any other name gets the next index on first ask, then keeps it.
        public int GetLayerIndex(string layerName)
        {
            if (layerName == "Base Layer")
            {
                return 0;
            }
            int index;
            if (!S.layerIndex.TryGetValue(layerName, out index))
            {
                index = S.layerIndex.Count + 1;
                S.layerIndex[layerName] = index;
            }
            return index;
        }

        public void SetLayerWeight(int layerIndex, float weight)
        {
            S.weights[layerIndex] = weight;
        }

        // Layer 0 weighs 1 and the others 0 until set.
        public float GetLayerWeight(int layerIndex)
        {
            float w;
            return S.weights.TryGetValue(layerIndex, out w) ? w : (layerIndex == 0 ? 1f : 0f);
        }

        // Layer -1 means the base layer here. Without a time, a state already playing goes on and another starts at 0.
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            if (layer < 0)
            {
                layer = 0;
            }
            Playing current;
            bool same = S.layers.TryGetValue(layer, out current) && current.name == stateName;
            if (float.IsNegativeInfinity(normalizedTime))
            {
                if (same)
                {
                    return;
                }
                normalizedTime = 0f;
            }
            S.layers[layer] = new Playing { name = stateName, time = normalizedTime };
        }

        // Unity's recorder playback mode; there is no recorder, so this does nothing.
        public void StopPlayback()
        {
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Playing p;
            if (!S.layers.TryGetValue(layerIndex, out p))
            {
                return default(AnimatorStateInfo);
            }
            return new AnimatorStateInfo(p.name, LayerName(layerIndex), p.time);
        }

        // Stand-in helper for the host and tests: enters a StateMachineBehaviour's state on this animator.
        public T EnterState<T>() where T : StateMachineBehaviour
        {
            return (T)EnterState(typeof(T));
        }

        public StateMachineBehaviour EnterState(Type type)
        {
            StateMachineBehaviour behaviour = (StateMachineBehaviour)ScriptableObject.CreateInstance(type);
            behaviour.OnStateEnter(this, default(AnimatorStateInfo), 0);
            return behaviour;
        }

        private string LayerName(int index)
        {
            if (index == 0)
            {
                return "Base Layer";
            }
            foreach (KeyValuePair<string, int> kv in S.layerIndex)
            {
                if (kv.Value == index)
                {
                    return kv.Key;
                }
            }
            return null;
        }

        // After each frame's Update: the states of active, enabled animators advance 1 per second of game time times speed.
        private static void AdvanceAll()
        {
            float dt = Time.deltaTime;
            foreach (Animator a in Object.FindObjectsOfType<Animator>())
            {
                if (a.isActiveAndEnabled)
                {
                    foreach (Playing p in a.S.layers.Values)
                    {
                        p.time += dt * a.speed;
                    }
                }
            }
        }

        private class Playing
        {
            public string name;
            public float time;
        }

        private class State
        {
            public readonly Animator owner;
            public readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
            public readonly Dictionary<string, float> floats = new Dictionary<string, float>();
            public readonly Dictionary<string, int> ints = new Dictionary<string, int>();
            public readonly Dictionary<string, int> layerIndex = new Dictionary<string, int>();
            public readonly Dictionary<int, float> weights = new Dictionary<int, float>();
            public readonly Dictionary<int, Playing> layers = new Dictionary<int, Playing>();

            public State(Animator owner)
            {
                this.owner = owner;
                // The base layer plays its (unnamed) default state from the start.
                layers[0] = new Playing { name = "", time = 0f };
            }
        }
    }

    public struct AnimatorStateInfo
    {
        private readonly string state;
        private readonly string layer;
        private readonly float time;

        internal AnimatorStateInfo(string state, string layer, float time)
        {
            this.state = state;
            this.layer = layer;
            this.time = time;
        }

        public float normalizedTime
        {
            get { return time; }
        }

        // Matches the state's name or its "Layer.State" path.
        public bool IsName(string name)
        {
            return state != null && (name == state || (layer != null && name == layer + "." + state));
        }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }
}
