/*
 * Wraps one LogData and forwards value updates and its read and write calls to it. Zone width and
 * height are integer-divided by 64 before LogData receives them, so 1280 by 720 becomes 20 by 11.
 * The SetData overloads without indices pass -1 for each index.
 */
using System;
using System.IO.IsolatedStorage;
using System.Xml.Serialization;


namespace RalteRel.Logger
{
    public class MainLogger
    {
        private LogData m_logData;
        
        public MainLogger(int _zoneWidth, int _zoneHeight, int _nbItems)
        {
            m_logData = new LogData(_zoneWidth / 64, _zoneHeight / 64, _nbItems);
        }

        #region SET DATA
        public void SetData(int _data, DATA_TYPES _type)
        {
            SetData(_data, _type, -1);
        }
        public void SetData(int _data, DATA_TYPES _type,int _idx)
        {
            m_logData.SetData(_data, _type, _idx);
        }
        public void SetData(TimeSpan _data, DATA_TYPES _type)
        {
            SetData(_data, _type, -1, -1);
        }
        public void SetData(TimeSpan _data, DATA_TYPES _type, int _idxI,int _idxJ)
        {
            m_logData.SetData(_data, _type, _idxI, _idxJ);
        }
        #endregion

        #region READ & WIRTE

        public void ReadLogData()
        {
            m_logData.ReadLogData();
        }
        public void WriteLogData()
        {
            m_logData.WriteLogData();
        }
        #endregion

    }
}
