// Stand-in for the DHI.PFS setup-file library, which no registry here serves. It reads and
// writes plain PFS text: [Name] opens a section, EndSect closes it, keyword = v1, v2 holds
// comma-separated values, text stands in 'quotes', file names between |bars|, and // starts a
// comment. Numbers use the invariant culture. Only the members that the converter calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace DHI.PFS
{
    public class PFSParameter
    {
        private readonly string _text;

        internal PFSParameter(string text)
        {
            _text = text;
        }

        public int ToInt()
        {
            return int.Parse(_text, NumberStyles.Integer, CultureInfo.InvariantCulture);
        }

        public double ToDouble()
        {
            return double.Parse(_text, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        /// <summary>The name without its | or ' delimiters; null when it is empty.</summary>
        public string ToFileNamePath()
        {
            string name = _text;
            if (name.Length >= 2 && (name[0] == '|' || name[0] == '\'') && name[name.Length - 1] == name[0])
            {
                name = name.Substring(1, name.Length - 2);
            }
            return name.Length == 0 ? null : name;
        }
    }

    public class PFSKeyword
    {
        internal string Name;
        internal List<PFSParameter> Parameters = new List<PFSParameter>();

        /// <summary>The n-th value, counted from 1.</summary>
        public PFSParameter GetParameter(int n)
        {
            if (n < 1 || n > Parameters.Count)
            {
                throw new ArgumentException("Keyword " + Name + " has no parameter " + n);
            }
            return Parameters[n - 1];
        }
    }

    public class PFSSection
    {
        internal string Name;
        internal List<PFSSection> Sections = new List<PFSSection>();
        internal List<PFSKeyword> Keywords = new List<PFSKeyword>();

        public PFSKeyword GetKeyword(string name)
        {
            var keyword = Keywords.FirstOrDefault(k => k.Name == name);
            if (keyword == null)
            {
                throw new ArgumentException("Section " + Name + " has no keyword " + name);
            }
            return keyword;
        }

        /// <summary>The n-th subsection named name, counted from 1.</summary>
        public PFSSection GetSection(string name, int n)
        {
            return Nth(Sections.Where(s => s.Name == name).ToList(), n, name);
        }

        /// <summary>The n-th subsection, counted from 1.</summary>
        public PFSSection GetSection(int n)
        {
            return Nth(Sections, n, "");
        }

        public int GetSectionsCount()
        {
            return Sections.Count;
        }

        private PFSSection Nth(List<PFSSection> sections, int n, string name)
        {
            if (n < 1 || n > sections.Count)
            {
                throw new ArgumentException("Section " + Name + " has no subsection " + name + " number " + n);
            }
            return sections[n - 1];
        }
    }

    public class PFSFile
    {
        private readonly PFSSection _root = new PFSSection { Name = "" };

        /// <summary>Parses the file. The flag is taken for the callers' sake and not used.</summary>
        public PFSFile(string path, bool flag)
        {
            var open = new Stack<PFSSection>();
            open.Push(_root);
            string[] lines = File.ReadAllLines(path);
            for (int i = 0; i < lines.Length; i++)
            {
                List<string> values;
                string line = SplitLine(lines[i], out values).Trim();
                if (line.Length == 0)
                {
                    continue;
                }
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    var section = new PFSSection { Name = line.Substring(1, line.Length - 2).Trim() };
                    open.Peek().Sections.Add(section);
                    open.Push(section);
                }
                else if (line == "EndSect" && open.Count > 1)
                {
                    open.Pop();
                }
                else if (line.Contains("=") && open.Count > 1)
                {
                    var keyword = new PFSKeyword { Name = line.Substring(0, line.IndexOf('=')).Trim() };
                    keyword.Parameters.AddRange(values.Select(v => new PFSParameter(v)));
                    open.Peek().Keywords.Add(keyword);
                }
                else
                {
                    throw new FormatException(path + " line " + (i + 1) + ": cannot read '" + line + "'");
                }
            }
            if (open.Count > 1)
            {
                throw new FormatException(path + ": section " + open.Peek().Name + " has no EndSect");
            }
        }

        /// <summary>The n-th target (top-level section) named name, counted from 1.</summary>
        public PFSSection GetTarget(string name, int n)
        {
            return _root.GetSection(name, n);
        }

        /// <summary>
        /// Cuts the line at a // outside quotes and bars, and splits the text after its first '='
        /// into values at the commas outside them.
        /// </summary>
        private static string SplitLine(string line, out List<string> values)
        {
            values = new List<string>();
            var value = new StringBuilder();
            int equals = -1;
            char delimiter = '\0';
            int end = line.Length;
            for (int i = 0; i < line.Length; i++)
            {
                char c = line[i];
                if (delimiter != '\0')
                {
                    if (c == delimiter)
                    {
                        delimiter = '\0';
                    }
                }
                else if (c == '/' && i + 1 < line.Length && line[i + 1] == '/')
                {
                    end = i;
                    break;
                }
                else if (c == '|' || c == '\'')
                {
                    delimiter = c;
                }
                else if (c == '=' && equals < 0)
                {
                    equals = i;
                    continue;
                }
                else if (c == ',' && equals >= 0)
                {
                    values.Add(value.ToString().Trim());
                    value.Clear();
                    continue;
                }
                if (equals >= 0)
                {
                    value.Append(c);
                }
            }
            values.Add(value.ToString().Trim());
            return line.Substring(0, end);
        }
    }

    /// <summary>Writes a setup, line by line, in the layout that PFSFile reads.</summary>
    public class PFSBuilder
    {
        private readonly StringBuilder _text = new StringBuilder();
        private readonly Stack<string> _open = new Stack<string>();
        private string _keyword;
        private readonly List<string> _values = new List<string>();

        public void AddTarget(string name)
        {
            AddSection(name);
        }

        public void AddSection(string name)
        {
            FlushKeyword();
            Line("[" + name + "]");
            _open.Push(name);
        }

        public void EndSection()
        {
            FlushKeyword();
            string name = _open.Pop();
            Line("EndSect  // " + name);
        }

        public void AddKeyword(string name)
        {
            FlushKeyword();
            _keyword = name;
        }

        public void AddInt(int value)
        {
            _values.Add(value.ToString(CultureInfo.InvariantCulture));
        }

        public void AddString(string value)
        {
            _values.Add("'" + value + "'");
        }

        public void AddKeywordValues(string name, params object[] values)
        {
            AddKeyword(name);
            _values.AddRange(values.Select(v => Convert.ToString(v, CultureInfo.InvariantCulture)));
        }

        public void Write(string path)
        {
            FlushKeyword();
            File.WriteAllText(path, _text.ToString());
        }

        private void FlushKeyword()
        {
            if (_keyword != null)
            {
                Line(_keyword + " = " + string.Join(", ", _values));
            }
            _keyword = null;
            _values.Clear();
        }

        private void Line(string text)
        {
            _text.Append(' ', 3 * _open.Count).AppendLine(text);
        }
    }
}
