/*
 * An icon for one reward type, managed through the IArkPoolObject pool interface. A template built
 * with a reward type loads the matching sprite; pooled copies are made by Duplicate, which clones
 * that sprite and adds a sine movement and a scale-in effect. The owner moves an icon by calling
 * UpdateNextPos with its next position and then Update, and ReInit shrinks it again when the pool
 * reuses it.
 */
using GameLibrary.LowLevel;
using HELLYEAH_Shared;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using RalteRel.LowLevel;
using System;
using System.Collections.Generic;
using DradaRa.GAME.WorldObjects.Actors;
using DradaRa.GAME.WorldObjects.Actors.Player;

namespace DradaRa.GAME.WorldObjects.Collectibles
{
    public class Bonus : IArkPoolObject, IDisposable
    {
        //== //== PUBLIC
        public Vector2 Position
        {
            get { return m_position; }
        }
        public COLLECTIBLE_REWARD_TYPE RewardType
        {
            get { return m_type; }
        }
        //== //== PROTECTED
        
        //== //== PRIVATE

        private Vector2 m_position;
        private Vector2 m_destination;
        private Vector2 m_direction;

        private CLASS_SPR m_sprite;

        private COLLECTIBLE_REWARD_TYPE m_type;

        private List<Vector2> m_listPointsToGoTo;

        /// <summary>
        /// Parameterless form for the pool: it loads no sprite, and Duplicate later replaces its
        /// type and sprite.
        /// </summary>
        public Bonus()
        {
            m_type = COLLECTIBLE_REWARD_TYPE.BOMB;
        }

        public Bonus(COLLECTIBLE_REWARD_TYPE _type, ContentManager _content, SpriteBatch _spriteBatch)
        {
            m_type = _type;
            
            Initialize(_content, _spriteBatch);
        }

        public void Dispose()
        {
            
        }
        /// <summary>
        /// The sprite path is chosen from the reward type. LIGHTNING and SHIT get no sprite, so
        /// m_sprite stays null for them.
        /// </summary>
        public void Initialize(ContentManager _content, SpriteBatch _spriteBatch)
        {
            // Each reward type appends its own file name to the shared folder path.
            string tmWarningPath = "GAME/WORLD/Items/Queue/";
            switch (m_type)
            {
                case COLLECTIBLE_REWARD_TYPE.BOMB:
                    {
                        tmWarningPath += "bombe";
                    } break;
                case COLLECTIBLE_REWARD_TYPE.FIRE:
                    {
                        tmWarningPath += "feu";
                    } break;
                case COLLECTIBLE_REWARD_TYPE.ICE:
                    {
                        tmWarningPath += "glace";
                    } break;
                case COLLECTIBLE_REWARD_TYPE.LIFE:
                    {
                        tmWarningPath += "life";
                    } break;
                case COLLECTIBLE_REWARD_TYPE.STOP_TIME:
                    {
                        tmWarningPath += "marteau_bleu";
                    } break;
                case COLLECTIBLE_REWARD_TYPE.TELEPORTATION:
                    {
                        tmWarningPath += "marteau_rouge";
                    } break;
                case COLLECTIBLE_REWARD_TYPE.ROLL:
                    {
                        tmWarningPath += "scies";
                    } break;
            }

            // Code that uses m_sprite without a null check (ReInit, UpdateNextPos, Update) must
            // not be called on LIGHTNING or SHIT icons.
            if (m_type == COLLECTIBLE_REWARD_TYPE.LIGHTNING || m_type == COLLECTIBLE_REWARD_TYPE.SHIT)
            {
                
            }
            else
            {
                m_sprite = new CLASS_SPR(tmWarningPath, _content, _spriteBatch);
                m_sprite.m_sprZ = 810.0f;
            }
            m_listPointsToGoTo = new List<Vector2>(20);
            
        }

        /// <summary>
        /// _source must be a Bonus: the as cast yields null for any other object and the first
        /// field access then throws. Scale starts at zero, so the icon stays invisible until
        /// UpdateNextPos starts the scale-in, while the sine movement runs from the moment it is
        /// duplicated.
        /// </summary>
        public void Duplicate(IArkPoolObject _source)
        {
            Bonus tmSource = _source as Bonus;
            if(tmSource.m_sprite != null)
            {
                m_sprite = new CLASS_SPR(tmSource.m_sprite);
                m_sprite.m_sprZ = 810.0f;
                m_sprite.AddEffect(new CLASS_EFT_MOVESIN(m_sprite));
                (m_sprite.GetEffect(EFFECT_TYPE.MOVESIN) as CLASS_EFT_MOVESIN).SetMoveSin(50, 0, 25);
                m_sprite.StartEffect(EFFECT_TYPE.MOVESIN);
                m_sprite.m_sprScaleX = m_sprite.m_sprScaleY = 0;
                m_sprite.AddEffect(new CLASS_EFT_SCALE(m_sprite));
                (m_sprite.GetEffect(EFFECT_TYPE.SCALE) as CLASS_EFT_SCALE).SetScaleIn(0.5f);
            }
            m_listPointsToGoTo = new List<Vector2>(20);
            m_type = tmSource.m_type;
             
        }

        /// <summary>
        /// Resets scale to zero and re-arms the scale-in for a reused icon; it relies on the SCALE
        /// effect that Duplicate adds.
        /// </summary>
        public void ReInit(IArkPoolObject _source)
        {
            m_sprite.m_sprScaleX = m_sprite.m_sprScaleY = 0;
            (m_sprite.GetEffect(EFFECT_TYPE.SCALE) as CLASS_EFT_SCALE).SetScaleIn(0.5f);
        }

        /// <summary>
        /// The sprite is placed at the current m_position here; the move to _position happens in
        /// the next Update, which jumps straight there with no interpolation.
        /// </summary>
        public void UpdateNextPos(Vector2 _position)
        {
            m_destination = _position;
            m_sprite.m_sprX = m_position.X;
            m_sprite.m_sprY = m_position.Y;
            m_sprite.StartEffect(EFFECT_TYPE.SCALE);
        }

        /// <summary>
        /// Example: an icon at (100, 50) sent to (140, 50) is shown at (100, 50) and starts scaling
        /// in, then this update snaps both position and sprite to (140, 50) before the effects are
        /// processed.
        /// </summary>
        public void Update(float _elapsed)
        {
            m_position = m_destination;
            m_sprite.m_sprX = m_position.X;
            m_sprite.m_sprY = m_position.Y;
            m_sprite.Ark_SprProcess(_elapsed);
        }

        /// <summary>
        /// Draw is the only member here that tolerates a null sprite, so those icons simply draw
        /// nothing.
        /// </summary>
        public void Draw(float _elapsed)
        {
            if (m_sprite != null)
            {
                m_sprite.Ark_SprDisplayToZSort();
                
            }            
        }

    }
}
