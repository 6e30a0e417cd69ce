using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using GameLibrary.Effects;
using GameLibrary.LowLevel;

namespace RalteRel.Effects
{
    /// <summary>
    /// This class handle all the post process of the SC2D
    /// </summary>
    public class ArkPostProcess : IDisposable
    {
        #region Var
        /// <summary>
        /// Number of sample used in the shader
        /// </summary>
        private const int SAMPLE_COUNT = 15;

        /// <summary>
        /// Game
        /// </summary>
        private Game m_game;

        POST_PROCESS_TYPE m_curPostProcess;
        #endregion Var

        #region Delegate

        public delegate void TYPE_SHADER_FUNCTION(RenderTarget2D _distortionMap, RenderTarget2D _renderTarget1, RenderTarget2D _renderTarget2, RenderTarget2D _renderTarget3, RenderTarget2D _texture1, RenderTarget2D _renderTargetEnd);
        #endregion

        #region Attribut

        public POST_PROCESS_TYPE PostProcess
        {
            get { return m_curPostProcess; }
        }

        /// <summary>
        /// Shader Function for the bloom settings
        /// </summary>
        private TYPE_SHADER_FUNCTION m_drawBasicFunction;

        /// <summary>
        /// Show an other buffer for display debug.
        /// </summary>
        private IntermediateBuffer m_showBuffer = IntermediateBuffer.FinalResult;

        /// <summary>
        /// Attribut use to shadder Buffer debug
        /// </summary>
        public IntermediateBuffer ShowBuffer
        {
            get { return m_showBuffer; }
            set { m_showBuffer = value; }
        }
        #endregion Attribut

        #region Base Attribut
        /// <summary>
        /// Texture the SpriteBatch will draw from
        /// </summary>
        private RenderTarget2D m_resolveTarget;

        private RenderTarget2D m_renderTarget1;
        private RenderTarget2D m_renderTarget2;

        private RenderTarget2D m_renderTarget1Mort;
        private RenderTarget2D m_renderTarget2Mort;
        private RenderTarget2D m_renderTarget3;
        private SpriteBatch m_spriteBatch;

        /// <summary>
        /// Empty shader effect
        /// </summary>
        private Effect m_baseEffect;

        /// <summary>
        /// Bloom Shader
        /// </summary>
        private Effect m_bloomExtractEffect;

        /// <summary>
        /// Bloom shader
        /// </summary>
        private Effect m_bloomCombineEffect;

        /// <summary>
        /// Basic gaussian blur
        /// </summary>
        private Effect m_gaussianBlurEffect;

        /// <summary>
        /// Shader for distortion
        /// </summary>
        private Effect m_distortionEffect;

        /// <summary>
        /// Shader for Mad World
        /// </summary>
        private Effect m_madWorldEffect;

        /// <summary>
        /// Shader for red filter
        /// </summary>
        private Effect m_redFilterEffect;

        /// <summary>
        /// is visible?
        /// </summary>
        private bool m_isVisible;

        /// <summary>
        /// Empty Rect for distortion
        /// </summary>
        public static Vector4 m_blackScreenCoord = Vector4.Zero;

        /// <summary>
        /// Camera view matrix, set by Camera2D each frame
        /// </summary>
        public static Matrix m_viewMatrix = Matrix.Identity;

        #region BloomSetting

        /// <summary>
        /// Settings class allows quickly experimenting with different bloom
        /// settings, tweaking them until you get the effect you like.
        /// </summary>
        public BloomSettings BloomSettings
        {
            get { return m_settings; }
            set { m_settings = value; }
        }

        /// <summary>
        /// Current Settings of the Post Process
        /// </summary>
        private BloomSettings m_settings;
        #endregion BloomSetting
        #region Gaussian Stuff
        private float[] m_sampleWeights = new float[SAMPLE_COUNT];
        private Vector2[] m_sampleOffsets = new Vector2[SAMPLE_COUNT];
        /// <summary>
        /// Parameters to use in the shader
        /// </summary>
        private EffectParameter m_weightsParameter, m_offsetsParameter;
        #endregion Gaussian Stuff
        #region Transition
        /// <summary>
        /// Is a Settings transition occur
        /// </summary>
        private bool m_settingsTransition;

        /// <summary>
        /// settings transition for fx
        /// </summary>
        private ArkPostProcessTransition m_transition;

        /// <summary>
        /// Transition Settings
        /// </summary>
        public ArkPostProcessTransition Transition
        {
            get { return m_transition; }
        }

