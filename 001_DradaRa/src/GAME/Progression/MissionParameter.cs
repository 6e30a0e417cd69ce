/*
 * Holds a read-only copy of one mission parameter: the constructor copies the parameter type and
 * integer value out of a Param record, and the two properties return them unchanged.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using HELLYEAH_Shared;

namespace DradaRa.GAME.Progression
{
    public class MissionParameter : IDisposable
    {
        private PARAM_TYPE m_missionParamType;
        private int m_missionValue;

        public PARAM_TYPE ParamType
        {
            get { return m_missionParamType; }
        }

        public int ParamValue
        {
            get { return m_missionValue; }
        }

        public MissionParameter(Param _data)
        {
            m_missionParamType = _data.ParamType;
            m_missionValue = _data.ParamValue;
        }

        /// <summary>
        /// There is nothing to release, since the class holds only two value fields.
        /// </summary>
        public void Dispose()
        {
        }

    }
}
