/*
 * Runs the statue at the map centre through four states (idle, panic, egg, death). Its sprite row
 * comes from World.RandomCat and its sprite column from the state. Each frame, PreUpdate clears
 * the danger flag, Collide runs once per enemy to set that flag and to request death on contact,
 * and Update applies any pending state change through EndState and StartState before checking
 * transitions. A requested state takes effect only at the next Update. Loading must run before
 * Initialize and ReInit, because both touch sprite slots that Loading fills.
 */
using System;
using DradaRa.GAME.WORLD;
using DradaRa.GAME.WorldObjects.Actors.Enemies;
using GameLibrary.LowLevel;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using RalteRel.LowLevel;

namespace DradaRa.GAME
{
    public class Statue : IDisposable
    {
        /// <summary>
        /// The values double as sprite column indices, and EGG is the last one, so EGG + 1 gives
        /// the number of columns.
        /// </summary>
        public enum STATUE_STATE { IDLE, PANIC, DEATH, EGG};

        /// <summary>
        /// Indexed [row][state]; the four rows load from asset names ending in 0 to 3, so
        /// World.RandomCat must stay in that range.
        /// </summary>
        private CLASS_SPR[][] m_sprStatueStates;

        /// <summary>
        /// The contact box is centred on the statue, because Initialize offsets it by half of each
        /// size (35 and 150).
        /// </summary>
        const int COLL_BOX_WIDTH = 70;
        const int COLL_BOX_HEIGHT = 300;
        /// <summary>
        /// The danger zone has the contact box's height and centre but is 15 times wider: from
        /// centre X 2563 it spans X 2038 up to, but not including, 3088.
        /// </summary>
        const int COLL_BOX_DANGER_WIDTH = 1050;
        const int COLL_BOX_DANGER_HEIGHT = 300;
        const float CENTER_POS_X = 2563.0f;
        const float CENTER_POS_Y = 2852.0f;

        private Vector2 m_position;
        private Rectangle m_collBox;
        private Rectangle m_collBoxDangerZone;
        
        /// <summary>
        /// Holds the previous frame's flag, copied at the end of Update, so PANIC can end on the
        /// frame where enemies leave the zone.
        /// </summary>
        private bool m_wasEnemyInDangerZone;
        private bool m_enemyInDangerZone;
        private CLASS_GEN m_genDanger;

        /// <summary>
        /// Static, so DropEgg works without an instance and every Statue shares it; it is cleared
        /// when an egg starts and during PANIC or DEATH, so requests made in those states are
        /// dropped.
        /// </summary>
        private static bool s_dropEgg;

        /// <summary>
        /// Pending state, written by Collide and by the state machine and applied at the start of
        /// the next Update.
        /// </summary>
        private STATUE_STATE m_newStatueState;
        private STATUE_STATE m_statueState;

        /// <summary>
        /// Kept so StopDanger can stop the warning sound that StartDanger began.
        /// </summary>
        private ID_SOUND_INSTANCE m_WarningIdxSound;
        
        public Vector2 Position { get { return m_position; } }
        public STATUE_STATE StatueState { get { return m_statueState; } }

        public Statue()
        {
            // Four rows, matching the asset suffixes 0 to 3 that Loading uses.
            m_sprStatueStates = new CLASS_SPR[4][];

            for (int i = 0; i < m_sprStatueStates.Length; i++)
                m_sprStatueStates[i] = new CLASS_SPR[(int)STATUE_STATE.EGG + 1];
        }

        public void Dispose()
        {
            // Each slot is disposed without a null check, so this relies on Loading having filled
            // all of them.
            for (int idxCat = 0; idxCat < m_sprStatueStates.Length; idxCat++)
            {
                for (int idx = 0; idx < m_sprStatueStates[idxCat].Length; ++idx)
                {
                    m_sprStatueStates[idxCat][idx].Dispose();
                    m_sprStatueStates[idxCat][idx] = null;
                }

                m_sprStatueStates[idxCat] = null;
            }
            m_sprStatueStates = null;  

            if (m_genDanger != null) m_genDanger.Dispose();
            m_genDanger = null;
        }
        
