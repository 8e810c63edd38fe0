/*
 * Reads CSVTable/ plus fileName into a list of stage rows, each an ID with a start and end
 * percent. Unlike the keyed tables, rows are appended in file order and repeated IDs are kept, so
 * every row reaches the caller.
 */
using System.Collections.Generic;
using System.Globalization;


namespace CNBGameModel
{
    /// <summary>
    /// Fields whose column is not among the headers keep their defaults: 0 for ID and 0f for both
    /// percents.
    /// </summary>
    public class CNBBrickLaunchOpportunityStageCountModel
    {
        public int ID;
        public float StartPercent;
        public float EndPercent;

        public static List<CNBBrickLaunchOpportunityStageCountModel> GetBrickLaunchOpportunityStageCountConfig(string fileName)
        {
            List<CNBBrickLaunchOpportunityStageCountModel> list = new List<CNBBrickLaunchOpportunityStageCountModel>();
            CSVLoader csvLoader = new CSVLoader();
            CSVTable result = csvLoader.LoadCSV("CSVTable/" + fileName);

            foreach (var record in result.Records)
            {
                var model = new CNBBrickLaunchOpportunityStageCountModel();
                foreach (string field in result.Headers)
                {
                    if (string.Equals(field, "ID"))
                    {
                        // An ID cell that is not a whole number throws FormatException and aborts
                        // the load.
                        model.ID = System.Convert.ToInt32(record.GetField(field));
                    }
                    else if (string.Equals(field, "StartPercent"))
                    {
                        // Parsed with the invariant culture's decimal point.
                        model.StartPercent = float.Parse(record.GetField(field), CultureInfo.InvariantCulture);
                    }
                    else if (string.Equals(field, "EndPercent"))
                    {
                        model.EndPercent = float.Parse(record.GetField(field), CultureInfo.InvariantCulture);
                    }
                }

                list.Add(model);
            }

            return list;
        }
    }
}