        /// <summary>
        /// timer value for transition
        /// </summary>
        private float m_bloomThresholdInc;
        private float m_blurAmountInc;
        private float m_bloomIntensityInc;
        private float m_baseIntensityInc;
        private float m_bloomSaturationInc;
        private float m_baseSaturationInc;
        private float m_maxCurTimer;
        #endregion Transition
        #endregion Base Attribut

        #region Init PostProcess
        /// <summary>
        /// Preset transitions, started with SetTransition(PresetTrans[n]). The last argument is the
        /// Idx reported by GetIdxTransition, and it is not always the array position: from the
        /// twelfth entry on it is one higher.
        /// </summary>
        public static ArkPostProcessTransition[] PresetTrans =
        {
                                                                          new ArkPostProcessTransition(90, TransitionType.BOUNCE, BloomSettings.PresetSettings[1], BloomSettings.PresetSettings[5], POST_PROCESS_TYPE.BASIC, 0),
                                                                          new ArkPostProcessTransition(90, TransitionType.ON, BloomSettings.PresetSettings[1], BloomSettings.PresetSettings[6],POST_PROCESS_TYPE.DEATH, 1),
                                                                          new ArkPostProcessTransition(60, TransitionType.OFF, BloomSettings.PresetSettings[1], BloomSettings.PresetSettings[6], POST_PROCESS_TYPE.DEATH, 2),
                                                                          new ArkPostProcessTransition(10, TransitionType.ON, BloomSettings.PresetSettings[1], BloomSettings.PresetSettings[1], POST_PROCESS_TYPE.RADIAL, 3),
                                                                          new ArkPostProcessTransition(10, TransitionType.OFF, BloomSettings.PresetSettings[1], BloomSettings.PresetSettings[1], POST_PROCESS_TYPE.BASIC, 4),
                                                                          new ArkPostProcessTransition(50, TransitionType.BOUNCE, BloomSettings.PresetSettings[1], BloomSettings.PresetSettings[1], POST_PROCESS_TYPE.RED_FILTER,5),
                                                                          new ArkPostProcessTransition(20, TransitionType.ON, BloomSettings.PresetSettings[1], BloomSettings.PresetSettings[6],POST_PROCESS_TYPE.BASIC, 6),
                                                                          new ArkPostProcessTransition(20, TransitionType.OFF, BloomSettings.PresetSettings[1], BloomSettings.PresetSettings[6],POST_PROCESS_TYPE.BASIC, 7),
                                                                          new ArkPostProcessTransition(20, TransitionType.ON, BloomSettings.PresetSettings[1], BloomSettings.PresetSettings[1],POST_PROCESS_TYPE.VAGUE, 8),
                                                                          new ArkPostProcessTransition(20, TransitionType.OFF, BloomSettings.PresetSettings[1], BloomSettings.PresetSettings[1],POST_PROCESS_TYPE.VAGUE, 9),
                                                                          new ArkPostProcessTransition(30, TransitionType.BOUNCE, BloomSettings.PresetSettings[1], BloomSettings.PresetSettings[6],POST_PROCESS_TYPE.MOTION, 10),
                                                                          new ArkPostProcessTransition(20, TransitionType.ON, BloomSettings.PresetSettings[1], BloomSettings.PresetSettings[6],POST_PROCESS_TYPE.GRID, 12),
                                                                          new ArkPostProcessTransition(30, TransitionType.ON, BloomSettings.PresetSettings[1], BloomSettings.PresetSettings[14],POST_PROCESS_TYPE.RED_FILTER,13),
                                                                          new ArkPostProcessTransition(30, TransitionType.OFF, BloomSettings.PresetSettings[1], BloomSettings.PresetSettings[14],POST_PROCESS_TYPE.RED_FILTER,14),
                                                                          new ArkPostProcessTransition(20, TransitionType.ON, BloomSettings.PresetSettings[1], BloomSettings.PresetSettings[15],POST_PROCESS_TYPE.BASIC,15),
                                                                          new ArkPostProcessTransition(20, TransitionType.OFF, BloomSettings.PresetSettings[1], BloomSettings.PresetSettings[15],POST_PROCESS_TYPE.BASIC,16)
                                                                      };
        #endregion
        #region Ctor

