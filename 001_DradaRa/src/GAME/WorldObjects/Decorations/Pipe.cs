/*
 * PIPE_LOAD reads one pipe's settings from a byte buffer and advances a shared index. Pipe runs a
 * repeating cycle on them: after an initial delay, and after each reload after that, it plays a
 * sound and drops an egg through Statue, then enters a two-second ready phase. One second into
 * that phase it starts a particle effect below itself, and when the phase ends it starts
 * reloading. Two gauge sprites show progress, the full one cut by a scissor to the fraction of the
 * delay or reload that remains. Clean upgrades speed up the reload.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using DradaRa.GAME.ZONE;
using GameLibrary.LowLevel;



namespace DradaRa.GAME.WorldObjects.Decorations
{
    public struct PIPE_LOAD
    {
        public string m_sprite;
        public int m_id;
        public float m_X, m_Y, m_Z;
        public int m_partIndex;
        public int m_reloadTime;
        /// <summary>
        /// Fields are read in a fixed order: id, name length, the name only if that length is
        /// positive (otherwise null), three position floats, the particle index and the reload
        /// time. _idx ends just past the record, so records can be read one after another.
        /// </summary>
        public PIPE_LOAD(byte[] _raw, ref int _idx)
        {
            m_id = CLASS_TOOLS.Ark_ToolsBytesToInt32(_raw, ref _idx);
            int sprLen = CLASS_TOOLS.Ark_ToolsBytesToInt32(_raw, ref _idx);
            if (sprLen > 0)
            {
                m_sprite = CLASS_TOOLS.Ark_ToolsBytesToString(_raw, ref _idx, sprLen);
            }
            else
            {
                m_sprite = null;
            }
            m_X = CLASS_TOOLS.Ark_ToolsBytesToFloat(_raw, ref _idx);
            m_Y = CLASS_TOOLS.Ark_ToolsBytesToFloat(_raw, ref _idx);
            m_Z = CLASS_TOOLS.Ark_ToolsBytesToFloat(_raw, ref _idx);
            m_partIndex = CLASS_TOOLS.Ark_ToolsBytesToInt32(_raw, ref _idx);
            m_reloadTime = CLASS_TOOLS.Ark_ToolsBytesToInt32(_raw, ref _idx);
        }
    }
    public class Pipe
        : WorldObject
    {
        #region TEMPLATE VARIABLES

        #endregion

        #region PIPE VARIABLES

        /// <summary>
        /// Length of the ready phase that follows each drop.
        /// </summary>
        const float UPDATING_TIME = 2f;
        /// <summary>
        /// Countdown before the first drop; the constructor also subtracts this value from the
        /// gauges' Y position.
        /// </summary>
        const float    INITIAL_DELAY =    30f;
        int m_partIndex;
        float m_baseReloadTime;
        float m_reloadTime;
        bool m_isReady;
        float m_updatingTime;
        bool m_bombDropped;
        float m_initialDelay;
        CLASS_SPR m_sprPipeGaugeA;
        CLASS_SPR m_sprPipeGaugeB;

        #endregion

        #region METHODS
        #region PIPE METHODS

        public Pipe(PIPE_LOAD _loadParam, ContentManager _content, SpriteBatch _spriteBatch, Zone _zone)
            : base(null, _content, _spriteBatch, _zone, 0)
        {
            m_sprite = new CLASS_SPR(_loadParam.m_sprite, _content, _spriteBatch);
            // Initialize must run before the gauges are placed, because they read m_position and
            // the sprite's frame height.
            Initialize(_loadParam);
            m_sprPipeGaugeA = new CLASS_SPR("GAME/HUD/IngameHud/PipeHud/jauge_tuyaux_pleine", GameMain.Singleton.HudContent, _spriteBatch);
            m_sprPipeGaugeA.m_sprX = m_position.X;
            m_sprPipeGaugeA.m_sprY = m_position.Y + m_sprite.m_sprFrmHeight / 2f - INITIAL_DELAY;
            // The full gauge's Z is 2 less than the empty gauge's, which sets their relative draw
            // order.
            m_sprPipeGaugeA.m_sprZ = _loadParam.m_Z - 2f;
            m_sprPipeGaugeA.Ark_SprSetEffectScissor(SCISSOR_TYPE.BOTTOM_TO_TOP, 19, 164, 0, (int)m_sprPipeGaugeA.m_texHeight);
            // The scissor starts at 1; Update later passes the remaining fraction of the delay or
            // of the reload.
            m_sprPipeGaugeA.Ark_SprAdjustEffectScissor(1f);
            m_sprPipeGaugeB = new CLASS_SPR("GAME/HUD/IngameHud/PipeHud/jauge_tuyaux_vide", GameMain.Singleton.HudContent, _spriteBatch);
            m_sprPipeGaugeB.m_sprX = m_position.X;
            m_sprPipeGaugeB.m_sprY = m_position.Y + m_sprite.m_sprFrmHeight / 2f - INITIAL_DELAY;
            m_sprPipeGaugeB.m_sprZ = _loadParam.m_Z;
        }


        public override void Dispose()
        {
            // Both gauges are released before the base object is disposed.
            m_sprPipeGaugeA.Dispose();
            m_sprPipeGaugeA = null;
            m_sprPipeGaugeB.Dispose();
            m_sprPipeGaugeB = null;
            base.Dispose();
        }

        void Initialize(PIPE_LOAD _loadParam)
        {
            m_position.X = _loadParam.m_X;
            m_position.Y = _loadParam.m_Y;
            m_Z = _loadParam.m_Z;
            if (m_sprite != null)
            {
                SetSpriteParams();
            }
            m_life = 1;
            m_partIndex = _loadParam.m_partIndex;
            m_baseReloadTime = _loadParam.m_reloadTime;
            // A reload of 0 means the first drop comes as soon as the initial delay has run out.
            m_reloadTime = 0;
            m_isReady = false;
            m_initialDelay = INITIAL_DELAY;

            // Effects go to the shared local particle group.
            m_partGroup = SFMAGame.s_partLocal;
            Initialize();
            if (m_sprite != null)
            {
                m_sprite.m_sprX = m_position.X;
                m_sprite.m_sprY = m_position.Y;
            }
        }

        public override void ReInit()
        {
            // Restores the state of the first drop, including the full initial delay.
            m_isReady = false;
            m_reloadTime = 0; 
            m_updatingTime = UPDATING_TIME;
            m_initialDelay = INITIAL_DELAY;
        }

        public override void Update(float _elapsed)
        {
            // A dead pipe neither counts down nor updates.
            if (!m_isAlive)
                return;

            if (!m_isReady)
            {
                // Each enabled clean upgrade adds 0.2 to the reload speed. Two upgrades give 1.4,
                // so a 14-second reload ends after 10 seconds; the initial delay always runs at
                // normal speed.
                float timeMultiplication = 1.0f;
                for (var upgradeIndex = 0; upgradeIndex < GameMain.ProgressionUpgradesData.m_upgradeClean.Length; upgradeIndex++) //Add clean upgrades
                {
                    if (GameMain.ProgressionUpgradesData.m_upgradeClean[upgradeIndex])
                    {
                        timeMultiplication += 0.2f;
                    }
                }
                if (m_initialDelay > 0)
                    m_initialDelay -= _elapsed;
                else
                    m_initialDelay = 0;

                m_reloadTime -= _elapsed*timeMultiplication;

                if (m_reloadTime < 0)
                    m_reloadTime = 0;

                // While the delay runs, the gauge shows its share left (15 of 30 gives 0.5); after
                // that, it shows the reload left over the base reload time.
                if (m_initialDelay > 0)
                {
                    m_sprPipeGaugeA.Ark_SprAdjustEffectScissor(m_initialDelay / INITIAL_DELAY);
                }
                else
                {
                    m_sprPipeGaugeA.Ark_SprAdjustEffectScissor(m_reloadTime / m_baseReloadTime);
                }

                // Both timers must be finished, so the reload already being 0 during the first
                // delay does not trigger a drop.
                if (m_reloadTime <= 0 && m_initialDelay <= 0)
                {
                    SFMAGame.AudioBank.PlaySound("BEFOREEGG",AudioEmitter);
                    Statue.DropEgg();
                    m_updatingTime = UPDATING_TIME;
                    m_isReady = true;
                    m_sprite.m_sprFrmCur = 0;
                    m_bombDropped = false;
                }
            }
            else
            {
                // The ready phase counts down from UPDATING_TIME. Below 1 the particle effect
                // fires once, guarded by m_bombDropped, and at 0 the reload restarts at its base
                // value; base.Update runs only during this phase.
                m_updatingTime -= _elapsed;
                if (m_updatingTime <= 0)
                {
                    m_reloadTime = m_baseReloadTime;
                    m_isReady = false;
                }
                if (m_updatingTime < 1.0f && !m_bombDropped)
                {
                    SFMAGame.AudioBank.PlaySound("EGGAPPEAR", AudioEmitter);
                    SFMAGame.s_partLocal.Ark_PartStartGenerator(m_partIndex, m_position.X, m_position.Y+50);
                    m_bombDropped = true;
                }

               base.Update(_elapsed);
            }
        }

        public override void Draw(float _elapsed)
        {
            // Both gauges are queued for z-sorted drawing before the pipe itself is drawn.
            m_sprPipeGaugeA.Ark_SprDisplayToZSort();
            m_sprPipeGaugeB.Ark_SprDisplayToZSort();
            base.Draw(_elapsed);
        }
        #endregion

        #endregion
    }
}
