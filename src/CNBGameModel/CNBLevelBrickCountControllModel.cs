/*
 * Reads CSVTable/ plus fileName into a dictionary keyed by Level, each row giving counts for four
 * brick sizes. The sheet's short headers S, M, L and XL feed SmallBricksCount, MiddleBricksCount,
 * LargeBricksCount and VeryLargeBricksCount. Matching is exact and case-sensitive, so a header "s"
 * or "Small" is ignored and that count stays 0.
 */
using System.Collections.Generic;


namespace CNBGameModel
{
    public class CNBLevelBrickCountControllModel
    {
        public int Level;
        public int SmallBricksCount;
        public int MiddleBricksCount;
        public int LargeBricksCount;
        public int VeryLargeBricksCount;

        public static Dictionary<int, CNBLevelBrickCountControllModel> GetLevelBrickCountControllModels(string fileName)
        {
            Dictionary<int, CNBLevelBrickCountControllModel> dict = new Dictionary<int, CNBLevelBrickCountControllModel>();
            CSVLoader csvLoader = new CSVLoader();
            CSVTable result = csvLoader.LoadCSV("CSVTable/" + fileName);

            foreach (var record in result.Records)
            {
                var model = new CNBLevelBrickCountControllModel();
                foreach (string field in result.Headers)
                {
                    if (string.Equals(field, "Level"))
                    {
                        // All five columns are whole numbers read with Convert.ToInt32.
                        model.Level = System.Convert.ToInt32(record.GetField(field));
                    }
                    else if (string.Equals(field, "S"))
                    {
                        model.SmallBricksCount = System.Convert.ToInt32(record.GetField(field));
                    }
                    else if (string.Equals(field, "M"))
                    {
                        model.MiddleBricksCount = System.Convert.ToInt32(record.GetField(field));
                    }
                    else if (string.Equals(field, "L"))
                    {
                        model.LargeBricksCount = System.Convert.ToInt32(record.GetField(field));
                    }
                    else if (string.Equals(field, "XL"))
                    {
                        model.VeryLargeBricksCount = System.Convert.ToInt32(record.GetField(field));
                    }
                }

                // A repeated Level makes Add throw, and a sheet without a Level column keys its
                // first row as 0.
                dict.Add(model.Level, model);
            }

            return dict;
        }
    }
}