        /// <summary>
        /// Create a new ark shader post process
        /// </summary>
        /// <param name="_game">Base game</param>
        /// <param name="_resolveTarget">render target of SC2D</param>
        public ArkPostProcess(Game _game, RenderTarget2D _resolveTarget)
        {
            if (_game == null)
            {
                throw new ArgumentNullException("game");
            }
            m_game = _game;
            m_resolveTarget = _resolveTarget;
            m_curPostProcess = POST_PROCESS_TYPE.BASIC;
            m_drawBasicFunction = null;
            m_isVisible = true;

            // Create Bloomsetting
            m_settings = new BloomSettings();
            // Copies the values of preset 0 into this object's own settings, so the per-frame
            // additions in UpdateSettings never change the shared preset objects.
            ResetSettings(BloomSettings.PresetSettings[0]);
        }

        /// <summary>
        /// Dispose all Ressource
        /// </summary>
        public void Dispose()
        {
            m_game = null;
            m_drawBasicFunction = null;
            // The resolve target given to the constructor is disposed here, so this class owns it.
            m_resolveTarget.Dispose();
            m_resolveTarget = null;
            m_spriteBatch.Dispose();
            m_spriteBatch = null;
            m_baseEffect.Dispose();
            m_baseEffect = null;
            m_bloomExtractEffect.Dispose();
            m_bloomExtractEffect = null;
            m_bloomCombineEffect.Dispose();
            m_bloomCombineEffect = null;
            m_gaussianBlurEffect.Dispose();
            m_gaussianBlurEffect = null;
            m_distortionEffect.Dispose();
            m_distortionEffect = null;
            m_redFilterEffect.Dispose();
            m_redFilterEffect = null;
            m_madWorldEffect.Dispose();
            m_madWorldEffect = null;
            m_renderTarget1.Dispose();
            m_renderTarget1 = null;
            m_renderTarget2.Dispose();
            m_renderTarget2 = null;
            m_renderTarget3.Dispose();
            m_renderTarget3 = null;
            m_renderTarget1Mort.Dispose();
            m_renderTarget1Mort = null;
            m_renderTarget2Mort.Dispose();
            m_renderTarget2Mort = null;
            m_drawBasicFunction = null;
            m_settings = null;
        }

        /// <summary>
        /// Reinit postProcess
        /// </summary>
        public void Reinit()
        {
            if (m_settings != null)
            {
                ResetSettings(BloomSettings.PresetSettings[0]);
                m_curPostProcess = POST_PROCESS_TYPE.BASIC;
                m_settingsTransition = false;
            }
        }

        /// <summary>
        /// Resetting func for fx transition
        /// </summary>
        /// <param name="_settings"></param>
        public void ResetSettings(BloomSettings _settings)
        {
            if (m_settings != null)
            {
                // Fields are copied one by one rather than taking the reference, for the same
                // reason: m_settings is changed in place every frame of a transition.
                m_settings.Name = _settings.Name;
                m_settings.BaseIntensity = _settings.BaseIntensity;
                m_settings.BaseSaturation = _settings.BaseSaturation;
                m_settings.BloomIntensity = _settings.BloomIntensity;
                m_settings.BloomSaturation = _settings.BloomSaturation;
                m_settings.BloomThreshold = _settings.BloomThreshold;
                m_settings.BlurAmount = _settings.BlurAmount;
            }
        }
        #endregion Ctor

        #region LoadContent

        /// <summary>
        /// Load the Ressource
        /// </summary>
        public void LoadContent()
        {
            m_spriteBatch = new SpriteBatch(m_game.GraphicsDevice);

            m_baseEffect = m_game.Content.Load<Effect>("Shaders/Empty").Clone();
            m_bloomExtractEffect = m_game.Content.Load<Effect>(@"Shaders/BloomExtract").Clone();
            m_bloomCombineEffect = m_game.Content.Load<Effect>(@"Shaders/BloomCombine").Clone();
            m_gaussianBlurEffect = m_game.Content.Load<Effect>(@"Shaders/GaussianBlur").Clone();
            m_distortionEffect = m_game.Content.Load<Effect>(@"Shaders/Distortion").Clone();
            m_madWorldEffect = m_game.Content.Load<Effect>(@"Shaders/ColorEffects").Clone();
            m_redFilterEffect = m_game.Content.Load<Effect>(@"Shaders/RedFilter").Clone();

            int width = m_resolveTarget.Width;
            int height = m_resolveTarget.Height;

            m_renderTarget3 = new RenderTarget2D(m_game.GraphicsDevice, width, height);

            m_renderTarget1Mort = new RenderTarget2D(m_game.GraphicsDevice, width, height);
            // This target is half the size of the scene.
            m_renderTarget2Mort = new RenderTarget2D(m_game.GraphicsDevice, width / 2, height / 2);
            m_renderTarget1 = new RenderTarget2D(m_game.GraphicsDevice, width, height);
            m_renderTarget2 = new RenderTarget2D(m_game.GraphicsDevice, width, height);

            // Draw, DrawDeath and DrawRedFilter call this delegate, and SetTransition uses
            // m_transition, so LoadContent must run before any of them.
            m_drawBasicFunction = DrawNothing;
            m_transition = new ArkPostProcessTransition();
        }

