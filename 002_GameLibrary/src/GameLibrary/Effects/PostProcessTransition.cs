/*
 * Holds one post-process transition: timer, transition type, start and end bloom settings, blur
 * setting and index.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using HELLYEAH_Shared;

namespace GameLibrary.Effects
{
    public struct PostProcessTransition
    {
        public int Idx;
        public int TransitionTimer;
        public TransitionType TypeTransition;
        public BloomSettings StartSettings;
        public BloomSettings EndSettings;
        public POST_PROCESS Blur;

        /// <summary>
        /// The index comes last among the arguments though it is the first field, so positional
        /// calls must pass it at the end.
        /// </summary>
        public PostProcessTransition(int _t, TransitionType _type, BloomSettings _start, BloomSettings _end, POST_PROCESS _blur, int _idx)
        {
            Idx = _idx;
            TransitionTimer = _t;
            TypeTransition = _type;
            StartSettings = _start;
            EndSettings = _end;
            Blur = _blur;
        }
    }
}
