/*
 * Reads CSVTable/ plus fileName into a list of stage rows, each with an ID, a start and end
 * percent and four integer multiple-type values. Each header is compared by exact name per record,
 * so unknown columns are ignored and missing ones leave 0. Rows are returned in file order, with
 * no check on ID uniqueness or percent ranges.
 */
using System.Collections.Generic;
using System.Globalization;


namespace CNBGameModel
{
    public class CNBGameResultRewardMultipleStageDensityModel
    {
        public int ID;
        public float StartPercent;
        public float EndPercent;
        /// <summary>
        /// The four MultipleType columns are integers, so a fractional cell throws FormatException
        /// instead of rounding.
        /// </summary>
        public int MultipleType1;
        public int MultipleType2;
        public int MultipleType3;
        public int MultipleType4;

        public static List<CNBGameResultRewardMultipleStageDensityModel> GetGameResultRewardMultipleStageDensityConfig(string fileName)
        {
            List<CNBGameResultRewardMultipleStageDensityModel> list = new List<CNBGameResultRewardMultipleStageDensityModel>();
            CSVLoader csvLoader = new CSVLoader();
            CSVTable result = csvLoader.LoadCSV("CSVTable/" + fileName);

            foreach (var record in result.Records)
            {
                var model = new CNBGameResultRewardMultipleStageDensityModel();
                foreach (string field in result.Headers)
                {
                    if (string.Equals(field, "ID"))
                    {
                        model.ID = System.Convert.ToInt32(record.GetField(field));
                    }
                    else if (string.Equals(field, "StartPercent"))
                    {
                        // Percents are parsed with the invariant culture.
                        model.StartPercent = float.Parse(record.GetField(field), CultureInfo.InvariantCulture);
                    }
                    else if (string.Equals(field, "EndPercent"))
                    {
                        // EndPercent is parsed the same way as StartPercent, and nothing here
                        // requires it to be larger.
                        model.EndPercent = float.Parse(record.GetField(field), CultureInfo.InvariantCulture);
                    }
                    else if (string.Equals(field, "MultipleType1"))
                    {
                        model.MultipleType1 = System.Convert.ToInt32(record.GetField(field));
                    }
                    else if (string.Equals(field, "MultipleType2"))
                    {
                        model.MultipleType2 = System.Convert.ToInt32(record.GetField(field));
                    }
                    else if (string.Equals(field, "MultipleType3"))
                    {
                        model.MultipleType3 = System.Convert.ToInt32(record.GetField(field));
                    }
                    else if (string.Equals(field, "MultipleType4"))
                    {
                        model.MultipleType4 = System.Convert.ToInt32(record.GetField(field));
                    }
                }

                // No key is used, so two rows with the same ID both stay in the list.
                list.Add(model);
            }

            return list;
        }
    }
}
