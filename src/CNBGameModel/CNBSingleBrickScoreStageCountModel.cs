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
    /// Class: CNBSingleBrickScoreStageCountModel
    /// </summary>
    public class CNBSingleBrickScoreStageCountModel
    {
        /// <summary>
        /// ID is read but not used as a key, and rows are returned in file order in a plain list.
        /// </summary>
        public int ID;
        /// <summary>
        /// StartPercent and EndPercent are stored as read, in whatever scale the CSV uses; the code
        /// neither clamps them nor compares them.
        /// </summary>
        public float StartPercent;
        public float EndPercent;

        /// <summary>
        /// Get CNBSingleBrickScoreStageCountModel Data from the CSV file
        /// </summary>
        public static List<CNBSingleBrickScoreStageCountModel> GetSingleBrickScoreStageCountConfig(string fileName)
        {
            // Unlike the level-keyed loaders, this one uses a List, so duplicate IDs are kept and
            // repeats never throw.
            List<CNBSingleBrickScoreStageCountModel> list = new List<CNBSingleBrickScoreStageCountModel>();

            CSVLoader loader = new CSVLoader();
            CSVTable table = loader.LoadCSV("CSVTable/" + fileName);

            foreach (CSVRecord record in table.Records)
            {
                CNBSingleBrickScoreStageCountModel model = new CNBSingleBrickScoreStageCountModel();
                foreach (string header in table.Headers)
                {

                    if (string.Equals(header, "ID"))
                    {
                        model.ID = Convert.ToInt32(record.GetField(header));
                    }

                    else if (string.Equals(header, "StartPercent"))
                    {
                        // This value is parsed with the invariant culture: a blank cell throws,
                        // and a comma counts as a thousands separator rather than a decimal point.
                        model.StartPercent = float.Parse(record.GetField(header), CultureInfo.InvariantCulture);
                    }

                    else if (string.Equals(header, "EndPercent"))
                    {
                        model.EndPercent = float.Parse(record.GetField(header), CultureInfo.InvariantCulture);
                    }

                }

                list.Add(model);
            }
            // An empty table returns an empty list.
            return list;
        }

    }
}
