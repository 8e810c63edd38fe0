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
        foreach (var line in lines)
        {
            if (line.Trim().Length == 0)
            {
                continue;
            }

            var fields = line.Split(',');
            if (table.headers.Count == 0)
            {
                table.headers.AddRange(fields);
                continue;
            }

            var record = new CSVRecord();
            for (int i = 0; i < table.headers.Count && i < fields.Length; i++)
            {
                record.fields[table.headers[i]] = fields[i];
            }

            table.records.Add(record);
        }

        return table;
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
