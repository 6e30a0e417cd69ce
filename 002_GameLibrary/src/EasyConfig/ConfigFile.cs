#region Using Statements
using System;
using System.Collections.Generic;
using System.IO;
#endregion

namespace EasyConfig
{
    /// <summary>
    /// An INI-like file of [GROUP] sections, each followed by NAME = value lines. Lines without
    /// '=' and lines before the first group are ignored.
    /// </summary>
    public class ConfigFile
    {
        public Dictionary<string, SettingsGroup> SettingGroups
        {
            get;
            private set;
        }

        public ConfigFile()
        {
            this.SettingGroups = new Dictionary<string, SettingsGroup>();
        }

        /// <summary>
        /// Reads the whole stream, which is left open. A repeated group or setting name throws
        /// ArgumentException.
        /// </summary>
        public ConfigFile(Stream stream)
            : this()
        {
            StreamReader reader = new StreamReader(stream);
            SettingsGroup group = null;
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    group = AddSettingsGroup(line.Substring(1, line.Length - 2).Trim());
                }
                else if (group != null)
                {
                    int equal = line.IndexOf('=');
                    if (equal < 0)
                        continue;
                    Setting setting = new Setting(line.Substring(0, equal).Trim());
                    setting.RawValue = line.Substring(equal + 1).Trim();
                    group.Settings.Add(setting.Name, setting);
                }
            }
        }

        /// <exception cref="System.ArgumentException">
        /// Thrown when the group already exists.
        /// </exception>
        public SettingsGroup AddSettingsGroup(string name)
        {
            SettingsGroup group = new SettingsGroup(name);
            SettingGroups.Add(name, group);
            return group;
        }

        /// <summary>
        /// Writes every group and setting to the stream, which is flushed and left open.
        /// </summary>
        public void Save(Stream stream)
        {
            StreamWriter writer = new StreamWriter(stream);
            foreach (SettingsGroup group in SettingGroups.Values)
            {
                writer.WriteLine("[" + group.Name + "]");
                foreach (Setting setting in group.Settings.Values)
                    writer.WriteLine(setting.Name + " = " + setting.RawValue);
                writer.WriteLine();
            }
            writer.Flush();
        }
    }
}
