using System;
using System.Collections.Generic;
using System.Globalization;

namespace CNBGameModel
{
    /// <summary>
    /// Drop chance, 0 to 100, of one game tool in waves 1, 2 and 3.
    /// </summary>
    public class PNBGameToolModel
    {
        public float Stage1Percent;
        public float Stage2Percent;
        public float Stage3Percent;
    }

    /// <summary>
    /// Loads the GameTool/PNBTool&lt;X&gt;Config tables: Level, Stage1Percent, Stage2Percent, Stage3Percent.
    /// </summary>
    public class PNBGameToolModelManager : Singleton<PNBGameToolModelManager>
    {
        /// <summary>
        /// Keyed by Level, and filled in ascending Level order whatever the row order, because
        /// CNBGameToolsLauncher takes the first key at or above the current level.
        /// </summary>
        public Dictionary<int, PNBGameToolModel> GetGameToolModel(string fileName)
        {
            SortedDictionary<int, PNBGameToolModel> dictionary = new SortedDictionary<int, PNBGameToolModel>();
            CSVTable table = new CSVLoader().LoadCSV("CSVTable/" + fileName);

            foreach (CSVRecord record in table.Records)
            {
                PNBGameToolModel model = new PNBGameToolModel();
                int level = 0;
                foreach (string header in table.Headers)
                {
                    if (string.Equals(header, "Level"))
                    {
                        level = Convert.ToInt32(record.GetField(header));
                    }
                    else if (string.Equals(header, "Stage1Percent"))
                    {
                        model.Stage1Percent = float.Parse(record.GetField(header), CultureInfo.InvariantCulture);
                    }
                    else if (string.Equals(header, "Stage2Percent"))
                    {
                        model.Stage2Percent = float.Parse(record.GetField(header), CultureInfo.InvariantCulture);
                    }
                    else if (string.Equals(header, "Stage3Percent"))
                    {
                        model.Stage3Percent = float.Parse(record.GetField(header), CultureInfo.InvariantCulture);
                    }
                }
                dictionary.Add(level, model);
            }
            return new Dictionary<int, PNBGameToolModel>(dictionary);
        }
    }
}
