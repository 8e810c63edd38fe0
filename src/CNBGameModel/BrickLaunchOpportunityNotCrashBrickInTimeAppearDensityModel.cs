/*
 * Loads CSVTable/ plus fileName into a dictionary from SmallBricksCount to one Density value per
 * row. Headers other than SmallBricksCount and Density are ignored.
 */
using System.Collections.Generic;
using System.Globalization;


namespace CNBGameModel
{
    public class BrickLaunchOpportunityNotCrashBrickInTimeAppearDensityModel
    {
        public int SmallBricksCount;
        public float Density;

        public static Dictionary<int, BrickLaunchOpportunityNotCrashBrickInTimeAppearDensityModel> GetBrickLaunchOpportunityNotCrashBrickInTimeAppearDensityConfig(string fileName)
        {
            Dictionary<int, BrickLaunchOpportunityNotCrashBrickInTimeAppearDensityModel> dict = new Dictionary<int, BrickLaunchOpportunityNotCrashBrickInTimeAppearDensityModel>();
            CSVLoader csvLoader = new CSVLoader();
            CSVTable result = csvLoader.LoadCSV("CSVTable/" + fileName);

            foreach (var record in result.Records)
            {
                var model = new BrickLaunchOpportunityNotCrashBrickInTimeAppearDensityModel();
                // The headers are checked again for every record, so the column order in the sheet
                // does not matter.
                foreach (string field in result.Headers)
                {
                    if (string.Equals(field, "SmallBricksCount"))
                    {
                        // A sheet with no SmallBricksCount column leaves this at 0, so every row
                        // would be keyed 0.
                        model.SmallBricksCount = System.Convert.ToInt32(record.GetField(field));
                    }
                    else if (string.Equals(field, "Density"))
                    {
                        // Parsed with the invariant culture, so the sheet's decimal point parses
                        // whatever the device locale.
                        model.Density = float.Parse(record.GetField(field), CultureInfo.InvariantCulture);
                    }
                }

                // A repeated count throws ArgumentException from Add.
                dict.Add(model.SmallBricksCount, model);
            }

            return dict;
        }
    }
}
