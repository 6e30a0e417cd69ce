/*
 * Holds the data for one post-process transition (a timer, a transition kind, start and end bloom
 * settings, a post-process type and an index), filled either with defaults or from arguments.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace RalteRel.Effects
{
    public class ArkPostProcessTransition
    {
        public int Idx;
        public int TransitionTimer;
        public GameLibrary.Effects.TransitionType TypeTransition;
        public GameLibrary.Effects.BloomSettings StartSettings;
        public GameLibrary.Effects.BloomSettings EndSettings;
        public POST_PROCESS_TYPE Blur;
        /// <summary>
        /// Defaults are a zero timer, the ON kind, index 0, BASIC post-processing and two newly
        /// built bloom settings.
        /// </summary>
        public ArkPostProcessTransition()
        {
            Idx = 0;
            TransitionTimer = 0;
            TypeTransition = GameLibrary.Effects.TransitionType.ON;
            StartSettings = new GameLibrary.Effects.BloomSettings();
            EndSettings = new GameLibrary.Effects.BloomSettings();
            Blur = POST_PROCESS_TYPE.BASIC;
        }
        /// <summary>
        /// Copies each argument into its field unchecked; the timer comes first and the index last.
        /// </summary>
        public ArkPostProcessTransition(int _t, GameLibrary.Effects.TransitionType _type, GameLibrary.Effects.BloomSettings _start, GameLibrary.Effects.BloomSettings _end, POST_PROCESS_TYPE _blur, int _idx)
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
