/*
 * Reads and writes key=value lines grouped under [section] headers in a UTF-8 text file at
 * FilePath. Both methods scan line by line, trimming each line and remembering the last header
 * seen. WriteValue rewrites the whole file without a byte order mark.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace belnovel
{
    /// <summary>
    /// 读写INI文件（纯托管代码）：[节] 下的 键=值
    /// </summary>
    public class Ini
    {
        public string FilePath;

        public string ReadValue(string section, string key)
        {
            string current = "";
            if (!File.Exists(FilePath))
            {
                return "";
            }
            foreach (string raw in File.ReadAllLines(FilePath, Encoding.UTF8))
            {
                string line = raw.Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    current = line.Substring(1, line.Length - 2);
                }
                else if (current == section && line.StartsWith(key + "="))
                {
                    // A key matches only when "=" follows it directly, so "name = x" is not found
                    // under "name". The first match wins, and the value is the rest of the trimmed
                    // line. Lines before any header belong to section "".
                    return line.Substring(key.Length + 1);
                }
            }
            return "";
        }

        public void WriteValue(string section, string key, string value)
        {
            List<string> lines = new List<string>(File.Exists(FilePath) ? File.ReadAllLines(FilePath, Encoding.UTF8) : new string[0]);
            string current = "";
            int sectionEnd = -1;
            for (int i = 0; i < lines.Count; i++)
            {
                string line = lines[i].Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    current = line.Substring(1, line.Length - 2);
                }
                else if (current == section && line.StartsWith(key + "="))
                {
                    lines[i] = key + "=" + value;
                    File.WriteAllLines(FilePath, lines.ToArray(), new UTF8Encoding(false));
                    return;
                }
                // sectionEnd ends just past the last line seen inside the section, its header
                // included. For the lines [A], x=1, [B], writing y under A inserts it at index 2,
                // before [B].
                if (current == section)
                {
                    sectionEnd = i + 1;
                }
            }
            if (sectionEnd < 0)
            {
                lines.Add("[" + section + "]");
                sectionEnd = lines.Count;
            }
            lines.Insert(sectionEnd, key + "=" + value);
            File.WriteAllLines(FilePath, lines.ToArray(), new UTF8Encoding(false));
        }
    }
}