        /// <summary>
        /// Change the resolve target (offscreen texture)
        /// </summary>
        /// <param name="newResolveTarget">New resolve target</param>
        public void ChangeResolveTarget(RenderTarget2D newResolveTarget)
        {
            // The old target is disposed and replaced only when a current target exists and
            // differs from the new one. Passing the same target does nothing.
            if (m_resolveTarget != null && m_resolveTarget != newResolveTarget)
            {
                m_resolveTarget.Dispose();
                m_resolveTarget = newResolveTarget;
            }
        }

        /// <summary>
        /// Modify visibility for when draw it
        /// </summary>
        /// <param name="_visible">if true make it visible, otherwise invisible</param>
        public void SetVisible(bool _visible)
        {
            m_isVisible = _visible;
        }
        #endregion LoadContent
        #region Transition
        public void SetTransition(ArkPostProcessTransition _trans)
        {
            SetTransition(_trans.TransitionTimer, _trans.TypeTransition, _trans.StartSettings, _trans.EndSettings, _trans.Blur, _trans.Idx);
        }
        /// <summary>
        /// Set a transition settings for a settings transitions (when you use preset)
        /// (for now you can't return to the orignal value...)
        /// </summary>
        /// <param name="_timer"></param>
        /// <param name="_type"></param>
        /// <param name="_start"></param>
        /// <param name="_end"></param>
        /// <param name="_blur"></param>
        public void SetTransition(float _timer, TransitionType _type, BloomSettings _start, BloomSettings _end, POST_PROCESS_TYPE _blur, int _idx)
        {
            // A call made while a transition is still running is ignored entirely, so a new effect
            // can only start once the previous one has finished (TransitionRunning returns false).
            if (!m_settingsTransition)
            {
                m_settingsTransition = true;
                // TransitionTimer counts frames, not seconds: UpdateSettings adds one per call
                // whatever the elapsed time, so _timer is a frame count and must be above zero for
                // the divisions below.
                m_transition.TransitionTimer = 0;
                m_transition.TypeTransition = _type;
                m_transition.StartSettings = _start;
                m_transition.EndSettings = _end;
                m_transition.Idx = _idx;
                // The post-process type switches at once; only the bloom values are interpolated
                // over time.
                m_curPostProcess = _blur;

                m_maxCurTimer = _timer;

                // Set Incremental Value for timer
                m_bloomThresholdInc = (_end.BloomThreshold - _start.BloomThreshold) / _timer;
                m_blurAmountInc = (_end.BlurAmount - _start.BlurAmount) / _timer;
                m_bloomIntensityInc = (_end.BloomIntensity - _start.BloomIntensity) / _timer;
                m_baseIntensityInc = (_end.BaseIntensity - _start.BaseIntensity) / _timer;
                m_bloomSaturationInc = (_end.BloomSaturation - _start.BloomSaturation) / _timer;
                m_baseSaturationInc = (_end.BaseSaturation - _start.BaseSaturation) / _timer;

                // BOUNCE climbs for the first half and falls back for the second half, so it needs
                // double the step to reach the end values in half the frames. For 90 frames, 0.5 /
                // 90 * 2 is about 0.011 per frame over 45 frames.
                if (_type == TransitionType.BOUNCE)
                {
                    m_bloomThresholdInc *= 2.0f;
                    m_blurAmountInc *= 2.0f;
                    m_bloomIntensityInc *= 2.0f;
                    m_baseIntensityInc *= 2.0f;
                    m_bloomSaturationInc *= 2.0f;
                    m_baseSaturationInc *= 2.0f;
                }
            }
        }

        public int GetIdxTransition()
        {
            return m_transition.Idx;
        }

        public bool TransitionRunning()
        {
            return m_settingsTransition;
        }
        #endregion
        #region Gaussun

