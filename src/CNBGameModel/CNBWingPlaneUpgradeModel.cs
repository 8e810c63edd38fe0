using System;
using System.Collections.Generic;
using System.Globalization;
using CNBGame;

namespace CNBGameModel
{
    /// <summary>
    /// One row of a WingPlane/PNBWingPlaneUpgradeSpecialConfig table: the special value bought at
    /// this level, its cost, and Type, the title of the upgrade row.
    /// </summary>
    public class CNBWingPlaneSpecialPropertyModel
    {
        public int Level;
        public int Cost;
        public float PropertyNum;
        public string Type;
    }

    /// <summary>
    /// Both upgrade tables of one wing plane, keyed by level from 1; Count is the top level.
    /// </summary>
    public class CNBWingPlaneUpgradeDataModel
    {
        public Dictionary<int, CNBWingPlaneSpecialPropertyModel> SpecialProperty;
        public Dictionary<int, CNBUpgradePropertyModel> UpgradePowerProperty;
    }

    public class CNBWingPlaneUpgradeModelManager : Singleton<CNBWingPlaneUpgradeModelManager>
    {
        /// <summary>
        /// Loads a special table (Level, Type, PropertyNum, Cost) keyed by Level; a repeated Level
        /// makes Add throw.
        /// </summary>
        public Dictionary<int, CNBWingPlaneSpecialPropertyModel> GetWingPlaneUpgradeModels(string fileName)
        {
            Dictionary<int, CNBWingPlaneSpecialPropertyModel> dictionary = new Dictionary<int, CNBWingPlaneSpecialPropertyModel>();
            CSVTable table = new CSVLoader().LoadCSV("CSVTable/" + fileName);

            foreach (CSVRecord record in table.Records)
            {
                CNBWingPlaneSpecialPropertyModel model = new CNBWingPlaneSpecialPropertyModel();
                foreach (string header in table.Headers)
                {
                    if (string.Equals(header, "Level"))
                    {
                        model.Level = Convert.ToInt32(record.GetField(header));
                    }
                    else if (string.Equals(header, "Type"))
                    {
                        model.Type = record.GetField(header);
                    }
                    else if (string.Equals(header, "PropertyNum"))
                    {
                        model.PropertyNum = float.Parse(record.GetField(header), CultureInfo.InvariantCulture);
                    }
                    else if (string.Equals(header, "Cost"))
                    {
                        model.Cost = Convert.ToInt32(record.GetField(header));
                    }
                }
                dictionary.Add(model.Level, model);
            }
            return dictionary;
        }
    }
}
