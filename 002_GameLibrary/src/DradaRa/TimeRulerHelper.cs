/*
 * Holds an index and a name for use in a using block; the colour argument is not stored, and
 * Dispose does nothing.
 */
using System;
using Microsoft.Xna.Framework;

namespace DradaRa
{
    public struct TimeRulerHelper : IDisposable 
    {
        private int m_index;
        private String m_name;

        public TimeRulerHelper(int _index, string _name, Color _c) 
        {
            m_index = _index;
            m_name = _name;
        }

        /// <summary>
        /// Chains to the main constructor with index 0.
        /// </summary>
        public TimeRulerHelper(string _name, Color _c) : this(0, _name, _c) {}

        public void Dispose()
        {
        } 
    }
}
