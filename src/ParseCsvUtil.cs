/*
 * Reads config tables from text into lists of config objects. The header row names properties of
 * the config type, and each later row becomes one new object whose properties are set from its
 * cells. Both public methods use the same generic routine. Errors throw CustomException, and
 * earlier rows already added stay in the list.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

namespace Data
{
    /// <summary>
    /// Fills config lists from a table: a header row of property names, then one comma-separated
    /// row per entry. Enum columns hold the enum name. A malformed row throws CustomException.
    /// </summary>
    public static class ParseCsvUtil
    {
        public static void ParseMonsterConfig(TextAsset textAsset, List<MonsterConfig> monsterConfigs)
        {
            parseRows(textAsset, monsterConfigs);
        }

        public static void ParseHeroConfig(TextAsset textAsset, List<HeroConfig> heroConfigs)
        {
            parseRows(textAsset, heroConfigs);
        }

        static void parseRows<T>(TextAsset textAsset, List<T> configs) where T : new()
        {
            // Removing \r makes files with CRLF line endings split the same way as LF files.
            string[] lines = textAsset.text.Replace("\r", "").Split('\n');
            string[] header = lines[0].Split(',');
            PropertyInfo[] columns = new PropertyInfo[header.Length];
            for (int i = 0; i < header.Length; i++)
            {
                // Header names are trimmed. An unknown name throws before any row is read, so
                // nothing is added.
                columns[i] = typeof(T).GetProperty(header[i].Trim());
                if (columns[i] == null)
                {
                    throw new CustomException(typeof(T).Name + " 表头未知列: " + header[i]);
                }
            }

            for (int row = 1; row < lines.Length; row++)
            {
                // Blank rows, including one left by a trailing newline, are skipped.
                if (lines[row].Trim() == "")
                {
                    continue;
                }
                // Cells are not quoted, so a comma inside a value splits it and the count check
                // rejects the row.
                string[] cells = lines[row].Split(',');
                if (cells.Length != columns.Length)
                {
                    // row + 1 counts the header as row 1, so lines[2] is reported as row 3.
                    throw new CustomException(typeof(T).Name + " 第" + (row + 1) + "行: 应有" + columns.Length + "列, 实有" + cells.Length + "列");
                }
                T config = new T();
                for (int i = 0; i < columns.Length; i++)
                {
                    try
                    {
                        Type type = columns[i].PropertyType;
                        string cell = cells[i].Trim();
                        // Enums are parsed by name. Other types use the invariant culture, so
                        // "1.5" reads as 1.5 in any locale.
                        columns[i].SetValue(config, type.IsEnum ? Enum.Parse(type, cell) : Convert.ChangeType(cell, type, CultureInfo.InvariantCulture));
                    }
                    catch (Exception e) when (e is FormatException || e is ArgumentException || e is OverflowException)
                    {
                        // Conversion failures are rethrown with the column and the raw cell.
                        // Configs from earlier rows stay in configs.
                        throw new CustomException(typeof(T).Name + " 第" + (row + 1) + "行 " + header[i] + "=\"" + cells[i] + "\" 无法解析", e);
                    }
                }
                configs.Add(config);
            }
        }
    }
}