        /// <summary>
        /// Calcul the gaussian effect
        /// </summary>
        /// <param name="n"></param>
        /// <returns></returns>
        private float ComputeGaussian(float n)
        {
            // BlurAmount is used as the deviation of the bell curve, so larger values spread the
            // weight further from the centre tap.
            float theta = BloomSettings.BlurAmount;

            return (float)((1.0 / Math.Sqrt(2 * Math.PI * theta)) *
                           Math.Exp(-(n * n) / (2 * theta * theta)));
        }

        /// <summary>
        /// Sets the global parameters the gaussian effect shader
        /// </summary>
        /// <param name="dx"></param>
        /// <param name="dy"></param>
        private void SetBlurEffectParameters(float dx, float dy)
        {
            // Look up the sample weight and offset effect parameters.
            m_weightsParameter = m_gaussianBlurEffect.Parameters["SampleWeights"];
            m_offsetsParameter = m_gaussianBlurEffect.Parameters["SampleOffsets"];

            // The first sample always has a zero offset.
            m_sampleWeights[0] = ComputeGaussian(0);
            m_sampleOffsets[0] = new Vector2(0);

            // Maintain a sum of all the weighting values.
            float totalWeights = m_sampleWeights[0];

            // Add pairs of additional sample taps, positioned
            // along a line in both directions from the center.
            for (int i = 0; i < SAMPLE_COUNT / 2; i++)
            {
                // Store weights for the positive and negative taps.
                float weight = ComputeGaussian(i + 1);

                m_sampleWeights[i * 2 + 1] = weight;
                m_sampleWeights[i * 2 + 2] = weight;

                totalWeights += weight * 2;

                // To get the maximum amount of blurring from a limited number of
                // pixel shader samples, we take advantage of the bilinear filtering
                // hardware inside the texture fetch unit. If we position our texture
                // coordinates exactly halfway between two texels, the filtering unit
                // will average them for us, giving two samples for the price of one.
                // This allows us to step in units of two texels per sample, rather
                // than just one at a time. The 1.5 offset kicks things off by
                // positioning us nicely in between two texels.
                float sampleOffset = i * 2 + 1.5f;

                Vector2 delta = new Vector2(dx, dy) * sampleOffset;

                // Store texture coordinate offsets for the positive and negative taps.
                m_sampleOffsets[i * 2 + 1] = delta;
                m_sampleOffsets[i * 2 + 2] = -delta;
            }

            // Normalize the list of sample weightings, so they will always sum to one.
            for (int i = 0; i < m_sampleWeights.Length; i++)
            {
                // After normalising, the fifteen weights sum to one, so blurring does not brighten
                // or darken the image.
                m_sampleWeights[i] /= totalWeights;
            }

            // Tell the effect about our new weighting values.
            m_weightsParameter.SetValue(m_sampleWeights);

            // Tell the effect about our new offset values.
            m_offsetsParameter.SetValue(m_sampleOffsets);
        }
        #endregion
        #region Mort FX 
        /// <summary>
        /// Mort FX Pour la suite suite
        /// </summary>
        /// <param name="_elapsed"></param>
        public void Update(float _elapsed)
        {
            UpdateSettings(_elapsed);
        }

