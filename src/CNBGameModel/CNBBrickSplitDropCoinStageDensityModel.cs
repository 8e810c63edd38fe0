/*
 * Reads CSVTable/ plus fileName into a list of stage rows, each with an ID, a start and end
 * percent and seven integer coin-type columns. Every record is filled by comparing each header
 * against the known names, so extra columns are ignored and missing ones stay 0. Rows are kept in
 * file order, with no check on ID, percent ranges or overlap.
 */
using System.Collections.Generic;
using System.Globalization;


namespace CNBGameModel
{
    /// <summary>
    /// DropCoinType1 to DropCoinType7 are whole numbers, while the gem stage table reads its type
    /// columns as floats.
    /// </summary>
    public class CNBBrickSplitDropCoinStageDensityModel
    {
        public int ID;
        public float StartPercent;
        public float EndPercent;
        public int DropCoinType1;
        public int DropCoinType2;
        public int DropCoinType3;
        public int DropCoinType4;
        public int DropCoinType5;
        public int DropCoinType6;
        public int DropCoinType7;

        public static List<CNBBrickSplitDropCoinStageDensityModel> GetBrickSplitDropCoinStageDensityConfig(string fileName)
        {
            List<CNBBrickSplitDropCoinStageDensityModel> list = new List<CNBBrickSplitDropCoinStageDensityModel>();
            CSVLoader csvLoader = new CSVLoader();
            CSVTable result = csvLoader.LoadCSV("CSVTable/" + fileName);

            foreach (var record in result.Records)
            {
                var model = new CNBBrickSplitDropCoinStageDensityModel();
                // The if-else chain runs once per header for each record, e.g. a sheet with 10
                // columns and 20 rows makes 200 header checks.
                foreach (string field in result.Headers)
                {
                    if (string.Equals(field, "ID"))
                    {
                        model.ID = System.Convert.ToInt32(record.GetField(field));
                    }
                    else if (string.Equals(field, "StartPercent"))
                    {
                        // Parsed with the invariant culture, so the sheet's decimal point does not
                        // depend on the device's locale.
                        model.StartPercent = float.Parse(record.GetField(field), CultureInfo.InvariantCulture);
                    }
                    else if (string.Equals(field, "EndPercent"))
                    {
                        model.EndPercent = float.Parse(record.GetField(field), CultureInfo.InvariantCulture);
                    }
                    else if (string.Equals(field, "DropCoinType1"))
                    {
                        // Each coin column goes through Convert.ToInt32, so a cell like "3.5"
                        // throws FormatException instead of rounding.
                        model.DropCoinType1 = System.Convert.ToInt32(record.GetField(field));
                    }
                    else if (string.Equals(field, "DropCoinType2"))
                    {
                        model.DropCoinType2 = System.Convert.ToInt32(record.GetField(field));
                    }
                    else if (string.Equals(field, "DropCoinType3"))
                    {
                        model.DropCoinType3 = System.Convert.ToInt32(record.GetField(field));
                    }
                    else if (string.Equals(field, "DropCoinType4"))
                    {
                        model.DropCoinType4 = System.Convert.ToInt32(record.GetField(field));
                    }
                    else if (string.Equals(field, "DropCoinType5"))
                    {
                        model.DropCoinType5 = System.Convert.ToInt32(record.GetField(field));
                    }
                    else if (string.Equals(field, "DropCoinType6"))
                    {
                        model.DropCoinType6 = System.Convert.ToInt32(record.GetField(field));
                    }
                    else if (string.Equals(field, "DropCoinType7"))
                    {
                        model.DropCoinType7 = System.Convert.ToInt32(record.GetField(field));
                    }
                }

                // The list is returned as built, in sheet order, and is not sorted by
                // StartPercent.
                list.Add(model);
            }

            return list;
        }
    }
}