        public void Loading(ContentManager _content, SpriteBatch _spriteBatch)
        {
            for (int idxSpecies = 0; idxSpecies < m_sprStatueStates.Length; idxSpecies++)
            {
                this.m_sprStatueStates[idxSpecies][(int)STATUE_STATE.IDLE] = new CLASS_SPR("GAME/ZONES/0/Statue/chachatte_still_" + idxSpecies.ToString(), _content, _spriteBatch);
                // Every state sprite in every row gets the same depth of 810, so the statue sorts
                // the same way whichever sprite is showing.
                this.m_sprStatueStates[idxSpecies][(int)STATUE_STATE.IDLE].m_sprZ = 810.0f;
                this.m_sprStatueStates[idxSpecies][(int)STATUE_STATE.PANIC] = new CLASS_SPR("GAME/ZONES/0/Statue/chachatte_panic_" + idxSpecies.ToString(), _content, _spriteBatch);
                this.m_sprStatueStates[idxSpecies][(int)STATUE_STATE.PANIC].m_sprZ = 810.0f;
                this.m_sprStatueStates[idxSpecies][(int)STATUE_STATE.EGG] = new CLASS_SPR("GAME/ZONES/0/Statue/chachatte_egg_" + idxSpecies.ToString(), _content, _spriteBatch);
                this.m_sprStatueStates[idxSpecies][(int)STATUE_STATE.EGG].m_sprZ = 810.0f;
                this.m_sprStatueStates[idxSpecies][(int)STATUE_STATE.DEATH] = new CLASS_SPR("GAME/ZONES/0/Statue/chachatte_gameover_" + idxSpecies.ToString(), _content, _spriteBatch);
                this.m_sprStatueStates[idxSpecies][(int)STATUE_STATE.DEATH].m_sprZ = 810.0f;
            }
        }

        public void Initialize()
        {
            m_position = new Vector2(CENTER_POS_X, CENTER_POS_Y);
            // 2563 - 35 = 2528 and 2852 - 150 = 2702, so the box covers X 2528 to 2597 and Y 2702
            // to 3001.
            this.m_collBox = new Rectangle((int)CENTER_POS_X - 35, (int)CENTER_POS_Y - 150, COLL_BOX_WIDTH, COLL_BOX_HEIGHT);
            this.m_collBoxDangerZone = new Rectangle((int)CENTER_POS_X - 525, (int)CENTER_POS_Y - 150, COLL_BOX_DANGER_WIDTH, COLL_BOX_DANGER_HEIGHT);
           
            // All sprites share the statue position, so switching the row or the state needs no
            // repositioning.
            for (int idxSpecies = 0; idxSpecies < m_sprStatueStates.Length; idxSpecies++)
                for (int idxState = 0; idxState < m_sprStatueStates[idxSpecies].Length; idxState++)
                {
                    m_sprStatueStates[idxSpecies][idxState].m_sprX = this.m_position.X;
                    m_sprStatueStates[idxSpecies][idxState].m_sprY = this.m_position.Y;
                }
        }

        public void ReInit()
        {
            // Both fields are set to IDLE so the next Update sees no change and runs neither
            // EndState nor StartState.
            m_statueState = m_newStatueState = STATUE_STATE.IDLE;
            s_dropEgg = false;

            // Only the current row's sprites are rewound; the other rows keep their frame
            // counters.
            for (int idxState = 0; idxState < m_sprStatueStates[World.RandomCat].Length; idxState++)
            {
                this.m_sprStatueStates[World.RandomCat][idxState].m_sprFrmCur = 0;
            }
            // Removes any panic effect and warning sound left over from the previous round.
            this.StopDanger();
        }

        public void PreUpdate()
        {
            // Must run before this frame's Collide calls; one enemy inside the zone is enough to
            // set the flag again.
            m_enemyInDangerZone = false;
        }

        public static void DropEgg() { s_dropEgg = true; }

        private void StartDanger()
        {
            // The null check keeps at most one generator and one warning sound at a time;
            // StopDanger sets it back to null.
            if (m_genDanger == null)
            {
                m_genDanger = SFMAGame.s_partLocal.Ark_PartStartGenerator(12, m_position.X, m_position.Y);
                m_WarningIdxSound = SFMAGame.AudioBank.PlaySound("WARNING", null);
            }
        }

        private void StopDanger()
        {
            if (m_genDanger != null)
            {
                SFMAGame.AudioBank.StopSound(m_WarningIdxSound);
                m_genDanger.Ark_GenKill();
                m_genDanger = null;
            }
         }

        #region State Management Methods
        
