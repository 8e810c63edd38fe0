/*
 * Turns a daily reward CSV under "CSVTable/" into a list of models sorted by day. Each record
 * becomes one model, and only the Day, Type, RewardCount and BoxReward columns are read, matched
 * by exact name. Numbers parse with the invariant culture, so "1.5" reads the same in every
 * locale. BoxReward cells hold name and value pairs joined by '_': "Coin_100_Coins_30" gives Coin
 * 100 and Coins 30, a trailing unpaired token is dropped, an empty cell gives no entries, and a
 * repeated name makes Dictionary.Add throw.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace FennoTro
{
    public class DALTALINDailyRewardItemModel
    {
        /// <summary>
        ///一周的第几天
        /// </summary>
        public int Day;
        public CNBData.DailyRewardType Type;
        public float RewardCount;

        public Dictionary<string, float> BoxReward = new Dictionary<string, float>();

        public static List<DALTALINDailyRewardItemModel> GetDailyRewardItemConfig(string fileName)
        {
            List<DALTALINDailyRewardItemModel> listInfo = new List<DALTALINDailyRewardItemModel>();
            CSVLoader loader = new CSVLoader();
            CSVTable table = loader.LoadCSV("CSVTable/" + fileName);
            foreach (var record in table.Records)
            {
                DALTALINDailyRewardItemModel itemModel = new DALTALINDailyRewardItemModel();
                foreach (string header in table.Headers)
                {
                    if (string.Equals(header, "Day"))
                    {
                        itemModel.Day = Convert.ToInt32(record.GetField(header));
                    }
                    else if (string.Equals(header, "Type"))
                    {
                        // A Type cell that names no DailyRewardType member makes Enum.Parse throw
                        // and stops the whole load.
                        itemModel.Type = (CNBData.DailyRewardType)Enum.Parse(typeof(CNBData.DailyRewardType), record.GetField(header));
                    }
                    else if (string.Equals(header, "RewardCount"))
                    {
                        itemModel.RewardCount = float.Parse(record.GetField(header), CultureInfo.InvariantCulture);
                    }
                    else if (string.Equals(header, "BoxReward"))
                    {
                        var arr = record.GetField(header).Split('_');
                        for (int i=0;i< arr.Length / 2; i++)
                        {
                            itemModel.BoxReward.Add(arr[i*2], float.Parse(arr[i*2+1], CultureInfo.InvariantCulture));
                        }
                    }
                }
                listInfo.Add(itemModel);
            }
            // Sorts ascending by Day, so the table's row order does not matter.
            listInfo.Sort((a, b) => a.Day - b.Day);
            return listInfo;
        }
    }
}
