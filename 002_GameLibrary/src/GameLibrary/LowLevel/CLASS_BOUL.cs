/*
 * Simulates one particle of a particle generator (CLASS_GEN). Ark_BoulCreate seeds the particle's
 * own sprite copy, life, frame range, speed, direction, alpha, scale and spin from the generator's
 * ranges and random draws. Ark_BoulProcess then advances it frame by frame through motion, cyclone
 * resets, scaling, fading, animation, homing, wobble, rotation, death checks, tile collision and
 * screen limits, and Ark_BoulDisplay queues the sprite while life is positive. m_boulLife doubles
 * as the in-use marker: at zero or below the slot reports free, and Ark_BoulEnd lowers the
 * generator's lowest-free index hint to this slot. The static m_boulRnd*Cur fields are shared by
 * all instances, so a generator's once-mask bits let many particles reuse one random draw, while
 * generator callbacks hear of creation, deaths, bounces and hits and can return -1 to veto
 * creation or an ending.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using HELLYEAH_Shared;

namespace GameLibrary.LowLevel
{
    public class CLASS_BOUL : IDisposable
    {

        /// <summary>
        /// Elapsed time captured at creation. On the next Ark_BoulProcess call a positive value
        /// replaces that call's elapsed argument once and is then cleared, so the first update runs
        /// on the creation-time step.
        /// </summary>
        float m_boulLastTime = 0;
        /// <summary>
        /// Vertical velocity used only by the gravity integrator. It is seeded at creation as speed
        /// times the Y direction component, grows by m_genGravForce times the step on each gravity
        /// update, and is rebuilt on tile rebounds.
        /// </summary>
        float m_boulGravitySpeed = 0;
        /// <summary>
        /// Remaining life in scaled time units. Zero or below means the slot is free:
        /// Ark_BoulProcess returns at once, Ark_BoulDisplay draws nothing and Ark_BoulIsFree
        /// reports true. ETERNAL particles are not counted down.
        /// </summary>
        public float              m_boulLife;
        /// <summary>
        /// Acceleration along the travel direction, in speed per scaled unit. While it is nonzero,
        /// Ark_BoulProcessCoord integrates it, and it is set to zero once speed reaches the
        /// generator's m_genSpeedMax or m_genSpeedMin.
        /// </summary>
        float                     m_boulSpeedInc;
        /// <summary>
        /// Scale added per scaled unit while the particle grows toward m_genScaleXMax/YMax.
        /// </summary>
        float                     m_boulScaleIn;
        /// <summary>
        /// Scale removed per scaled unit once remaining life drops below the shrink thresholds
        /// below.
        /// </summary>
        float                     m_boulScaleOut = 0;
        /// <summary>
        /// Life threshold for starting the X shrink, computed at creation as the scale span divided
        /// by m_boulScaleOut, which is the time the shrink needs. Zero means no shrinking, because
        /// positive life is never below it. m_boulScaleOutYTest does the same for Y.
        /// </summary>
        private float m_boulScaleOutXTest = 0;
        private float m_boulScaleOutYTest = 0;
        /// <summary>
        /// Current opacity from 0 to 1; each change is written into the low byte of the sprite's
        /// m_gphRGBAHexa as alpha times 255, truncated.
        /// </summary>
        float                     m_boulAlpha;
        /// <summary>
        /// Opacity gained per scaled unit while alpha is below m_genAlphaMax; fade-in only runs
        /// when the generator's alpha min and max differ.
        /// </summary>
        float                     m_boulFadeIn;
        /// <summary>
        /// Opacity lost per scaled unit during fade-out. Fading starts once alpha divided by this
        /// rate, the time needed to reach zero, is at least the remaining life. Ark_BoulFadeOut
        /// sets it directly.
        /// </summary>
        public float               m_boulFadeOut = 0;
        /// <summary>
        /// Spin in degrees per scaled unit, applied when ORIENT is not set. It is damped by the
        /// restitution factor after a tile bounce and zeroed when the particle is frozen.
        /// </summary>
        float                     m_boulRotate = 0;
        /// <summary>
        /// Animation range: start, stop (the exclusive wrap point, ignored when negative or past
        /// the frame count), loop target and current frame.
        /// </summary>
        short                     m_boulFrmStart;
        short                     m_boulFrmStop;
        short                     m_boulFrmLoop;
        short                     m_boulFrmCur;
        /// <summary>
        /// Scaled time per animation frame; zero or below turns frame stepping off. It is truncated
        /// to a whole value when copied from the generator.
        /// </summary>
        float                     m_boulAnmSpeed;
        /// <summary>
        /// Time accumulated toward the next frame. It can hold more than one period, in which case
        /// several frames are stepped in one update.
        /// </summary>
        float                     m_boulAnmSpeedCur;
        /// <summary>
        /// Behaviour flags copied from the generator's m_genFlg and m_genFlg2 at creation;
        /// Ark_BoulKill clears ETERNAL from the first.
        /// </summary>
        public uint               m_boulFlg = 0;
        public uint               m_boulFlg2 = 0;
        /// <summary>
        /// Scaled time left before the next interval spawn (m_genRecInter). It drives the
        /// sub-stepping in Ark_BoulProcess.
        /// </summary>
        float                     m_boulRecInterTimerCur = 0;
        /// <summary>
        /// Interval spawns still allowed for this particle. It is loaded from m_genRecInterNb when
        /// the generator has an interval recursion, and is zero otherwise.
        /// </summary>
        short                     m_boulRecInterNbCur = 0;
        /// <summary>
        /// Cyclone period in scaled units; zero means no cyclone events.
        /// </summary>
        short                     m_boulCycFreq = 0;
        /// <summary>
        /// Countdown to the next cyclone event, reloaded from m_boulCycFreq.
        /// </summary>
        float                     m_boulCycFreqCur = 0;
        /// <summary>
        /// Cyclone events remaining. Only positive counts are decremented, so a negative count
        /// repeats without end, and reaching zero switches the cyclone off.
        /// </summary>
        short                     m_boulCycNb = 0;
        /// <summary>
        /// Cyclone actions: bit 1 re-rolls the speed and bit 2 re-rolls the direction.
        /// </summary>
        ushort                    m_boulCycMask = 0;
        /// <summary>
        /// Current wobble amplitude, ramped up from zero by m_genGlobVariAmpProg per unit.
        /// </summary>
        float                     m_boulTrjAmpCur = 0;
        /// <summary>
        /// Wobble phase counters for the horizontal and vertical axes, wrapped at
        /// m_genGlobVariFreqH and m_genGlobVariFreqV.
        /// </summary>
        float                     m_boulTrjFreqHCur = 0;
        float                     m_boulTrjFreqVCur = 0;
        /// <summary>
        /// Position at the end of the previous sub-step, before the wobble offset is added. Each
        /// sub-step restarts from here, so the wobble displaces the drawn sprite without building
        /// up in the path.
        /// </summary>
        private Vector2 m_boulOldCoordXY;
        /// <summary>
        /// Homing blend weight for HOMI_5. It starts at 100 and drops 0.8 per sub-step, down to 0.
        /// </summary>
        float                     m_boulHomFact;
        int                       m_boulUserInt = 0;
        int                       m_boulUserEd = 0;
        /// <summary>
        /// Generator values copied at creation from m_genVar32 and m_genVar32Rec.
        /// </summary>
        public int m_boulVar32 = 0;
        public int m_boulVar32Rec = 0;
        /// <summary>
        /// Sprite owned by this particle, created in the constructor and disposed in Dispose. All
        /// position, speed, direction, scale, colour and frame state lives here.
        /// </summary>
        public CLASS_GPH    m_boulGph;
        /// <summary>
        /// True while m_boulGph holds a graphic copied from the generator's m_genGphToCopy, so the
        /// next creation without a change request copies the reference generator's graphic back.
        /// </summary>
        public bool         m_boulGphChanged;
        public CLASS_GEN m_boulGen;
        /// <summary>
        /// Slot index in the generator's pool, -1 until Ark_BoulCreate. Callbacks receive it, and
        /// Ark_BoulEnd uses it for the free-slot hint.
        /// </summary>
        public short        m_boulIdx = -1;
        /// <summary>
        /// Random draws shared by all particles. When the matching bit of m_genRndMaskOnce is set,
        /// creation reuses the stored value instead of drawing: 1 life, 2 X offset, 4 Y offset, 8
        /// angle, 16 speed, 32 scale, 64 alpha, 128 frame, 256 rotation. Frame, angle, scale and
        /// rotation are redrawn into these fields when their bit is clear, and speed is redrawn by
        /// cyclone events, so the last draw stays available.
        /// </summary>
        public static short    m_boulRndBoulLifeCur=0;
        public static float    m_boulRndCoordXCur=0;
        public static float    m_boulRndCoordYCur=0;
        public static float    m_boulRndAlphaCur=0;
        public static float    m_boulRndScaleCur=0;
        public static short    m_boulRndFrameCur=0;
        public static float    m_boulRndAngleCur=0;
        public static float    m_boulRndSpeedCur=0;
        public static float    m_boulRndRotateCur=0;
        /// <summary>
        /// Speed at the start of the current sub-step. Ark_BoulCalcRestElapsed uses it to solve the
        /// time of a tile impact and updates it to the impact speed.
        /// </summary>
        private float m_partSaveSpeed;
        /// <summary>
        /// Gravity speed before the latest gravity integration, so a tile rebound can rewind to the
        /// old position and integrate again.
        /// </summary>
        private float m_partSaveGravitySpeed;

        /// <summary>
        /// Builds a fresh CLASS_SPR from the template's name and content, so each particle carries
        /// its own sprite state; _graph must be a CLASS_SPR or the cast throws. Scale and frame
        /// start at the generator's minimum and current values, while position, speed and direction
        /// stay zero until Ark_BoulCreate.
        /// </summary>
        public CLASS_BOUL(CLASS_GEN _generator, CLASS_GPH _graph, int _callback)
        {
            CLASS_SPR    sprite;
            sprite = (CLASS_SPR)_graph;
            m_boulGph = new CLASS_SPR(sprite.m_sprName, null, sprite.m_content, CLASS_GPH.m_gphSpriteBatch);
            m_boulGphChanged = false;

            m_boulLastTime = 0;
            m_boulLife = 0;
            m_boulFrmStart = _generator.m_genFrmStart;
            m_boulFrmStop = _generator.m_genFrmStop;
            m_boulFrmLoop = _generator.m_genFrmLoop;
            m_boulFrmCur = _generator.m_genFrmCur;
            m_boulAnmSpeed = (short)_generator.m_genAnmSpeed;
            m_boulAnmSpeedCur = (short)_generator.m_genAnmSpeedCur;
            m_boulScaleIn = 0;
            m_boulFadeIn = 0;
            m_boulAlpha = 1f;

            m_boulGph.m_gphSpeed = 0;
            m_boulGph.m_gphScaleX = _generator.m_genScaleXMin;
            m_boulGph.m_gphScaleY = _generator.m_genScaleYMin;
            m_boulGph.m_gphRGBAHexa = (uint)(0xFFFFFFFF + _generator.m_genAlphaMin);
            m_boulGph.m_gphFrmCur = (short)(_generator.m_genFrmCur);
            m_boulGph.m_gphVectX = 0;
            m_boulGph.m_gphVectY = 0;
            m_boulGph.m_gphX = 0;
            m_boulGph.m_gphY = 0;
            // The bit is removed by subtraction, so it is tested first; subtracting a bit that is
            // not set would change the other flags. Frames are stepped by Ark_BoulProcess instead.
            if ((m_boulGph.m_gphFlg & FLG_GPH.AUTOPLAY) != 0)
                m_boulGph.m_gphFlg -= FLG_GPH.AUTOPLAY;
        }
        #region IDisposable Members

        /// <summary>
        /// Disposes the owned sprite and drops both references. A second call finds m_boulGph null
        /// and only clears the fields again.
        /// </summary>
        public void     Dispose()
        {
            if (m_boulGph != null)
                m_boulGph.Dispose();
            m_boulGph = null;
            m_boulGen = null;
        }

        #endregion

        /// <summary>
        /// Sets up this slot as a live particle at (_coordX, _coordY) heading _angle degrees.
        /// Returns -1 when the generator's creation callback vetoes and 0 otherwise. _idx is the
        /// pool slot, _numBoulCreate is the particle's position in the current batch, and _elapsed
        /// is the time given to the first update.
        /// </summary>
        public short Ark_BoulCreate(CLASS_GEN _generateur, float _coordX, float _coordY, float _angle, short _idx, short _numBoulCreate, CLASS_BOUL _BoulParent, float _elapsed)
        {
            // Graphic swap: a generator that requests a change gets its graphic copied in, and a
            // slot still carrying a swapped graphic from an earlier use gets the reference
            // generator's graphic back.
            if (_generateur.m_genGphChange)
            {
                m_boulGph.Ark_GphCopyFrom(_generateur.m_genGphToCopy);
                m_boulGphChanged = true;
            }
            else if (m_boulGphChanged)
            {
                m_boulGph.Ark_GphCopyFrom(_generateur.m_genRef.m_genGphToCopy);
                m_boulGphChanged = false;
            }
            float a;
            float test;
            short res;
            short returnCallback = 0;

            // The creation callback runs after the graphic swap but before any other field is set,
            // so a veto leaves the earlier particle data in place apart from the graphic.
            if (_generateur.m_genCallback != null)
                returnCallback = _generateur.m_genCallback(_generateur, this, -1, _idx, EVENT_CB_GEN.GENCREATE_BOUL, 0);
            if (returnCallback == -1)
                return -1;

            m_boulGen = _generateur;
            m_boulIdx = _idx;
            m_boulLastTime = _elapsed;
            a = _angle;

            // Length of the animation strip. A stop before the start, for example a stop of -1,
            // gives a negative span, which is replaced by the whole frame count.
            res = (short)(_generateur.m_genFrmStop - _generateur.m_genFrmStart);
            if (res < 0)
                res = m_boulGph.m_gphFrmNb;

            //Boul Life
            if ((_generateur.m_genRndMaskOnce & 1) > 0)
                m_boulLife = m_boulGen.m_genBoulLife + m_boulRndBoulLifeCur;
            else
                m_boulLife = m_boulGen.m_genBoulLife + (int)(_generateur.m_genRndBoulLife * CLASS_TOOLS.m_random.NextDouble());
            // Random frame offset. Example: m_genRndFrame 2 draws 0..2; with a span of 4 in a
            // 16-frame sprite this becomes 0, 4 or 8 (capped at 16-4=12), which picks one of
            // several equal strips. Without animation, or when the span covers all frames, the raw
            // draw is only capped at the frame count.
            if (_generateur.m_genRndFrame > 0)
            {
                // With bit 128 clear a new offset is drawn; with it set the shared offset from an
                // earlier particle is reused.
                if ((_generateur.m_genRndMaskOnce & 128) == 0)
                {
                    m_boulRndFrameCur = (short)((_generateur.m_genRndFrame + 1) * CLASS_TOOLS.m_random.NextDouble());
                    if (_generateur.m_genAnmSpeed > -1 && res < m_boulGph.m_gphFrmNb)
                    {
                        m_boulRndFrameCur *= res;
                        if (m_boulRndFrameCur > (m_boulGph.m_gphFrmNb - res))
                            m_boulRndFrameCur = (short)(m_boulGph.m_gphFrmNb - res);
                    }
                    else
                        if (m_boulRndFrameCur > m_boulGph.m_gphFrmNb)
                            m_boulRndFrameCur = m_boulGph.m_gphFrmNb;
                }

                // With animation on, a strip shorter than the sprite is shifted whole by the
                // offset and playback starts at the shifted start; otherwise only the current
                // frame moves.
                if (_generateur.m_genAnmSpeed >= 0)
                {
                    if (res < m_boulGph.m_gphFrmNb)
                    {
                        m_boulFrmStart = (short)(_generateur.m_genFrmStart + m_boulRndFrameCur);
                        m_boulFrmStop = (short)(_generateur.m_genFrmStop + m_boulRndFrameCur);
                        m_boulFrmLoop = (short)(_generateur.m_genFrmLoop + m_boulRndFrameCur);
                    }
                    m_boulFrmCur = (short)(_generateur.m_genFrmStart + m_boulRndFrameCur);
                }
                else
                    m_boulFrmCur = (short)(_generateur.m_genFrmCur + m_boulRndFrameCur);
            }
            else
            {
                // With no random frame, the generator's range is copied unchanged.
                m_boulFrmStart = m_boulGen.m_genFrmStart;
                m_boulFrmStop = m_boulGen.m_genFrmStop;
                m_boulFrmLoop = m_boulGen.m_genFrmLoop;
                if (_generateur.m_genAnmSpeed >= 0)
                    m_boulFrmCur = _generateur.m_genFrmStart;
                else
                    m_boulFrmCur = _generateur.m_genFrmCur;
            }

            // The current frame is clamped into 0..count-1 and the loop frame to at most count-1;
            // start and stop are left as computed.
            if (m_boulFrmCur < 0)
                m_boulFrmCur = 0;
            if (m_boulFrmCur >= m_boulGph.m_gphFrmNb)
                m_boulFrmCur = (short)(m_boulGph.m_gphFrmNb - 1);
            if (m_boulFrmLoop >= m_boulGph.m_gphFrmNb)
                m_boulFrmLoop = (short)(m_boulGph.m_gphFrmNb - 1);

            m_boulGph.m_gphFrmCur = m_boulFrmCur;

            // Animation speed and accumulator are reloaded from the generator and truncated to
            // whole values by the short cast.
            m_boulAnmSpeed = (short)m_boulGen.m_genAnmSpeed;
            m_boulAnmSpeedCur = (short)m_boulGen.m_genAnmSpeedCur;
            m_boulFlg = (uint)_generateur.m_genFlg;
            m_boulFlg2 = (uint)_generateur.m_genFlg2;
            // The interval timer starts at zero, so with an interval recursion the first update
            // queues a spawn at once.
            m_boulRecInterTimerCur = 0;

            // The homing weight restarts at full own-direction for HOMI_5.
            m_boulHomFact = 100;
            m_boulVar32 = _generateur.m_genVar32;
            m_boulVar32Rec = _generateur.m_genVar32Rec;

            // Speed
            if (_generateur.m_genSpeedInc >= 0)
            {
                // A non-negative m_genSpeedInc starts from the minimum speed and a negative one
                // from the maximum. Either way up to m_genRndSpeed is added, or the shared draw
                // when bit 16 is set.
                if ((_generateur.m_genRndMaskOnce & 16) > 0)
                    m_boulGph.m_gphSpeed = _generateur.m_genSpeedMin + m_boulRndSpeedCur;
                else
                    m_boulGph.m_gphSpeed = _generateur.m_genSpeedMin + (float)(_generateur.m_genRndSpeed * CLASS_TOOLS.m_random.NextDouble());
            }
            else
            {
                if ((_generateur.m_genRndMaskOnce & 16) > 0)
                    m_boulGph.m_gphSpeed = _generateur.m_genSpeedMax + m_boulRndSpeedCur;
                else
                    m_boulGph.m_gphSpeed = _generateur.m_genSpeedMax + (float)(_generateur.m_genRndSpeed * CLASS_TOOLS.m_random.NextDouble());
            }

            // Alpha
            m_boulFadeIn = m_boulGen.m_genFadeIn;
            m_boulFadeOut = m_boulGen.m_genFadeOut;
            // Clears the alpha byte of the colour before the new value is OR-ed in.
            m_boulGph.m_gphRGBAHexa &= 0xFFFFFF00;
            // Starting alpha is the minimum plus one fade-in step, capped at the maximum, then
            // raised by a random amount and capped at 1. Example: min 0.2, fade-in 0.1 and random
            // 0.3 give 0.6, stored as byte 153.
            m_boulAlpha = _generateur.m_genAlphaMin + m_boulFadeIn;
            if (m_boulAlpha > _generateur.m_genAlphaMax)
                m_boulAlpha = _generateur.m_genAlphaMax;
            if ((_generateur.m_genRndMaskOnce & 64) > 0)
            {
                m_boulAlpha += m_boulRndAlphaCur;
                if (m_boulAlpha > 1)
                    m_boulAlpha = 1;
                m_boulGph.m_gphRGBAHexa |= ((uint)(m_boulAlpha * 255) & 255);
            }
            else
            {
                m_boulAlpha += (float)(_generateur.m_genRndAlpha * CLASS_TOOLS.m_random.NextDouble());
                if (m_boulAlpha > 1)
                    m_boulAlpha = 1;
                m_boulGph.m_gphRGBAHexa |= ((uint)(m_boulAlpha * 255) & 255);
            }

            // Scale
            m_boulScaleIn = m_boulGen.m_genScaleIn;
            m_boulScaleOut = m_boulGen.m_genScaleOut;

            // One scale draw is shared by X and Y, so both axes gain the same amount; with bit 32
            // set the previous particle's draw is reused.
            if ((_generateur.m_genRndMaskOnce & 32) == 0)
                m_boulRndScaleCur = (float)(_generateur.m_genRndScale * CLASS_TOOLS.m_random.NextDouble());
            // Each axis starts at the minimum plus one scale-in step, capped at the maximum, then
            // adds the random draw and is multiplied by the generator's global scale. Example: min
            // 1, step 0.2, random 0.1 and global 2 give 2.6.
            test = _generateur.m_genScaleXMin + _generateur.m_genScaleIn;
            if (test > _generateur.m_genScaleXMax)
                test = _generateur.m_genScaleXMax;
            m_boulGph.m_gphScaleX = (test + m_boulRndScaleCur) * _generateur.m_genGlobScaleX;
            test = _generateur.m_genScaleYMin + _generateur.m_genScaleIn;
            if (test > _generateur.m_genScaleYMax)
                test = _generateur.m_genScaleYMax;
            m_boulGph.m_gphScaleY = (test + m_boulRndScaleCur) * _generateur.m_genGlobScaleY;

            // Shrink thresholds: the span divided by the shrink rate is the time the shrink takes,
            // and Ark_BoulProcess starts shrinking once remaining life falls below it. Example:
            // max 2, min 0.5 and rate 0.05 give 30 units. If the start scale already reaches the
            // maximum, the span is measured from the actual scale instead.
            if (m_boulGen.m_genScaleOut > 0)
            {
                if (m_boulGph.m_gphScaleX < m_boulGen.m_genScaleXMax)
                    m_boulScaleOutXTest = (m_boulGen.m_genScaleXMax - m_boulGen.m_genScaleXMin) / m_boulGen.m_genScaleOut;
                else
                    m_boulScaleOutXTest = (m_boulGph.m_gphScaleX - m_boulGen.m_genScaleXMin) / m_boulGen.m_genScaleOut;
                if (m_boulGph.m_gphScaleY < m_boulGen.m_genScaleYMax)
                    m_boulScaleOutYTest = (m_boulGen.m_genScaleYMax - m_boulGen.m_genScaleYMin) / m_boulGen.m_genScaleOut;
                else
                    m_boulScaleOutYTest = (m_boulGph.m_gphScaleY - m_boulGen.m_genScaleYMin) / m_boulGen.m_genScaleOut;

            }
            else
            {
                m_boulScaleOutXTest =  m_boulScaleOutYTest = 0;
            }
            // Coords
            if ((_generateur.m_genRndMaskOnce & 2) > 0)
                m_boulGph.m_gphX = _coordX + m_boulRndCoordXCur;
            else
                m_boulGph.m_gphX = _coordX + CLASS_TOOLS.m_random.Next(-128, 128) * _generateur.m_genRndCoordX / 256.0f;
            // Position offsets: without the shared value (bit 2 for X, bit 4 for Y), the offset is
            // Next(-128,128)/256 of the range, so from -0.5 up to just under +0.5 of it; a range
            // of 64 gives -32 to 31.75.
            if ((_generateur.m_genRndMaskOnce & 4) > 0)
                m_boulGph.m_gphY = _coordY + m_boulRndCoordYCur;
            else
                m_boulGph.m_gphY = _coordY + CLASS_TOOLS.m_random.Next(-128, 128) * _generateur.m_genRndCoordY / 256.0f;
            // The reference generator's current Z is reset to its far Z here and copied into the
            // sprite's Z further down, so each new particle is placed at that depth.
            _generateur.m_genRef.m_genCoordZ = _generateur.m_genRef.m_genZFar;

            // Vector
            if ((_generateur.m_genRndMaskOnce & 8) == 0)
                m_boulRndAngleCur = (float)(_generateur.m_genRndAngle * CLASS_TOOLS.m_random.NextDouble());
            // Direction. Normal mode stores a unit vector in m_gphVectX/Y, using angles with Y
            // negated so that 90 degrees gives (0,-1). Polar mode (ONEILLTHG) instead keeps the
            // radius in m_gphVectX and the polar angle in degrees in m_gphVectY.
            if ((m_boulFlg & (uint)FLG_GEN.ONEILLTHG) == 0)
            {
                // Aiming at the target applies only when the homing bits equal HOMI_T exactly. The
                // angle to the target is offset by the random draw minus half the range, which
                // spreads shots evenly around the target line, and a is turned into degrees for
                // the orientation and recursion below.
                if (_generateur.m_genGphTarget != null && (_generateur.m_genFlg & FLG_GEN.HOMING) == FLG_GEN.HOMI_T)
                {
                    a = (float)(Math.Atan2(-(_generateur.m_genGphTarget.m_gphY - m_boulGph.m_gphY), (double)(_generateur.m_genGphTarget.m_gphX - m_boulGph.m_gphX)));
                    float ii = (a - (float)MathHelper.ToRadians((m_boulRndAngleCur - _generateur.m_genRndAngle / 2) % 360));
                    m_boulGph.m_gphVectX = (float)(Math.Cos(ii));
                    m_boulGph.m_gphVectY = (float)(-Math.Sin(ii));
                    a=(float)MathHelper.ToDegrees(a);
                }
                else
                {
                    // Otherwise the launch angle plus the random draw, wrapped with % 360, gives
                    // the unit direction.
                    float ii = (float)MathHelper.ToRadians((a + m_boulRndAngleCur) % 360);
                    m_boulGph.m_gphVectX = (float)(Math.Cos(ii));
                    m_boulGph.m_gphVectY = (float)(-Math.Sin(ii));
                }
            }
            else
            {
                // Polar start: the radius is m_genIterStart steps of speed, and the polar angle is
                // the launch angle plus the random draw.
                m_boulGph.m_gphVectX = (float)(m_boulGen.m_genIterStart * m_boulGph.m_gphSpeed);
                m_boulGph.m_gphVectY = a + m_boulRndAngleCur;
            }

            // Gravity speed starts as the vertical part of the launch velocity.
            m_boulGravitySpeed = m_boulGph.m_gphSpeed * m_boulGph.m_gphVectY;

            // Cyclone
            if (m_boulGen.m_genCycMask > 0
                && m_boulGen.m_genCycFreq > 0
                && m_boulGen.m_genCycNb != 0)
            {
                // The cyclone is copied only when mask, period and count are all usable; otherwise
                // all four fields are zeroed, which turns the cyclone step off.
                m_boulCycFreq = m_boulGen.m_genCycFreq;
                m_boulCycFreqCur = m_boulGen.m_genCycFreq;
                m_boulCycNb = m_boulGen.m_genCycNb;
                m_boulCycMask = m_boulGen.m_genCycMask;
            }
            else
            {
                m_boulCycFreq = 0;
                m_boulCycFreqCur = 0;
                m_boulCycNb = 0;
                m_boulCycMask = 0;
            }

            // Trajectory
            m_boulTrjAmpCur = 0;
            // Unless NOVARIANCE is set, the wobble phase counters start at random values scaled by
            // the amplitude settings, so particles begin at different points of the wave.
            if ((m_boulFlg & (uint)FLG_GEN.NOVARIANCE) == 0)
            {
                m_boulTrjFreqHCur = (float)(_generateur.m_genGlobVariAmpH * CLASS_TOOLS.m_random.NextDouble());
                m_boulTrjFreqVCur = (float)(_generateur.m_genGlobVariAmpV * CLASS_TOOLS.m_random.NextDouble());
            }
            else
            {
                m_boulTrjFreqHCur =0;
                m_boulTrjFreqVCur =0;
            }

            // ORIENTSTART points the sprite along the launch direction plus m_genAngDelta;
            // otherwise it starts at m_genAngDelta alone.
            if ((_generateur.m_genFlg & FLG_GEN.ORIENTSTART)!=0)
                m_boulGph.m_gphRotation = (a + m_boulRndAngleCur + _generateur.m_genAngDelta) % 360;
            else
                m_boulGph.m_gphRotation = _generateur.m_genAngDelta;
            // The spin rate is the generator's base rotation plus a random part, and bit 256
            // reuses the shared random part.
            if ((_generateur.m_genRndMaskOnce & 256) == 0)
                m_boulRndRotateCur = (float)(_generateur.m_genRndRotate * CLASS_TOOLS.m_random.NextDouble());
            m_boulRotate = m_boulRndRotateCur + _generateur.m_genBoulRotate;

            m_boulGph.m_gphZ = _generateur.m_genRef.m_genCoordZ;

            if ((_generateur.m_genFlg & FLG_GEN.ADDITIVE) != 0)
                m_boulGph.Ark_GphSetAdditive(true);
            else
                m_boulGph.Ark_GphSetAdditive(false);

            m_boulGph.m_gphCameraOn = _generateur.m_genCameraOn;
            m_boulGph.m_gphShaderType = _generateur.m_genShaderType;

            if (_generateur.m_genText != null)
                ((CLASS_FNT)m_boulGph).Ark_FntSetText(_generateur.m_genText);

            //ajout des le premier calcul de coordonnées des réglages specifique de stepping
            if ((m_boulFlg & (uint)FLG_GEN.ONEILLTHG) == 0)
            {
                // Linear mode starts the particle m_genIterStart steps along its path. Example:
                // IterStart 3, speed 2 and direction (1,0) place it 6 units ahead of the spawn
                // point.
                m_boulGph.m_gphX += (float)(m_boulGen.m_genIterStart * m_boulGph.m_gphSpeed * m_boulGph.m_gphVectX);
                m_boulGph.m_gphY += (float)(m_boulGen.m_genIterStart * m_boulGph.m_gphSpeed * m_boulGph.m_gphVectY);
            }

            // start recursive
            if ((_generateur.m_genFlg & FLG_GEN.RECONCE)!=0)
            {
                // With RECONCE only the first particle of a creation batch (_numBoulCreate 0)
                // queues the start recursion; without it each created particle does, as long as a
                // start recursion index is set.
                if (_generateur.m_genRecStartIdx >= 0 && _numBoulCreate == 0)
                    m_boulGen.m_genPartParent.Ark_GenAddRecursiveToStack(_generateur, _generateur.m_genRecStart, this, _generateur.m_genRecStartMask, a, _elapsed);
            }
            else
            {
                if (_generateur.m_genRecStartIdx >= 0)
                    m_boulGen.m_genPartParent.Ark_GenAddRecursiveToStack(_generateur, _generateur.m_genRecStart, this, _generateur.m_genRecStartMask, a, _elapsed);
            }
            // Interval spawn budget for this life.
            if (_generateur.m_genRecInterIdx>=0)
                m_boulRecInterNbCur = _generateur.m_genRecInterNb;
            else
                m_boulRecInterNbCur = 0;

            // Both previous-position copies are set to the start point, so the first tile test
            // measures movement from where the particle was placed.
            m_boulOldCoordXY.X = m_boulGph.m_gphX;
            m_boulOldCoordXY.Y = m_boulGph.m_gphY;

            m_boulGph.m_gphOldX = m_boulGph.m_gphX;
            m_boulGph.m_gphOldY = m_boulGph.m_gphY;

            return 0;
        }

        /// <summary>
        /// Sets life to a tiny positive value rather than zero and clears ETERNAL, so the particle
        /// stays live until its next update. There the life countdown reaches zero and the normal
        /// death path runs its DEAD_TIME callback and end recursion.
        /// </summary>
        public void Ark_BoulKill()
        {
            m_boulLife = 0.001f;
            m_boulFlg = m_boulFlg & ~(uint)FLG_GEN.ETERNAL;
        }
        /// <summary>
        /// Frees the slot immediately (life 0, no pending start time) without callbacks, and lowers
        /// the reference generator's m_genBoulCurMin to this index when it is smaller.
        /// </summary>
        public void Ark_BoulEnd()
        {
            m_boulLife = 0;
            m_boulLastTime = 0;
            if (m_boulGen.m_genRef.m_genBoulCurMin > m_boulIdx)
                m_boulGen.m_genRef.m_genBoulCurMin = m_boulIdx;
        }

        /// <summary>
        /// Replaces remaining life and the fade-out rate. Fading begins when alpha divided by the
        /// rate reaches the remaining life. Example: alpha 1 and rate 0.05 need 20 units, so a
        /// timer of 20 fades at once and reaches zero as life ends, unless ETERNAL is set.
        /// </summary>
        public void     Ark_BoulFadeOut(float _BoulTimer, float _BoulFade)
        {
            m_boulLife = _BoulTimer;
            m_boulFadeOut = _BoulFade;
        }

        public bool     Ark_BoulIsFree()
        {
            if (m_boulLife <= 0)
                return true;
            return false;
        }
        public bool     Ark_BoulIsDisplayable()
        {
            return true;
        }

        /// <summary>
        /// Advances the position by one step of _time scaled units. Linear mode moves along the
        /// unit direction by speed times time. Polar mode grows the radius by speed times time,
        /// turns the angle by m_genRotAxe times time, wraps it with % 360 and places the particle
        /// around the generator's current coordinates, so it follows the generator as it moves.
        /// </summary>
        void    Ak_BoulProcessCoordLin(float _time)
        {
            if ((m_boulFlg & (uint)FLG_GEN.ONEILLTHG) == 0)
            {
                m_boulGph.m_gphX += m_boulGph.m_gphVectX * m_boulGph.m_gphSpeed * _time;
                m_boulGph.m_gphY += m_boulGph.m_gphVectY * m_boulGph.m_gphSpeed * _time;
            }
            else
            {
                m_boulGph.m_gphVectX += m_boulGph.m_gphSpeed * _time;
                m_boulGph.m_gphVectY += m_boulGen.m_genRotAxe * _time;
                m_boulGph.m_gphVectY %= 360;

                float ii = MathHelper.ToRadians(m_boulGph.m_gphVectY);
                // Example: radius 10 at angle 90 gives (genX, genY - 10); Y is subtracted to match
                // the negated-Y angle convention.
                m_boulGph.m_gphX = m_boulGen.m_genCoordX + (float)(Math.Cos(ii)) * m_boulGph.m_gphVectX;
                m_boulGph.m_gphY = m_boulGen.m_genCoordY - (float)(Math.Sin(ii)) * m_boulGph.m_gphVectX;
            }
        }

        /// <summary>
        /// Exact constant-acceleration step on Y: dy = v*t + g*t*t/2, then v += g*t, while X keeps
        /// moving at speed times the X direction. Example: v -2, g 0.5 and t 2 give dy -3 and a new
        /// v of -1. The speed before the step is saved so a collision can rewind.
        /// </summary>
        void Ak_BoulProcessCoordGravity(float _time)
        {
            m_partSaveGravitySpeed = m_boulGravitySpeed;
            float v1;
            float dist;
            float t = m_boulGravitySpeed;
            float accel;
            accel = m_boulGen.m_genGravForce;
            dist = 0.5f * accel * _time * _time;
            v1 = t * _time + dist;
            m_boulGph.m_gphX += m_boulGph.m_gphVectX * (m_boulGph.m_gphSpeed * _time);
            m_boulGph.m_gphY += v1;

            t += accel * _time;
            m_boulGravitySpeed = t;
        }

        /// <summary>
        /// The same constant-acceleration step along the unit direction, using m_boulSpeedInc,
        /// after which the new speed is stored. Example: speed 1, acceleration 0.5 and time 2 move
        /// 3 units and leave speed 2.
        /// </summary>
        void Ak_BoulProcessCoordAcc(float _time)
        {
            float v1;
            float dist;
            float t = m_boulGph.m_gphSpeed;
            float accel;
            accel = m_boulSpeedInc;
            dist = 0.5f * accel * _time * _time;
            v1 = t * _time + dist;
            m_boulGph.m_gphX += m_boulGph.m_gphVectX * v1;
            m_boulGph.m_gphY += m_boulGph.m_gphVectY * v1;

            t += accel * _time;
            m_boulGph.m_gphSpeed = t;
        }

        /// <summary>
        /// Chooses the motion model for one step. Positive gravity integrates the gravity arc, and
        /// negative gravity moves by the generator's m_genGravVect per unit instead of the
        /// particle's own velocity. Zero gravity with acceleration integrates along the path and
        /// splits the step where speed reaches its limit; otherwise the step is linear or polar.
        /// </summary>
        void    Ark_BoulProcessCoord(float _time)
        {
            float   t;
            float timmer=_time;

            if (m_boulGen.m_genGravForce != 0)
            {
                if (m_boulGen.m_genGravForce > 0)
                    Ak_BoulProcessCoordGravity(timmer);
                else
                {
                    m_boulGph.m_gphX += m_boulGen.m_genGravVect.X * timmer;
                    m_boulGph.m_gphY += m_boulGen.m_genGravVect.Y * timmer;
                }
                return;
            }
            else
            {
                if (m_boulSpeedInc != 0)
                {
                    // t is the speed the step would end at; crossing the limit splits the step at
                    // the exact time the limit is reached.
                    t = m_boulGph.m_gphSpeed + m_boulSpeedInc*timmer;
                    if (m_boulSpeedInc > 0)
                    {
                        float temps;
                        if (t > m_boulGen.m_genSpeedMax)
                        {
                            // Example: speed 2, limit 5, acceleration 1, step 4. The limit is
                            // reached after 3 units (10.5 distance), speed is clamped to 5 and
                            // acceleration cleared, and the last unit moves 5 more, 15.5 in all.
                            temps = (m_boulGen.m_genSpeedMax - m_boulGph.m_gphSpeed) / m_boulSpeedInc;
                            Ak_BoulProcessCoordAcc(temps);
                            m_boulGph.m_gphSpeed = m_boulGen.m_genSpeedMax;
                            m_boulSpeedInc = 0;
                            Ak_BoulProcessCoordLin(timmer - temps);
                        }
                        else
                            Ak_BoulProcessCoordAcc(timmer);
                    }
                    else
                    {
                        float temps;
                        if (t < m_boulGen.m_genSpeedMin)
                        {
                            // Deceleration mirror: the time to fall to the minimum is the speed
                            // gap divided by the absolute rate.
                            temps = (m_boulGen.m_genSpeedMin - m_boulGph.m_gphSpeed) / -(m_boulSpeedInc);
                            Ak_BoulProcessCoordAcc(temps);
                            m_boulGph.m_gphSpeed = m_boulGen.m_genSpeedMin;
                            m_boulSpeedInc = 0;
                            Ak_BoulProcessCoordLin(timmer - temps);
                        }
                        else
                            Ak_BoulProcessCoordAcc(timmer);
                    }
                    return;
                }
            }
            Ak_BoulProcessCoordLin(timmer);
        }

        /// <summary>
        /// Returns the larger root of _accel*x*x + _velocity*x - _distance = 0, which is the time
        /// to cover _distance from start speed _velocity when _accel is half the acceleration.
        /// Example: 0.25, 1 and 3 give discriminant 4 and time 2, since 1*2 + 0.25*4 = 3.
        /// </summary>
        float Ark_BoulCalcRacine(float _accel, float _velocity, float _distance)
        {
            float vitesse, result;
            //ax2+bx+c=0
            vitesse = _velocity * _velocity - 4 * _accel * -_distance;
            result = (-_velocity + (float)Math.Sqrt(vitesse)) / (2 * _accel);
            return result;
        }

        /// <summary>
        /// Returns how much of the step _vfGTFactorSpeed remains after the particle reaches the
        /// contact point (_vfXcol, _vfYcol), measuring travel from the sprite's old position along
        /// one axis. It returns zero when the contact equals the current position. With
        /// acceleration it solves the impact time and also moves speed and m_partSaveSpeed to the
        /// impact speed.
        /// </summary>
        float Ark_BoulCalcRestElapsed(float _vfXcol, float _vfYcol, float _vfVectTmpx2, float _vfVectTmpy2, float _vfGTFactorSpeed)
        {
            float DistDone;
            float timePast;
            float t;

            if (_vfXcol == m_boulGph.m_gphX
                && _vfYcol == m_boulGph.m_gphY)
            {
                t = 0;
            }
            else
            {
                if (m_boulSpeedInc > 0)
                {
                    if (_vfVectTmpx2 > _vfVectTmpy2)
                    {
                        // Axis distance divided by the direction component gives the distance
                        // along the path, which the quadratic turns into elapsed time.
                        DistDone = _vfXcol - m_boulGph.m_gphOldX;
                        timePast = Ark_BoulCalcRacine(0.5f * m_boulSpeedInc, m_partSaveSpeed, DistDone / m_boulGph.m_gphVectX);
                    }
                    else
                    {
                        DistDone = _vfYcol - m_boulGph.m_gphOldY;
                        timePast = Ark_BoulCalcRacine(0.5f * m_boulSpeedInc, m_partSaveSpeed, DistDone / m_boulGph.m_gphVectY);
                    }
                    m_boulGph.m_gphSpeed += m_boulSpeedInc * timePast; // speedinc is acceleration
                    m_partSaveSpeed = m_boulGph.m_gphSpeed;
                    t = _vfGTFactorSpeed - timePast;
                }
                else
                    if (m_boulSpeedInc < 0)
                    {
                        if (_vfVectTmpx2 > _vfVectTmpy2)
                        {
                            DistDone = _vfXcol - m_boulGph.m_gphOldX;
                            timePast = Ark_BoulCalcRacine(-0.5f * m_boulSpeedInc, m_partSaveSpeed, DistDone / m_boulGph.m_gphVectX);
                        }
                        else
                        {
                            DistDone = _vfYcol - m_boulGph.m_gphOldY;
                            timePast = Ark_BoulCalcRacine(-0.5f * m_boulSpeedInc, m_partSaveSpeed, DistDone / m_boulGph.m_gphVectY);
                        }

                        m_boulGph.m_gphSpeed += m_boulSpeedInc * timePast;
                        m_partSaveSpeed = m_boulGph.m_gphSpeed;
                        t = _vfGTFactorSpeed - timePast;
                    }
           else
            {
                if (_vfVectTmpx2 * _vfVectTmpx2 > _vfVectTmpy2 * _vfVectTmpy2)
                {
                    // Constant speed: the fraction of the axis movement already done, times the
                    // step, is the time used. Example: step 1, axis movement 10 and contact 4
                    // along it give 0.4 used and 0.6 returned. No movement on that axis returns 0.
                    DistDone = (_vfXcol - m_boulGph.m_gphOldX)*_vfGTFactorSpeed;
                    if (DistDone != 0 && _vfVectTmpx2 != 0)
                        t = _vfGTFactorSpeed - (DistDone / _vfVectTmpx2);
                    else
                        t = 0;
                }
                else
                {
                    DistDone = (_vfYcol - m_boulGph.m_gphOldY)*_vfGTFactorSpeed;
                    if (DistDone != 0 && _vfVectTmpy2 != 0)
                        t = _vfGTFactorSpeed - (DistDone / _vfVectTmpy2);
                    else
                        t = 0;
                }
            }
           }

            return t;
        }

        /// <summary>
        /// Handles a tile contact for the move from the sprite's old position to its current one.
        /// _flag is the recursion depth: a bounce spends the rest of the step and tests again with
        /// depth+1, and past depth 5 the particle is frozen at its old position. Only particles
        /// with tile bits in m_boulFlg2 are tested, and the wall normal from Ark_BoulColTileOpti
        /// leads to a bounce or a death.
        /// </summary>
        void Ark_BoulProcessColisionTile(long _flag, float _time)
        {
            short Test;
            // Freezing clears speed, gravity speed and spin and moves the particle back to its old
            // position, which ends the bounce chain.
            if (_flag>5)
            {
                m_boulGravitySpeed = 0;
                m_boulGph.m_gphSpeed = 0;
                m_boulGph.m_gphX = m_boulOldCoordXY.X = m_boulGph.m_gphOldX;
                m_boulGph.m_gphY = m_boulOldCoordXY.Y = m_boulGph.m_gphOldY;
                m_boulRotate = 0;
                return;
            }
            float a,b,c;
            float vfCircleX;
            float vfCircleY;
            float vfGTFactorSpeed = _time;
            float vfAnglePotentialReflexion;
            float timePast=0;
            float vfVectTmpx;
            float vfVectTmpy;
            float vfDistance;
            long _elapsed;
            float resx=0,resxx=0,resyy=0;

            if ((m_boulFlg2 & (uint)FLG_GEN2.MSK2PART_TILE) != 0)
            {
                vfCircleX = m_boulGph.m_gphX;
                vfCircleY = m_boulGph.m_gphY;
                // Travel angle in degrees from 0 to 360, with Y negated as elsewhere; it is the
                // incoming direction for the reflection below.
                vfVectTmpx = m_boulGph.m_gphX - m_boulGph.m_gphOldX;
                vfVectTmpy = m_boulGph.m_gphY - m_boulGph.m_gphOldY;
                vfAnglePotentialReflexion = (float)MathHelper.ToDegrees((float)Math.Atan2(-vfVectTmpy, vfVectTmpx));
                if (vfAnglePotentialReflexion < 0)
                    vfAnglePotentialReflexion += 360;

                // On a hit, vfCircleX/Y are moved to the contact point. The return is the wall
                // normal angle, -1 for no contact, or -2 for a move too short to test, which
                // freezes the particle like the depth limit.
                vfDistance = Ark_BoulColTileOpti(ref vfCircleX, ref vfCircleY, m_boulGph.m_gphOldX, m_boulGph.m_gphOldY, m_boulGen.m_genRadius, vfAnglePotentialReflexion);
                if (vfDistance==-2)
                {
                    m_boulGravitySpeed = 0;
                    m_boulGph.m_gphSpeed = 0;
                    m_boulGph.m_gphX = m_boulOldCoordXY.X = m_boulGph.m_gphOldX;
                    m_boulGph.m_gphY = m_boulOldCoordXY.Y = m_boulGph.m_gphOldY;
                    m_boulRotate = 0;
                    return;
                }
                // REBTILE bounces and DEADTILE ends the particle; any other value of the tile bits
                // does nothing on contact.
                if (vfDistance > -1)
                {
                    if ((m_boulFlg2 & (uint)FLG_GEN2.MSK2PART_TILE) == (uint)FLG_GEN2.FLG2PART_REBTILE)
                    {
                        // Under gravity the remaining time is estimated from the gravity arc
                        // instead of straight-line distance. resxx and resyy collect the vertical
                        // and horizontal speed at impact, and their length becomes the bounce
                        // speed.
                        if (m_boulGen.m_genGravForce > 0)
                        {
                            // difficile calcul très approximatif
                            vfVectTmpy = vfCircleY-m_boulGph.m_gphOldY;
                            // Purely vertical contact: solve the gravity quadratic for the impact
                            // time, rewind to the old position and gravity speed, and integrate
                            // again up to the contact so the vertical speed at impact is known.
                            if (vfCircleX == m_boulGph.m_gphOldX)
                            {
                                timePast = Ark_BoulCalcRacine(0.5f * m_boulGen.m_genGravForce, m_partSaveGravitySpeed, vfVectTmpy);
                                m_boulGph.m_gphX = m_boulGph.m_gphOldX;
                                m_boulGph.m_gphY = m_boulGph.m_gphOldY;
                                m_boulGravitySpeed = m_partSaveGravitySpeed;
                                Ak_BoulProcessCoordGravity(timePast);
                                resxx = m_boulGravitySpeed;
                                resyy = 0;
                                resx = vfGTFactorSpeed - timePast;
                            }
                            else
                                if (vfCircleY == m_boulGph.m_gphOldY)
                                {
                                    float tmp;
                                    // Horizontal contact: the X fraction of the move gives the
                                    // impact time, and only the horizontal speed carries into the
                                    // bounce.
                                    tmp = (vfCircleX - m_boulGph.m_gphOldX) * vfGTFactorSpeed / vfVectTmpx;
                                    m_boulGph.m_gphX = m_boulGph.m_gphOldX;
                                    m_boulGph.m_gphY = m_boulGph.m_gphOldY;
                                    m_boulGravitySpeed = m_partSaveGravitySpeed;
                                    Ak_BoulProcessCoordGravity(tmp);
                                    resxx = 0;
                                    resyy = m_boulGph.m_gphSpeed * m_boulGph.m_gphVectX;
                                    resx = vfGTFactorSpeed - tmp;
                                }
                                else
                                {
                                    float tmp;
                                    // Diagonal contact: the time comes from the X fraction, and
                                    // the incoming angle is rebuilt from the current vertical and
                                    // horizontal speeds so the reflection follows the curved path.
                                    tmp = (vfCircleX - m_boulGph.m_gphOldX) * vfGTFactorSpeed / vfVectTmpx;
                                    resxx = m_boulGravitySpeed;
                                    resyy = m_boulGph.m_gphSpeed * m_boulGph.m_gphVectX;
                                    vfAnglePotentialReflexion = (float)MathHelper.ToDegrees((float)Math.Atan2(-resxx, resyy));
                                    if (vfAnglePotentialReflexion < 0)
                                        vfAnglePotentialReflexion += 360;
                                    resx = vfGTFactorSpeed - tmp;
                                }
                        }
                        else
                            resx = Ark_BoulCalcRestElapsed(vfCircleX, vfCircleY, vfVectTmpx, vfVectTmpy, vfGTFactorSpeed);

                        // The TILEREBOUND callback is informed, but its return does not change the
                        // bounce.
                        Test = 0;
                        if (m_boulGen.m_genCallback != null)
                            Test = m_boulGen.m_genCallback(m_boulGen, this, -1, m_boulIdx, EVENT_CB_GEN.TILEREBOUND, 0);
                        // Unit vector of the incoming direction, kept before the angle is
                        // reflected; it is used below to back the contact point away from the
                        // wall.
                        a = (float)Math.Cos(MathHelper.ToRadians(vfAnglePotentialReflexion));
                        b = -(float)Math.Sin(MathHelper.ToRadians(vfAnglePotentialReflexion));
                        // Reflects about the wall normal, then scales speed by a random
                        // restitution factor from m_genRebondFactor up to m_genRebondFactor plus
                        // m_genRndRebondFactor, and turns the angle by up to half of
                        // m_genRndRebondVector either way.
                        vfAnglePotentialReflexion = Ak_MthReflexionAng(vfAnglePotentialReflexion, vfDistance);
                        vfGTFactorSpeed = m_boulGen.m_genRndRebondFactor * (float)CLASS_TOOLS.m_random.NextDouble() + m_boulGen.m_genRebondFactor;
                        vfAnglePotentialReflexion += m_boulGen.m_genRndRebondVector * (float)CLASS_TOOLS.m_random.NextDouble() - m_boulGen.m_genRndRebondVector / 2;
                        m_boulGph.m_gphVectX = (float)Math.Cos(MathHelper.ToRadians(vfAnglePotentialReflexion));
                        m_boulGph.m_gphVectY = -(float)Math.Sin(MathHelper.ToRadians(vfAnglePotentialReflexion));
                        // Gravity bounce: the impact speed magnitude times the restitution factor
                        // becomes the speed, and its vertical part seeds the gravity speed.
                        if (m_boulGen.m_genGravForce > 0)
                        {
                            c = (float)Math.Sqrt(resxx * resxx + resyy * resyy);
                            m_boulGravitySpeed = c * m_boulGph.m_gphVectY * vfGTFactorSpeed;
                            m_boulGph.m_gphSpeed = c * vfGTFactorSpeed;
                        }
                        else
                            m_boulGph.m_gphSpeed *= vfGTFactorSpeed;

                        // The contact point is moved 0.05 back against the incoming direction, and
                        // all previous-position copies are reset to it, so the next test starts
                        // just outside the wall.
                        m_boulGph.m_gphX = m_boulOldCoordXY.X = m_boulGph.m_gphOldX = vfCircleX - a * 0.05f; //correction
                        m_boulGph.m_gphY = m_boulOldCoordXY.Y = m_boulGph.m_gphOldY = vfCircleY - b * 0.05f;
                        // The remaining time is spent at once from the contact point, with another
                        // tile test at depth+1; spin is then damped by the restitution factor.
                        if (resx > 0)
                        {
                            _elapsed = _flag + 1;
                            Ark_BoulProcessCoord(resx);
                            m_boulOldCoordXY.X = m_boulGph.m_gphX;
                            m_boulOldCoordXY.Y = m_boulGph.m_gphY;
                            Ark_BoulProcessColisionTile(_elapsed, resx);
                            m_boulRotate *= vfGTFactorSpeed;
                        }
                    }
                    else
                    if ((m_boulFlg2 & (uint)FLG_GEN2.MSK2PART_TILE) == (uint)FLG_GEN2.FLG2PART_DEADTILE)
                    {
                            // DEADTILE: the callback is told first. With an end recursion set up,
                            // the particle is moved to the contact point and the recursion is
                            // queued there with the travel angle and the unspent time. The slot
                            // ends unless the callback returned -1.
                            Test = 0;
                        if (m_boulGen.m_genCallback != null)
                            Test = m_boulGen.m_genCallback(m_boulGen, this, -1, m_boulIdx, EVENT_CB_GEN.TILEDEAD, 0);
                        if (m_boulGen.m_genRef.m_genRecEndIdx >= 0)
                        {
                            resx = Ark_BoulCalcRestElapsed(vfCircleX, vfCircleY, vfVectTmpx, vfVectTmpy, vfGTFactorSpeed);
                            m_boulGph.m_gphOldX = m_boulGph.m_gphX = vfCircleX;
                            m_boulGph.m_gphOldY = m_boulGph.m_gphY = vfCircleY;
                            m_boulGen.m_genPartParent.Ark_GenAddRecursiveToStack(m_boulGen, m_boulGen.m_genRef.m_genRecEnd, this, 
                                m_boulGen.m_genRef.m_genRecEndMask, 
                                MathHelper.ToDegrees((float)Math.Atan2(-m_boulGph.m_gphVectY, m_boulGph.m_gphVectX)),
                                resx);
                        }
                        if (Test != -1)
                            Ark_BoulEnd();
                    }
                }
            }
        }

        /// <summary>
        /// Advances the particle by _elapsed raw time. The time is turned into scaled units, life
        /// is counted down, and the step can be cut into sub-steps at each interval spawn. Each
        /// sub-step runs cyclone, motion, scale, fade, animation, homing, wobble, rotation, death,
        /// tile and screen checks in that order. When the particle ends during a sub-step, the
        /// method returns early without counting it.
        /// </summary>
        public void Ark_BoulProcess(float _elapsed)
        {
            if (m_boulLife <= 0)
                return;
            if (m_boulLastTime > 0)
            {
                _elapsed = m_boulLastTime;
                m_boulLastTime = 0;
            }
            if (_elapsed == 0)
                return;
            float a,b,c,e;
            short res;
            float n, o, p, q, r, l;
            // Scaled step: raw time times the generator's global speed, divided by the reference
            // frame time. Example: global speed 1 and _elapsed equal to m_partFrameTimeRef give 1
            // unit.
            float Elapsed = _elapsed * m_boulGen.m_genGlobSpeed / CLASS_PARTICULE.m_partFrameTimeRef;

            // Mortal particles never step past their remaining life: the last step is shortened to
            // it and life becomes 0, which triggers the death path later in the sub-step.
            if ((m_boulFlg & (uint)FLG_GEN.ETERNAL) == 0)
            {
                if (m_boulLife < Elapsed)
                {
                    Elapsed = m_boulLife;
                    m_boulLife = 0;
                }
                else
                    m_boulLife -= Elapsed;
            }
            int numMotionBlur = 1, nn;
            float save,s;
            float keepTime,saveElapsed;
            save = Elapsed;
            keepTime = 0;
            int ResetSave=0;
            // Interval spawning cuts the frame at each spawn time. Example: timer 1, period 2 and
            // step 6 give two whole periods, so the sub-steps are 1, 2, 2 and a remainder of 1,
            // four in all, with a spawn after each of the first three. The timer becomes 1, the
            // period minus the remainder, for the next frame.
            if (m_boulRecInterNbCur != 0 && m_boulGen.m_genRef.m_genRecInterIdx > -1)
            {
                // A spawn falls inside this step only when the timer is below it; otherwise the
                // timer is just counted down.
                if (m_boulRecInterTimerCur < Elapsed)
                {
                    numMotionBlur = (int)((Elapsed - m_boulRecInterTimerCur) / m_boulGen.m_genRecInterFreq);
                    saveElapsed = Elapsed;
                    Elapsed = m_boulRecInterTimerCur;
                    // keepTime is what remains after the first cut and the whole periods; it
                    // becomes the last sub-step.
                    keepTime = saveElapsed - (((float)numMotionBlur * (float)m_boulGen.m_genRecInterFreq) + Elapsed);
                    // The new timer equals the period minus keepTime, so the spawn rhythm carries
                    // across frames.
                    m_boulRecInterTimerCur += ((float)numMotionBlur * (float)m_boulGen.m_genRecInterFreq) + m_boulGen.m_genRecInterFreq - saveElapsed;
                    numMotionBlur += 2;
                    ResetSave = 1;
                }
                else
                    m_boulRecInterTimerCur -= Elapsed;
            }
            // Each pass simulates one sub-step; after each pass except the last, an interval spawn
            // is queued and the next sub-step length is chosen.
            for (nn = 0; nn < numMotionBlur; nn++)
            {
                // Zero-length sub-steps, such as a spawn exactly at the step start or no
                // remainder, skip the simulation but still reach the spawn code below.
                if (Elapsed > 0)
                {
                    // Restores the position saved at the end of the last sub-step, without its
                    // wobble offset, before moving.
                    m_boulGph.m_gphX = m_boulOldCoordXY.X;
                    m_boulGph.m_gphY = m_boulOldCoordXY.Y;
                    // cyclone
                    if (m_boulCycFreq > 0)
                    {
                        // Cyclone event: when the countdown runs out, the count is used up and the
                        // countdown reloaded, or the cyclone is switched off at zero.
                        m_boulCycFreqCur -= Elapsed;
                        if (m_boulCycFreqCur <= 0)
                        {
                            if (m_boulCycNb > 0)
                                m_boulCycNb--;
                            if (m_boulCycNb != 0)
                                m_boulCycFreqCur = m_boulCycFreq;
                            else
                                m_boulCycFreq = 0;
                            if ((m_boulCycMask & 1) != 0)
                            {
                                // The speed re-roll uses the shared draw, refreshed unless bit 16
                                // of the once mask is set, on the same minimum or maximum base as
                                // at creation.
                                if ((m_boulGen.m_genRndMaskOnce & 16) == 0)
                                    m_boulRndSpeedCur = (float)(m_boulGen.m_genRndSpeed * CLASS_TOOLS.m_random.NextDouble());
                                if (m_boulGen.m_genSpeedInc >= 0)
                                    m_boulGph.m_gphSpeed = m_boulGen.m_genSpeedMin + m_boulRndSpeedCur;
                                else
                                    m_boulGph.m_gphSpeed = m_boulGen.m_genSpeedMax + m_boulRndSpeedCur;
                            }
                            if ((m_boulCycMask & 2) != 0)
                            {
                                if ((m_boulGen.m_genRndMaskOnce & 8) == 0)
                                    m_boulRndAngleCur = (float)(m_boulGen.m_genRndAngle * CLASS_TOOLS.m_random.NextDouble());
                                if ((m_boulFlg & (uint)FLG_GEN.ONEILLTHG) == 0)
                                {
                                    // Direction re-roll: toward the target when a target exists
                                    // and the HOMI_T bit is set, turned by minus half of
                                    // m_genRndAngle; otherwise the generator's current angle plus
                                    // the fresh random angle. Polar particles keep their
                                    // direction.
                                    if (m_boulGen.m_genGphTarget != null && (m_boulGen.m_genFlg & FLG_GEN.HOMI_T) != 0)
                                    {
                                        a = (float)(Math.Atan2(-(m_boulGen.m_genGphTarget.m_gphY - m_boulGph.m_gphY), (double)(m_boulGen.m_genGphTarget.m_gphX - m_boulGph.m_gphX)));
                                        a = (float)(a - MathHelper.ToRadians(m_boulGen.m_genRndAngle / 2));
                                        m_boulGph.m_gphVectX = (float)(Math.Cos(a));
                                        m_boulGph.m_gphVectY = (float)(-Math.Sin(a));
                                    }
                                    else
                                    {
                                        float ii = (float)MathHelper.ToRadians((m_boulGen.m_genAngCur + m_boulRndAngleCur) % 360);
                                        m_boulGph.m_gphVectX = (float)(Math.Cos(ii));
                                        m_boulGph.m_gphVectY = (float)(-Math.Sin(ii));
                                    }
                                }
                            }
                        }
                    }

                    // Speed before the move is saved for the impact-time calculations in tile
                    // collision.
                    m_partSaveSpeed = m_boulGph.m_gphSpeed;

                    Ark_BoulProcessCoord(Elapsed);
                    // Scale: shrink while remaining life is below the threshold, clamped at the
                    // minimum; otherwise grow until the maximum. Y follows the same rule with its
                    // own threshold.
                    if (m_boulScaleOutXTest > m_boulLife)
                    {
                        m_boulGph.m_gphScaleX -= m_boulScaleOut * Elapsed;
                        if (m_boulGph.m_gphScaleX < m_boulGen.m_genScaleXMin)
                            m_boulGph.m_gphScaleX = m_boulGen.m_genScaleXMin;
                    }
                    else
                        if (m_boulGph.m_gphScaleX < m_boulGen.m_genScaleXMax)
                        {
                            m_boulGph.m_gphScaleX += m_boulScaleIn * Elapsed;
                            if (m_boulGph.m_gphScaleX > m_boulGen.m_genScaleXMax)
                                m_boulGph.m_gphScaleX = m_boulGen.m_genScaleXMax;
                        }
                    if (m_boulScaleOutYTest > m_boulLife)
                    {
                        m_boulGph.m_gphScaleY -= m_boulScaleOut * Elapsed;
                        if (m_boulGph.m_gphScaleY < m_boulGen.m_genScaleYMin)
                            m_boulGph.m_gphScaleY = m_boulGen.m_genScaleYMin;
                    }
                    else
                        if (m_boulGph.m_gphScaleY < m_boulGen.m_genScaleYMax)
                        {
                            m_boulGph.m_gphScaleY += m_boulScaleIn * Elapsed;
                            if (m_boulGph.m_gphScaleY > m_boulGen.m_genScaleYMax)
                                m_boulGph.m_gphScaleY = m_boulGen.m_genScaleYMax;
                        }

                    // Equal alpha min and max: only fade-out happens, starting when alpha divided
                    // by the fade rate reaches remaining life. Example: alpha 0.8 and rate 0.1
                    // need 8 units, so fading starts at life 8. Alpha going below zero ends life
                    // at once.
                    if (m_boulGen.m_genAlphaMax == m_boulGen.m_genAlphaMin)
                    {
                        if (m_boulFadeOut > 0 && m_boulAlpha / m_boulFadeOut >= m_boulLife && (m_boulFlg & (uint)FLG_GEN.ETERNAL) == 0)
                        {
                            m_boulAlpha -= m_boulFadeOut * Elapsed;
                            if (m_boulAlpha < 0)
                            {
                                m_boulAlpha = 0;
                                m_boulLife = 0;
                            }
                            m_boulGph.m_gphRGBAHexa = (m_boulGph.m_gphRGBAHexa & 0xFFFFFF00) + (uint)(m_boulAlpha * 255);
                        }
                    }
                    else
                        if (m_boulFadeOut > 0 && m_boulAlpha / m_boulFadeOut >= m_boulLife)
                        {
                            // With differing min and max, a particle meeting the fade-out
                            // condition fades out, and an ETERNAL one in that state stays
                            // unchanged rather than fading in.
                            if ((m_boulFlg & (uint)FLG_GEN.ETERNAL) == 0)
                            {
                                m_boulAlpha -= m_boulFadeOut * Elapsed;
                                if (m_boulAlpha < 0)
                                {
                                    m_boulAlpha = 0;
                                    m_boulLife = 0;
                                }
                                m_boulGph.m_gphRGBAHexa = (m_boulGph.m_gphRGBAHexa & 0xFFFFFF00) + (uint)(m_boulAlpha * 255);
                            }
                        }
                        else
                        if (m_boulAlpha < m_boulGen.m_genAlphaMax)
                        {
                            // Otherwise alpha climbs by the fade-in rate, capped at the maximum.
                            m_boulAlpha += m_boulFadeIn * Elapsed;
                            if (m_boulAlpha > m_boulGen.m_genAlphaMax)
                                m_boulAlpha = m_boulGen.m_genAlphaMax;
                            m_boulGph.m_gphRGBAHexa = (m_boulGph.m_gphRGBAHexa & 0xFFFFFF00) + (uint)(m_boulAlpha * 255);
                        }

                    // Animation: the accumulator advances by the step, and each full period steps
                    // one frame, wrapping to the loop frame. Example: start 4, stop 8 and loop 4
                    // play 4, 5, 6, 7, 4; with no usable stop the wrap happens at the frame count.
                    if (m_boulAnmSpeed > 0)
                    {
                        m_boulAnmSpeedCur += Elapsed;
                        while (m_boulAnmSpeedCur >= m_boulAnmSpeed)
                        {
                            m_boulAnmSpeedCur -= m_boulAnmSpeed;
                            m_boulFrmCur += 1;
                            if (m_boulFrmStop < 0 || m_boulFrmStop >= m_boulGph.m_gphFrmNb)
                            {
                                if (m_boulFrmCur >= m_boulGph.m_gphFrmNb)
                                    m_boulFrmCur = m_boulFrmLoop;
                            }
                            else
                                if (m_boulFrmCur >= m_boulFrmStop)
                                m_boulFrmCur = m_boulFrmLoop;
                            m_boulGph.m_gphFrmCur = m_boulFrmCur;
                        }
                    }

                    // Homing runs only with a target graphic. The HOMING bits pick the mode, and
                    // values without a case leave the direction alone.
                    if (m_boulGen.m_genGphTarget != null)
                    {
                        switch (m_boulFlg & (uint)FLG_GEN.HOMING)
                        {
                            // HOMI_3 snaps straight onto the target.
                            case (uint)FLG_GEN.HOMI_3:
                                m_boulGph.m_gphX = m_boulGen.m_genGphTarget.m_gphX;
                                m_boulGph.m_gphY = m_boulGen.m_genGphTarget.m_gphY;
                                break;
                            case (uint)FLG_GEN.HOMI_4:
                                {
                                    n = m_boulGen.m_genGphTarget.m_gphX - m_boulGph.m_gphX;
                                    o = m_boulGen.m_genGphTarget.m_gphY - m_boulGph.m_gphY;
                                    p = (float)(Math.Atan2(-o, n));
                                    q = (float)(Math.Cos(p)) * m_boulGph.m_gphSpeed / 20;
                                    r = -(float)(Math.Sin(p)) * m_boulGph.m_gphSpeed / 20;
                                    // HOMI_4 keeps 80% of the current direction and adds 20% of a
                                    // target vector of length speed/20, then scales the result by
                                    // 1.2.
                                    m_boulGph.m_gphVectX = (m_boulGph.m_gphVectX * 80 + q * 20) / 100;
                                    m_boulGph.m_gphVectY = (m_boulGph.m_gphVectY * 80 + r * 20) / 100;
                                    m_boulGph.m_gphVectX += m_boulGph.m_gphVectX / 5;
                                    m_boulGph.m_gphVectY += m_boulGph.m_gphVectY / 5;
                                }
                                break;
                            case (uint)FLG_GEN.HOMI_5:
                                {
                                    n = m_boulGen.m_genGphTarget.m_gphX - m_boulGph.m_gphX;
                                    o = m_boulGen.m_genGphTarget.m_gphY - m_boulGph.m_gphY;
                                    p = (float)(Math.Atan2(-o, n));
                                    q = (float)(Math.Cos(p)) * m_boulGph.m_gphSpeed / 8;
                                    r = -(float)(Math.Sin(p)) * m_boulGph.m_gphSpeed / 8;
                                    // HOMI_5 moves weight from the own direction to the target
                                    // over 125 sub-steps. The target vector has length speed/8,
                                    // and the result is scaled by 8/7.
                                    m_boulHomFact -= 0.8f;
                                    // Example: after 10 sub-steps the weight is 92, which blends
                                    // 92% of the own direction with 8% of the target vector.
                                    m_boulHomFact = m_boulHomFact < 0 ? 0 : m_boulHomFact;
                                    m_boulGph.m_gphVectX = (m_boulGph.m_gphVectX * m_boulHomFact + q * (100 - m_boulHomFact)) / 100;
                                    m_boulGph.m_gphVectY = (m_boulGph.m_gphVectY * m_boulHomFact + r * (100 - m_boulHomFact)) / 100;
                                    m_boulGph.m_gphVectX += m_boulGph.m_gphVectX / 7;
                                    m_boulGph.m_gphVectY += m_boulGph.m_gphVectY / 7;
                                }
                                break;
                        }

                        // AUTOKILLTARGET: coming within m_genRadius of the target (squared
                        // distances are compared) calls BOULCOL_TARGET. Unless it returns -1, the
                        // end recursion is queued along the travel direction and the slot ends,
                        // returning before the processed counters at the end are incremented.
                        if ((m_boulFlg & (uint)FLG_GEN.AUTOKILLTARGET) != 0)
                        {
                            n = m_boulGen.m_genGphTarget.m_gphX - m_boulGph.m_gphX;
                            o = m_boulGen.m_genGphTarget.m_gphY - m_boulGph.m_gphY;
                            s = n * n + o * o;
                            if (s < m_boulGen.m_genRadius * m_boulGen.m_genRadius)
                            {
                                res = 0;
                                if (m_boulGen.m_genCallback != null)
                                    res = m_boulGen.m_genCallback(m_boulGen, this, -1, m_boulIdx, EVENT_CB_GEN.BOULCOL_TARGET, 0);
                                if (res != -1)
                                {
                                    if (m_boulGen.m_genRef.m_genRecEndIdx >= 0)
                                        m_boulGen.m_genPartParent.Ark_GenAddRecursiveToStack(m_boulGen, m_boulGen.m_genRef.m_genRecEnd, this, m_boulGen.m_genRef.m_genRecEndMask,
                                            MathHelper.ToDegrees((float)Math.Atan2(-m_boulGph.m_gphVectY, m_boulGph.m_gphVectX)), _elapsed);
                                    Ark_BoulEnd();
                                    return;
                                }
                            }
                        }                        
                    }

                    // Saves the position before the wobble offset; the next sub-step restarts from
                    // here.
                    m_boulOldCoordXY.X = m_boulGph.m_gphX;
                    m_boulOldCoordXY.Y = m_boulGph.m_gphY;

                    // Wobble: the amplitude ramps up by m_genGlobVariAmpProg per unit until it
                    // reaches the larger of the two axis amplitudes, and each axis is capped at
                    // its own amplitude.
                    if (m_boulGen.m_genGlobVariAmpProg > 0)
                    {
                        if (m_boulTrjAmpCur < m_boulGen.m_genGlobVariAmpV
                            || m_boulTrjAmpCur < m_boulGen.m_genGlobVariAmpH)
                            m_boulTrjAmpCur += m_boulGen.m_genGlobVariAmpProg * Elapsed;

                        // Vertical wobble is a sine of the phase over the period
                        // m_genGlobVariFreqV. Example: period 40 and phase 10 give 90 degrees, a
                        // full-amplitude offset toward +Y.
                        if (m_boulGen.m_genGlobVariFreqV > 0 && m_boulGen.m_genGlobVariAmpV > 0)
                        {
                            m_boulTrjFreqVCur += Elapsed;
                            if (m_boulTrjFreqVCur > m_boulGen.m_genGlobVariFreqV)
                                m_boulTrjFreqVCur -= m_boulGen.m_genGlobVariFreqV;
                            a = MathHelper.ToRadians((float)(m_boulTrjFreqVCur * 360 / m_boulGen.m_genGlobVariFreqV));
                            if (m_boulTrjAmpCur < m_boulGen.m_genGlobVariAmpV)
                                m_boulGph.m_gphY += (float)(Math.Sin(a)) * m_boulTrjAmpCur;
                            else
                                m_boulGph.m_gphY += (float)(Math.Sin(a)) * m_boulGen.m_genGlobVariAmpV;
                        }
                        // Horizontal wobble uses a cosine with its own period, so at phase zero it
                        // is at full amplitude.
                        if (m_boulGen.m_genGlobVariFreqH > 0 && m_boulGen.m_genGlobVariAmpH > 0)
                        {
                            m_boulTrjFreqHCur += Elapsed;
                            if (m_boulTrjFreqHCur > m_boulGen.m_genGlobVariFreqH)
                                m_boulTrjFreqHCur -= m_boulGen.m_genGlobVariFreqH;
                            a = MathHelper.ToRadians((float)(m_boulTrjFreqHCur * 360 / m_boulGen.m_genGlobVariFreqH));
                            if (m_boulTrjAmpCur < m_boulGen.m_genGlobVariAmpH)
                                m_boulGph.m_gphX += (float)(Math.Cos(a)) * m_boulTrjAmpCur;
                            else
                                m_boulGph.m_gphX += (float)(Math.Cos(a)) * m_boulGen.m_genGlobVariAmpH;
                        }
                    }

                    // Rotation
                    if ((m_boulFlg & (uint)FLG_GEN.ORIENT)!=0)
                    {
                        // ORIENT faces the travel direction (in polar mode, the polar angle)
                        // plus m_genAngDelta. Otherwise the particle spins at m_boulRotate per
                        // unit.
                        if ((m_boulFlg & (uint)FLG_GEN.ONEILLTHG) != 0)
                            m_boulGph.m_gphRotation = m_boulGph.m_gphVectY + m_boulGen.m_genAngDelta;
                        else
                            m_boulGph.m_gphRotation = MathHelper.ToDegrees((float)Math.Atan2(-m_boulGph.m_gphVectY, m_boulGph.m_gphVectX)) + m_boulGen.m_genAngDelta;
                    }
                    else
                        m_boulGph.m_gphRotation += m_boulRotate * Elapsed;


                    // test mort
                    if (m_boulLife <= 0)
                    {
                        // Death by time: the DEAD_TIME callback runs, then the end recursion is
                        // queued, when one is set up, whatever the callback returned; only a
                        // return other than -1 frees the slot.
                        res = 0;
                        if (m_boulGen.m_genCallback != null)
                            res = m_boulGen.m_genCallback(m_boulGen, this, -1, m_boulIdx, EVENT_CB_GEN.DEAD_TIME, 0);
                        if (m_boulGen.m_genRef.m_genRecEndIdx >= 0)
                            m_boulGen.m_genPartParent.Ark_GenAddRecursiveToStack(m_boulGen, m_boulGen.m_genRef.m_genRecEnd, this, m_boulGen.m_genRef.m_genRecEndMask,
                                MathHelper.ToDegrees((float)Math.Atan2(-m_boulGph.m_gphVectY, m_boulGph.m_gphVectX)), _elapsed);
                        if (res != -1)
                        {
                            Ark_BoulEnd();
                            return;
                        }
                    }
                    // Tile collision starts at depth 0 with this sub-step's time.
                    Ark_BoulProcessColisionTile(0, Elapsed);

                    // test sortie ecran
                    if ((m_boulFlg2 & (uint)FLG_GEN2.FLG2PART_INSCREEN) != 0)
                    {
                        // Screen limits may be scaled and scrolled. Leaving them ends the particle
                        // unless REBOUND is set, in which case it bounces.
                        if ((m_boulFlg2 & (uint)FLG_GEN2.FLG2PART_SCALESCREEN) != 0)
                        {
                            // a, b, e and c are the bottom, top, left and right limits, optionally
                            // scaled by the global screen scale and shifted by the scroll.
                            a = m_boulGen.m_genScrLimitDown * CLASS_PARTICULE.m_partScaleY;
                            b = m_boulGen.m_genScrLimitUp * CLASS_PARTICULE.m_partScaleY;
                            e = m_boulGen.m_genScrLimitLeft * CLASS_PARTICULE.m_partScaleX;
                            c = m_boulGen.m_genScrLimitRight * CLASS_PARTICULE.m_partScaleX;
                        }
                        else
                        {
                            a = m_boulGen.m_genScrLimitDown;
                            b = m_boulGen.m_genScrLimitUp;
                            e = m_boulGen.m_genScrLimitLeft;
                            c = m_boulGen.m_genScrLimitRight;
                        }
                        if ((m_boulFlg2 & (uint)FLG_GEN2.FLG2PART_SCROLLSCREEN) != 0)
                        {
                            a += CLASS_PARTICULE.m_partScrollY;
                            b += CLASS_PARTICULE.m_partScrollY;
                            e += CLASS_PARTICULE.m_partScrollX;
                            c += CLASS_PARTICULE.m_partScrollX;
                        }
                        // Y beyond a or b, or X outside e..c, counts as outside.
                        if (m_boulGph.m_gphY > a || m_boulGph.m_gphY < b || m_boulGph.m_gphX < e || m_boulGph.m_gphX > c)
                        {
                            // Leaving the area: the DEAD_ZONE callback runs, the end recursion is
                            // queued when set up regardless of its return, and the slot ends
                            // unless the callback returned -1.
                            if ((m_boulFlg & (uint)FLG_GEN.REBOUND) == 0)
                            {
                                res = 0;
                                if (m_boulGen.m_genCallback != null)
                                    res = m_boulGen.m_genCallback(m_boulGen, this, -1, m_boulIdx, EVENT_CB_GEN.DEAD_ZONE, 0);
                                if (m_boulGen.m_genRef.m_genRecEndIdx >= 0)
                                    m_boulGen.m_genPartParent.Ark_GenAddRecursiveToStack(m_boulGen, m_boulGen.m_genRef.m_genRecEnd, this, m_boulGen.m_genRef.m_genRecEndMask,
                                        MathHelper.ToDegrees((float)Math.Atan2(-m_boulGph.m_gphVectY, m_boulGph.m_gphVectX)), _elapsed);
                                if (res != -1)
                                {
                                    Ark_BoulEnd();
                                    return;
                                }
                            }
                            else
                            {
                                // Bounce: the offending direction component is flipped, the
                                // particle is moved one step's worth back inside on that axis, the
                                // new position is stored as the restart point, and the component
                                // is damped by m_genRebondFactor.
                                if (m_boulGen.m_genCallback != null)
                                    res = m_boulGen.m_genCallback(m_boulGen, this, -1, m_boulIdx, EVENT_CB_GEN.REBOUND, 0);

                                if (m_boulGph.m_gphY < m_boulGen.m_genScrLimitUp)
                                {
                                    m_boulGph.m_gphVectY = -(m_boulGph.m_gphVectY);
                                    m_boulGph.m_gphY += m_boulGph.m_gphVectY * (m_boulGph.m_gphSpeed * Elapsed);
                                    m_boulOldCoordXY.Y = m_boulGph.m_gphY;
                                    m_boulGph.m_gphVectY *= m_boulGen.m_genRebondFactor;
                                }
                                else
                                    if (m_boulGph.m_gphY >= m_boulGen.m_genScrLimitDown)
                                    {
                                        m_boulGph.m_gphVectY = -(m_boulGph.m_gphVectY);
                                        m_boulGph.m_gphY += m_boulGph.m_gphVectY * (m_boulGph.m_gphSpeed * Elapsed);
                                        m_boulOldCoordXY.Y = m_boulGph.m_gphY;
                                        m_boulGph.m_gphVectY *= m_boulGen.m_genRebondFactor;
                                    }
                                if (m_boulGph.m_gphX <= m_boulGen.m_genScrLimitLeft)
                                {
                                    m_boulGph.m_gphVectX = -(m_boulGph.m_gphVectX);
                                    // The X bounce adds one extra direction unit of push before
                                    // the step-length move.
                                    m_boulGph.m_gphX += m_boulGph.m_gphVectX;
                                    m_boulGph.m_gphX += m_boulGph.m_gphVectX * (m_boulGph.m_gphSpeed * Elapsed);
                                    m_boulOldCoordXY.X = m_boulGph.m_gphX;
                                    m_boulGph.m_gphVectX *= m_boulGen.m_genRebondFactor;
                                }
                                else
                                    if (m_boulGph.m_gphX >= m_boulGen.m_genScrLimitRight)
                                    {
                                        m_boulGph.m_gphVectX = -(m_boulGph.m_gphVectX);
                                        m_boulGph.m_gphX += m_boulGph.m_gphVectX;
                                        m_boulGph.m_gphX += m_boulGph.m_gphVectX * (m_boulGph.m_gphSpeed * Elapsed);
                                        m_boulOldCoordXY.X = m_boulGph.m_gphX;
                                        m_boulGph.m_gphVectX *= m_boulGen.m_genRebondFactor;
                                    }
                            }
                        }                        
                    }
                }
                // After each sub-step but the last: queue an interval spawn if budget remains,
                // then pick the next sub-step length, a full period for the middle ones and
                // keepTime for the final one.
                if(ResetSave==1 && numMotionBlur > nn + 1)
                {
                    if (m_boulRecInterNbCur != 0)
                    {
                        m_boulRecInterNbCur--;
                        save -= Elapsed;
                        // Time left in the frame after this sub-step, turned back into raw time by
                        // inverting the scaling at the top, and passed as the spawn's elapsed
                        // time.
                        l = (float)(save / m_boulGen.m_genGlobSpeed * CLASS_PARTICULE.m_partFrameTimeRef);
                        m_boulGen.m_genPartParent.Ark_GenAddRecursiveToStack(m_boulGen, m_boulGen.m_genRef.m_genRecInter, this, m_boulGen.m_genRef.m_genRecInterMask,
                            MathHelper.ToDegrees((float)Math.Atan2(-m_boulGph.m_gphVectY, m_boulGph.m_gphVectX)), l);
                    }
                    if (nn < numMotionBlur - 2)
                        Elapsed = (float)m_boulGen.m_genRecInterFreq;
                    else
                        Elapsed = keepTime;
                }
            }
            // Counts the particle as processed on both its generator and the reference generator.
            m_boulGen.m_genBoulCount++;
            m_boulGen.m_genRef.m_genBoulCount++;
        }

        /// <summary>
        /// Queues the sprite for depth-sorted drawing while the particle is alive.
        /// </summary>
        public void     Ark_BoulDisplay()
        {
            if (m_boulLife > 0)
                m_boulGph.Ark_GphDisplayToZSort();
        }

        /// <summary>
        /// Point-in-circle test against the particle position: it hits when the squared distance to
        /// (_x, _y) is below _r squared, but only while life is above 1. The COLLIDE callback
        /// decides the outcome, and any return other than -1 kills the particle. Returns the
        /// callback result, or -1 when nothing was hit; _CB is called directly and must not be
        /// null.
        /// </summary>
        public int      Ark_BoulColPointToCircle(CLASS_GEN.TYPE_GEN_CALLBACK _CB, float _x, float _y, float _r, int _param)
        {
            if (m_boulLife > 1)
            {
                float rx, ry, dist;
                rx = m_boulGph.m_gphX - _x;
                ry = m_boulGph.m_gphY - _y;
                dist = rx * rx + ry * ry;
                if (dist < _r * _r)
                {
                    int res;
                    res = _CB(m_boulGen, this, -1, m_boulIdx, EVENT_CB_GEN.COLLIDE, _param);
                    if (res != -1)
                        Ark_BoulKill();
                    return res;
                }
            }
            return -1;
        }
        /// <summary>
        /// Tests the given point, not the particle position, against the rectangle with corners
        /// (_RectX1, _RectY1) and (_RectX2, _RectY2), edges included. A live particle then gets the
        /// COLLIDE callback and is killed unless it returns -1.
        /// </summary>
        public int      Ark_BoulColPointToRect(CLASS_GEN.TYPE_GEN_CALLBACK _CB, float _x, float _y, float _RectX1, float _RectY1, float _RectX2, float _RectY2, int _param)
        {
            if (m_boulLife > 0)
            {
                if (_x < _RectX1 || _x > _RectX2)
                    return -1;
                if (_y < _RectY1 || _y > _RectY2)
                    return -1;
                int res;
                res = _CB(m_boulGen, this, -1, m_boulIdx, EVENT_CB_GEN.COLLIDE, _param);
                if (res != -1)
                    Ark_BoulKill();
                return res;
            }
            return -1;
        }
        /// <summary>
        /// Circle-versus-rectangle test with corners (_RectX1,_RectY1) and (_RectX2,_RectY2). A
        /// quick reject uses the rectangle grown by the radius; inside that box, only the four
        /// corner regions need the exact distance to the corner. Returns 1 for overlap and -1
        /// otherwise. Example: rectangle (0,0)-(10,10) and a circle at (-3,-3) with radius 4 pass
        /// the box test, but the squared corner distance 18 exceeds 16, so it misses.
        /// </summary>
        int Ark_ColCircleToRect(float _x, float _y, float _Rad, float _RectX1, float _RectY1, float _RectX2, float _RectY2)
        {
            if (_x < (_RectX1   - _Rad) || _x > (_RectX2 + _Rad))
                return -1;
            if (_y < (_RectY1 - _Rad) || _y > (_RectY2 + _Rad))
                return -1;
            float dist, a, b;
            if (_x < _RectX1)
            {
                if (_y < _RectY1)
                {
                    a = _x - _RectX1;
                    b = _y - _RectY1;
                    dist = (a * a + b * b);
                    if (dist > _Rad * _Rad)
                        return -1;
                }
                else
                    if (_y > _RectY2)
                {
                    a = _x - _RectX1;
                    b = _y - _RectY2;
                    dist = (a * a + b * b);
                    if (dist > _Rad * _Rad)
                        return -1;
                }
            }
            else
                if (_x > _RectX2)
                {
                    if (_y < _RectY1)
                    {
                        a = _x - _RectX2;
                        b = _y - _RectY1;
                        dist = (a * a + b * b);
                        if (dist > _Rad * _Rad)
                            return -1;
                    }
                    else
                        if (_y > _RectY2)
                        {
                            a = _x - _RectX2;
                            b = _y - _RectY2;
                            dist = (a * a + b * b);
                            if (dist > _Rad * _Rad)
                                return -1;
                        }
                }
            return 1;
        }
        /// <summary>
        /// Circle-versus-rectangle hit for a live particle using the passed circle, with _rlarg and
        /// _rhaut used as the far corner coordinates. Returns -1 on a miss, otherwise the COLLIDE
        /// callback's result, and kills the particle unless that result is -1.
        /// </summary>
        public int Ark_BoulColRadToRect(CLASS_GEN.TYPE_GEN_CALLBACK _CB, float _x, float _y, float _r, float _rx, float _ry, float _rlarg, float _rhaut, int _param)
        {
            if (m_boulLife > 0)
            {
                int res;
                res = Ark_ColCircleToRect(_x,_y,_r,_rx, _ry, _rlarg, _rhaut);
                if (res>0)
                {
                    res = _CB(m_boulGen, this, -1, m_boulIdx, EVENT_CB_GEN.COLLIDE, _param);
                    if (res != -1)
                        Ark_BoulKill();
                }
                return res;
            }
            return -1;
        }
        /// <summary>
        /// Same steps as Ark_BoulColRadToRect.
        /// </summary>
        public int Ark_BoulColRadToRectBoulKill(CLASS_GEN.TYPE_GEN_CALLBACK _CB, float _x, float _y, float _r, float _rx, float _ry, float _rlarg, float _rhaut, int _param)
        {
            if (m_boulLife > 0)
            {
                int res;
                res = Ark_ColCircleToRect(_x, _y, _r, _rx, _ry, _rlarg, _rhaut);
                if (res > 0)
                {
                    res = _CB(m_boulGen, this, -1, m_boulIdx, EVENT_CB_GEN.COLLIDE, _param);
                    if (res != -1)
                        Ark_BoulKill();
                }
                return res;
            }
            return -1;
        }
        #region Collision Tuiles

        public int Ark_BoulColTileKill(float _offset, ARKPOINTER _world)
        {
            int res = 0;
            return res;
        }

        public int      Ark_BoulColTileKillReq(float _offset, ARKPOINTER _world, TileDrillPrerequisite _req)
        {
            int     res=0;
            return res;
        }

        /// <summary>
        /// Tests the move from (_oldx, _oldy) to (_x, _y) against one tile at index (_idxX, _idxY)
        /// on a 64-unit grid. Triangle tiles go to the matching diagonal routine and other tiles to
        /// the box routine, each with the area grown by the particle radius _vlOffset. On a hit
        /// _x/_y move to the contact point and the wall normal angle is returned; otherwise the
        /// caller's previous result _dist is passed back.
        /// </summary>
        public float Ak_TileColVector2(STRUCT_TILE _Data, ref float _x, ref float _y, float _oldx, float _oldy, int _idxX, int _idxY, float _vlOffset, float _dist)
        {
            float res = -1;
            CLASS_COL cl = CLASS_PARTICULE.m_partTiles.GetCollision(_idxX, _idxY);
            // Triangle tiles: the facing picks the routine, and a hit returns at once.
            if (cl.GetCollType() == CollisionType.TRIANGLE)
            {
                switch (cl.GetTriFacing())
                {
                    case TriangleFacing.DOWN_LEFT:
                        res = Ak_ColLineToTriDLAndCircle(ref _x, ref _y, _oldx, _oldy,
                            _idxX * 64 - _vlOffset,
                            _idxY * 64 - _vlOffset,
                            _idxX * 64 - _vlOffset + 64 + _vlOffset * 2,
                            _idxY * 64 - _vlOffset + 64 + _vlOffset * 2,
                            _vlOffset, 0);
                        if (res > -1)
                            return res;
                        break;
                    case TriangleFacing.UP_LEFT:
                        res = Ak_ColLineToTriULAndCircle(ref _x, ref _y, _oldx, _oldy,
                             _idxX * 64 - _vlOffset,
                             _idxY * 64 - _vlOffset,
                             _idxX * 64 - _vlOffset + 64 + _vlOffset * 2,
                             _idxY * 64 - _vlOffset + 64 + _vlOffset * 2,
                            _vlOffset, 0);
                        if (res > -1)
                            return res;
                        break;
                    case TriangleFacing.DOWN_RIGHT:
                        res = Ak_ColLineToTriDRAndCircle(ref _x, ref _y, _oldx, _oldy,
                            _idxX * 64 - _vlOffset,
                            _idxY * 64 - _vlOffset,
                            _idxX * 64 - _vlOffset + 64 + _vlOffset * 2,
                            _idxY * 64 - _vlOffset + 64 + _vlOffset * 2,
                            _vlOffset, 0);
                        if (res > -1)
                            return res;
                        break;
                    case TriangleFacing.UP_RIGHT:
                        res = Ak_ColLineToTriURAndCircle(ref _x, ref _y, _oldx, _oldy,
                            _idxX * 64 - _vlOffset,
                            _idxY * 64 - _vlOffset,
                            _idxX * 64 - _vlOffset + 64 + _vlOffset * 2,
                            _idxY * 64 - _vlOffset + 64 + _vlOffset * 2,
                            _vlOffset, 0);
                        if (res > -1)
                            return res;
                        break;
                    default:
                        break;
                }
            }
            else
            {
                STRUCT_TILE t = CLASS_PARTICULE.m_partTiles.GetTile(_idxX, _idxY);
                // Tiles with an attached world object collide with that object's bounding
                // rectangle instead of the tile square. If the circle already overlaps it at the
                // old position, the move is cancelled and 0 is returned as the normal.
                if (t.m_attachedWO != 0)
                {
                    Rectangle objectBounds = cl.GetBoundingRectangle();

                    if (Ark_ColCircleToRect(_oldx, _oldy, _vlOffset, objectBounds.X, objectBounds.Y, objectBounds.Right, objectBounds.Bottom) > 0)
                    {
                        _x = _oldx;
                        _y = _oldy;

                        return 0;
                    }

                    res = Ak_ColLineToRectAndCircle(
                    ref _x, ref _y,
                    _oldx, _oldy,
                    objectBounds.X - _vlOffset,
                    objectBounds.Y - _vlOffset,
                    objectBounds.Right + _vlOffset,
                    objectBounds.Bottom + _vlOffset,
                    _vlOffset,
                     0);
                }
                else
                {
                    // Plain tile: the 64-unit square grown by the radius on each side; for
                    // example, tile 2 with radius 8 spans 120 to 200.
                    res = Ak_ColLineToRectAndCircle(
                    ref _x, ref _y,
                    _oldx, _oldy,
                    _idxX * 64 - _vlOffset,
                    _idxY * 64 - _vlOffset,
                    _idxX * 64 - _vlOffset + 64 + _vlOffset * 2,
                    _idxY * 64 - _vlOffset + 64 + _vlOffset * 2,
                    _vlOffset,
                     0);
                }

                if (res > -1)
                    return res;
            }
            return _dist;
        }
        /// <summary>
        /// Finds the tile contact for the move from the sprite's old position to (_colX, _colY) by
        /// scanning each tile with nonzero hardness in a bounding box of the move. The box is
        /// picked by the octant of the travel angle, grown by _offset, turned into tile indices,
        /// widened by one tile each way and clamped to the map. Returns the latest normal found, or
        /// -1 for no movement or no hit, and writes the contact point back on a hit.
        /// </summary>
        public float Ark_BoulColTile2(ref float _colX, ref float _colY, float _offset, float _ang)
        {
            int
                xMin, yMin, xMax, yMax;

            float
                vfPointx,
                vfPointy,
                vfNumber;

            STRUCT_TILE TmpTile;
            float Oldx, Oldy;

            Oldx = m_boulGph.m_gphOldX;
            Oldy = m_boulGph.m_gphOldY;


            if (_colX == Oldx && _colY == Oldy)
                return -1;

            vfPointx = _colX;
            vfPointy = _colY;
            vfNumber = -1;

            // Example: angle 30, a move toward +X and -Y, takes yMin from the new point minus the
            // offset, xMax from the new point plus it, xMin from the old X, and yMax from the old
            // Y plus the offset.
            if (_ang < 180.0f)
            {
                yMin = (int)(_colY - _offset);
                if (_ang < 90.0f)
                {
                    xMax = (int)(_colX + _offset);
                    if (_ang < 45.0f)
                    {
                        xMin = (int)(Oldx);
                        yMax = (int)(Oldy + _offset);
                    }
                    else
                    {
                        xMin = (int)(Oldx - _offset);
                        yMax = (int)(Oldy);
                    }

                }
                else
                {
                    xMin = (int)(_colX - _offset);
                    if (_ang < 135.0f)
                    {
                        xMax = (int)(Oldx + _offset);
                        yMax = (int)(Oldy);
                    }
                    else
                    {
                        xMax = (int)(Oldx);
                        yMax = (int)(Oldy + _offset);
                    }
                }
            }
            else
            {
                yMax = (int)(_colY + _offset);
                if (_ang < 270.0f)
                {
                    xMin = (int)(_colX - _offset);
                    if (_ang < 225.0f)
                    {
                        xMax = (int)(Oldx);
                        yMin = (int)(Oldy - _offset);
                    }
                    else
                    {
                        xMax = (int)(Oldx + _offset);
                        yMin = (int)(Oldy);
                    }

                }
                else
                {
                    xMax = (int)(_colX + _offset);
                    if (_ang < 315.0f)
                    {
                        xMin = (int)(Oldx - _offset);
                        yMin = (int)(Oldy);
                    }
                    else
                    {
                        xMin = (int)(Oldx);
                        yMin = (int)(Oldy - _offset);
                    }

                }

            }

            // Pixel bounds become tile indices by integer division by 64, then grow by one tile on
            // each side.
            xMin /= 64;
            yMin /= 64;
            xMax /= 64;
            yMax /= 64;

            xMin--;
            yMin--;
            xMax++;
            yMax++;

            // Clamp the tile range to the map.
            if (xMin < 0)
                xMin = 0;
            if (yMin < 0)
                yMin = 0;
            if (xMax > CLASS_PARTICULE.m_partTiles.m_mapWidth - 1)
                xMax = CLASS_PARTICULE.m_partTiles.m_mapWidth - 1;
            if (yMax > CLASS_PARTICULE.m_partTiles.m_mapHeight - 1)
                yMax = CLASS_PARTICULE.m_partTiles.m_mapHeight - 1;

            for (int y = yMin; y <= yMax; y++)
            {
                for (int x = xMin; x <= xMax; x++)
                {
                    TmpTile = CLASS_PARTICULE.m_partTiles.GetTile(x, y);
                    // Each solid tile shortens vfPointx/y on a hit, so later tiles test the
                    // shortened move, and vfNumber keeps the latest normal.
                    if (TmpTile.GetHardness() != 0)
                        vfNumber = Ak_TileColVector2(TmpTile, ref vfPointx, ref vfPointy, Oldx, Oldy,
                            x, y, _offset, vfNumber);
                }
            }

            if (vfNumber > -1)
            {
                _colX = vfPointx;
                _colY = vfPointy;
            }

            return vfNumber;
        }
        /// <summary>
        /// Wall-list collision for the move from (_oldx, _oldy) to (_colX, _colY), using the
        /// precomputed list of the tile holding the old position. Returns the normal of the last
        /// wall hit in list order (90 for DOWN, 270 for TOP, 0 for RIGHT, 180 for LEFT, or the
        /// contact angle on a ball), -1 for no hit or nothing to test, and -2 when the move is too
        /// short.
        /// </summary>
        public float Ark_BoulColTileOpti(ref float _colX, ref float _colY, float _oldx, float _oldy, float _offset, float _ang)
        {
            if (_colX == _oldx && _colY == _oldy)
                return -1;
            int width = CLASS_PARTICULE.m_partTiles.m_mapWidth;
            int height,z,i;
            float dist;
            float vfGTDistToSrvTile;
            float a,b,c;
            int xx;
            int yy;

            // The old position is turned into a tile index on the 64-unit grid; outside the map
            // there is no list to test.
            xx = (int)_oldx;
            xx /= 64;
            if (xx < 0 || xx >= width)
                return -1;
            height = CLASS_PARTICULE.m_partTiles.m_mapHeight;
            yy = (int)_oldy;
            yy /= 64;
            if (yy < 0 || yy >= height)
                return -1;

            z = yy * width + xx;
            // A wall count of 100 or 0 returns -1 without testing.
            if (CLASS_PARTICULE.m_partTiles.m_mapPtrColList[z].m_mcoNbColObject == 100)
                return -1;
            if (CLASS_PARTICULE.m_partTiles.m_mapPtrColList[z].m_mcoNbColObject == 0)
                return -1;

            vfGTDistToSrvTile = -1;

            int cpt;
            float val1, val2;
            float dx, dy;
            // Squared move length; below 0.001 the caller freezes the particle.
            dist = (_colX - _oldx) * (_colX - _oldx) + (_colY - _oldy) * (_colY - _oldy);
            if (dist < 0.001f)
                return -2;
            // The squared length plus the radius picks how many list entries to test: up to 64
            // uses the first m_mcoNbColObject64 entries, and so on up to the 320 count. Example: a
            // squared length of 100 with radius 8 gives 108 and the 128 count.
            dist += _offset;
            if (dist <= 64)
                cpt = CLASS_PARTICULE.m_partTiles.m_mapPtrColList[z].m_mcoNbColObject64;
            else
                if (dist <= 128)
                    cpt = CLASS_PARTICULE.m_partTiles.m_mapPtrColList[z].m_mcoNbColObject128;
                else
                    if (dist <= 192)
                        cpt = CLASS_PARTICULE.m_partTiles.m_mapPtrColList[z].m_mcoNbColObject192;
                    else
                        if (dist <= 256)
                            cpt = CLASS_PARTICULE.m_partTiles.m_mapPtrColList[z].m_mcoNbColObject256;
                        else
                            cpt = CLASS_PARTICULE.m_partTiles.m_mapPtrColList[z].m_mcoNbColObject320;
            for (i = 0; i < cpt; i++)
            {
                switch (CLASS_PARTICULE.m_partTiles.m_mapPtrColList[z].m_mcoList[i].m_mooType)
                {
                    // Horizontal wall line moved by the radius toward -Y; a hit needs the move to
                    // cross it toward +Y (old Y below the line value, new Y at or beyond it), with
                    // the crossing X from similar triangles. Example: (10,0) to (20,20) across y =
                    // 10 gives x = 15. Each hit replaces the endpoint, so later walls test the
                    // shortened move.
                    case (int)OBJECT_WALL_TYPE.DOWN:
                        val2 = CLASS_PARTICULE.m_partTiles.m_mapPtrColList[z].m_mcoList[i].m_mooCoord1Y - _offset;
                        if (_colY >= val2)
                        {
                            if (_oldy < val2)
                            {
                                dx = _colX - _oldx;dy = _colY - _oldy;
                                val1 = (dx * (val2 - _oldy) / (dy)) + (_oldx);
                                if (val1 >= CLASS_PARTICULE.m_partTiles.m_mapPtrColList[z].m_mcoList[i].m_mooCoord1X
                                    && val1 <= CLASS_PARTICULE.m_partTiles.m_mapPtrColList[z].m_mcoList[i].m_mooCoord2X)
                                {
                                    vfGTDistToSrvTile = (float)90;
                                    _colX = val1;
                                    _colY = val2;
                                }
                            }
                        }
                        break;
                    // Mirror case: the line sits a radius toward +Y and must be crossed moving
                    // toward -Y; normal 270.
                    case (int)OBJECT_WALL_TYPE.TOP:
                        val2 = CLASS_PARTICULE.m_partTiles.m_mapPtrColList[z].m_mcoList[i].m_mooCoord1Y + _offset;
                        if (_colY <= val2)
                        {
                            if (_oldy > val2)
                            {
                                dx = _colX - _oldx;dy = _colY - _oldy;
                                val1 = (dx * (val2 - _oldy) / (dy)) + (_oldx);
                                if (val1 >= CLASS_PARTICULE.m_partTiles.m_mapPtrColList[z].m_mcoList[i].m_mooCoord1X
                                    && val1 <= CLASS_PARTICULE.m_partTiles.m_mapPtrColList[z].m_mcoList[i].m_mooCoord2X)
                                {
                                    vfGTDistToSrvTile = (float)270;
                                    _colX = val1;
                                    _colY = val2;
                                }
                            }
                        }
                        break;
                    // Vertical wall at coord1X plus the radius, crossed moving toward -X, with the
                    // crossing Y checked against the wall's Y span; normal 0.
                    case (int)OBJECT_WALL_TYPE.RIGHT:
                        val2 = CLASS_PARTICULE.m_partTiles.m_mapPtrColList[z].m_mcoList[i].m_mooCoord1X + _offset;
                        if (_colX <= val2)
                        {
                            if (_oldx > val2)
                            {
                                dx = _colX - _oldx;dy = _colY - _oldy;
                                val1 = (dy * (val2 - _oldx) / (dx)) + (_oldy);
                                if (val1 >= CLASS_PARTICULE.m_partTiles.m_mapPtrColList[z].m_mcoList[i].m_mooCoord1Y
                                    && val1 <= CLASS_PARTICULE.m_partTiles.m_mapPtrColList[z].m_mcoList[i].m_mooCoord2Y)
                                {
                                    vfGTDistToSrvTile = (float)0;
                                    _colY = val1;
                                    _colX = val2;
                                }
                            }
                        }
                        break;
                    // Vertical wall at coord1X minus the radius, crossed moving toward +X; normal
                    // 180.
                    case (int)OBJECT_WALL_TYPE.LEFT:
                        val2 = CLASS_PARTICULE.m_partTiles.m_mapPtrColList[z].m_mcoList[i].m_mooCoord1X - _offset;
                        if (_colX >= val2)
                        {
                            if (_oldx < val2)
                            {
                                dx = _colX - _oldx;dy = _colY - _oldy;
                                val1 = (dy * (val2 - _oldx) / (dx)) + (_oldy);
                                if (val1 >= CLASS_PARTICULE.m_partTiles.m_mapPtrColList[z].m_mcoList[i].m_mooCoord1Y
                                    && val1 <= CLASS_PARTICULE.m_partTiles.m_mapPtrColList[z].m_mcoList[i].m_mooCoord2Y)
                                {
                                    vfGTDistToSrvTile = (float)180;
                                    _colY = val1;
                                    _colX = val2;
                                }
                            }
                        }
                        break;
                    // Ball obstacle: a circle test against a copy of the endpoint; a hit moves the
                    // endpoint and returns the contact angle from the ball centre.
                    case (int)OBJECT_WALL_TYPE.BALL:
                        a = _colX;
                        b = _colY;
                        c = Ak_ColVectToCircle(_oldx, _oldy, ref a, ref b,
                            CLASS_PARTICULE.m_partTiles.m_mapPtrColList[z].m_mcoList[i].m_mooCoord1X,
                            CLASS_PARTICULE.m_partTiles.m_mapPtrColList[z].m_mcoList[i].m_mooCoord1Y,
                            _offset);
                        if (c > -1)
                        {
                            _colX = a;
                            _colY = b;
                            vfGTDistToSrvTile = c;
                        }
                        break;
                }
            }

            return vfGTDistToSrvTile;
        }
        #endregion

        #region Collision Tuiles : Routines Internes
        /// <summary>
        /// Mirrors an incoming travel angle about a wall normal as 2*normal - incoming - 180,
        /// wrapped into 0..360. Example: incoming 300 against normal 90 gives 180 - 480 = -300,
        /// wrapped to 60, so a move toward +X,+Y leaves toward +X,-Y.
        /// </summary>
        float   Ak_MthReflexionAng(float _ang1, float _ang2)
        {
            float t;

            t = _ang2 - ((_ang1 + 180) - _ang2);
            if (t > 360)
                t -= 360;
            else if (t < 0)
                t += 360;
            return t;
        }

        /// <summary>
        /// Segment test between the new position (_x1, _y1) and the old one (_x2, _y2) against a
        /// box already grown by the radius, with corners (_rx, _ry) and (_rlarg, _rhaut). Edge hits
        /// move _x1/_y1 to the crossing and return the normal (90 top, 270 bottom, 180 left, 0
        /// right). Crossings within a radius of a corner instead test a circle centred on the box
        /// corner inset by the radius, which rounds the corners. Returns -1 for no hit.
        /// </summary>
        float   Ak_ColLineToRectAndCircle(ref float _x1, ref float _y1, float _x2, float _y2, float _rx, float _ry, float _rlarg, float _rhaut, float _Rad, long _flg)
        {
            float a, b, c, e;
            float x1, y1, x2, y2;
            float res;
            float dist;
            x1 = _x1;
            y1 = _y1;
            x2 = _x2;
            y2 = _y2;

            // a and b point from the new position back to the old one; b < 0 means the move went
            // toward +Y, so the top edge _ry is the one that can be crossed.
            a = x2 - x1;
            b = y2 - y1;
            res = -1;
            if (b < 0)
            {
                c = a / -b;
                // X where the move's line meets the top edge.
                x2 = x1 + c * (y1 - _ry);
                if (x2 > _rx && x2 < _rlarg)
                {
                    if (x2 < (_rx + _Rad))
                    {
                        dist = Ak_ColVectToCircle(_x2, _y2, ref _x1, ref _y1, _rx + _Rad, _ry + _Rad, _Rad);
                        if (dist > -1)
                            return dist;
                    }
                    else if (x2 > (_rlarg - _Rad))
                    {
                        dist = Ak_ColVectToCircle(_x2, _y2, ref _x1, ref _y1, _rlarg - _Rad, _ry + _Rad, _Rad);
                        if (dist > -1)
                            return dist;
                    }
                    else
                    if (y2 <= _ry && y1 >= _ry)
                    {
                        _x1 = x2;
                        _y1 = _ry;
                        return 90;
                    }
                }
            }
            else
                if (b > 0)
                {
                    // A move toward -Y tests the bottom edge _rhaut, with normal 270.
                    c = a / b;
                    x2 = x1 + c * (_rhaut - y1);
                    if (x2 > _rx && x2 < _rlarg)
                    {
                        if (x2 < (_rx + _Rad))
                        {
                            dist = Ak_ColVectToCircle(_x2, _y2, ref _x1, ref _y1, _rx + _Rad, _rhaut - _Rad, _Rad);
                            if (dist > -1)
                                return dist;
                        }
                        else if (x2 > (_rlarg - _Rad))
                        {
                            dist = Ak_ColVectToCircle(_x2, _y2, ref _x1, ref _y1, _rlarg - _Rad, _rhaut - _Rad, _Rad);
                            if (dist > -1)
                                return dist;
                        }
                        else
                        if (y2 >= _rhaut && y1 <= _rhaut)
                        {
                            _x1 = x2;
                            _y1 = _rhaut;
                            return 270;
                        }
                    }
                }
            // The old X is restored before the side tests; a < 0 means the move went toward +X and
            // can cross the left edge (normal 180), and a > 0 means the right edge (normal 0).
            x2 = _x2;
            if (a < 0)
            {
                e = b / -a;
                y2 = y1 + e * (x1 - _rx);
                if (y2 > _ry && y2 < _rhaut)
                {
                    if (y2 < (_ry + _Rad))
                    {
                        dist = Ak_ColVectToCircle(_x2, _y2, ref _x1, ref _y1, _rx + _Rad, _ry + _Rad, _Rad);
                        if (dist > -1)
                            return dist;
                    }
                    else if (y2 > (_rhaut - _Rad))
                    {
                        dist = Ak_ColVectToCircle(_x2, _y2, ref _x1, ref _y1, _rx + _Rad, _rhaut - _Rad, _Rad);
                        if (dist > -1)
                            return dist;
                    }
                    else
                    if (x2 <= _rx && x1 >= _rx)
                    {
                        _x1 = _rx;
                        _y1 = y2;
                        return 180;
                    }
                }
            }
            else
                if (a > 0)
                {
                    e = b / a;
                    y2 = y1 + e * (_rlarg - x1);
                    if (y2 > _ry && y2 < _rhaut)
                    {
                        if (y2 < (_ry + _Rad))
                        {
                            dist = Ak_ColVectToCircle(_x2, _y2, ref _x1, ref _y1, _rlarg - _Rad, _ry + _Rad, _Rad);
                            if (dist > -1)
                                return dist;
                        }
                        else if (y2 > (_rhaut - _Rad))
                        {
                            dist = Ak_ColVectToCircle(_x2, _y2, ref _x1, ref _y1, _rlarg - _Rad, _rhaut - _Rad, _Rad);
                            if (dist > -1)
                                return dist;
                        }
                        else
                        if (x2 >= _rlarg && x1 <= _rlarg)
                        {
                            _x1 = _rlarg;
                            _y1 = y2;
                            return 0;
                        }
                    }
                }

            return res;

        }

        /// <summary>
        /// Box with one diagonal face for the UP_LEFT tile shape, grown by the radius. Checks the
        /// bottom edge (normal 270), the right edge (normal 0), then the diagonal shifted out by
        /// the radius (normal 135), and last the rounded corners, where the last corner hit wins.
        /// </summary>
        float   Ak_ColLineToTriULAndCircle(ref float _x1, ref float _y1, float _x2, float _y2, float _rx, float _ry, float _rlarg, float _rhaut, float _Rad, long _flg)
        {
            float a, b, c, e;
            float x1, y1, x2, y2;
            float res;
            x1 = _x1;
            y1 = _y1;
            x2 = _x2;
            y2 = _y2;

            a = x2 - x1;
            b = y2 - y1;
            res = -1;

            if (b > 0 && y2 >= _rhaut && y1 <= _rhaut)
            {
                c = a / b;
                x2 = x1 + c * (_rhaut - y1);
                if (x2 >= (_rx + _Rad) && x2 <= (_rlarg - _Rad))
                {
                    _x1 = x2;
                    _y1 = _rhaut;
                    return 270;
                }
            }

            x2 = _x2;
            if (a > 0 && x2 >= _rlarg && x1 <= _rlarg)
            {
                e = b / a;
                y2 = y1 + e * (_rlarg - x1);
                if (y1 >= (_ry + _Rad) && y1 <= (_rhaut - _Rad))
                {
                    _x1 = _rlarg;
                    _y1 = y2;
                    return 0;
                }
            }

            float x, y, u, v;
            float dx, dy, du, dv, ii;

            // Diagonal end points: 0.70710678 is the square root of one half and 0.29289321 is one
            // minus it, which places the line a radius out from the slanted face.
            x = _rx + (float)(_Rad * 0.29289321);
            y = _rhaut - (float)(_Rad * 0.70710678) - _Rad;
            u = _rlarg - (float)(_Rad * 0.70710678) - _Rad;
            v = _ry + (float)(_Rad * 0.29289321);

            dx = _x2 - _x1;
            dy = _y2 - _y1;
            du = u - x;
            dv = v - y;

            // Cramer's rule for the crossing of the diagonal with the move: a is the position
            // along the diagonal and ii the position along the move from the new point toward the
            // old. Both in 0..1 means the segments cross, and the contact is placed at that point.
            a = (-dy * (_x1 - x) + dx * (_y1 - y)) / (-du * dy + dx * dv);
            if (a >= 0 && a <= 1)
            {
                ii = (du * (_y1 - y) - dv * (_x1 - x)) / (-du * dy + dx * dv);
                if (ii >= 0 && ii <= 1)
                {
                    _x1 += (ii * dx);
                    _y1 += (ii * dy);
                    return 135;
                }
            }

            float distll;
            distll = Ak_ColVectToCircle(_x2, _y2, ref _x1, ref _y1, _rlarg - _Rad, _ry + _Rad, _Rad);
            if (distll > -1)
                res = distll;
            distll = Ak_ColVectToCircle(_x2, _y2, ref _x1, ref _y1, _rlarg - _Rad, _rhaut - _Rad, _Rad);
            if (distll > -1)
                res = distll;
            distll = Ak_ColVectToCircle(_x2, _y2, ref _x1, ref _y1, _rx + _Rad, _rhaut - _Rad, _Rad);
            if (distll > -1)
                res = distll;

            return res;
        }
        /// <summary>
        /// Same scheme for the UP_RIGHT shape: bottom edge (270) and left edge (180), then, with
        /// the box shrunk back by the radius to the tile itself, the diagonal pushed a radius out
        /// (normal 45) and circles at three tile corners.
        /// </summary>
        float   Ak_ColLineToTriURAndCircle(ref float _x1, ref float _y1, float _x2, float _y2, float _rx, float _ry, float _rlarg, float _rhaut, float _Rad, long _flg)
        {
            float a, b, c, e;
            float x1, y1, x2, y2;
            float res;
            x1 = _x1;
            y1 = _y1;
            x2 = _x2;
            y2 = _y2;

            a = x2 - x1;
            b = y2 - y1;
            res = -1;
            // b > 0 means the move went toward -Y and must cross the bottom edge between the
            // edge's inset ends.
            if (b > 0 && y2 >= _rhaut && y1 <= _rhaut)
            {
                c = a / b;
                x2 = x1 + c * (_rhaut - y1);
                if (x2 >= (_rx + _Rad) && x2 <= (_rlarg - _Rad))
                {
                    _x1 = x2;
                    _y1 = _rhaut;
                    return 270;
                }
            }

            x2 = _x2;
            if (a < 0 && x2 <= _rx && x1 >= _rx)
            {
                e = b / -a;
                y2 = y1 + e * (x1 - _rx);
                if (y2 >= (_ry + _Rad) && y2 <= (_rhaut - _Rad))
                {
                    _x1 = _rx;
                    _y1 = y2;
                    return 180;
                }
            }
            // Shrinking by the radius returns the box to the tile's own edges, which become the
            // corner circle centres and the base of the shifted diagonal.
            _rx += _Rad;
            _rhaut -= _Rad;
            _rlarg -= _Rad;
            _ry += _Rad;

            float x, y, u, v;
            float dx, dy, du, dv, ii;

            x = _rx + (float)(_Rad * 0.70710678);
            y = _ry - (float)(_Rad * 0.70710678);
            u = _rlarg + (float)(_Rad * 0.70710678);
            v = _rhaut - (float)(_Rad * 0.70710678);

            dx = _x2 - _x1;
            dy = _y2 - _y1;
            du = u - x;
            dv = v - y;

            a = (-dy * (_x1 - x) + dx * (_y1 - y)) / (-du * dy + dx * dv);
            if (a >= 0 && a <= 1)
            {
                ii = (du * (_y1 - y) - dv * (_x1 - x)) / (-du * dy + dx * dv);
                if (ii >= 0 && ii <= 1)
                {
                    _x1 += (ii * dx);
                    _y1 += (ii * dy);
                    return 45;
                }
            }

            float distll;
            distll = Ak_ColVectToCircle(_x2, _y2, ref _x1, ref _y1, _rx,_ry, _Rad);
            if (distll > -1)
                res = distll;

            distll = Ak_ColVectToCircle(_x2, _y2, ref _x1, ref _y1, _rlarg, _rhaut, _Rad);
            if (distll > -1)
                res = distll;

            distll = Ak_ColVectToCircle(_x2, _y2, ref _x1, ref _y1, _rx, _rhaut, _Rad);
            if (distll > -1)
                res = distll;

            return res;

        }
        /// <summary>
        /// DOWN_LEFT shape: top edge (90), right edge (0), shifted diagonal (normal 225), then
        /// corner circles.
        /// </summary>
        float   Ak_ColLineToTriDLAndCircle(ref float _x1, ref float _y1, float _x2, float _y2, float _rx, float _ry, float _rlarg, float _rhaut, float _Rad, long _flg)
        {
            float a, b, c, e;
            float x1, y1, x2, y2;
            float res;
            x1 = _x1;
            y1 = _y1;
            x2 = _x2;
            y2 = _y2;

            a = x2 - x1;
            b = y2 - y1;
            res = -1;
            // A move toward +Y crossing the top edge within its inset ends.
            if (b < 0 && y2 <= _ry && y1 >= _ry)
            {
                c = a / -b;
                x2 = x1 + c * (y1 - _ry);
                if (x2 >= (_rx + _Rad) && x2 <= (_rlarg - _Rad))
                {
                    _x1 = x2;
                    _y1 = _ry;
                    return 90;
                }
            }

            x2 = _x2;
            if (a > 0 && x2 >= _rlarg && x1 <= _rlarg)
            {
                e = b / a;
                y2 = y1 + e * (_rlarg - x1);
                if (y1 >= (_ry + _Rad) && y1 <= (_rhaut - _Rad))
                {
                    _x1 = _rlarg;
                    _y1 = y2;
                    return 0;
                }
            }

            _rx += _Rad;
            _rhaut -= _Rad;
            _rlarg -= _Rad;
            _ry += _Rad;

            float x, y, u, v;
            float dx, dy, du, dv, ii;

            x = _rx - (float)(_Rad * 0.70710678);
            y = _ry + (float)(_Rad * 0.70710678);
            u = _rlarg - (float)(_Rad * 0.70710678);
            v = _rhaut + (float)(_Rad * 0.70710678);

            dx = _x2 - _x1;
            dy = _y2 - _y1;
            du = u - x;
            dv = v - y;

            a = (-dy * (_x1 - x) + dx * (_y1 - y)) / (-du * dy + dx * dv);
            if (a >= 0 && a <= 1)
            {
                ii = (du * (_y1 - y) - dv * (_x1 - x)) / (-du * dy + dx * dv);
                if (ii >= 0 && ii <= 1)
                {
                    _x1 += (ii * dx);
                    _y1 += (ii * dy);
                    return 225;
                }
            }

            float   distll;
            distll = Ak_ColVectToCircle(_x2, _y2, ref _x1, ref _y1, _rx, _ry, _Rad);
            if (distll > -1)
                res = distll;

            distll = Ak_ColVectToCircle(_x2, _y2, ref _x1, ref _y1, _rlarg, _ry, _Rad);
            if (distll > -1)
                res = distll;

            distll = Ak_ColVectToCircle(_x2, _y2, ref _x1, ref _y1, _rlarg, _rhaut, _Rad);
            if (distll > -1)
                res = distll;

            return res;
        }
        /// <summary>
        /// DOWN_RIGHT shape: top edge (90), left edge (180), shifted diagonal (normal 315), then
        /// corner circles.
        /// </summary>
        float   Ak_ColLineToTriDRAndCircle(ref float _x1, ref float _y1, float _x2, float _y2, float _rx, float _ry, float _rlarg, float _rhaut, float _Rad, long _flg)
        {
            float a, b, c, e;
            float x1, y1, x2, y2;
            float res;
            x1 = _x1;
            y1 = _y1;
            x2 = _x2;
            y2 = _y2;

            a = x2 - x1;
            b = y2 - y1;
            res = -1;
            if (b < 0 && y2 <= _ry && y1 >= _ry)
            {
                c = a / -b;
                x2 = x1 + c * (y1 - _ry);
                if (x2 >= (_rx + _Rad) && x2 <= (_rlarg - _Rad))
                {
                    _x1 = x2;
                    _y1 = _ry;
                    return 90;
                }
            }

            x2 = _x2;
            if (a < 0 && x2 <= _rx && x1 >= _rx)
            {
                e = b / -a;
                y2 = y1 + e * (x1 - _rx);
                if (y2 >= (_ry + _Rad) && y2 <= (_rhaut - _Rad))
                {
                    _x1 = _rx;
                    _y1 = y2;
                    return 180;
                }
            }

            _rx += _Rad;
            _rhaut -= _Rad;
            _rlarg -= _Rad;
            _ry += _Rad;

            float x, y, u, v;
            float dx, dy, du, dv, ii;

            x = _rx + (float)(_Rad * 0.70710678);
            y = _rhaut + (float)(_Rad * 0.70710678);
            u = _rlarg + (float)(_Rad * 0.70710678);
            v = _ry + (float)(_Rad * 0.70710678);

            dx = _x2 - _x1;
            dy = _y2 - _y1;
            du = u - x;
            dv = v - y;

            a = (-dy * (_x1 - x) + dx * (_y1 - y)) / (-du * dy + dx * dv);
            if (a >= 0 && a <= 1)
            {
                ii = (du * (_y1 - y) - dv * (_x1 - x)) / (-du * dy + dx * dv);
                if (ii >= 0 && ii <= 1)
                {
                    _x1 += (ii * dx);
                    _y1 += (ii * dy);
                    return 315;
                }
            }

            float distll;
            distll = Ak_ColVectToCircle(_x2, _y2, ref _x1, ref _y1, _rx, _ry, _Rad);
            if (distll > -1)
                res = distll;

            distll = Ak_ColVectToCircle(_x2, _y2, ref _x1, ref _y1, _rlarg, _ry, _Rad);
            if (distll > -1)
                res = distll;

            distll = Ak_ColVectToCircle(_x2, _y2, ref _x1, ref _y1, _rx, _rhaut, _Rad);
            if (distll > -1)
                res = distll;

            return res;
        }

        /// <summary>
        /// Intersects segment (_x0,_y0)-(_x1,_y1) with segment (_x2,_y2)-(_x3,_y3) by Cramer's
        /// rule. The crossing point of the two lines is written into _x3/_y3 even when the segments
        /// do not meet, and the method returns 1 when both parameters lie in 0..1, else -1.
        /// Parallel lines divide by zero, giving an infinite or NaN parameter that fails the range
        /// tests, so the result is -1.
        /// </summary>
        long    Ak_ColLineToLine2(float _x0, float _y0, float _x1, float _y1, float _x2, float _y2, ref float _x3, ref float _y3)
        {
            long res = -1;

            float dx1, dy1, dx2, dy2;
            float a, b;

            dx1 = _x1 - _x0;
            dy1 = _y1 - _y0;
            dx2 = _x3 - _x2;
            dy2 = _y3 - _y2;

            a = (dx2 * (_y0 - _y2) - dy2 * (_x0 - _x2)) / (-dx2 * dy1 + dx1 * dy2);
            _x3 = _x0 + a * dx1;
            _y3 = _y0 + a * dy1;

            if (a >= 0 && a <= 1)
            {
                b = (-dy1 * (_x0 - _x2) + dx1 * (_y0 - _y2)) / (-dx2 * dy1 + dx1 * dy2);
                if (b >= 0 && b <= 1)
                    return 1;
            }

            return res;

        }

        /// <summary>
        /// Moves the endpoint of the move (_x0,_y0)-(_x1,_y1) back to where a point travelling
        /// along it first touches the circle at (_xCircle,_yCircle) with radius _Rad. Returns the
        /// contact's angle from the centre in degrees, 0 to 360 with Y negated, which serves as the
        /// surface normal. Returns -1, leaving the endpoint alone, when the move misses the
        /// diameter across its path and ends outside the circle.
        /// </summary>
        float   Ak_ColVectToCircle(float _x0, float _y0, ref float _x1, ref float _y1, float _xCircle, float _yCircle, float _Rad)
        {
            float a,b,d;

            float dx,dy,hyp;
            float cosi,sini;
            float rcosi,rsini;
            float xl,yl;

            float x2,y2;  
            float res;      //résultat

            float dist;

            dx = _x1 - _x0;
            dy = _y1 - _y0;
            hyp = (dx*dx+dy*dy);
            hyp = (float)(Math.Sqrt(hyp));

            cosi = dx/hyp;
            sini = dy/hyp;

            rcosi = _Rad * cosi;
            rsini = _Rad * sini;

            // The diameter through the centre, perpendicular to the move; its crossing with the
            // move's line is the foot of the perpendicular from the centre.
            xl = _xCircle - rsini;
            yl = _yCircle + rcosi;

            x2 = _xCircle + rsini;
            y2 = _yCircle - rcosi;
            
            d=Ak_ColLineToLine2(_x0,_y0,_x1,_y1,xl,yl,ref x2, ref y2);

            dist = _Rad * _Rad;
            if (d == -1)
            {
                dx = _x1 - _xCircle;
                dy = _y1 - _yCircle;
                hyp = (dx*dx+dy*dy);
                if (hyp > dist)
                    return -1;
            }

            // Squared distance from the centre to that foot; a becomes half the chord, and
            // stepping back by a along the move from the foot gives the entry point. Example: move
            // (0,0)-(10,0), centre (8,1) and radius 2 give foot (8,0), a = sqrt(3) = 1.73, and
            // contact (6.27,0) at about 150 degrees.
            b = (x2 - _xCircle) * (x2 - _xCircle) + (y2 - _yCircle) * (y2 - _yCircle);
            a = dist - b;
            a = (float)(Math.Sqrt(a));

            // nouveau vecteur
            _x1 = x2 - (a * cosi);
            _y1 = y2 - (a * sini);

            dx = _x1 - _xCircle;
            dy = _y1 - _yCircle;

            // angle
            res = (float)(Math.Atan2(-dy, dx));
            res = (float)MathHelper.ToDegrees(res);
            if (res < 0)
                res += 360;
            return res;
        }

        #endregion
    }
}
