/*
 * Reads CSVTable/ plus fileName into a list of level-range rows, each carrying three '#'-separated
 * float lists: video multiples, diamond multiples and weights. IDs and level bounds are parsed
 * directly. List cells go through ParseWeightString, which fills the model's field in place. Rows
 * keep file order, and nothing checks that level ranges are ordered or that the three lists have
 * the same length.
 */
using System.Collections.Generic;
using System.Globalization;


namespace CNBGameModel
{
    public class CNBOfflineRewardMultipleTypeModel
    {
        public int ID;
        public int LevelMin;
        public int LevelMax;
        public List<float> VideoMultiple; //观看视频成功回调的倍数
        public List<float> DiamondMultiple;   //消耗钻石成功通过结算获取金币的倍数
        public List<float> Weight;

        public static List<CNBOfflineRewardMultipleTypeModel> GetOfflineRewardMultipleTypeConfig(string fileName)
        {
            List<CNBOfflineRewardMultipleTypeModel> list = new List<CNBOfflineRewardMultipleTypeModel>();
            CSVLoader csvLoader = new CSVLoader();
            CSVTable result = csvLoader.LoadCSV("CSVTable/" + fileName);

            foreach (var record in result.Records)
            {
                var model = new CNBOfflineRewardMultipleTypeModel();
                foreach (string field in result.Headers)
                {
                    if (string.Equals(field, "ID"))
                    {
                        model.ID = System.Convert.ToInt32(record.GetField(field));
                    }
                    else if (string.Equals(field, "LevelMin"))
                    {
                        model.LevelMin = System.Convert.ToInt32(record.GetField(field));
                    }
                    else if (string.Equals(field, "LevelMax"))
                    {
                        model.LevelMax = System.Convert.ToInt32(record.GetField(field));
                    }
                    else if (string.Equals(field, "VideoMultiple"))
                    {
                        // Passed by ref because the field starts null and ParseWeightString
                        // assigns the new list back to it.
                        ParseWeightString(record.GetField(field), ref model.VideoMultiple);
                    }
                    else if (string.Equals(field, "DiamondMultiple"))
                    {
                        ParseWeightString(record.GetField(field), ref model.DiamondMultiple);
                    }
                    else if (string.Equals(field, "Weight"))
                    {
                        ParseWeightString(record.GetField(field), ref model.Weight);
                    }
                }

                list.Add(model);
            }

            return list;
        }

        /// <summary>
        /// Splits on '#' and parses each piece, e.g. "1#2.5" gives [1, 2.5] and "3" gives [3]. An
        /// existing list is cleared before filling, so it keeps none of the values it held before.
        /// </summary>
        private static void ParseWeightString(string field, ref List<float> values)
        {
            string[] textArray = field.Split('#');
            if (values == null)
            {
                values = new List<float>();
            }
            else
            {
                values.Clear();
            }

            for (int i = 0; i < textArray.Length; i++)
            {
                // Each piece is parsed with the invariant culture's decimal point.
                values.Add(float.Parse(textArray[i], CultureInfo.InvariantCulture));
            }
        }
    }
}
