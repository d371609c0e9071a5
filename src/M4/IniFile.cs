using System;
using System.Collections.Generic;
using System.IO;

namespace M4
{
    /// <summary>
    /// Reads an ini file of [SECTION] headers and KEY=VALUE lines. Names are matched ignoring
    /// case; lines starting with ';' or '#' are comments.
    /// </summary>
    internal class IniFile
    {
        private readonly Dictionary<string, Dictionary<string, string>> _sections =
            new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);

        public void Load(string fileName)
        {
            _sections.Clear();
            Dictionary<string, string> section = null;
            foreach (var raw in File.ReadAllLines(fileName))
            {
                var line = raw.Trim();
                if (line.Length == 0 || line[0] == ';' || line[0] == '#')
                    continue;
                if (line[0] == '[' && line.EndsWith("]"))
                {
                    var name = line.Substring(1, line.Length - 2).Trim();
                    if (!_sections.TryGetValue(name, out section))
                    {
                        section = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                        _sections.Add(name, section);
                    }
                    continue;
                }
                var eq = line.IndexOf('=');
                if (section != null && eq > 0)
                    section[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
            }
        }

        /// <summary>Returns the value of the key in the section, or an empty string.</summary>
        public string GetKeyValue(string sectionName, string keyName)
        {
            Dictionary<string, string> section;
            string value;
            if (_sections.TryGetValue(sectionName, out section) && section.TryGetValue(keyName, out value))
                return value;
            return "";
        }
    }
}
