/*
 * Parses comma-separated config text into row arrays (LoadData, LoadTest) or into tables of named
 * columns (LoadDatas). LoadSimpleTable parses a count-prefixed, one-value-per-line format into the
 * same table shape. Row and table parsing use the same quote-aware splitting rules, returning a
 * JArray in one case and a List<string> in the other. LoadTest builds on LoadData and reads text
 * through LocalConfigManager.GetFileByVersion for a base name and its "_t" and "_td" variants.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;
using Zentenex.Helper;

namespace Zentenex.Modules.ResourcesSystem

{
    static class CsvHelper
    {
        const char separator = ',';
        const char stringPrt = '"';

        /// <summary>
        /// Scratch buffer shared by both splitters. It is created on first use and emptied at the
        /// start of each split, so one split must finish before the next begins.
        /// </summary>
        static StringBuilder tmpSB;

        /// <summary>
        /// Reads the config files named by the given key: the "_t" entry replaces the base one when
        /// it has any rows, then "_td" rows patch matching rows by their first cell. A "?" cell in a
        /// patch row keeps the value already there.
        /// </summary>
        public static JArray LoadTest(string path)
        {
            string path_t = path + "_t";
            var resultData = LoadData(LocalConfigManager.GetFileByVersion(path_t, out _));

            // When the "_t" source has zero rows, or its text is empty, the base name is read
            // instead; the two sources are never merged.
            if (resultData.Count <= 0)
                resultData = LoadData(LocalConfigManager.GetFileByVersion(path, out _));

            var path_td = path + "_td";
            var dopData = LoadData(LocalConfigManager.GetFileByVersion(path_td, out _));
            if (dopData.Count > 0)
            {
                foreach (JArray item in dopData)
                {
                    foreach (JArray item2 in resultData)
                    {
                        // Rows match when their first cells hold equal values.
                        if (JToken.DeepEquals(item[0], item2[0]))
                        {
                            // The loop runs over the target row's length and indexes the patch row
                            // with the same i, so a patch row needs at least as many cells as the
                            // row it patches. Example: target [a,1,2] with patch [a,?,5] gives
                            // [a,1,5].
                            for (int i = 0; i < item2.Count; i++)
                            {
                                if (item[i].ToString().Trim() != "?")
                                {
                                    item2[i] = item[i];
                                }
                            }
                            // Only the first row whose first cell matches is patched.
                            break;
                        }
                    }
                }
            }

            return resultData;
        }

        public static JArray LoadData(string text)
        {
            JArray resultData = new JArray();
            if (!string.IsNullOrEmpty(text))
            {
                string[] strings = text.Split(LocalConfigManager.NewLines, StringSplitOptions.RemoveEmptyEntries);
                // The split drops empty lines, so line[0] always exists here. Lines starting with
                // ';' are skipped, and every other line becomes one row of trimmed string cells,
                // with empty cells kept in place.
                foreach (var line in strings.Where(line => line[0] != ';'))
                {
                    resultData.Add(RichSplit(line, StringSplitOptions.None));
                }
            }

            return resultData;
        }

        /// <summary>
        /// Reads one value per line: the table count, then for each table its name and column
        /// count, then for each column its name, row count and that many values. Example: 1, units,
        /// 1, hp, 2, 10, 20 gives {units: {hp: [10, 20]}}.
        /// </summary>
        public static Dictionary<string, Dictionary<string, List<string>>> LoadSimpleTable(string s)
        {
            var p = Timer.GetTimeOut();
            Dictionary<string, Dictionary<string, List<string>>> result = new Dictionary<string, Dictionary<string, List<string>>>();
            // Empty lines are kept so that an empty value still fills its own line. Empty input
            // still yields one line, and int.Parse on it throws FormatException.
            var lines = s.Split(LocalConfigManager.NewLines, StringSplitOptions.None);
            if (lines.Length > 0)
            {
                var tableCount = int.Parse(lines[0]);
                int index = 1;

                for (int i = 0; i < tableCount; i++)
                {
                    string tableName = lines[index];
                    // A repeated table name, or a repeated column name within one table, makes
                    // Dictionary.Add throw ArgumentException.
                    result.Add(tableName, new Dictionary<string, List<string>>());
                    index++;

                    var tableColCount = int.Parse(lines[index]);
                    index++;

                    for (int j = 0; j < tableColCount; j++)
                    {
                        var colName = lines[index];
                        index++;
                        result[tableName].Add(colName, new List<string>());

                        var tableRowCount = int.Parse(lines[index]);
                        index++;
                        // Every count must match the lines that follow it; reading past the last
                        // line throws IndexOutOfRangeException.
                        for (int k = 0; k < tableRowCount; k++)
                        {
                            result[tableName][colName].Add(lines[index]);
                            index++;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Groups lines into named tables: a ';Table:' line starts a table, a line whose first cell
        /// begins with ';' names the columns, and other lines append their cells to those columns
        /// by position. Rows that come before any ';Table:' line go to "default".
        /// </summary>
        public static Dictionary<string, Dictionary<string, List<string>>> LoadDatas(string text)
        {
            var p = Timer.GetTimeOut();
            Dictionary<string, Dictionary<string, List<string>>> resultData = new Dictionary<string, Dictionary<string, List<string>>>();
            if (!string.IsNullOrEmpty(text))
            {
                Dictionary<string, List<string>> curentTable = new Dictionary<string, List<string>>();
                List<string> curentHeader = new List<string>();
                string curentTableName = "default";

                string[] strings = text.Split(LocalConfigManager.NewLines, StringSplitOptions.RemoveEmptyEntries);
                foreach (var str in strings)
                {
                    var splited_line = RichSplitSomeArray(str);

                    bool isEmptyLine = true;
                    foreach (string mySplitedStr in splited_line)
                    {
                        if (mySplitedStr != string.Empty)
                        {
                            isEmptyLine = false;
                            break;
                        }
                    }

                    if (isEmptyLine)
                        continue;

                    var firstString = splited_line[0].ToString();

                    // The marker is found case-insensitively anywhere in the first cell. The table
                    // name is whatever remains after removing the exact text ';Table:'.
                    if (firstString.IndexOf(";Table:", StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        // A table that never got a header is not stored, and a repeated table name
                        // replaces the earlier table with that name.
                        if (curentTable.Count > 0)
                        {
                            resultData[curentTableName] = curentTable;
                        }

                        curentTable = new Dictionary<string, List<string>>();
                        curentHeader = new List<string>();
                        curentTableName = firstString.Replace(";Table:", string.Empty);

                        continue;
                    }



                    // Each header cell, with all ';' removed and then trimmed, names a column;
                    // empty cells are left out. Example: ';id,name' followed by '1,Bob' gives {id:
                    // [1], name: [Bob]}.
                    if (firstString.Length > 0 && firstString[0] == ';')
                    {
                        for (int i = 0; i < splited_line.Count; i++)
                        {
                            var h = splited_line[i].Replace(";", string.Empty).Trim();
                            if (!string.IsNullOrEmpty(h))
                            {
                                curentHeader.Add(h);
                                // A repeated name makes Add throw, which is caught and logged. The
                                // name is already in curentHeader, so its cells go into the
                                // earlier column with that name.
                                try
                                {
                                    curentTable.Add(h, new List<string>());
                                }
                                catch
                                {
                                    SyrinoLogger.LogErrorFormat("Dublicate header key: {0} in table: {1}", h, curentTableName);
                                }

                            }
                        }

                        continue;
                    }

                    // Cells past the header count are dropped and short rows leave later columns
                    // shorter, so columns can differ in length. A data line that comes before any
                    // header adds nothing.
                    for (int i = 0; i < splited_line.Count && i < curentHeader.Count; i++)
                    {
                        var val = splited_line[i];
                        curentTable[curentHeader[i]].Add(val);
                    }
                }

                if (curentTable.Count > 0)
                {
                    resultData[curentTableName] = curentTable;
                }
            }

            return resultData;
        }

        /// <summary>
        /// Splits at commas outside double quotes. A quote toggles quoted mode and is itself
        /// dropped, so commas inside quotes stay in the cell, and each cell is trimmed as a whole.
        /// Example: ' "a, b" ,c' gives ["a, b", "c"].
        /// </summary>
        static JArray RichSplit(string splited_line, StringSplitOptions option = StringSplitOptions.None)
        {
            var resultStringList = new JArray();
            if (tmpSB == null)
            {
                tmpSB = new System.Text.StringBuilder();
            }

            tmpSB.Length = 0;
            bool isString = false;
            for (int i = 0; i < splited_line.Length; i++)
            {
                if (isString)
                {
                    // A doubled quote adds nothing, and an unclosed quote keeps the rest of the
                    // line, commas included, in one cell.
                    if (splited_line[i] == '"')
                    {
                        isString = false;
                    }
                    else
                    {
                        tmpSB.Append(splited_line[i]);
                    }
                }
                else
                {
                    if (splited_line[i] == ',')
                    {
                        var x = tmpSB.ToString().Trim();

                        if (option == StringSplitOptions.RemoveEmptyEntries)
                        {
                            if (!string.IsNullOrEmpty(x))
                                resultStringList.Add(x);
                        }
                        else
                        {
                            resultStringList.Add(x);
                        }

                        tmpSB.Length = 0;
                    }
                    else if (splited_line[i] == '"')
                    {
                        isString = true;
                    }
                    else
                    {
                        tmpSB.Append(splited_line[i]);
                    }
                }
            }

            // The text after the last comma always becomes a cell under None, so 'a,' gives ["a",
            // ""] and an empty line gives one empty cell.
            var lastX = tmpSB.ToString().Trim();

            if (option == StringSplitOptions.RemoveEmptyEntries)
            {
                if (!string.IsNullOrEmpty(lastX))
                    resultStringList.Add(lastX);
            }
            else
            {
                resultStringList.Add(lastX);
            }

            return resultStringList;
        }

        /// <summary>
        /// Same rules as RichSplit, used by LoadDatas; the two bodies are separate, so a change to
        /// one does not reach the other.
        /// </summary>
        static List<string> RichSplitSomeArray(string splited_line, StringSplitOptions option = StringSplitOptions.None)
        {
            var resultStringList = new List<string>();
            if (tmpSB == null)
            {
                tmpSB = new System.Text.StringBuilder();
            }

            tmpSB.Length = 0;
            bool isString = false;
            for (int i = 0; i < splited_line.Length; i++)
            {
                if (isString)
                {
                    if (splited_line[i] == '"')
                    {
                        isString = false;
                    }
                    else
                    {
                        tmpSB.Append(splited_line[i]);
                    }
                }
                else
                {
                    if (splited_line[i] == ',')
                    {
                        var x = tmpSB.ToString().Trim();

                        if (option == StringSplitOptions.RemoveEmptyEntries)
                        {
                            if (!string.IsNullOrEmpty(x))
                                resultStringList.Add(x);
                        }
                        else
                        {
                            resultStringList.Add(x);
                        }

                        tmpSB.Length = 0;
                    }
                    else if (splited_line[i] == '"')
                    {
                        isString = true;
                    }
                    else
                    {
                        tmpSB.Append(splited_line[i]);
                    }
                }
            }

            var lastX = tmpSB.ToString().Trim();

            if (option == StringSplitOptions.RemoveEmptyEntries)
            {
                if (!string.IsNullOrEmpty(lastX))
                    resultStringList.Add(lastX);
            }
            else
            {
                resultStringList.Add(lastX);
            }

            return resultStringList;
        }
    }
}
