/*
 * Walking action for the player character. It claims priority only while the actor is on ground or
 * on a diagonal and the left stick's X axis is pushed past 0.3; while it runs, each update passes
 * the stick's X value to the actor as movement. A walk sound is started in Start and stopped in
 * Stop through the handle kept in m_idxSoundWalk.
 */
using HELLYEAH_Shared;
using RalteRel.LowLevel;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System;
using GameLibrary.LowLevel;
using DradaRa.GAME.WorldObjects.Actors.Player;

namespace DradaRa.GAME.WorldObjects.Actors.Actions
{
    public class ActionPCWalk : ActionPlayer
    {
        /// <summary>
        /// Handle returned by PlaySound in Start; Stop needs it to silence this exact sound
        /// instance.
        /// </summary>
        protected ID_SOUND_INSTANCE     m_idxSoundWalk;

        public ActionPCWalk(ACTION_PRIORITY _priority, int _partDecoIdx, Vector2 _partDecoDec, string _spriteFolder, Actor _actor, ContentManager _content, SpriteBatch _spriteBatch)
            : base(_priority, _partDecoIdx, _partDecoDec, _spriteFolder + "Walk", _actor, _content, _spriteBatch)
        {
            Initialize();
        }

        public ActionPCWalk(ACTION_PRIORITY _priority, int _partDecoIdx, Vector2 _partDecoDec, Actor _actor)
            : base(_priority, _partDecoIdx, _partDecoDec, _actor)
        {
            Initialize();
        }

        private void Initialize()
        { 
            m_playerActionName = PLAYER_ACTION.WALK; 
        }

        public override void Start()
        {
            m_idxSoundWalk = SFMAGame.AudioBank.PlaySound("PLAYERWALK", m_actor.AudioEmitter);
            base.Start();
        }

        public override void Stop()
        {
            // The sound is stopped only if Start ran, since m_idxSoundWalk is assigned only there.
            if (m_actionStarted == true)
            {
                SFMAGame.AudioBank.StopSound(m_idxSoundWalk);
            }
            base.Stop();     
        }

        /// <summary>
        /// Example: a stick X of -0.5 on the ground passes (|-0.5| &gt; 0.3) and the base class
        /// decides the priority; 0.2, being airborne, or CanMove false (input left at zero) all
        /// give MINIMUM.
        /// </summary>
        public override ACTION_PRIORITY CheckEvent(float _elapsed)
        {
            if (m_actor.IsOnGround == true || m_actor.IsOnDiag == true)
            {
                Vector2 tmInput = Vector2.Zero;

                if (m_actor.CanMove == true)
                {
                    tmInput.X = CLASS_GAMEPAD.m_gpad.m_gpadButtonsAnalogValue[(int)GAMEPAD_BUTTONS.GPAD_LEFT_ANALOG_X];
                }

                if (Math.Abs(tmInput.X) > 0.3f)
                {
                    return (base.CheckEvent(_elapsed));
                }
            }

            return (ACTION_PRIORITY.MINIMUM);
        }

        /// <summary>
        /// Reads the stick with no dead zone and no CanMove test; both are applied only in
        /// CheckEvent, so values under 0.3 are passed through while this action is the running one.
        /// </summary>
        private void HandleInput()
        {
            Vector2 tmInput = Vector2.Zero;

            tmInput.X = CLASS_GAMEPAD.m_gpad.m_gpadButtonsAnalogValue[(int)GAMEPAD_BUTTONS.GPAD_LEFT_ANALOG_X];

            m_actor.SetMovement(tmInput);
        }

        public override void Update(float _elapsed)
        {
            HandleInput();
        }
    }
}
