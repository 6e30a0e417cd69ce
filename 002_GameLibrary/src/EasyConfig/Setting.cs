#region Using Statements
using System;
using System.Globalization;
#endregion

namespace EasyConfig
{
    /// <summary>
    /// One NAME = value line of a config file. The value is kept as text; arrays are written as
    /// comma-separated values.
    /// </summary>
    public class Setting
    {
        public string Name
        {
            get;
            private set;
        }

        internal string RawValue
        {
            get;
            set;
        }

        public Setting(string name)
        {
            this.Name = name;
            this.RawValue = string.Empty;
        }

        #region SetValue
        public void SetValue(int value) { RawValue = value.ToString(CultureInfo.InvariantCulture); }
        public void SetValue(float value) { RawValue = value.ToString(CultureInfo.InvariantCulture); }
        public void SetValue(bool value) { RawValue = value.ToString(); }
        public void SetValue(string value) { RawValue = value; }

        public void SetValue(params int[] values) { RawValue = string.Join(", ", Array.ConvertAll(values, v => v.ToString(CultureInfo.InvariantCulture))); }
        public void SetValue(params float[] values) { RawValue = string.Join(", ", Array.ConvertAll(values, v => v.ToString(CultureInfo.InvariantCulture))); }
        public void SetValue(params bool[] values) { RawValue = string.Join(", ", values); }
        public void SetValue(params string[] values) { RawValue = string.Join(", ", values); }
        #endregion

        #region GetValue
        /// <exception cref="System.FormatException">Thrown when the value is not an integer.</exception>
        public int GetValueAsInt()
        {
            return int.Parse(RawValue, NumberStyles.Integer, CultureInfo.InvariantCulture);
        }

        /// <exception cref="System.FormatException">Thrown when the value is not True or False.</exception>
        public bool GetValueAsBool()
        {
            return bool.Parse(RawValue);
        }
        #endregion
    }
}
