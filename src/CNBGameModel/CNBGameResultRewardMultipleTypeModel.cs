/*
 * Reads CSVTable/ plus fileName into a list of level-range rows, each with two single multiples
 * and three '#'-separated float lists. Scalar columns are parsed directly. List columns go through
 * ParseWeightString, which splits the cell and fills the model's list in place through ref.
 * Headers are matched by exact name, so extra columns are ignored and an absent list column leaves
 * that list null.
 */
using System.Collections.Generic;
using System.Globalization;


namespace CNBGameModel
{
    public class CNBGameResultRewardMultipleTypeModel
    {
        public int ID;
        public int LevelMin;
        public int LevelMax;
        public float LevelUpVideoMultiple; //观看视频成功回调的倍数
        public float LevelUpDiamondMultiple;   //消耗钻石成功通过结算获取金币的倍数
        /// <summary>
        /// These three lists come from '#'-separated cells, and nothing here checks that they have
        /// equal lengths.
        /// </summary>
        public List<float> FailLevelUpVideoMultiple;
        public List<float> FailLevelUpDiamondMultiple;
        public List<float> Weight;

        public static List<CNBGameResultRewardMultipleTypeModel> GetGameResultRewardMultipleTypeConfig(string fileName)
        {
            List<CNBGameResultRewardMultipleTypeModel> list = new List<CNBGameResultRewardMultipleTypeModel>();
            CSVLoader csvLoader = new CSVLoader();
            CSVTable result = csvLoader.LoadCSV("CSVTable/" + fileName);

            foreach (var record in result.Records)
            {
                var model = new CNBGameResultRewardMultipleTypeModel();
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
                    else if (string.Equals(field, "LevelUpVideoMultiple"))
                    {
                        model.LevelUpVideoMultiple = float.Parse(record.GetField(field), CultureInfo.InvariantCulture);
                    }
                    else if (string.Equals(field, "LevelUpDiamondMultiple"))
                    {
                        model.LevelUpDiamondMultiple = float.Parse(record.GetField(field), CultureInfo.InvariantCulture);
                    }
                    else if (string.Equals(field, "FailLevelUpVideoMultiple"))
                    {
                        // The ref argument lets ParseWeightString store a newly created list in
                        // the model's field, which starts null on each new model.
                        ParseWeightString(record.GetField(field), ref model.FailLevelUpVideoMultiple);
                    }
                    else if (string.Equals(field, "FailLevelUpDiamondMultiple"))
                    {
                        ParseWeightString(record.GetField(field), ref model.FailLevelUpDiamondMultiple);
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
        /// Splits on '#' and appends each piece as a float, e.g. "1.5#2#3" gives [1.5, 2, 3]. A
        /// null list is created first; an existing one is cleared, so a repeated header overwrites
        /// its values instead of adding to them.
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
                // Each piece goes through float.Parse with the invariant culture; a trailing '#'
                // leaves an empty piece that throws.
                values.Add(float.Parse(textArray[i], CultureInfo.InvariantCulture));
            }
        }
    }
}