        /// <summary>
        /// Mort :) Updating func for fx transition
        /// </summary>
        /// <param name="_elapsed"></param>
        private void UpdateSettings(float _elapsed)
        {
            if (m_settingsTransition)
            {
                // The timer is increased before the test, so a transition of N frames applies N -
                // 1 steps and then snaps to the exact target values on the last frame, which also
                // removes any float drift.
                m_transition.TransitionTimer++;
                if (m_transition.TransitionTimer < m_maxCurTimer)
                {
                    switch (m_transition.TypeTransition)
                    {
                        case TransitionType.SWITCH:
                            break;
                        case TransitionType.BOUNCE:
                            // Matches the doubled steps from SetTransition: the first half adds
                            // and the second half subtracts, returning close to the start values.
                            if (m_transition.TransitionTimer < m_maxCurTimer / 2.0f)
                            {
                                m_settings.BaseIntensity += m_baseIntensityInc;
                                m_settings.BaseSaturation += m_baseSaturationInc;
                                m_settings.BloomIntensity += m_bloomIntensityInc;
                                m_settings.BloomSaturation += m_bloomSaturationInc;
                                m_settings.BloomThreshold += m_bloomThresholdInc;
                                m_settings.BlurAmount += m_blurAmountInc;
                            }
                            else
                            {
                                m_settings.BaseIntensity -= m_baseIntensityInc;
                                m_settings.BaseSaturation -= m_baseSaturationInc;
                                m_settings.BloomIntensity -= m_bloomIntensityInc;
                                m_settings.BloomSaturation -= m_bloomSaturationInc;
                                m_settings.BloomThreshold -= m_bloomThresholdInc;
                                m_settings.BlurAmount -= m_blurAmountInc;
                            }
                            break;
                        // ON moves from the current values toward the end settings.
                        case TransitionType.ON:
                            m_settings.BaseIntensity += m_baseIntensityInc;
                            m_settings.BaseSaturation += m_baseSaturationInc;
                            m_settings.BloomIntensity += m_bloomIntensityInc;
                            m_settings.BloomSaturation += m_bloomSaturationInc;
                            m_settings.BloomThreshold += m_bloomThresholdInc;
                            m_settings.BlurAmount += m_blurAmountInc;
                            break;
                        // OFF subtracts the steps from the current values, so it only lands near
                        // the start settings if the current values equal the end settings, as
                        // after a matching ON.
                        case TransitionType.OFF:
                            m_settings.BaseIntensity -= m_baseIntensityInc;
                            m_settings.BaseSaturation -= m_baseSaturationInc;
                            m_settings.BloomIntensity -= m_bloomIntensityInc;
                            m_settings.BloomSaturation -= m_bloomSaturationInc;
                            m_settings.BloomThreshold -= m_bloomThresholdInc;
                            m_settings.BlurAmount -= m_blurAmountInc;
                            break;
                    }
                }
                else
                {
                    // On completion, ON keeps the end settings and its post-process type. BOUNCE
                    // and OFF restore the start settings and fall back to BASIC. SWITCH changes no
                    // values and only clears the running flag.
                    switch (m_transition.TypeTransition)
                    {
                        case TransitionType.BOUNCE:
                            ResetSettings(m_transition.StartSettings);
                            m_curPostProcess = POST_PROCESS_TYPE.BASIC;
                            break;
                        case TransitionType.ON:
                            ResetSettings(m_transition.EndSettings);
                            break;
                        case TransitionType.OFF:
                            ResetSettings(m_transition.StartSettings);
                            m_curPostProcess = POST_PROCESS_TYPE.BASIC;
                            break;

                    }
                    // Clearing the flag is what lets the next SetTransition be accepted.
                    m_settingsTransition = false;
                }
            }
        }
        #endregion
        #region Draw
        /// <summary>
        /// Choose the part to draw by calling the according function
        /// </summary>
        /// <param name="_distortionMap"></param>
        public void Draw(RenderTarget2D _distortionMap)
        {
            if (m_isVisible)
            {
                switch (m_curPostProcess)
                {
                    case POST_PROCESS_TYPE.BASIC:
                        DrawBasic(_distortionMap);
                        break;
                    case POST_PROCESS_TYPE.DEATH:
                        DrawDeath(_distortionMap);
                        break;
                    case POST_PROCESS_TYPE.RED_FILTER:
                        DrawRedFilter(_distortionMap);
                        break;
                    default:
                        DrawBasic(_distortionMap);
                        break;
                }
            }
            else
            {
                // When hidden, the plain scene is copied to the back buffer with no effect at all.
                Viewport viewport = m_game.GraphicsDevice.Viewport;
                DrawFullscreenQuad(m_resolveTarget,
                                   m_resolveTarget.Width, m_resolveTarget.Height,
                                   null, IntermediateBuffer.FinalResult);
            }
        }

        /// <summary>
        /// Draw the basic shader (or using the pointer)
        /// </summary>
        /// <param name="_distortionMap"></param>
        public void DrawBasic(RenderTarget2D _distortionMap)
        {
            // Use the function pointer :)
            m_drawBasicFunction(_distortionMap, m_resolveTarget, m_renderTarget1, m_renderTarget2, m_resolveTarget, m_renderTarget3);
        }

        public void DrawNothing(RenderTarget2D _distortionMap, RenderTarget2D _renderTarget1, RenderTarget2D _renderTarget2, RenderTarget2D _renderTarget3, RenderTarget2D _texture1, RenderTarget2D _renderTargetEnd)
        {
            // Setup shader settings            
            m_game.GraphicsDevice.Textures[1] = _distortionMap;

            // Update Shader Variable
            m_distortionEffect.Parameters["rect"].SetValue(m_blackScreenCoord);

            // Rendu de la scène normale.
            DrawFullscreenQuad(_renderTarget1,
                               m_resolveTarget.Width, m_resolveTarget.Height,
                               m_distortionEffect, IntermediateBuffer.FinalResult);
        }

