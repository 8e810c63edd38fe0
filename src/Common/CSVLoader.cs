using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reads a comma-separated table from a Resources text asset. The first line holds the headers;
/// each later non-empty line is a record whose fields are read as text.
/// </summary>
public class CSVLoader
{
    public CSVTable LoadCSV(string resourcePath)
    {
        var asset = Resources.Load<TextAsset>(resourcePath);
        var table = new CSVTable();
        if (asset == null)
        {
            Debug.LogError("CSV not found: " + resourcePath);
            return table;
        }

        var lines = asset.text.Replace("\r", "").Split('\n');
        List<string> headers = null;
        foreach (var line in lines)
        {
            if (line.Trim().Length == 0)
            {
                continue;
            }

            var fields = SplitLine(line);
            if (headers == null)
            {
                headers = fields;
                table.headers.AddRange(headers);
                continue;
            }

            var record = new CSVRecord();
            for (int i = 0; i < headers.Count && i < fields.Count; i++)
            {
                record.fields[headers[i]] = fields[i];
            }

            table.records.Add(record);
        }

        return table;
    }

    /// <summary>
    /// Splits on commas; a field in double quotes may hold commas, and "" stands for one quote.
    /// </summary>
    private static List<string> SplitLine(string line)
    {
        var fields = new List<string>();
        var current = new System.Text.StringBuilder();
        bool quoted = false;
        for (int i = 0; i < line.Length; i++)
        {
            char c = line[i];
            if (quoted)
            {
                if (c == '"' && i + 1 < line.Length && line[i + 1] == '"')
                {
                    current.Append('"');
                    i++;
                }
                else if (c == '"')
                {
                    quoted = false;
                }
                else
                {
                    current.Append(c);
                }
            }
            else if (c == '"')
            {
                quoted = true;
            }
            else if (c == ',')
            {
                fields.Add(current.ToString());
                current.Clear();
            }
            else
            {
                current.Append(c);
            }
        }

        fields.Add(current.ToString());
        return fields;
    }
}

public class CSVTable
{
    internal readonly List<string> headers = new List<string>();
    internal readonly List<CSVRecord> records = new List<CSVRecord>();

    public IEnumerable<string> Headers
    {
        get { return headers; }
    }

    public IEnumerable<CSVRecord> Records
    {
        get { return records; }
    }
}

public class CSVRecord
{
    internal readonly Dictionary<string, string> fields = new Dictionary<string, string>();

    /// <summary>
    /// The field under the header, or null when the record has none.
    /// </summary>
    public string GetField(string header)
    {
        string value;
        return fields.TryGetValue(header, out value) ? value : null;
    }
}
