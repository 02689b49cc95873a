// Stand-in for behaviac.Agent: an agent that loads behaviour trees by name and reports a status (no tree interpreter).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace behaviac
{
    /// <summary>A behaviac agent component.</summary>
    public class Agent : MonoBehaviour
    {
        internal static readonly Dictionary<string, Agent> Instances = new Dictionary<string, Agent>();
        private static readonly Dictionary<string, Type> sInstanceTypes = new Dictionary<string, Type>();
        private static uint sIdMask = 0xFFFFFFFF;
        private bool mInited;
        private string mCurrentTree;

        /// <summary>Readies the agent; until then btexec reports BT_INVALID.</summary>
        public void Init()
        {
            mInited = true;
            mCurrentTree = null;
        }

        /// <summary>Registers name as an instance name of type T.</summary>
        public static void RegisterInstanceName<T>(string name) where T : Agent
        {
            sInstanceTypes[name] = typeof(T);
        }

        /// <summary>Binds agent as the named instance.</summary>
        public static void BindInstance(Agent agent, string name)
        {
            Instances[name] = agent;
        }

        /// <summary>Agents run only while the mask has a bit set.</summary>
        public static void SetIdMask(uint idMask)
        {
            sIdMask = idMask;
        }

        /// <summary>Loads the tree name (see Workspace); force reloads it.</summary>
        public bool btload(string name, bool force = false) => Workspace.Instance.Load(name, force);

        /// <summary>Unloads the tree name; it stops being current.</summary>
        public void btunload(string name)
        {
            Workspace.Instance.Loaded.Remove(name);
            if (mCurrentTree == name)
            {
                mCurrentTree = null;
            }
        }

        /// <summary>Makes name the current tree, loading it first if needed; no tree is current if it does not load.</summary>
        public void btsetcurrent(string name)
        {
            mCurrentTree = btload(name) ? name : null;
        }

        /// <summary>BT_RUNNING while a current tree is set, else BT_INVALID.</summary>
        public EBTStatus btexec() => mInited && sIdMask != 0 && mCurrentTree != null ? EBTStatus.BT_RUNNING : EBTStatus.BT_INVALID;
    }
}
