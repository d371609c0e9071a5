// Stand-in for the Excel COM interop (Microsoft.Office.Interop.Excel), a host program that can't be
// had here. It keeps the cells it is given; saving writes them as CSV text next to the requested
// path (same name, ".csv"), cells written later go to that file too, and opening reads the text
// back. Only the members the program calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlPlatform { xlMacintosh = 1, xlWindows = 2, xlMSDOS = 3 }

    /// <summary>The Excel application: holds the workbooks.</summary>
    public class Application
    {
        public Workbooks Workbooks { get; } = new Workbooks();
        public bool Visible { get; set; }
    }

    /// <summary>The open workbooks.</summary>
    public class Workbooks
    {
        private readonly List<Workbook> _books = new List<Workbook>();

        public Workbook Add(object Template = null)
        {
            var book = new Workbook();
            _books.Add(book);
            return book;
        }

        /// <summary>Opens a workbook saved by this stand-in (its CSV text).</summary>
        public Workbook Open(string Filename, object UpdateLinks = null, object ReadOnly = null, object Format = null,
            object Password = null, object WriteResPassword = null, object IgnoreReadOnlyRecommended = null,
            object Origin = null, object Delimiter = null, object Editable = null, object Notify = null,
            object Converter = null, object AddToMru = null, object Local = null, object CorruptLoad = null)
        {
            var book = Add();
            var sheet = (Worksheet)book.Worksheets[1];
            var lines = File.ReadAllLines(Worksheet.CsvPath(Filename));
            for (var r = 0; r < lines.Length; r++)
            {
                var values = Range.ParseCsvLine(lines[r]);
                for (var c = 0; c < values.Count; c++)
                {
                    if (values[c].Length > 0) sheet.Cells[r + 1, c + 1] = values[c];
                }
            }
            book.Saved = true;
            return book;
        }
    }

    /// <summary>A workbook of one sheet.</summary>
    public class Workbook
    {
        private readonly Worksheet _sheet = new Worksheet();

        public Workbook()
        {
            Worksheets = new Sheets(_sheet);
        }

        public Sheets Worksheets { get; }
        public bool Saved { get; set; }

        public void SaveAs(object Filename)
        {
            _sheet.SaveAs(Filename);
            Saved = true;
        }

        public void SaveCopyAs(object Filename)
        {
            _sheet.SaveAs(Filename);
        }
    }

    /// <summary>The sheets of a workbook, counted from 1.</summary>
    public class Sheets
    {
        private readonly Worksheet[] _sheets;

        internal Sheets(params Worksheet[] sheets)
        {
            _sheets = sheets;
        }

        public object this[object Index] => _sheets[Convert.ToInt32(Index) - 1];
    }

    /// <summary>A sheet: its cells. Once saved, the file follows every cell written after.</summary>
    public class Worksheet
    {
        private string _path;

        public Worksheet()
        {
            Cells.Changed = () => { if (_path != null) Write(); };
        }

        public string Name { get; set; } = "Sheet1";
        public Range Cells { get; } = new Range();
        public Range Rows => Cells;

        /// <summary>Writes the cells, row by row, to Filename with the extension ".csv".</summary>
        public void SaveAs(object Filename, object FileFormat = null, object Password = null, object WriteResPassword = null,
            object ReadOnlyRecommended = null, object CreateBackup = null, object AddToMru = null,
            object TextCodepage = null, object TextVisualLayout = null, object Local = null)
        {
            _path = CsvPath(Filename);
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(_path)));
            Write();
        }

        private void Write() => File.WriteAllText(_path, Cells.ToCsv(), Encoding.UTF8);

        internal static string CsvPath(object Filename) => Path.ChangeExtension(Convert.ToString(Filename), ".csv");
    }

    /// <summary>The cells of a sheet, addressed by 1-based row and column; whole rows and columns
    /// of it stand for the same cells.</summary>
    public class Range
    {
        private readonly SortedDictionary<int, SortedDictionary<int, object>> _cells = new SortedDictionary<int, SortedDictionary<int, object>>();

        internal Action Changed;

        public object HorizontalAlignment { get; set; }
        public Range EntireColumn => this;

        public object this[object RowIndex, object ColumnIndex]
        {
            get
            {
                SortedDictionary<int, object> row;
                object value;
                return _cells.TryGetValue(Convert.ToInt32(RowIndex), out row) && row.TryGetValue(Convert.ToInt32(ColumnIndex), out value) ? value : null;
            }
            set
            {
                var r = Convert.ToInt32(RowIndex);
                if (!_cells.ContainsKey(r)) _cells[r] = new SortedDictionary<int, object>();
                _cells[r][Convert.ToInt32(ColumnIndex)] = value;
                Changed?.Invoke();
            }
        }

        /// <summary>Column widths are not kept, so there is nothing to fit.</summary>
        public object AutoFit()
        {
            return true;
        }

        internal string ToCsv()
        {
            var text = new StringBuilder();
            var last = _cells.Count == 0 ? 0 : _cells.Keys.Max();
            for (var r = 1; r <= last; r++)
            {
                SortedDictionary<int, object> row;
                if (_cells.TryGetValue(r, out row))
                {
                    text.Append(string.Join(",", Enumerable.Range(1, row.Keys.Max()).Select(c => Quote(row.ContainsKey(c) ? row[c] : null))));
                }
                text.AppendLine();
            }
            return text.ToString();
        }

        internal static List<string> ParseCsvLine(string line)
        {
            var values = new List<string>();
            var value = new StringBuilder();
            var quoted = false;
            for (var i = 0; i < line.Length; i++)
            {
                var ch = line[i];
                if (quoted && ch == '"' && i + 1 < line.Length && line[i + 1] == '"') { value.Append('"'); i++; }
                else if (ch == '"') quoted = !quoted;
                else if (ch == ',' && !quoted) { values.Add(value.ToString()); value.Clear(); }
                else value.Append(ch);
            }
            values.Add(value.ToString());
            return values;
        }

        private static string Quote(object value)
        {
            var s = Convert.ToString(value) ?? "";
            return s.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0 ? s : "\"" + s.Replace("\"", "\"\"") + "\"";
        }
    }
}
