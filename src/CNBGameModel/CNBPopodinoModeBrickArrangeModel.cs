/// <summary>
/// CNBGameModel
/// </summary>
namespace CNBGameModel
{
    using UnityEngine;
    using System.Collections.Generic;
    using System.Globalization;
    using System;

    /// <summary>
    /// Class: CNBPopodinoModeBrickArrangeModel
    /// </summary>
    public class CNBPopodinoModeBrickArrangeModel
    {
        /// <summary>
        /// Level doubles as the dictionary key in GetCNBPopodinoModeBrickArrangeModelConfig, so it
        /// must be unique across rows.
        /// </summary>
        public int Level;
        public int Row;
        public int InitialLine;
        /// <summary>
        /// Speed is the only float; the other fields are integers parsed with Convert.ToInt32.
        /// </summary>
        public float Speed;

        /// <summary>
        /// Get GetCNBPopodinoModeBrickArrangeModelConfig config from the CSV file
        /// </summary>
        public static Dictionary<int, CNBPopodinoModeBrickArrangeModel> GetCNBPopodinoModeBrickArrangeModelConfig(string fileName)
        {
            // The dictionary is built eagerly from the whole table, and an empty table yields an
            // empty dictionary.
            Dictionary<int, CNBPopodinoModeBrickArrangeModel> dictionary = new Dictionary<int, CNBPopodinoModeBrickArrangeModel>();

            CSVLoader loader = new CSVLoader();
            CSVTable table = loader.LoadCSV("CSVTable/" + fileName);

            foreach (CSVRecord record in table.Records)
            {
                CNBPopodinoModeBrickArrangeModel model = new CNBPopodinoModeBrickArrangeModel();
                // Each header is matched case-sensitively; unknown columns are skipped and missing
                // ones leave 0.
                foreach (string header in table.Headers)
                {

                    if (string.Equals(header, "Level"))
                    {
                        // If the Level column is absent from the file, every Level stays 0, so the
                        // second row collides on Add.
                        model.Level = Convert.ToInt32(record.GetField(header));
                    }

                    else if (string.Equals(header, "Row"))
                    {
                        model.Row = Convert.ToInt32(record.GetField(header));
                    }

                    else if (string.Equals(header, "InitialLine"))
                    {
                        // Row and InitialLine must be whole numbers; a cell like 3.0 throws
                        // FormatException.
                        model.InitialLine = Convert.ToInt32(record.GetField(header));
                    }

                    else if (string.Equals(header, "Speed"))
                    {
                        // Speed is parsed with the invariant culture, so the file's decimal point
                        // parses whatever the device locale.
                        model.Speed = float.Parse(record.GetField(header), CultureInfo.InvariantCulture);
                    }

                }

                // Dictionary.Add throws ArgumentException on a repeated Level, for example two
                // rows with Level 5, and then no dictionary is returned.
                dictionary.Add(model.Level, model);
            }
            return dictionary;
        }
    }
}
