/// <summary>
/// CNBGameModel
/// </summary>
namespace CNBGameModel
{
    using UnityEngine;
    using System.Collections.Generic;
    using System;

    /// <summary>
    /// Class: CNBPlaneBrickShowLevelConfigModel
    /// </summary>
    public class CNBPlaneBrickShowLevelConfigModel
    {
        /// <summary>
        /// GetPlaneBrickShowLevelConfigModel fills these fields once per CSV row, matching headers
        /// by exact name.
        /// </summary>
        public int ID;
        public string PrefabName;
        public int ShowLevel;

        /// <summary>
        /// Get CNBPlaneBrickShowLevelConfigModel Data from the CSV file
        /// </summary>
        public static Dictionary<int, CNBPlaneBrickShowLevelConfigModel> GetPlaneBrickShowLevelConfigModel(string fileName)
        {
            // The dictionary is keyed by ShowLevel, not ID, so lookups go by level. Two rows with
            // the same ShowLevel make Dictionary.Add throw ArgumentException and abort the load.
            Dictionary<int, CNBPlaneBrickShowLevelConfigModel> dictionary = new Dictionary<int, CNBPlaneBrickShowLevelConfigModel>();

            CSVLoader loader = new CSVLoader();
            CSVTable table = loader.LoadCSV("CSVTable/" + fileName);

            foreach (CSVRecord record in table.Records)
            {
                CNBPlaneBrickShowLevelConfigModel model = new CNBPlaneBrickShowLevelConfigModel();
                foreach (string header in table.Headers)
                {

                    if (string.Equals(header, "ID"))
                    {
                        // Convert.ToInt32 throws on an empty or non-integer cell; the ID is stored
                        // but plays no part in the key.
                        model.ID = Convert.ToInt32(record.GetField(header));
                    }

                    else if (string.Equals(header, "PrefabName"))
                    {
                        model.PrefabName = record.GetField(header);
                    }

                    else if (string.Equals(header, "ShowLevel"))
                    {
                        model.ShowLevel = Convert.ToInt32(record.GetField(header));
                    }

                }

                // If the ShowLevel column is missing, every model gets key 0 and the second row
                // throws. Likewise, ShowLevel values 1, 2, 2 fail on the third row.
                dictionary.Add(model.ShowLevel, model);
            }
            return dictionary;
        }

    }
}
