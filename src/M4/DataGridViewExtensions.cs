using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Excel = Microsoft.Office.Interop.Excel;

namespace M4
{
    /// <summary>
    /// Grid helpers shared by the market watch and the books.
    /// </summary>
    public static class DataGridViewExtensions
    {
        /// <summary>
        /// Turns the grid's (protected) double buffering on or off, so live updates do not flicker.
        /// </summary>
        public static void DoubleBuffered(this DataGridView grid, bool setting)
        {
            typeof(DataGridView).GetProperty("DoubleBuffered", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(grid, setting, null);
        }

        /// <summary>
        /// Writes the visible columns and rows of the grid, as shown, to a new Excel workbook saved in
        /// the user's documents folder and shows it; returns the workbook's path.
        /// </summary>
        public static string WriteToExcel(this DataGridView grid)
        {
            var columns = grid.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).OrderBy(c => c.DisplayIndex).ToList();
            var excel = new Excel.Application();
            var workbook = excel.Workbooks.Add(1);
            var worksheet = (Excel.Worksheet)workbook.Worksheets[1];
            for (var c = 0; c < columns.Count; c++)
            {
                worksheet.Cells[1, c + 1] = columns[c].HeaderText;
            }
            var r = 2;
            foreach (DataGridViewRow row in grid.Rows)
            {
                if (!row.Visible || row.IsNewRow) continue;
                for (var c = 0; c < columns.Count; c++)
                {
                    worksheet.Cells[r, c + 1] = Convert.ToString(row.Cells[columns[c].Index].Value);
                }
                r++;
            }
            var fileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments),
                grid.Name + "_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".xlsx");
            workbook.SaveAs(fileName);
            excel.Visible = true;
            return fileName;
        }
    }
}
