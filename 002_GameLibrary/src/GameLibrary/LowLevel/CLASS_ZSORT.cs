using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using RalteRel.Effects;

namespace GameLibrary.LowLevel
{
    /// <summary>
    /// Depth-sorted draw queues, filled during the frame by the Ark_*DisplayToZSort calls and
    /// drawn once by Ark_ZSortDisplay, back to front: the highest m_gphZ first, so a smaller Z is
    /// in front. Graphics with the same Z keep the order they were queued in.
    /// Three queues: post-process (the scene, drawn into the resolve target and then through
    /// ArkPostProcess), distortion (drawn into CLASS_SPR.m_distortionMap, which the post-process
    /// reads) and normal (drawn straight to the screen, over the post-processed scene).
    /// </summary>
    public static class CLASS_ZSORT
    {
        /// <summary>
        /// Colour the scene is cleared to before it is drawn.
        /// </summary>
        public static Color ClearColor = Color.Black;

        private static ArkPostProcess m_zsortPostProcess;
        private static List<CLASS_GPH> m_zsortPostProcessList = new List<CLASS_GPH>();
        private static List<CLASS_GPH> m_zsortNormalList = new List<CLASS_GPH>();
        private static List<CLASS_GPH> m_zsortDistortionList = new List<CLASS_GPH>();

        public static void Ark_ZSortInit(ArkPostProcess _postProcess)
        {
            m_zsortPostProcess = _postProcess;
            m_zsortPostProcessList.Clear();
            m_zsortNormalList.Clear();
            m_zsortDistortionList.Clear();
        }

        /// <summary>
        /// Queues a graphic of the post-processed scene.
        /// </summary>
        public static void Ark_ZSortAdd(CLASS_GPH _graph)
        {
            Ark_ZSortInsert(m_zsortPostProcessList, _graph);
        }

        /// <summary>
        /// Queues a graphic drawn without post-process (interface, fades).
        /// </summary>
        public static void Ark_ZSortAdd2(CLASS_GPH _graph)
        {
            Ark_ZSortInsert(m_zsortNormalList, _graph);
        }

        /// <summary>
        /// Queues a graphic of the distortion map.
        /// </summary>
        public static void Ark_ZSortAdd3(CLASS_GPH _graph)
        {
            Ark_ZSortInsert(m_zsortDistortionList, _graph);
        }

        /// <summary>
        /// Inserts after every graphic of a greater or equal Z, so the list stays sorted back to
        /// front and equal depths stay in queue order.
        /// </summary>
        private static void Ark_ZSortInsert(List<CLASS_GPH> _list, CLASS_GPH _graph)
        {
            float z = _graph.m_gphZ;
            int min = 0;
            int max = _list.Count;
            while (min < max)
            {
                int mid = (min + max) / 2;
                if (_list[mid].m_gphZ >= z)
                    min = mid + 1;
                else
                    max = mid;
            }
            _list.Insert(min, _graph);
        }

        /// <summary>
        /// Draws and empties the three queues: distortion map, scene into _resolveTarget, the
        /// scene through the post-process onto the screen, then the normal queue on top.
        /// </summary>
        public static void Ark_ZSortDisplay(float _elapsed, GraphicsDevice _graphicsDevice, RenderTarget2D _resolveTarget)
        {
            CLASS_GPH.SetRenderTarget(_graphicsDevice, CLASS_SPR.m_distortionMap);
            _graphicsDevice.Clear(Color.Transparent);
            Ark_ZSortDisplayList(m_zsortDistortionList, _elapsed);

            CLASS_GPH.SetRenderTarget(_graphicsDevice, _resolveTarget);
            _graphicsDevice.Clear(ClearColor);
            Ark_ZSortDisplayList(m_zsortPostProcessList, _elapsed);

            CLASS_GPH.SetRenderTarget(_graphicsDevice, null);
            _graphicsDevice.Clear(Color.Black);
            m_zsortPostProcess.Draw(CLASS_SPR.m_distortionMap);
            // The distortion map is a render target again next frame, so it must not stay bound.
            _graphicsDevice.Textures[1] = null;

            Ark_ZSortDisplayList(m_zsortNormalList, _elapsed);
        }

        private static void Ark_ZSortDisplayList(List<CLASS_GPH> _list, float _elapsed)
        {
            // Each list starts a new batch: the first graphic drawn opens it.
            CLASS_GPH.m_gphDspFlag = FLG_GPH.DSP_FIRST;
            CLASS_GPH.m_gphDspLastShader = null;
            for (int i = 0; i < _list.Count; i++)
            {
                _list[i].Ark_GphDisplay(_elapsed);
            }
            if (!CLASS_GPH.m_gphDspFirst)
                CLASS_GPH.m_gphSpriteBatch.End();
            _list.Clear();
        }
    }
}
