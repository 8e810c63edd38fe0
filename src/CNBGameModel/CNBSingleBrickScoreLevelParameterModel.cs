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
    /// Class: CNBSingleBrickScoreLevelParameterModel
    /// </summary>
    public class CNBSingleBrickScoreLevelParameterModel
    {
        /// <summary>
        /// Level is the key in the returned dictionary. The eight S fields come in numbered P1/P2
        /// pairs, S1 through S4, and LevelParameter is one more float per level.
        /// </summary>
        public int Level;
        public float S1_P1;
        public float S1_P2;
        public float S2_P1;
        public float S2_P2;
        public float S3_P1;
        public float S3_P2;
        public float S4_P1;
        public float S4_P2;
        public float LevelParameter;

        /// <summary>
        /// string.Format here uses the current culture, so the floats print with the device's
        /// decimal separator even though they were parsed with the invariant culture; 1.5 may print
        /// as 1,5.
        /// </summary>
        public override string ToString()
        {
            return string.Format("Level: {0}, S1P1: {1}, S1P2: {2}, S2P1: {3}, S2P2: {4}, S3P1: {5}, S3P2: {6}, S4P1: {7}, S4P2: {8}, LevelParameter: {9}", Level, S1_P1, S1_P2, S2_P1, S2_P2, S3_P1, S3_P2, S4_P1, S4_P2, LevelParameter);
        }

        /// <summary>
        /// Get SingleBrickScoreLevelParameter config from the CSV file
        /// </summary>
        public static Dictionary<int, CNBSingleBrickScoreLevelParameterModel> GetSingleBrickScoreLevelParameterConfig(string fileName)
        {
            // The dictionary is filled from every row, and an empty table yields an empty
            // dictionary.
            Dictionary<int, CNBSingleBrickScoreLevelParameterModel> dictionary = new Dictionary<int, CNBSingleBrickScoreLevelParameterModel>();

            CSVLoader loader = new CSVLoader();
            CSVTable table = loader.LoadCSV("CSVTable/" + fileName);

            foreach (CSVRecord record in table.Records)
            {
                CNBSingleBrickScoreLevelParameterModel model = new CNBSingleBrickScoreLevelParameterModel();
                // Headers are matched by ordinal string.Equals. A float column missing from the
                // file leaves that field at 0, and unknown columns are ignored.
                foreach (string header in table.Headers)
                {

                    if (string.Equals(header, "Level"))
                    {
                        // Convert.ToInt32 throws FormatException on a blank or fractional Level
                        // cell, which aborts the load.
                        model.Level = Convert.ToInt32(record.GetField(header));
                    }

                    else if (string.Equals(header, "S1_P1"))
                    {
                        // Parsed with the invariant culture, so "1.5" reads the same on a device
                        // whose locale uses a comma; an empty cell throws.
                        model.S1_P1 = float.Parse(record.GetField(header), CultureInfo.InvariantCulture);
                    }

                    else if (string.Equals(header, "S1_P2"))
                    {
                        // Each remaining float column repeats the invariant-culture parse above,
                        // so the same decimal-point rules apply to all nine floats.
                        model.S1_P2 = float.Parse(record.GetField(header), CultureInfo.InvariantCulture);
                    }

                    else if (string.Equals(header, "S2_P1"))
                    {
                        model.S2_P1 = float.Parse(record.GetField(header), CultureInfo.InvariantCulture);
                    }

                    else if (string.Equals(header, "S2_P2"))
                    {
                        model.S2_P2 = float.Parse(record.GetField(header), CultureInfo.InvariantCulture);
                    }

                    else if (string.Equals(header, "S3_P1"))
                    {
                        model.S3_P1 = float.Parse(record.GetField(header), CultureInfo.InvariantCulture);
                    }

                    else if (string.Equals(header, "S3_P2"))
                    {
                        model.S3_P2 = float.Parse(record.GetField(header), CultureInfo.InvariantCulture);
                    }

                    else if (string.Equals(header, "S4_P1"))
                    {
                        model.S4_P1 = float.Parse(record.GetField(header), CultureInfo.InvariantCulture);
                    }

                    else if (string.Equals(header, "S4_P2"))
                    {
                        model.S4_P2 = float.Parse(record.GetField(header), CultureInfo.InvariantCulture);
                    }

                    else if (string.Equals(header, "LevelParameter"))
                    {
                        // LevelParameter goes through the same float parse. Under the invariant
                        // culture a comma counts as a thousands separator, so 1,5 does not read as
                        // 1.5.
                        model.LevelParameter = float.Parse(record.GetField(header), CultureInfo.InvariantCulture);
                    }

                }
                // Dictionary.Add throws ArgumentException on a repeated Level, so each level may
                // appear only once. With no Level column, every row keys to 0 and the second row
                // fails.
                dictionary.Add(model.Level, model);
            }
            // The result is indexed by level, so the row whose Level cell is 3 sits at key 3.
            return dictionary;
        }

    }
}
