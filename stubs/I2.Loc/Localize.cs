// Stand-in for I2 Localization (I2.Loc.Localize), written from the game's calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace I2.Loc
{
    /// <summary>
    /// Shows a term's translation in the Text on the same object. Setting Term updates the Text at once.
    /// Translations come from the game's language source, I2Languages.csv (columns Term,English) beside the game's assembly;
    /// a term without a translation is shown as it is.
    /// </summary>
    public class Localize : MonoBehaviour
    {
        private static Dictionary<string, string> translations;

        [SerializeField] private string mTerm = "";

        public string Term
        {
            get => mTerm;
            set
            {
                mTerm = value;
                Text target = GetComponent<Text>();
                if (target != null)
                {
                    target.text = Translate(value);
                }
            }
        }

        private static string Translate(string term)
        {
            if (translations == null)
            {
                translations = Load(Path.Combine(AppContext.BaseDirectory, "I2Languages.csv"));
            }
            return term != null && translations.TryGetValue(term, out string english) ? english : term;
        }

        /// <summary>Reads the language source: the first row is the header, then one term and its English text per row.</summary>
        private static Dictionary<string, string> Load(string path)
        {
            var result = new Dictionary<string, string>();
            if (!File.Exists(path))
            {
                return result;
            }
            List<List<string>> rows = ParseCsv(File.ReadAllText(path));
            for (int i = 1; i < rows.Count; i++)
            {
                if (rows[i].Count >= 2 && rows[i][0] != "")
                {
                    result[rows[i][0]] = rows[i][1];
                }
            }
            return result;
        }

        /// <summary>Splits CSV text into rows of fields; a quoted field may hold commas, line breaks and "" for a quote.</summary>
        private static List<List<string>> ParseCsv(string content)
        {
            var rows = new List<List<string>>();
            var row = new List<string>();
            var field = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < content.Length; i++)
            {
                char c = content[i];
                if (quoted)
                {
                    if (c == '"' && i + 1 < content.Length && content[i + 1] == '"')
                    {
                        field.Append('"');
                        i++;
                    }
                    else if (c == '"')
                    {
                        quoted = false;
                    }
                    else
                    {
                        field.Append(c);
                    }
                }
                else if (c == '"')
                {
                    quoted = true;
                }
                else if (c == ',')
                {
                    row.Add(field.ToString());
                    field.Clear();
                }
                else if (c == '\n' || c == '\r')
                {
                    if (c == '\r' && i + 1 < content.Length && content[i + 1] == '\n')
                    {
                        i++;
                    }
                    row.Add(field.ToString());
                    field.Clear();
                    rows.Add(row);
                    row = new List<string>();
                }
                else
                {
                    field.Append(c);
                }
            }
            if (field.Length > 0 || row.Count > 0)
            {
                row.Add(field.ToString());
                rows.Add(row);
            }
            return rows;
        }
    }
}
