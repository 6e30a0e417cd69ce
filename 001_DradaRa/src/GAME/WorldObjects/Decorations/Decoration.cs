/*
 * Decoration is a static world object built from a DECORATION_LOAD record. A non-background piece
 * uses one sprite. A background piece loads numbered variants "name/0", "name/1" and so on until a
 * load fails, then uses the one at World.RandomDeco. Initialize copies position, rotation, Z,
 * scale, flip, a rotation effect and the particle deco from the record, then computes the
 * axis-aligned box of the scaled, possibly rotated sprite. Draw uses that box to skip pieces
 * outside the camera, ReInit picks another variant for backgrounds and redoes Initialize, and
 * Update does nothing.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using GameLibrary.LowLevel;
using GameLibrary;
using HELLYEAH_Shared;
using RalteRel.LowLevel;
using DradaRa.GAME.WORLD;
using DradaRa.GAME.ZONE;
using DradaRa.GAME.WorldObjects.Actors;
using DradaRa.GAME.WorldObjects.Actors.Actions;
using DradaRa.GAME.WorldObjects.Actors.Enemies;
using DradaRa.GAME.WorldObjects.Actors.Player;
using DradaRa.GAME.WorldObjects.Collectibles;





namespace DradaRa.GAME.WorldObjects.Decorations
{
    //--------------------------------------------------------------------
    //--------------------------------------------------------------------
    //--------------------------------------------------------------------
    public class Decoration : WorldObject
    {
        /// <summary>
        /// Copied from the load record and exposed through DiffFactor; it is not used elsewhere in
        /// this class.
        /// </summary>
        private float m_DiffFactor;

        private bool m_isBackground;
        /// <summary>
        /// Null for non-background pieces. Otherwise it owns every loaded variant, and Dispose
        /// disposes each of them.
        /// </summary>
        private List<CLASS_SPR> m_spritesVariations;

        /// <summary>
        /// Axis-aligned world bounds of the scaled, rotated sprite. BoundingRectangle returns it
        /// and Draw tests it against the camera.
        /// </summary>
        private Rectangle m_rect;

        /// <summary>
        /// Kept so ReInit can reapply the same record to a new variant.
        /// </summary>
        private DECORATION_LOAD m_loadParam;

        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        #region Accessors/Mutators

        public float DiffFactor { get { return m_DiffFactor; } }
        public override Rectangle BoundingRectangle { get { return m_rect; } }

        #endregion

        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        public Decoration(DECORATION_LOAD _loadParam, ContentManager _content, SpriteBatch _spriteBatch, GAME.ZONE.Zone _zone)
            : base(null, _content, _spriteBatch, _zone, 0)
        {
            if (!_loadParam.m_isBackground)
                m_sprite = new CLASS_SPR(_loadParam.m_sprite, _content, _spriteBatch);
            else
            {
                m_spritesVariations = new List<CLASS_SPR>();

                // Each pass tries the next index, and the first exception of any type ends the
                // loop. Example: variants 0, 1 and 2 load, index 3 throws, and the list holds
                // three sprites.
                bool go = true;
                int i = 0;
                while (go)
                {
                    try
                    {
                        m_spritesVariations.Add(new CLASS_SPR(_loadParam.m_sprite + "/" + i,
                            _content, _spriteBatch));

                        i++;
                    }
                    catch (System.Exception)
                    {
                        go = false;
                    }
                }

                // World.RandomDeco must be below the variant count. If not even "/0" loaded, the
                // list is empty and this index throws ArgumentOutOfRangeException.
                m_sprite = m_spritesVariations[World.RandomDeco];
            }

            // Stored before Initialize so ReInit has the same record later.
            m_loadParam = _loadParam;
            Initialize(_loadParam);
        }

        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        public override void Dispose()
        {
            if (m_spritesVariations != null)
            {
                // Disposes every variant, including the one currently in m_sprite, and clears the
                // slots.
                for (int i = 0; i < m_spritesVariations.Count; i++)
                {
                    m_spritesVariations[i].Dispose();
                    m_spritesVariations[i] = null;
                }
            }
            m_spritesVariations = null;

            base.Dispose();
        }

        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        private void Initialize(DECORATION_LOAD _loadParam)
        {
            m_position.X = _loadParam.m_X;
            m_position.Y = _loadParam.m_Y;

            // The record's m_orientationAngle becomes the object's rotation, while the record's
            // separate m_rotation drives the sprite rotation effect below.
            m_rotation = _loadParam.m_orientationAngle;
            m_DiffFactor = _loadParam.m_diffFactor;
            m_Z = _loadParam.m_Z;

            m_scale = _loadParam.m_scale;

            if (m_sprite != null)
            {
                SetSpriteParams();

                // One uniform scale applies to both axes, and the bounds below use it.
                m_sprite.m_sprScaleX = m_sprite.m_sprScaleY = _loadParam.m_scale;

                // Adds the horizontal flip bit without clearing other flags.
                if (_loadParam.m_isFlipped)
                    m_sprite.m_sprFlg |= FLG_GPH.FLIPH;

                // The effect is added only if the sprite has none, so reapplying the record
                // through ReInit to a sprite that already has one does not stack a second effect.
                if (_loadParam.m_rotation != 0 && m_sprite.GetEffect(EFFECT_TYPE.ROTATION) == null)
                {
                    m_sprite.AddEffect(new CLASS_EFT_ROTATION(m_sprite, _loadParam.m_rotation));
                    m_sprite.StartEffect(EFFECT_TYPE.ROTATION);
                }
            }
            // Decorations start with a life of 1.
            m_life = 1;

            m_partGroup = SFMAGame.s_partLocal;

            m_partDecoIdx = _loadParam.m_partDeco;
            m_partDecoDec.X = _loadParam.m_partDecoDecX;
            m_partDecoDec.Y = _loadParam.m_partDecoDecY;

            // The base Initialize runs after every field above is filled, so it sees the final
            // position, scale and Z. A ReInit keeps the particle deco already started.
            if (m_partDeco == null)
                Initialize();

            // The sprite is moved to the object's position before the bounds math, which reads
            // m_sprX and m_sprY.
            if (m_sprite != null)
            {
                m_sprite.m_sprX = m_position.X;
                m_sprite.m_sprY = m_position.Y;
            }

            // The -1 values are placeholders that both branches overwrite.
            float minX = -1, minY = -1, maxX = -1, maxY = -1;

            if (m_sprite.m_sprRotation != 0)
            {
                float[] xx = new float[4];
                float[] yy = new float[4];

                float cx = m_sprite.m_sprX;
                float cy = m_sprite.m_sprY;
                // The sprite rotation is in degrees and is converted for Math.Cos and Math.Sin.
                float angle = MathHelper.ToRadians(m_sprite.m_sprRotation);

                // Corners 0 to 3 are top-left, top-right, bottom-right and bottom-left of the
                // scaled texture around the centre.
                for (int i = 0; i < 4; i++)
                {
                    float x, y;

                    if (i == 0)
                    {
                        x = cx - (m_sprite.m_texWidth * m_sprite.m_sprScaleX) / 2;
                        y = cy - (m_sprite.m_texHeight * m_sprite.m_sprScaleY) / 2;
                    }
                    else if (i == 1)
                    {
                        x = cx + (m_sprite.m_texWidth * m_sprite.m_sprScaleX) / 2;
                        y = cy - (m_sprite.m_texHeight * m_sprite.m_sprScaleY) / 2;
                    }
                    else if (i == 2)
                    {
                        x = cx + (m_sprite.m_texWidth * m_sprite.m_sprScaleX) / 2;
                        y = cy + (m_sprite.m_texHeight * m_sprite.m_sprScaleY) / 2;
                    }
                    else
                    {
                        x = cx - (m_sprite.m_texWidth * m_sprite.m_sprScaleX) / 2;
                        y = cy + (m_sprite.m_texHeight * m_sprite.m_sprScaleY) / 2;
                    }

                    // Rotates each corner about the centre: x' = cx + dx·cos + dy·sin and y' = cy
                    // − dx·sin + dy·cos. Example at 90°: a corner with dx 10 and dy 0 lands at
                    // (cx, cy − 10).
                    xx[i] = cx + (x - cx) * (float)Math.Cos(angle) + (y - cy) * (float)Math.Sin(angle);
                    yy[i] = cy - (x - cx) * (float)Math.Sin(angle) + (y - cy) * (float)Math.Cos(angle);
                }

                // Corner 0 seeds min and max. After that a value below min cannot also be above
                // max, so else-if is enough.
                for (int i = 0; i < 4; i++)
                {
                    if (i == 0)
                    {
                        minX = maxX = xx[i];
                        minY = maxY = yy[i];
                    }
                    else
                    {
                        if (xx[i] < minX) minX = xx[i];
                        else if (xx[i] > maxX) maxX = xx[i];
                        if (yy[i] < minY) minY = yy[i];
                        else if (yy[i] > maxY) maxY = yy[i];
                    }
                }
            }
            else
            {
                // Example: a 100×50 texture at scale 2 centred at (300, 200) gives min (200, 150)
                // and max (400, 250).
                minX = m_sprite.m_sprX - (m_sprite.m_texWidth * m_sprite.m_sprScaleX) / 2;
                minY = m_sprite.m_sprY - (m_sprite.m_texHeight * m_sprite.m_sprScaleY) / 2;
                maxX = m_sprite.m_sprX + (m_sprite.m_texWidth * m_sprite.m_sprScaleX) / 2;
                maxY = m_sprite.m_sprY + (m_sprite.m_texHeight * m_sprite.m_sprScaleY) / 2;
            }

            // The int casts truncate toward zero. In the example above the rectangle is (200, 150,
            // 200, 100).
            m_rect = new Rectangle((int)minX, (int)minY, (int)(maxX - minX), (int)(maxY - minY));
        }

        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        public override void ReInit()
        {
            // Picks a fresh random variant for background pieces only, then reapplies the load
            // data to it and recomputes m_rect for the new variant.
            if (m_spritesVariations != null)
            {
                m_sprite = m_spritesVariations[World.RandomDeco];
                Initialize(m_loadParam);
            }
        }

        #region Update and Draw

        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        public override void Update(float _elapsed)
        {
        }

        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        public override void Draw(float _elapsed)
        {
            // Only pieces whose bounds meet the gameplay camera rectangle are drawn, so m_rect
            // must be current, which Initialize and ReInit keep it.
            if (GameMain.Singleton.GameplayCameraScreen.Intersects(m_rect))
                base.Draw(_elapsed);
        }

        #endregion
    }
}
