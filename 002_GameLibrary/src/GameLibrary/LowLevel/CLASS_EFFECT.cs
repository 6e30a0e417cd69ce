using System;
using HELLYEAH_Shared;

using Microsoft.Xna.Framework.Graphics;

namespace GameLibrary.LowLevel
{
    /// <summary>
    /// Abstract base class for all effect types
    /// </summary>
    public abstract class CLASS_EFFECT : IDisposable
    {
        // Effect type
        protected EFFECT_TYPE m_type;
        // Associated graph
        protected CLASS_GPH m_graph;
        // Is the effect currently active
        protected bool m_effectOn;

        public EFFECT_TYPE Type { get { return m_type; } }
        public CLASS_GPH Graph { get { return m_graph; } set { m_graph = value; } }
        public bool EffectOn { get { return m_effectOn; } }

        /// <summary>
        /// The graph is held by reference and written by Process every frame; the effect starts
        /// stopped until Start is called.
        /// </summary>
        public CLASS_EFFECT(CLASS_GPH _graph)
        {
            m_graph = _graph;
            m_effectOn = false;
        }
        /// <summary>
        /// Only drops the graph reference; any value the effect last wrote to the graph stays as it
        /// was.
        /// </summary>
        public virtual void Dispose() { m_graph = null; }
        /// <summary>
        /// Clone the effect
        /// </summary>
        /// <param name="_graph">graph associated to this new effect</param>
        /// <returns>the effect cloned</returns>
        public abstract CLASS_EFFECT GetClone(CLASS_GPH _graph);
        /// <summary>
        /// Clone the shared data with another effect
        /// </summary>
        /// <param name="_effect">effect model used to clone</param>
        /// <param name="_graph">graph associated to this new effect</param>
        protected virtual void Clone(CLASS_EFFECT _effect, CLASS_GPH _graph)
        {
            // Copies the on/off state too, so cloning a running effect gives a running clone
            // without a call to Start.
            m_type = _effect.m_type;
            m_graph = _graph;
            m_effectOn = _effect.m_effectOn;
        }


        /// <summary>
        /// Start the effect
        /// </summary>
        public virtual void Start()
        {
            // Start does not rewind timers; call Reset first to replay from the beginning.
            m_effectOn = true;
        }
        /// <summary>
        /// Reset the effect
        /// </summary>
        public virtual void Reset() { }
        /// <summary>
        /// Stop the effect
        /// </summary>
        public virtual void Stop()
        {
            m_effectOn = false;
        }
        /// <summary>
        /// Process the effect
        /// </summary>
        /// <param name="_elapsed">Elapsed time</param>
        public abstract void Process(float _elapsed);
    }
}
