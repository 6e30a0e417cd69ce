/*
 * A menu entry made of an optional frame sprite, a text label and a position. Each constructor
 * builds its own CLASS_SPR and CLASS_FNT from the given ones, and Dispose disposes those. The
 * text-only constructor leaves the frame null. SetPosition moves whatever exists, and Draw queues
 * the frame and then the text for z-sorted display. Dispose nulls both, so a second call does
 * nothing.
 */
using System;
using GameLibrary.LowLevel;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using HELLYEAH_Shared;

namespace DradaRa.MENUS
{
    /// <summary>
    /// La classe qui représente une catégorie du menu.
    /// </summary>
    public class MenuChoice : IDisposable
    {
        Vector2 m_position;
        public Vector2 Position { get { return m_position; } }

        CLASS_SPR m_sprFrame;
        CLASS_FNT m_fntName;

        /// <summary>
        /// Needs a frame: on a text-only choice, or after Dispose, m_sprFrame is null.
        /// </summary>
        public Rectangle RectangleSpr { get { return m_sprFrame.m_gphRect; } }
        /// <summary>
        /// Needs the label, which is null after Dispose.
        /// </summary>
        public Rectangle RectangleFnt { get { return m_fntName.GetRectangle(); } }

        //==========================================================================
        public MenuChoice(CLASS_SPR _spr,
                          CLASS_FNT _fnt,
                          Vector2 _position)
        {
            // These are new objects built from the arguments, and Dispose releases these, not _spr
            // or _fnt.
            m_sprFrame = new CLASS_SPR(_spr);
            m_fntName = new CLASS_FNT(_fnt);
            // The position is only stored; the sprite and font move only when SetPosition is
            // called.
            m_position = _position;
        }
        //==========================================================================
        public MenuChoice(CLASS_FNT _fnt,
                          Vector2 _position)
        {

            // Text-only choice: the null frame is skipped by SetPosition, Dispose and Draw, but
            // not by SetFrameScale or RectangleSpr.
            m_sprFrame = null;
            m_fntName = new CLASS_FNT(_fnt);
            m_position = _position;
        }
        //==========================================================================
        public void Dispose()
        {
            if (m_sprFrame != null)
            {
                m_sprFrame.Dispose();
                m_sprFrame = null;
            }
            if (m_fntName != null)
            {
                m_fntName.Dispose();
                m_fntName = null;
            }
        }
        //==========================================================================
        public void SetPosition(Vector2 _pos)
        {
            m_position = _pos;

            if (m_sprFrame != null)
            {
                m_sprFrame.m_sprX = m_position.X;
                m_sprFrame.m_sprY = m_position.Y;
            }

            if (m_fntName != null)
            {
                m_fntName.m_fntX = m_position.X;
                m_fntName.m_fntY = m_position.Y;
            }
        }
        //==========================================================================
        public void SetFrameScale(float _scale)
        {
            // Requires a frame; the same scale is applied on both axes.
            m_sprFrame.m_sprScaleX = m_sprFrame.m_sprScaleY = _scale;
        }
        //==========================================================================
        public void SetText(String _text)
        {
            if (m_fntName != null)
            {
                m_fntName.Ark_FntSetText(_text);
            }
        }
        //==========================================================================
        public void SetTextColor(Color _color)
        {
            // Unlike SetText, there is no null check, so this needs a live label.
            m_fntName.m_fntRGBA = _color;
        }
        //==========================================================================
        public void Draw()
        {
            if (m_sprFrame != null)
            {
                // The frame is queued before the text.
                m_sprFrame.Ark_SprDisplayToZSort();
            }

            if (m_fntName  != null)
            {
                m_fntName.Ark_FntDisplayToZSort();
            }
        }
    }
}
