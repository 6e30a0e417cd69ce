/*
 * A world pickup that exists only when the player's progression allows it: a required room level
 * plus, for most reward types, the first tier of a matching upgrade. It waits out an initial
 * delay, shows decoration particles while alive, and when its collision callback fires it dies,
 * arms its respawn timer and queues its reward type on the colliding object's origin. Update runs
 * the delay and respawn timers and revives it with a sound and particles; Draw and the base update
 * run only while it is both collectible and unlocked.
 */
using GameLibrary.LowLevel;
using HELLYEAH_Shared;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using DradaRa.GAME.WorldObjects.Actors;
using DradaRa.GAME.WorldObjects.Actors.Player;
using DradaRa.GAME.ZONE;
using Poof.TEXTS;

namespace DradaRa.GAME.WorldObjects
{
    public class Collectible : WorldObject
    {
        //== //== PUBLIC
        
        //== //== PROTECTED
        
        //== //== PRIVATE
        private COLLECTIBLE_REWARD_TYPE     m_rewardType;
        /// <summary>
        /// Reloaded into m_respawnTimeCur on each pickup; Update counts that copy down while the
        /// item is dead.
        /// </summary>
        private float                       m_respawnTime;
        private float                       m_respawnTimeCur;
        /// <summary>
        /// Copied into m_initialDelayCur at load and on ReInit; the item is not collectible while
        /// that copy is above zero.
        /// </summary>
        private float                       m_initialDelay;
        private float                       m_initialDelayCur;
        /// <summary>
        /// Minimum m_upgradeRoomValue needed before this item can unlock.
        /// </summary>
        private int                         m_upgradeValue;

        public Collectible(COLLECTIBLE_LOAD _loadParam, ContentManager _content, SpriteBatch _spriteBatch, Zone _zone)
            : base(_loadParam.m_sprite, _content, _spriteBatch, _zone, 0)
        {
            m_partGroup = SFMAGame.s_partGlobal;
            Initialize(_loadParam);
        }

        public override void Dispose()
        {
            base.Dispose();
        }

        /// <summary>
        /// Checks the room level first, then the reward's own flag. Example: m_upgradeValue 2 with
        /// room value 1 stays locked for every type; with room value 2 an ICE item unlocks only if
        /// m_upgradeFreeze[0] is set, and a LIFE item unlocks at once. Types with no case, such as
        /// LIGHTNING or SHIT, are never unlocked.
        /// </summary>
        public bool IsUnlocked()
        {
            if (GameMain.ProgressionUpgradesData.m_upgradeRoomValue >= m_upgradeValue)
            {
                switch (m_rewardType)
                {
                    case COLLECTIBLE_REWARD_TYPE.BOMB:
                        {
                            if (GameMain.ProgressionUpgradesData.m_upgradeTnt == true)
                            {
                                return true;
                            }
                        }
                        break;
                    case COLLECTIBLE_REWARD_TYPE.FIRE:
                        {
                            if (GameMain.ProgressionUpgradesData.m_upgradeSword[0] == true)
                            {
                                return true;
                            }
                        }
                        break;
                    case COLLECTIBLE_REWARD_TYPE.ICE:
                        {
                            if (GameMain.ProgressionUpgradesData.m_upgradeFreeze[0] == true)
                            {
                                return true;
                            }
                        }
                        break;
                    case COLLECTIBLE_REWARD_TYPE.LIFE:
                        {
                            return true;
                        }
                    case COLLECTIBLE_REWARD_TYPE.STOP_TIME:
                        {
                            if (GameMain.ProgressionUpgradesData.m_upgradeLightning[0] == true)
                            {
                                return true;
                            }
                        }
                        break;
                    case COLLECTIBLE_REWARD_TYPE.TELEPORTATION:
                        {
                            if (GameMain.ProgressionUpgradesData.m_upgradeArrow[0] == true)
                            {
                                return true;
                            }
                        }
                        break;
                    case COLLECTIBLE_REWARD_TYPE.ROLL:
                        {
                            if (GameMain.ProgressionUpgradesData.m_upgradeSaw[0] == true)
                            {
                                return true;
                            }
                        }
                        break;
                }

            }
            return false;
        }

        public bool IsCollectible()
        {
            if (this.m_initialDelayCur > 0.0f)
                return false;
            return true;
        }

