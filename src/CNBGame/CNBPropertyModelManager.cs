/*
 * Reads a CSV table under "CSVTable/" into upgrade models keyed by level, taking each row's Level,
 * Property and Cost from the columns of those names and ignoring any other column.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace CNBGame
{
    /// <summary>
    /// Loads the upgrade tables (Level, Property, Cost) of the cannon and the wing planes.
    /// </summary>
    public class CNBPropertyModelManager : Singleton<CNBPropertyModelManager>
    {
        /// <summary>
        /// Keyed by Level; a repeated Level makes Add throw.
        /// </summary>
        public Dictionary<int, CNBUpgradePropertyModel> GetUpgradePropertyModels(string fileName)
        {
            Dictionary<int, CNBUpgradePropertyModel> dictionary = new Dictionary<int, CNBUpgradePropertyModel>();
            CSVTable table = new CSVLoader().LoadCSV("CSVTable/" + fileName);

            foreach (CSVRecord record in table.Records)
            {
                CNBUpgradePropertyModel model = new CNBUpgradePropertyModel();
                // A model field whose column is absent from the headers keeps its default of 0, so
                // a table without a Level column puts every row at key 0.
                foreach (string header in table.Headers)
                {
                    if (string.Equals(header, "Level"))
                    {
                        model.Level = Convert.ToInt32(record.GetField(header));
                    }
                    else if (string.Equals(header, "Property"))
                    {
                        // The invariant culture makes a decimal such as "1.5" parse the same
                        // whatever the device's locale.
                        model.Property = double.Parse(record.GetField(header), CultureInfo.InvariantCulture);
                    }
                    else if (string.Equals(header, "Cost"))
                    {
                        model.Cost = Convert.ToInt32(record.GetField(header));
                    }
                }
                dictionary.Add(model.Level, model);
            }
            return dictionary;
        }
    }
}
