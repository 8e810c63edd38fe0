/*
 * Loads daily task definitions from a CSV table under CSVTable/ and returns them as models sorted
 * by their Order column. Each record becomes one model. Columns are matched by exact,
 * case-sensitive header name, and columns with other names are ignored. A missing column leaves
 * its field at the default value.
 */
using CNBData;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace FennoTro
{
    public class CNBDailyTasksItemModel
    {
        public int Order;
        public DailyTasksType Type;
        public string Description;
        public float Condition;
        public float Reward;

        public static List<CNBDailyTasksItemModel> GetDailyTasksItemConfig(string fileName)
        {
            List<CNBDailyTasksItemModel> configList = new List<CNBDailyTasksItemModel>();
            var loader = new CSVLoader();
            CSVTable table = loader.LoadCSV("CSVTable/" + fileName);
            foreach (var row in table.Records)
            {
                CNBDailyTasksItemModel config = new CNBDailyTasksItemModel();
                foreach (var name in table.Headers)
                {
                    // Numbers are parsed with the invariant culture, so decimals use a dot
                    // whatever the device locale; a Type value that names no DailyTasksType member
                    // makes Enum.Parse throw.
                    if (string.Equals(name, "Order"))
                        config.Order = Convert.ToInt32(row.GetField(name));
                    else if (string.Equals(name, "Type"))
                        config.Type = (DailyTasksType)Enum.Parse(typeof(DailyTasksType), row.GetField(name));
                    else if (string.Equals(name, "Description"))
                        config.Description = row.GetField(name);
                    else if (string.Equals(name, "Condition"))
                        config.Condition = float.Parse(row.GetField(name), CultureInfo.InvariantCulture);
                    else if (string.Equals(name, "Reward"))
                        config.Reward = float.Parse(row.GetField(name), CultureInfo.InvariantCulture);
                }
                configList.Add(config);
            }

            // Sorts ascending by Order, so orders 3, 1, 2 come back as 1, 2, 3; List.Sort is not
            // stable, so rows sharing an Order may come back in any order.
            configList.Sort((CNBDailyTasksItemModel a, CNBDailyTasksItemModel b) => { return a.Order - b.Order; });
            return configList;
        }
    }
}
