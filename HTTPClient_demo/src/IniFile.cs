/*
 * Reads and writes single values in a Shift_JIS ini file made of [section] headers and key=value
 * lines, matching section and key names without regard to case. Each get reads the whole file
 * again and each set rewrites it, so no content is kept in memory between calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Example
{
    // Windows形式のiniファイル ([section] key=value)。ini[section, key] で読み書きし、書込みはすぐファイルに保存する。
    public class IniFile
    {
        private string m_path;

        public IniFile(string path)
        {
            m_path = path;
        }

        public string this[string section, string key]
        {
            get
            {
                List<string> lines = ReadLines();
                int index = FindKey(lines, section, key);
                // A missing key gives an empty string. Otherwise the text after the first = is
                // trimmed, so the line "Timeout = 30" yields 30.
                return (index < 0) ? "" : lines[index].Substring(lines[index].IndexOf('=') + 1).Trim();
            }
            set
            {
                // With no path, writes are ignored and reads give empty strings.
                if (m_path == null) return;
                List<string> lines = ReadLines();
                int index = FindKey(lines, section, key);
                if (index >= 0)
                {
                    // The whole line is replaced by key=value, so any spacing around = in the file
                    // is lost.
                    lines[index] = key + "=" + value;
                }
                else
                {
                    // A new key goes directly below its section header. A missing section is
                    // appended at the end of the file first.
                    int section_index = lines.FindIndex(line => line.Trim().Equals("[" + section + "]", StringComparison.OrdinalIgnoreCase));
                    if (section_index < 0)
                    {
                        lines.Add("[" + section + "]");
                        section_index = lines.Count - 1;
                    }
                    lines.Insert(section_index + 1, key + "=" + value);
                }
                File.WriteAllLines(m_path, lines, Encoding.GetEncoding("shift_jis"));
            }
        }

        private List<string> ReadLines()
        {
            // A missing file reads as empty, so the first set creates it.
            if (m_path == null || !File.Exists(m_path)) return new List<string>();
            return new List<string>(File.ReadAllLines(m_path, Encoding.GetEncoding("shift_jis")));
        }

        // [section] の中の key= の行番号 (なければ -1)
        private static int FindKey(List<string> lines, string section, string key)
        {
            bool in_section = false;
            for (int i = 0; i < lines.Count; i++)
            {
                string line = lines[i].Trim();
                // Any line starting with [ ends the current section. Keys that appear before the
                // first header never match.
                if (line.StartsWith("["))
                    in_section = line.Equals("[" + section + "]", StringComparison.OrdinalIgnoreCase);
                else if (in_section && line.IndexOf('=') > 0 && line.Substring(0, line.IndexOf('=')).Trim().Equals(key, StringComparison.OrdinalIgnoreCase))
                    return i;
            }
            return -1;
        }
    }
}