        /// <summary>
        /// Draw the Setings check Bloom Setting Class for all the information
        /// </summary>
        /// <param name="_distortionMap"></param>
        public void DrawGaussian(RenderTarget2D _distortionMap, RenderTarget2D _renderTarget1, RenderTarget2D _renderTarget2, RenderTarget2D _renderTarget3, RenderTarget2D _texture1, RenderTarget2D _renderTargetEnd)
        {
            // Setup shader settings            
            Viewport viewport = m_game.GraphicsDevice.Viewport;
            m_bloomExtractEffect.Parameters["BloomThreshold"].SetValue(BloomSettings.BloomThreshold);
            DrawFullscreenQuad(_renderTarget1, _renderTarget2,
                             m_bloomExtractEffect,
                             IntermediateBuffer.PreBloom);

            // One texel step in each direction. Both blur passes take their texel size from target
            // 2, the source of the horizontal pass and the destination of the vertical pass.
            SetBlurEffectParameters(1.0f / _renderTarget2.Width, 0);
            DrawFullscreenQuad(_renderTarget2, _renderTarget3,
                               m_gaussianBlurEffect,
                               IntermediateBuffer.BlurredHorizontally);
            SetBlurEffectParameters(0, 1.0f / _renderTarget2.Height);
            DrawFullscreenQuad(_renderTarget3, _renderTarget2,
                               m_gaussianBlurEffect,
                               IntermediateBuffer.BlurredBothWays);

            // Pass the blurred image down to the next rendering stage.
            CLASS_GPH.SetRenderTarget(m_game.GraphicsDevice,null);
            EffectParameterCollection parameters = m_bloomCombineEffect.Parameters;

            parameters["BloomIntensity"].SetValue(BloomSettings.BloomIntensity);
            parameters["BaseIntensity"].SetValue(BloomSettings.BaseIntensity);
            parameters["BloomSaturation"].SetValue(BloomSettings.BloomSaturation);
            parameters["BaseSaturation"].SetValue(BloomSettings.BaseSaturation);


            // The combine shader takes the unblurred base image from slot 1, while the blurred
            // bloom comes through slot 0.
            m_game.GraphicsDevice.Textures[1] = _texture1;


            DrawFullscreenQuad(_renderTarget2, _renderTargetEnd,
                               m_bloomCombineEffect,
                               IntermediateBuffer.FinalResult);

            // Setup shader settings            
            m_game.GraphicsDevice.Textures[1] = _distortionMap;

            // Update Shader Variable
            m_distortionEffect.Parameters["rect"].SetValue(m_blackScreenCoord);

            // Rendu de la scène normale.
            DrawFullscreenQuad(_renderTargetEnd,
                               m_resolveTarget.Width, m_resolveTarget.Height,
                               m_distortionEffect, IntermediateBuffer.FinalResult);
        }

        private void DrawDeath(RenderTarget2D _distortionMap)
        {
            // fTimer and fMaxTimer drive the strength of the death look. BOUNCE mirrors the timer
            // after the halfway point so it rises and then falls. OFF counts down from the
            // maximum.
            m_madWorldEffect.Parameters["curEffect"].SetValue(0f);
            if (m_transition.TypeTransition == TransitionType.BOUNCE)
            {
                m_madWorldEffect.Parameters["fMaxTimer"].SetValue(m_maxCurTimer / 2.0f);
                if (m_transition.TransitionTimer < m_maxCurTimer / 2.0f)
                {
                    m_madWorldEffect.Parameters["fTimer"].SetValue(m_transition.TransitionTimer);
                }
                else
                {
                    m_madWorldEffect.Parameters["fTimer"].SetValue(m_maxCurTimer - m_transition.TransitionTimer);
                }
            }
            else if (m_transition.TypeTransition == TransitionType.ON)
            {
                m_madWorldEffect.Parameters["fMaxTimer"].SetValue(m_maxCurTimer);
                m_madWorldEffect.Parameters["fTimer"].SetValue(m_transition.TransitionTimer);
            }
            else if (m_transition.TypeTransition == TransitionType.OFF)
            {
                m_madWorldEffect.Parameters["fMaxTimer"].SetValue(m_maxCurTimer);
                m_madWorldEffect.Parameters["fTimer"].SetValue(m_maxCurTimer - m_transition.TransitionTimer);            }

            // The death look is first rendered from the scene into m_renderTarget1Mort, which then
            // serves as the source and base texture of the bloom chain.
            DrawFullscreenQuad(m_resolveTarget, m_renderTarget1Mort, m_madWorldEffect, IntermediateBuffer.PreBloom);

            // Use the function pointer :)
            m_drawBasicFunction(_distortionMap, m_renderTarget1Mort, m_renderTarget2, m_renderTarget1, m_renderTarget1Mort, m_renderTarget3);
        }

