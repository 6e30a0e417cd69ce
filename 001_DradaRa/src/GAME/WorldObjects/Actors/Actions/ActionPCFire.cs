/*
 * Drives the player's throw. CheckEvent keeps the action eligible only while the actor's current
 * reward is FIRE or the throw has already started, and stops it otherwise. Start runs its side
 * effects once per throw: it plays the sound, counts and consumes the item, starts a particle
 * effect chosen by the highest sword upgrade on the side the actor faces, and rewinds the sprite.
 * Update holds the actor in place during the throw and stops the action when the sprite reaches
 * its stop frame; Stop then clears the reward and the movement.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using DradaRa.GAME.ZONE;
using GameLibrary.LowLevel;
using DradaRa.GAME.WorldObjects.Actors.Player;
using Microsoft.Xna.Framework.Graphics;
using HELLYEAH_Shared;

namespace DradaRa.GAME.WorldObjects.Actors.Actions
{
    /// <summary>
    /// Player throw action; it is kept only while the actor holds FIRE or the throw is
    /// already running.
    /// </summary>
    public class ActionPCFire
        : ActionPlayer
    {
        #region ATTRIBUTES
        #endregion

        #region METHODS
        #region CONSTRUCTORS
        /// <summary>
        /// Sprites are loaded from the "Fire" subfolder of the given folder, and both constructors
        /// end in Initialize to tag the action as FIRE.
        /// </summary>
        public ActionPCFire(ACTION_PRIORITY _priority, int _partDecoIdx, Vector2 _partDecoDec, 
            string _spriteFolder, Actor _actor, ContentManager _content, SpriteBatch _spriteBatch)
            : base(_priority, _partDecoIdx, _partDecoDec, _spriteFolder + "Fire", _actor, _content, _spriteBatch)
        {
            Initialize();
        }

        public ActionPCFire(ACTION_PRIORITY _priority, int _partDecoIdx, Vector2 _partDecoDec, Actor _actor)
            : base(_priority, _partDecoIdx, _partDecoDec, _actor)
        {
            Initialize();
        }

        void Initialize()
        {
            m_playerActionName = PLAYER_ACTION.FIRE;
        }

        #endregion

        public override void Stop()
        {
            // Only a throw that actually ran clears the reward and movement, so stopping an action
            // that never started leaves the held item alone.
            if(m_actionStarted)
            {
                m_actor.ResetReward();
                m_actor.SetMovement(Vector2.Zero);
            }
            base.Stop();
        }

        public override void Start()
        {
            // Skipped when m_actionStarted is already set, so a repeated Start does not count,
            // consume or spawn a second time.
            if (m_actionStarted == false)
            {
                m_idxSound = SFMAGame.AudioBank.PlaySound("PLAYERKNIF", m_actor.AudioEmitter);
                // The reward is read before UseItem is called, so the count is made against the
                // item being thrown.
                m_actor.TheWorld.IncItemUsed((int)m_actor.GetCurrentReward());
                m_actor.UseItem();
                bool vLeft = m_actor.FacingDirection == DIRECTION.LEFT;
                // Places the effect 110 units ahead on the facing side, e.g. at X - 110 when
                // facing LEFT.
                float vDelta = vLeft ? -110f : 110f;

                // Upgrades are checked from the highest down, so exactly one effect is started per
                // throw.
                if (GameMain.ProgressionUpgradesData.m_upgradeSword[2]) //Sword upgraded 3
                {
                    SFMAGame.s_partLocal.Ark_PartStartGenerator(((vLeft) ? 127 : 128), m_actor.Position.X + vDelta, m_actor.Position.Y);
                }
                else if (GameMain.ProgressionUpgradesData.m_upgradeSword[1]) //Sword upgraded 2
                {
                    SFMAGame.s_partLocal.Ark_PartStartGenerator(((vLeft) ? 126 : 126), m_actor.Position.X + vDelta, m_actor.Position.Y);
                }
                else //Sword upgraded 1
                {
                    SFMAGame.s_partLocal.Ark_PartStartGenerator(((vLeft) ? 20 : 19), m_actor.Position.X + vDelta, m_actor.Position.Y);
                }

                m_sprite.m_sprFrmCur = 0;
                // Rewinds to frame 0 and sets the loop frame equal to the stop frame; Update ends
                // the action once the current frame equals that stop frame.
                m_sprite.m_sprFrmLoop = m_sprite.m_sprFrmStop;
                m_sprite.m_sprAnmOn = true;

                GameMain.MissionManager.Log.NbSwordsThrown++;
            }

            base.Start();
        }

        public override ACTION_PRIORITY CheckEvent(float _elapsed)
        {
            COLLECTIBLE_REWARD_TYPE hasReward = m_actor.GetCurrentReward();
            // Once started, the throw stays eligible whatever the reward is by then, so its
            // animation can finish.
            if (hasReward == COLLECTIBLE_REWARD_TYPE.FIRE || m_actionStarted)
            {
                return base.CheckEvent(_elapsed);
            }

            Stop();
            return ACTION_PRIORITY.NONE;
        }

        public override void Update(float _elapsed)
        {
            if (m_actionStarted)
            {
                m_actor.SetDeltaPosition(m_actor.Position);
            }
            if (m_sprite.m_sprFrmCur == m_sprite.m_sprFrmStop)
                this.Stop();


            base.Update(_elapsed);
        }
        #endregion
    }
}
