/*
 * Pools reusable objects on a stack, filled at construction with _maxItems copies (20 by default)
 * made by Duplicate from a template. Get pops one under a lock and throws IndexOutOfRangeException
 * when the stack is empty. Free pushes an object back, by default first resetting it with ReInit
 * from the same template.
 */
using System;
using System.Collections.Generic;

namespace RalteRel.LowLevel
{
    public class ArkPool<T> where T : class, IArkPoolObject, IDisposable, new()
    {
        T m_initialObject;
        int m_maxItems;
        private object m_sync = new object();
        Stack<T> m_items;

        public bool HasItems { get { return m_items.Count > 0; } }

        public ArkPool(T _initialObject)
            : this(_initialObject, 20)
        {
        }

        public ArkPool(T _initialObject, int _maxItems)
        {
            m_maxItems = _maxItems;
            m_items = new Stack<T>(m_maxItems);
            Initialize(_initialObject);
        }

        /// <summary>
        /// Only the template is disposed; objects in the stack or handed out by Get are not.
        /// </summary>
        public void Dispose()
        {
            m_items.Clear();
            m_items = null;
            m_initialObject.Dispose();
            m_initialObject = null;
            m_sync = null;
        }

        /// <summary>
        /// Calling this again pushes another m_maxItems copies onto the existing stack and replaces
        /// the template that later ReInit calls use.
        /// </summary>
        public void Initialize(T _initialObject)
        {
            m_initialObject = _initialObject;
            for (int i = 0; i < m_maxItems; i++)
            {
                T newItem = new T();
                newItem.Duplicate(_initialObject);
                Free(newItem, false);
            }
        }

        public T Get()
        {
            T item;
            lock (m_sync)
            {
                if (m_items.Count == 0)
                    throw new IndexOutOfRangeException("Trying to get an enemy whereas the stack is empty");

                item = m_items.Pop();
            }

            return item;
        }

        public void Free(T _item)
        {
            Free(_item, true);
        }

        public void Free(T _item, bool _reInit)
        {
            lock (m_sync)
            {
                if (_reInit == true)
                {
                    _item.ReInit(m_initialObject);
                }
                m_items.Push(_item);
            }
        }
    }
}
