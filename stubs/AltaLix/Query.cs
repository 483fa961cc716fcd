// Stand-in for the archive engine's queries: full-text words (in titles and stored text files)
// and profile conditions over one database. A profile value is "*" (has a value), "not *" (has
// none), a comparison ("< 1/1/1900", ">= 10"), a pattern with * and ? wildcards, or words that
// must all occur in the field. Conditions added with bOR form one group of which one must hold;
// the others must all hold. Unbuilt documents are found only when the "Search", "SearchUnbuilt"
// option is "1", and never by "not *", since the index has no entry for what they lack.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace AltaLix.StandIn
{
    public class EngineQuery : Query
    {
        private readonly AdvApplicationClass application;
        private readonly List<string> fullText = new List<string>();
        private readonly List<KeyValuePair<string, string>> conditions = new List<KeyValuePair<string, string>>();
        private readonly List<KeyValuePair<string, string>> orConditions = new List<KeyValuePair<string, string>>();
        private EngineResults results = new EngineResults(null);

        public EngineQuery(AdvApplicationClass application)
        {
            this.application = application;
        }

        public AuSearchTypeEnum SearchType { get; set; }

        public Results Results { get { return results; } }

        public void AddFullTextQuery(string bstrValue)
        {
            fullText.AddRange(Words(bstrValue.Replace("*", " ").Replace("\"", " ")));
        }

        public void AddProfileQuery(string bstrField, string bstrValue, bool bOR = false)
        {
            (bOR ? orConditions : conditions).Add(new KeyValuePair<string, string>(bstrField, bstrValue));
        }

        public void ClearQuery()
        {
            fullText.Clear();
            conditions.Clear();
            orConditions.Clear();
        }

        public void ClearResults()
        {
            results = new EngineResults(null);
        }

        public void Search(Database database)
        {
            EngineDatabase db = (EngineDatabase)database;
            lock (db.Sync)
            {
                var found = new List<Item>();
                foreach (EngineItem item in ((EngineItem)db.Root).Descendants())
                {
                    if ((item.IsBuilt || db.SearchUnbuilt) && Matches(db, item))
                        found.Add(item);
                }
                results = new EngineResults(new EngineResult(found));
            }
        }

        private bool Matches(EngineDatabase db, EngineItem item)
        {
            if (fullText.Count > 0)
            {
                HashSet<string> words = new HashSet<string>(Words(item.Title + " " + StoredText(item)), StringComparer.OrdinalIgnoreCase);
                if (!fullText.All(words.Contains))
                    return false;
            }
            return conditions.All(c => Matches(db, item, c.Key, c.Value))
                && (orConditions.Count == 0 || orConditions.Any(c => Matches(db, item, c.Key, c.Value)));
        }

        private static IEnumerable<string> Words(string text)
        {
            return Regex.Split(text, @"[^\p{L}\p{N}]+").Where(w => w.Length > 0);
        }

        /// <summary>The text of a stored file that holds text; "" for other files.</summary>
        private static string StoredText(EngineItem item)
        {
            if (item.IsFolder || !File.Exists(item.Path))
                return "";
            byte[] bytes = File.ReadAllBytes(item.Path);
            return Array.IndexOf(bytes, (byte)0) >= 0 ? "" : Encoding.UTF8.GetString(bytes);
        }

        private static bool Matches(EngineDatabase db, EngineItem item, string fieldName, string value)
        {
            EngineField field = db.FindField(fieldName);
            if (field == null)
                throw new ArgumentException("Field " + fieldName + " does not exist.");
            object stored = item.get_Field(field.Name);
            bool empty = stored == null || stored.ToString().Length == 0;
            string condition = value.Trim();
            if (condition == "*")
                return !empty;
            if (condition.ToLowerInvariant() == "not *")
                return empty && item.IsBuilt;
            Match comparison = Regex.Match(condition, @"^(<=|>=|<>|<|>|=)\s*(.*)$");
            if (comparison.Success)
            {
                int? compared = Compare(field, stored, comparison.Groups[2].Value.Trim());
                if (compared == null)
                    return false;
                int order = compared.Value;
                switch (comparison.Groups[1].Value)
                {
                    case "<": return order < 0;
                    case "<=": return order <= 0;
                    case ">": return order > 0;
                    case ">=": return order >= 0;
                    case "<>": return order != 0;
                    default: return order == 0;
                }
            }
            if (empty)
                return false;
            string text = stored is DateTime ? ((DateTime)stored).ToString(CultureInfo.CurrentCulture) : Convert.ToString(stored, CultureInfo.CurrentCulture);
            if (condition.IndexOfAny(new[] { '*', '?' }) >= 0)
            {
                Regex pattern = new Regex("^" + Regex.Escape(condition).Replace(@"\*", ".*").Replace(@"\?", ".") + "$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                return pattern.IsMatch(text) || Words(text).Any(pattern.IsMatch);
            }
            if (field.DataType != AuDataTypeEnum.auDataText)
                return Compare(field, stored, condition) == 0;
            HashSet<string> words = new HashSet<string>(Words(text), StringComparer.OrdinalIgnoreCase);
            return Words(condition).All(words.Contains);
        }

        /// <summary>
        /// Compares a field's value with an operand of its type; an empty date is day 0 (30-12-1899),
        /// an empty number 0. Null when the operand is not of the field's type: nothing matches it.
        /// </summary>
        private static int? Compare(EngineField field, object stored, string operand)
        {
            bool empty = stored == null || stored.ToString().Length == 0;
            switch (field.DataType)
            {
                case AuDataTypeEnum.auDataDate:
                case AuDataTypeEnum.auDataTimestamp:
                    DateTime date;
                    if (!DateTime.TryParse(operand, CultureInfo.CurrentCulture, DateTimeStyles.None, out date))
                        return null;
                    return (empty ? DateTime.FromOADate(0) : (DateTime)stored).CompareTo(date);
                case AuDataTypeEnum.auDataInteger:
                case AuDataTypeEnum.auDataFloat:
                    double number;
                    if (!double.TryParse(operand, NumberStyles.Float, CultureInfo.CurrentCulture, out number))
                        return null;
                    return (empty ? 0 : Convert.ToDouble(stored, CultureInfo.InvariantCulture)).CompareTo(number);
                default:
                    return string.Compare(empty ? "" : stored.ToString(), operand, StringComparison.OrdinalIgnoreCase);
            }
        }

        // Folder queries, search groups, searching within results and the search dialogs are not on any job's path.
        public void AddFolderQuery(string bstrField, string bstrValue, bool bOR = false) { throw new NotSupportedException(); }
        public void SearchAgain(Result result = null) { throw new NotSupportedException(); }
        public void SearchGroup(SearchGroup group = null) { throw new NotSupportedException(); }
        public void SimpleSearch(int hWndOwner, Database database) { throw new NotSupportedException(); }
        public void SimpleSearchAgain(int hWndOwner, Result result) { throw new NotSupportedException(); }
        public void LoadResults() { throw new NotSupportedException(); }
        public void DisplayResults() { throw new NotSupportedException(); }
    }

    /// <summary>The result sets of a query: one after a search, none before.</summary>
    public class EngineResults : Results
    {
        private readonly List<Result> sets = new List<Result>();

        public EngineResults(Result result)
        {
            if (result != null)
                sets.Add(result);
        }

        public IEnumerator GetEnumerator() { return sets.GetEnumerator(); }

        public int Count { get { return sets.Count; } }

        public Result this[object Index] { get { return sets[Convert.ToInt32(Index) - 1]; } }
    }

    public class EngineResult : Result, Items
    {
        private readonly List<Item> items;

        public EngineResult(List<Item> items)
        {
            this.items = items;
        }

        public Items Items { get { return this; } }

        public int Count { get { return items.Count; } }

        public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
    }
}
