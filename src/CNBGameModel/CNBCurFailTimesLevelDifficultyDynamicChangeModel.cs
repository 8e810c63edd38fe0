/*
 * Reads CSVTable/ plus fileName into a list of rows. Each row pairs a fail-count range,
 * MinFailTimes to MaxFailTimes, with two wait times in seconds and a DegreeOfDifficulty. Headers
 * are matched by exact name per record, so column order is free and unknown columns are skipped.
 * Rows stay in file order, and nothing checks that the ranges are ordered, gap-free or
 * non-overlapping.
 */
using System.Collections.Generic;
using System.Globalization;


namespace CNBGameModel
{
    public class CNBCurFailTimesLevelDifficultyDynamicChangeModel
    {
        public int ID;
        /// <summary>
        /// Both bounds are read as whole numbers, so a cell like "2.0" throws FormatException.
        /// </summary>
        public int MinFailTimes;
        public int MaxFailTimes;
        public float BrickLaunchWaitForSecondsForLastBrickCrash;
        public float BrickLaunchWaitForSecondsForLast;
        public float DegreeOfDifficulty;

        public static List<CNBCurFailTimesLevelDifficultyDynamicChangeModel> GetCurFailTimesLevelDifficultyDynamicChangeConfig(string fileName)
        {
            List<CNBCurFailTimesLevelDifficultyDynamicChangeModel> list = new List<CNBCurFailTimesLevelDifficultyDynamicChangeModel>();
            CSVLoader csvLoader = new CSVLoader();
            CSVTable result = csvLoader.LoadCSV("CSVTable/" + fileName);

            foreach (var record in result.Records)
            {
                var model = new CNBCurFailTimesLevelDifficultyDynamicChangeModel();
                foreach (string field in result.Headers)
                {
                    if (string.Equals(field, "ID"))
                    {
                        model.ID = System.Convert.ToInt32(record.GetField(field));
                    }
                    else if (string.Equals(field, "MinFailTimes"))
                    {
                        model.MinFailTimes = System.Convert.ToInt32(record.GetField(field));
                    }
                    else if (string.Equals(field, "MaxFailTimes"))
                    {
                        model.MaxFailTimes = System.Convert.ToInt32(record.GetField(field));
                    }
                    else if (string.Equals(field, "BrickLaunchWaitForSecondsForLastBrickCrash"))
                    {
                        // Seconds are parsed with the invariant culture's decimal point.
                        model.BrickLaunchWaitForSecondsForLastBrickCrash = float.Parse(record.GetField(field), CultureInfo.InvariantCulture);
                    }
                    else if (string.Equals(field, "BrickLaunchWaitForSecondsForLast"))
                    {
                        // Both waits are floats, so fractional seconds such as 0.5 are kept as
                        // parsed.
                        model.BrickLaunchWaitForSecondsForLast = float.Parse(record.GetField(field), CultureInfo.InvariantCulture);
                    }
                    else if (string.Equals(field, "DegreeOfDifficulty"))
                    {
                        model.DegreeOfDifficulty = float.Parse(record.GetField(field), CultureInfo.InvariantCulture);
                    }
                }

                // A missing column leaves its field at 0, e.g. a sheet without DegreeOfDifficulty
                // gives 0f on every row.
                list.Add(model);
            }

            return list;
        }
    }
}
