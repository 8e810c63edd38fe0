/*
 * Reads CSVTable/ plus fileName into a list of stage rows, each with an ID, a start and end
 * percent and four float gem-type values. Header names are compared exactly, so extra columns are
 * ignored and missing ones leave 0f. Rows keep file order, and nothing checks that the percents
 * are ordered or that the four values add up to any total.
 */
using System.Collections.Generic;
using System.Globalization;


namespace CNBGameModel
{
    public class CNBBrickSplitDropGemStageProbabilityModel
    {
        public int ID;
        public float StartPercent;
        public float EndPercent;
        public float DropGemType1;
        public float DropGemType2;
        public float DropGemType3;
        public float DropGemType4;

        public static List<CNBBrickSplitDropGemStageProbabilityModel> GetBrickSplitDropGemStageProbabilityConfig(string fileName)
        {
            List<CNBBrickSplitDropGemStageProbabilityModel> list = new List<CNBBrickSplitDropGemStageProbabilityModel>();
            CSVLoader csvLoader = new CSVLoader();
            CSVTable result = csvLoader.LoadCSV("CSVTable/" + fileName);

            foreach (var record in result.Records)
            {
                var model = new CNBBrickSplitDropGemStageProbabilityModel();
                foreach (string field in result.Headers)
                {
                    if (string.Equals(field, "ID"))
                    {
                        // ID is the only integer here; a non-integer ID cell throws
                        // FormatException.
                        model.ID = System.Convert.ToInt32(record.GetField(field));
                    }
                    else if (string.Equals(field, "StartPercent"))
                    {
                        // Percents use the invariant culture like the gem values, so "0.25" parses
                        // the same under any device locale.
                        model.StartPercent = float.Parse(record.GetField(field), CultureInfo.InvariantCulture);
                    }
                    else if (string.Equals(field, "EndPercent"))
                    {
                        model.EndPercent = float.Parse(record.GetField(field), CultureInfo.InvariantCulture);
                    }
                    else if (string.Equals(field, "DropGemType1"))
                    {
                        // Unlike the coin table, gem values are floats, parsed with the invariant
                        // culture.
                        model.DropGemType1 = float.Parse(record.GetField(field), CultureInfo.InvariantCulture);
                    }
                    else if (string.Equals(field, "DropGemType2"))
                    {
                        model.DropGemType2 = float.Parse(record.GetField(field), CultureInfo.InvariantCulture);
                    }
                    else if (string.Equals(field, "DropGemType3"))
                    {
                        model.DropGemType3 = float.Parse(record.GetField(field), CultureInfo.InvariantCulture);
                    }
                    else if (string.Equals(field, "DropGemType4"))
                    {
                        model.DropGemType4 = float.Parse(record.GetField(field), CultureInfo.InvariantCulture);
                    }
                }

                // Two rows with the same ID are both kept, because the list has no key.
                list.Add(model);
            }

            return list;
        }
    }
}