        void Initialize(COLLECTIBLE_LOAD _loadParam)
        {
            m_position.X = _loadParam.m_X;
            m_position.Y = _loadParam.m_Y;
            m_Z = _loadParam.m_Z;
            SetSpriteParams();
            m_respawnTime = _loadParam.m_respawnTime;
            m_initialDelay = _loadParam.m_initialDelay;
            m_initialDelayCur = m_initialDelay;

            m_upgradeValue = _loadParam.m_upgradeValue;
            m_rewardType = _loadParam.m_rewardType;
            // Registers CollCollectible as this object's on-foot collision response.
            m_collisionRespOnFootCb = CollCollectible;

            // This replaces the s_partGlobal group set by the constructor, so the item's particles
            // use the local group.
            m_partGroup = SFMAGame.s_partLocal;
            m_partDecoIdx = _loadParam.m_partDeco;
            m_partDecoDec.X = _loadParam.m_partDecoDecX;
            m_partDecoDec.Y = _loadParam.m_partDecoDecY;
            m_partDeathIdx = _loadParam.m_partDeath;
            m_partDeathDecX = _loadParam.m_partDeathDecX;
            m_partDeathDecY = _loadParam.m_partDeathDecY;
            // An item that starts locked or delayed is left dead; it comes alive later through the
            // respawn branch of Update.
            if (IsCollectible() == true && IsUnlocked() == true)
            {
                m_isAlive = true;
                StartDeco(m_partDecoIdx, m_partDecoDec);
            }
            else
            {
                m_isAlive = false;
            }

        }

        public void PostInit()
        {
        }

        public override void ReInit()
        {
            StopDeco();
            base.ReInit();
            m_initialDelayCur = m_initialDelay;
            // Zeroing the respawn timer means an item that was waiting to respawn reappears on the
            // first update where it is collectible and unlocked.
            m_respawnTimeCur = 0.0f;
            if (IsCollectible() == true && IsUnlocked() == true)
            {
                m_isAlive = true;
                StartDeco(m_partDecoIdx, m_partDecoDec);
            }
            else
            {
                m_isAlive = false;
            }

        }

        void TestUnlock()
        {
            if (IsUnlocked() == false)
            {
                m_sprite.m_sprFlg |= FLG_GPH.VISIBLE;
                m_sprite.Ark_SprSetShader(SPR_SHADER.ZONE_PIZZA);

                m_initialDelayCur = 0.0f;
                m_isAlive = true;
                m_sprite.m_sprZ = 800.0f;
            }
            else
            {
                m_sprite.Ark_SprResetFlg(FLG_GPH.VISIBLE);
                m_sprite.Ark_SprSetShader(SPR_SHADER.SHADER_NONE);
                m_sprite.m_sprZ = this.m_Z;
            }

        }

        /// <summary>
        /// Kills the item, arms the respawn timer and queues the reward on _origin rather than on
        /// _actor, then stops the decoration particles.
        /// </summary>
        public short CollCollectible(WorldObject _actor, int _partResponseIdx, Vector2 _partResponsePos, int _type, int _force, WorldObject _origin, int _idxGen)
        {
            Kill();
            m_respawnTimeCur = m_respawnTime;
            _origin.AddToQueue(m_rewardType);
            StopDeco();

            return (0);
        }

        /// <summary>
        /// Example: an item loaded locked starts dead with m_respawnTimeCur at 0; on the first
        /// update after its upgrade is bought, 0 minus elapsed is at or below zero, so it reappears
        /// at once with sound and particles. With a respawn time of 5 after a pickup, it stays dead
        /// until 5 of elapsed have been subtracted.
        /// </summary>
        public override void Update(float _elapsed)
        {
            
            if (IsCollectible() == true && IsUnlocked() == true)
            {
                if (m_isAlive == false)
                {
                    m_respawnTimeCur -= _elapsed;
                    if (m_respawnTimeCur <= 0)
                    {
                        SFMAGame.AudioBank.PlaySound("COLLECTIBLEAPPEAR", AudioEmitter);
                        SFMAGame.s_partLocal.Ark_PartStartGenerator(67, m_position.X, m_position.Y);
                        m_isAlive = true;
                        StartDeco(m_partDecoIdx, m_partDecoDec);
                    }
                }

                base.Update(_elapsed);
            }
            else
            {
                // While delayed or locked, the delay keeps counting down and may go below zero. On
                // the update where the item becomes both collectible and unlocked the particle
                // burst fires here, and the item comes alive on a later update through the respawn
                // branch.
                m_initialDelayCur -= _elapsed;
                if (IsCollectible() == true && IsUnlocked() == true)
                {
                    SFMAGame.s_partLocal.Ark_PartStartGenerator(67, m_position.X, m_position.Y);
                }
            }
        }

        public override void Draw(float _elapsed)
        {

            if (IsCollectible() == true && IsUnlocked() == true)
            {
                base.Draw(_elapsed);
            }
            
        }
    }
}
