/*
 * Reads CSVTable/ plus fileName into a dictionary keyed by ID. Each row gives a DropType, min and
 * max base and magnification floats, and an EffectiveCondition. Headers are matched by exact,
 * case-sensitive name, so unknown columns are skipped and absent ones leave defaults.
 */
using System.Collections.Generic;
using System.Globalization;
using CNBGame;


namespace CNBGameModel
{
    public class CNBBrickSplitDropCoinTypeModel
    {
        public int ID;
        /// <summary>
        /// Holds a value of the DropType enum nested in CNBGameCoinCollectionLauncher, taken from
        /// an integer cell.
        /// </summary>
        public CNBGameCoinCollectionLauncher.DropType DropType;
        public float DropCountMinBase;
        public float DropCountMinMagnification;
        public float DropCountMaxBase;
        public float DropCountMaxMagnification;
        public int EffectiveCondition;

        public static Dictionary<int, CNBBrickSplitDropCoinTypeModel> GetBrickSplitDropCoinTypeConfig(string fileName)
        {
            Dictionary<int, CNBBrickSplitDropCoinTypeModel> dict = new Dictionary<int, CNBBrickSplitDropCoinTypeModel>();
            CSVLoader csvLoader = new CSVLoader();
            CSVTable result = csvLoader.LoadCSV("CSVTable/" + fileName);

            foreach (var record in result.Records)
            {
                var model = new CNBBrickSplitDropCoinTypeModel();
                foreach (string field in result.Headers)
                {
                    if (string.Equals(field, "ID"))
                    {
                        model.ID = System.Convert.ToInt32(record.GetField(field));
                    }
                    else if (string.Equals(field, "DropType"))
                    {
                        // The integer is cast straight to the enum and C# does no range check, so
                        // a cell of 9 is stored as (DropType)9 even if no member has that value.
                        model.DropType = (CNBGameCoinCollectionLauncher.DropType)System.Convert.ToInt32(record.GetField(field));
                    }
                    else if (string.Equals(field, "DropCountMinBase"))
                    {
                        // Parsed with the invariant culture, as the sheet writes a decimal point.
                        model.DropCountMinBase = float.Parse(record.GetField(field), CultureInfo.InvariantCulture);
                    }
                    else if (string.Equals(field, "DropCountMinMagnification"))
                    {
                        model.DropCountMinMagnification = float.Parse(record.GetField(field), CultureInfo.InvariantCulture);
                    }
                    else if (string.Equals(field, "DropCountMaxBase"))
                    {
                        model.DropCountMaxBase = float.Parse(record.GetField(field), CultureInfo.InvariantCulture);
                    }
                    else if (string.Equals(field, "DropCountMaxMagnification"))
                    {
                        model.DropCountMaxMagnification = float.Parse(record.GetField(field), CultureInfo.InvariantCulture);
                    }
                    else if (string.Equals(field, "EffectiveCondition"))
                    {
                        // EffectiveCondition is kept as a raw integer, and nothing in this loader
                        // interprets it.
                        model.EffectiveCondition = System.Convert.ToInt32(record.GetField(field));
                    }
                }

                // IDs must be unique: a repeated ID makes Add throw ArgumentException and the load
                // fails.
                dict.Add(model.ID, model);
            }

            return dict;
        }
    }
}