        private void DrawRedFilter(RenderTarget2D _distortionMap)
        {
            Viewport viewport = m_game.GraphicsDevice.Viewport;
            if (m_transition.TypeTransition == TransitionType.BOUNCE)
            {
                float value;
                if (m_transition.TransitionTimer < m_maxCurTimer / 2.0f)
                {
                    value = (m_transition.TransitionTimer) / (float)m_maxCurTimer;
                    m_redFilterEffect.Parameters["fTimer"].SetValue(value * 2.0f);
                }
                else
                {
                    value = ((float)m_maxCurTimer - m_transition.TransitionTimer) / (float)m_maxCurTimer;
                    m_redFilterEffect.Parameters["fTimer"].SetValue(value * 2.0f);
                }
            }
            else if (m_transition.TypeTransition == TransitionType.ON)
            {
                float value = (m_transition.TransitionTimer) / (float)m_maxCurTimer;
                m_redFilterEffect.Parameters["fTimer"].SetValue(value);
            }
            else if (m_transition.TypeTransition == TransitionType.OFF)
            {
                float value = ((float)m_maxCurTimer - m_transition.TransitionTimer) / (float)m_maxCurTimer;
                m_redFilterEffect.Parameters["fTimer"].SetValue(value);
            }

            // The same red-filtered scene is written to both target 3 and target 1. Target 1 is
            // the input of the bloom chain below.
            DrawFullscreenQuad(m_resolveTarget, m_renderTarget3, m_redFilterEffect, IntermediateBuffer.FinalResult);

            DrawFullscreenQuad(m_resolveTarget, m_renderTarget1, m_redFilterEffect, IntermediateBuffer.FinalResult);

            // Use the function pointer :)
            m_drawBasicFunction(_distortionMap, m_renderTarget1, m_renderTarget2, m_renderTarget1, m_renderTarget3, m_renderTarget1Mort);
        }
        #endregion Draw
        #region DrawFunction

        /// <summary>
        /// Set Rendu And draw with the effect
        /// </summary>
        /// <param name="texture"></param>
        /// <param name="renderTarget"></param>
        /// <param name="effect"></param>
        /// <param name="currentBuffer"></param>
        private void DrawFullscreenQuad(Texture2D texture, RenderTarget2D renderTarget, Effect effect, IntermediateBuffer currentBuffer)
        {
            // Rendu de la scène normale.
            CLASS_GPH.SetRenderTarget(m_game.GraphicsDevice, renderTarget);

            DrawFullscreenQuad(texture, renderTarget.Width, renderTarget.Height, effect, currentBuffer);

            CLASS_GPH.SetRenderTarget(m_game.GraphicsDevice, null);
        }

        /// <summary>
        /// Draw with effect test :p
        /// </summary>
        /// <param name="texture"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="effect"></param>
        /// <param name="currentBuffer"></param>
        private void DrawFullscreenQuad(Texture2D texture, int width, int height, Effect effect, IntermediateBuffer currentBuffer)
        {
            // When the full-screen matrix is active, the quad is drawn with the translation matrix
            // so it lines up with the rest of the scene.
            if (GameLibrary.LowLevel.PC_GFX_PARAMS.m_curMatrix == GameLibrary.LowLevel.PC_GFX_PARAMS.m_matrixFull)
                m_spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.Opaque,
                    null, null, null, null, GameLibrary.LowLevel.PC_GFX_PARAMS.m_matrixTranslation);
            else
                m_spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.Opaque);

            // Immediate mode makes the pass applied after Begin take effect for this draw. Passes
            // later than the selected ShowBuffer stage are drawn without their effect, so an
            // intermediate stage can be inspected on screen.
            if (m_showBuffer >= currentBuffer && effect != null)
                effect.CurrentTechnique.Passes[0].Apply();

            // Opaque blending overwrites the target fully, so no previous content shows through.
            m_spriteBatch.Draw(texture, new Rectangle(0, 0, width, height), Color.White);
            m_spriteBatch.End();
        }
        #endregion  DrawFunction
    }
}
