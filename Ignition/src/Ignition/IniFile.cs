using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace Ignition
{
    /// <summary>
    /// A plain INI file: [section] lines followed by key=value lines; lines starting with ';' are
    /// comments. Sections and keys match without regard to case. The file is read on every call,
    /// so separate instances on the same path see each other's writes.
    /// </summary>
    public class IniFile
    {
        private static readonly object FileLock = new object();

        private readonly string _path;

        /// <summary>
        /// The callers pass Windows paths such as "C:/IgnitionData/\Ignition.ini". Where '/' is
        /// the separator, backslashes become '/' and doubled separators are merged. The folder is
        /// created if it is missing.
        /// </summary>
        public IniFile(string path)
        {
            _path = path;
            if (Path.DirectorySeparatorChar == '/')
            {
                _path = _path.Replace('\\', '/');
                while (_path.Contains("//"))
                {
                    _path = _path.Replace("//", "/");
                }
            }
            string folder = Path.GetDirectoryName(_path);
            if (!string.IsNullOrEmpty(folder))
            {
                Directory.CreateDirectory(folder);
            }
        }

        /// <summary>
        /// Returns defaultValue when the key is missing or does not hold a whole number.
        /// </summary>
        public int ReadValue(string section, string key, int defaultValue)
        {
            int value;
            if (int.TryParse(ReadValue(section, key, ""), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
            {
                return value;
            }
            return defaultValue;
        }

        public string ReadValue(string section, string key, string defaultValue)
        {
            lock (FileLock)
            {
                string currentSection = null;
                foreach (string line in ReadLines())
                {
                    string name;
                    string value;
                    if (IsSection(line, out name))
                    {
                        currentSection = name;
                    }
                    else if (Matches(currentSection, section) && IsKey(line, out name, out value) && Matches(name, key))
                    {
                        return value;
                    }
                }
            }
            return defaultValue;
        }

        /// <summary>
        /// Replaces the key's value, adds the key at the end of its section, or adds the section
        /// at the end of the file.
        /// </summary>
        public void WriteValue(string section, string key, string value)
        {
            lock (FileLock)
            {
                List<string> lines = ReadLines();
                string currentSection = null;
                int lastLineOfSection = -1;
                for (int i = 0; i < lines.Count; i++)
                {
                    string name;
                    string oldValue;
                    if (IsSection(lines[i], out name))
                    {
                        currentSection = name;
                        if (Matches(name, section) && lastLineOfSection < 0)
                        {
                            lastLineOfSection = i;
                        }
                    }
                    else if (Matches(currentSection, section))
                    {
                        if (IsKey(lines[i], out name, out oldValue) && Matches(name, key))
                        {
                            lines[i] = key + "=" + value;
                            File.WriteAllLines(_path, lines, Encoding.Default);
                            return;
                        }
                        if (lines[i].Trim().Length > 0)
                        {
                            lastLineOfSection = i;
                        }
                    }
                }
                if (lastLineOfSection >= 0)
                {
                    lines.Insert(lastLineOfSection + 1, key + "=" + value);
                }
                else
                {
                    lines.Add("[" + section + "]");
                    lines.Add(key + "=" + value);
                }
                File.WriteAllLines(_path, lines, Encoding.Default);
            }
        }

        public void WriteValue(string section, string key, int value)
        {
            WriteValue(section, key, value.ToString(CultureInfo.InvariantCulture));
        }

        private List<string> ReadLines()
        {
            if (!File.Exists(_path))
            {
                return new List<string>();
            }
            return new List<string>(File.ReadAllLines(_path, Encoding.Default));
        }

        private static bool IsSection(string line, out string name)
        {
            string text = line.Trim();
            int end = text.IndexOf(']');
            if (text.StartsWith("[") && end > 0)
            {
                name = text.Substring(1, end - 1).Trim();
                return true;
            }
            name = null;
            return false;
        }

        private static bool IsKey(string line, out string name, out string value)
        {
            string text = line.Trim();
            int equals = text.IndexOf('=');
            if (!text.StartsWith(";") && equals > 0)
            {
                name = text.Substring(0, equals).Trim();
                value = text.Substring(equals + 1).Trim();
                return true;
            }
            name = null;
            value = null;
            return false;
        }

        private static bool Matches(string name, string wanted)
        {
            return string.Equals(name, wanted, StringComparison.OrdinalIgnoreCase);
        }
    }
}
