/*
 * Reads CSVTable/ plus fileName into a dictionary keyed by Level, each row holding four integer
 * size values and a Pass value. Headers are compared by exact name per record, so unknown columns
 * are skipped and any absent column leaves its field at 0.
 */
using System.Collections.Generic;


namespace CNBGameModel
{
    public class CNBLevelBrickSizeControllModel
    {
        /// <summary>
        /// Unlike the brick count table, these columns use the full names Ssize, Msize, Lsize and
        /// XLsize.
        /// </summary>
        public int Level;
        public int Ssize;
        public int Msize;
        public int Lsize;
        public int XLsize;
        public int Pass;

        public static Dictionary<int, CNBLevelBrickSizeControllModel> GetLevelBrickSizeControllModels(string fileName)
        {
            Dictionary<int, CNBLevelBrickSizeControllModel> dict = new Dictionary<int, CNBLevelBrickSizeControllModel>();
            CSVLoader csvLoader = new CSVLoader();
            CSVTable result = csvLoader.LoadCSV("CSVTable/" + fileName);

            foreach (var record in result.Records)
            {
                var model = new CNBLevelBrickSizeControllModel();
                foreach (string field in result.Headers)
                {
                    if (string.Equals(field, "Level"))
                    {
                        model.Level = System.Convert.ToInt32(record.GetField(field));
                    }
                    else if (string.Equals(field, "Ssize"))
                    {
                        model.Ssize = System.Convert.ToInt32(record.GetField(field));
                    }
                    else if (string.Equals(field, "Msize"))
                    {
                        model.Msize = System.Convert.ToInt32(record.GetField(field));
                    }
                    else if (string.Equals(field, "Lsize"))
                    {
                        model.Lsize = System.Convert.ToInt32(record.GetField(field));
                    }
                    else if (string.Equals(field, "XLsize"))
                    {
                        model.XLsize = System.Convert.ToInt32(record.GetField(field));
                    }
                    else if (string.Equals(field, "Pass"))
                    {
                        // Pass is read as a raw integer, and nothing in this loader gives it a
                        // meaning or a range.
                        model.Pass = System.Convert.ToInt32(record.GetField(field));
                    }
                }

                // Level must be unique across rows; a repeat makes Add throw ArgumentException.
                dict.Add(model.Level, model);
            }

            return dict;
        }
    }
}
