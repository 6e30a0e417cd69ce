using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Xml.Serialization;

namespace RalteRel.Logger
{
    /// <summary>
    /// Player statistics kept by MainLogger, saved as XML in the user's isolated storage. Each
    /// DATA_TYPES has a global value, a value per item (index _idx) and a time per zone cell
    /// (_idxI, _idxJ); an index of -1 means the global value.
    /// </summary>
    public class LogData
    {
        private const string FILENAME = "LogData.xml";

        public int m_width;
        public int m_height;
        public int m_nbItems;
        /// <summary>[type][0] global value, [type][1 + item] per item.</summary>
        public int[][] m_values;
        /// <summary>Ticks: [type][0] global time, [type][1 + j * m_width + i] per zone cell.</summary>
        public long[][] m_times;

        public LogData()
        {
        }

        public LogData(int _width, int _height, int _nbItems)
        {
            m_width = _width;
            m_height = _height;
            m_nbItems = _nbItems;

            int nbTypes = Enum.GetValues(typeof(DATA_TYPES)).Length;
            m_values = new int[nbTypes][];
            m_times = new long[nbTypes][];
            for (int i = 0; i < nbTypes; ++i)
            {
                m_values[i] = new int[1 + _nbItems];
                m_times[i] = new long[1 + _width * _height];
            }
        }

        public void SetData(int _data, DATA_TYPES _type, int _idx)
        {
            m_values[(int)_type][_idx + 1] = _data;
        }

        public void SetData(TimeSpan _data, DATA_TYPES _type, int _idxI, int _idxJ)
        {
            int idx = (_idxI < 0 || _idxJ < 0) ? 0 : 1 + _idxJ * m_width + _idxI;
            m_times[(int)_type][idx] = _data.Ticks;
        }

        /// <summary>
        /// Replaces the data with the saved file, if there is one.
        /// </summary>
        public void ReadLogData()
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (!store.FileExists(FILENAME))
                    return;
                using (Stream stream = store.OpenFile(FILENAME, FileMode.Open))
                {
                    LogData data = (LogData)new XmlSerializer(typeof(LogData)).Deserialize(stream);
                    m_width = data.m_width;
                    m_height = data.m_height;
                    m_nbItems = data.m_nbItems;
                    m_values = data.m_values;
                    m_times = data.m_times;
                }
            }
        }

        public void WriteLogData()
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            using (Stream stream = store.OpenFile(FILENAME, FileMode.Create))
            {
                new XmlSerializer(typeof(LogData)).Serialize(stream, this);
            }
        }
    }
}
