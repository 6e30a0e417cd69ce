/*
 * Owns a collision object that subclasses assign; Dispose releases it and nulls the field, so
 * repeated calls do nothing.
 */
using System;
using GameLibrary.LowLevel;

namespace DradaRa.GAME.WorldObjects
{
  public class Collider: IDisposable
  {
    protected CLASS_COL     m_collision;
    public CLASS_COL Collision { get { return m_collision; } }
    
    public Collider()
    {
    }

    public virtual void Dispose()
    {
      if ( m_collision != null )
      {
        m_collision.Dispose();
        m_collision = null;
      }
    }
  }
}