        private void StartState()
        {
            switch (m_statueState)
            {            
                case STATUE_STATE.DEATH:
                    // Death and egg animations restart from frame 0 each time their state is
                    // entered.
                    this.m_sprStatueStates[World.RandomCat][(int)m_statueState].m_sprFrmCur = 0;
                    this.m_sprStatueStates[World.RandomCat][(int)m_statueState].m_sprAnmOn = true;
                    break;
    
                case STATUE_STATE.EGG:
                    this.m_sprStatueStates[World.RandomCat][(int)m_statueState].m_sprFrmCur = 0;
                    this.m_sprStatueStates[World.RandomCat][(int)m_statueState].m_sprAnmOn = true;
                    // Uses up the egg request, so returning to IDLE does not start another egg
                    // straight away.
                    s_dropEgg = false;
                    break;

                case STATUE_STATE.PANIC:
                    StartDanger();
                    break;
              }
        }

        private void EndState()
        {
            switch (m_statueState)
            {
                case STATUE_STATE.EGG:
                    // Leaving EGG rewinds its sprite to frame 0.
                    this.m_sprStatueStates[World.RandomCat][(int)m_statueState].m_sprFrmCur = 0;
                    this.m_sprStatueStates[World.RandomCat][(int)m_statueState].m_sprAnmOn = true;
                    break;

                case STATUE_STATE.PANIC:
                    StopDanger();
                    break;
            }
        }

        public bool StatueStateDeath()
        {
            if (m_statueState == STATUE_STATE.DEATH)
                return true;
            else
                return false;
        }

        public bool Collide(ActorEnemy _enemy)
        {

            // The enemy position is truncated to a point; an enemy whose position is outside the
            // zone returns false here, even if its hit rectangle reaches the contact box.
            if (m_collBoxDangerZone.Contains(new Point((int)_enemy.Position.X, (int)_enemy.Position.Y)))
                m_enemyInDangerZone = true;
            else
                return false;

            // Contact queues DEATH for the next Update; no transition in Update leaves DEATH, so
            // only ReInit resets it.
            bool Die = _enemy.HitRectangle.Intersects(m_collBox);
            if (Die)
            {
                SFMAGame.AudioBank.PlaySound("CATFREE", null);
                SFMAGame.AudioBank.PlaySound("CATMIAOU", null);
                m_newStatueState = STATUE_STATE.DEATH;
            }
                
            return Die;
        }

        #endregion

        public void Update(float _elapsed)
        {
            // When only sprites are updating, a pending panic is turned back into IDLE.
            if (GameMain.UpdateSpritesOnly && m_newStatueState == STATUE_STATE.PANIC)
                m_newStatueState = STATUE_STATE.IDLE;
            
            // EndState must run before the assignment and StartState after it, because both switch
            // on m_statueState.
            if (this.m_newStatueState != this.m_statueState)
            {
                this.EndState();
                this.m_statueState = this.m_newStatueState;
                this.StartState();
            }

            //Sprite process
            this.m_sprStatueStates[World.RandomCat][(int)m_statueState].Ark_SprProcess(_elapsed);

            //FSM
            switch (m_statueState)
            {
                case STATUE_STATE.PANIC:
                    // Example: an enemy was inside last frame and none is inside now, so the
                    // statue returns to IDLE.
                    if (m_wasEnemyInDangerZone && !m_enemyInDangerZone)
                        m_newStatueState = STATUE_STATE.IDLE;
                    s_dropEgg = false;
                       break;

                case STATUE_STATE.IDLE:
                    // An enemy in the danger zone takes priority over a pending egg request.
                    if (m_enemyInDangerZone)
                        m_newStatueState = STATUE_STATE.PANIC;
                    else if (s_dropEgg)
                        m_newStatueState = STATUE_STATE.EGG; 
                    break;

                case STATUE_STATE.EGG:
                    // EGG returns to IDLE once the animation reaches its stop frame.
                    if (m_sprStatueStates[World.RandomCat][(int)m_statueState].m_sprFrmCur == m_sprStatueStates[World.RandomCat][(int)m_statueState].m_sprFrmStop)
                        this.m_newStatueState = STATUE_STATE.IDLE;
                    break;

                case STATUE_STATE.DEATH:
                    s_dropEgg = false;
                    break;
            }
            // Saved after the state machine so that PANIC compares this frame with the previous
            // one.
            m_wasEnemyInDangerZone = m_enemyInDangerZone;
        }

        /// <summary>
        /// Queues only the sprite for the current row and state into the z-sorted display.
        /// </summary>
        public void Draw(float _elapsed)
        {
            //Draw the sprite
            this.m_sprStatueStates[World.RandomCat][(int)m_statueState].Ark_SprDisplayToZSort();
        }
    }
}
