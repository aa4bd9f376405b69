/*
 * Builds HTML fragments as strings for a dealer report. Callers join them in order: OpenTable,
 * then rows, section headers and empty rows, then CloseTable. Rows have two cells, either label
 * and value or label and a read-only checkbox.
 */
using System;

namespace SelneVio.Shared.Helpers
{
    public static class DealerHtmlTemplate
    {
        const string TABLE = "<table>";
        const string TABLE_END = "</table>";
        const string TR = "<tr>";
        const string TR_END = "</tr>";
        const string TD = "<td>";
        const string TD_END = "</td>";
        const string BOLD = "<b>";
        const string BOLD_END = "</b>";
        const string EMPTY_ROW = "<tr><td><br></td></tr>";

        public static string OpenTable()
        {
            return TABLE;
        }

        public static string CloseTable()
        {
            return TABLE_END;
        }

        public static string BoldText(string text)
        {
            return $"{BOLD}{text}{BOLD_END}";
        }

        /// <summary>
        /// The sizes are relative to the base font: +2 here, +1 in MediumText.
        /// </summary>
        public static string LargeText(string text)
        {
            return $"<font size=+2>{text}</font>";
        }

        public static string MediumText(string text)
        {
            return $"<font size=+1>{text}</font>";
        }

        public static string EmptyRow()
        {
            return EMPTY_ROW;
        }

        /// <summary>
        /// The second cell is a disabled checkbox that carries the checked attribute only when
        /// check is true.
        /// </summary>
        public static string TableRow(String element, Boolean check)
        {
            string checkbox = check ? "checked" : "";
            return $"{TR}{Column(element)}{Column($"<input type = 'checkbox' disabled = 'disabled' {checkbox}>")}{TR_END}";
        }       

        /// <summary>
        /// Both strings go into the cells as given, so they can hold markup such as BoldText
        /// output.
        /// </summary>
        public static string TableRow(String text, String value)
        {
            return $"{TR}{Column(text)}{Column(value)}{TR_END}";
        }

        static string Column(string value)
        {
            return $"{TD}{value}{TD_END}";
        }

        /// <summary>
        /// A section header fills only the first cell of its row, in bold.
        /// </summary>
        public static string Section(String sectionName)
        {
            return $"{TR}{Column(BoldText(sectionName))}{TR_END}";
        }
    }
}
