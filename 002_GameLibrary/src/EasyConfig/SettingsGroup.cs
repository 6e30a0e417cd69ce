#region Using Statements
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
#endregion

namespace EasyConfig
{
    /// <summary>
    /// A named group of settings keyed by setting name. Keys are unique, so adding a duplicate
    /// throws ArgumentException.
    /// </summary>
    public class SettingsGroup
    {
        public string Name
        {
            get;
            private set;
        }

        public Dictionary<string, Setting> Settings
        {
            get;
            private set;
        }

        #region Constructors
        internal SettingsGroup(string name)
        {
            this.Name = name;
            this.Settings = new Dictionary<string, Setting>();
        }

        /// <summary>
        /// A duplicate name in the list throws partway through, and the group is then left partly
        /// filled.
        /// </summary>
        internal SettingsGroup(string name, List<Setting> settings)
        {
            this.Name = name;
            this.Settings = new Dictionary<string, Setting>();
            foreach (Setting setting in settings)
            {
                this.Settings.Add(setting.Name, setting);
            }
        }
        #endregion

        #region AddSettings
        /// <summary>
        /// Adds a setting to the SettingsGroup.
        /// </summary>
        /// <param name="name">The name of the setting to add</param>
        /// <param name="value">The value of the setting.</param>
        /// <exception cref="System.ArgumentException">
        /// Thrown when the specified setting already exists.
        /// </exception>
        public void AddSetting(string name, int value)
        {
            Setting setting = new Setting(name);
            setting.SetValue(value);
            Settings.Add(name, setting);
        }

        /// <summary>
        /// Adds a setting to the SettingsGroup.
        /// </summary>
        /// <param name="name">The name of the setting to add</param>
        /// <param name="value">The value of the setting.</param>
        /// <exception cref="System.ArgumentException">
        /// Thrown when the specified setting already exists.
        /// </exception>
        public void AddSetting(string name, float value)
        {
            Setting setting = new Setting(name);
            setting.SetValue(value);
            Settings.Add(name, setting);
        }

        /// <summary>
        /// Adds a setting to the SettingsGroup.
        /// </summary>
        /// <param name="name">The name of the setting to add</param>
        /// <param name="value">The value of the setting.</param>
        /// <exception cref="System.ArgumentException">
        /// Thrown when the specified setting already exists.
        /// </exception>
        public void AddSetting(string name, bool value)
        {
            Setting setting = new Setting(name);
            setting.SetValue(value);
            Settings.Add(name, setting);
        }

        /// <summary>
        /// Adds a setting to the SettingsGroup.
        /// </summary>
        /// <param name="name">The name of the setting to add</param>
        /// <param name="value">The value of the setting.</param>
        /// <exception cref="System.ArgumentException">
        /// Thrown when the specified setting already exists.
        /// </exception>
        public void AddSetting(string name, string value)
        {
            Setting setting = new Setting(name);
            setting.SetValue(value);
            Settings.Add(name, setting);
        }

        /// <summary>
        /// The params overloads store the whole array as one setting. A single scalar argument
        /// resolves to the scalar overloads instead.
        /// </summary>
        public void AddSetting(string name, params int[] values)
        {
            Setting setting = new Setting(name);
            setting.SetValue(values);
            Settings.Add(name, setting);
        }

        public void AddSetting(string name, params float[] values)
        {
            Setting setting = new Setting(name);
            setting.SetValue(values);
            Settings.Add(name, setting);
        }

        public void AddSetting(string name, params bool[] values)
        {
            Setting setting = new Setting(name);
            setting.SetValue(values);
            Settings.Add(name, setting);
        }

        public void AddSetting(string name, params string[] values)
        {
            Setting setting = new Setting(name);
            setting.SetValue(values);
            Settings.Add(name, setting);
        }
        #endregion

        #region DeleteSetting Function
        /// <summary>
        /// Deletes a setting from the SettingsGroup.
        /// </summary>
        /// <param name="name">The name of the setting to be deleted.</param>
        public void DeleteSetting(string name)
        {
            // Removing a missing name does nothing.
            this.Settings.Remove(name);
        }
        #endregion


    }
}
