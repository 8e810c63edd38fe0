/*
 * Reads the CSV at CSVTable/ plus fileName into a dictionary keyed by SmallBricksCount, with four
 * density values per row. Each record is filled by walking the table headers and matching each
 * name with a case-sensitive ordinal compare. Unknown columns are skipped, and absent columns
 * leave their field at 0.
 */
using System.Collections.Generic;
using System.Globalization;


namespace CNBGameModel
{
    public class BrickLaunchOpportunityAfterCrashBrickAppearDensityModel
    {
        public int SmallBricksCount;
        public float S1_Density;
        public float S2_Density;
        public float S3_Density;
        public float S4_Density;

        /// <summary>
        /// Builds a new CSVLoader and dictionary on every call, so each call returns a freshly
        /// loaded table.
        /// </summary>
        public static Dictionary<int, BrickLaunchOpportunityAfterCrashBrickAppearDensityModel> GetBrickLaunchOpportunityAfterCrashBrickAppearDensityConfig(string fileName)
        {
            Dictionary<int, BrickLaunchOpportunityAfterCrashBrickAppearDensityModel> dict = new Dictionary<int, BrickLaunchOpportunityAfterCrashBrickAppearDensityModel>();
            CSVLoader csvLoader = new CSVLoader();
            CSVTable result = csvLoader.LoadCSV("CSVTable/" + fileName);

            foreach (var record in result.Records)
            {
                var model = new BrickLaunchOpportunityAfterCrashBrickAppearDensityModel();
                foreach (string field in result.Headers)
                {
                    if (string.Equals(field, "SmallBricksCount"))
                    {
                        // Convert.ToInt32 uses the current culture and throws FormatException on
                        // text such as "2.5".
                        model.SmallBricksCount = System.Convert.ToInt32(record.GetField(field));
                    }
                    else if (string.Equals(field, "S1_Density"))
                    {
                        // Parsed with the invariant culture, as the sheet writes a decimal point.
                        model.S1_Density = float.Parse(record.GetField(field), CultureInfo.InvariantCulture);
                    }
                    else if (string.Equals(field, "S2_Density"))
                    {
                        model.S2_Density = float.Parse(record.GetField(field), CultureInfo.InvariantCulture);
                    }
                    else if (string.Equals(field, "S3_Density"))
                    {
                        model.S3_Density = float.Parse(record.GetField(field), CultureInfo.InvariantCulture);
                    }
                    else if (string.Equals(field, "S4_Density"))
                    {
                        model.S4_Density = float.Parse(record.GetField(field), CultureInfo.InvariantCulture);
                    }
                }

                // A second row with the same SmallBricksCount makes Dictionary.Add throw, which
                // ends the whole load.
                dict.Add(model.SmallBricksCount, model);
            }

            return dict;
        }
    }
}
