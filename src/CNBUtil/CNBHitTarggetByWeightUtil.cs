using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

namespace CNBUtil
{
    public class CNBHitTarggetByWeightUtil
    {
        // One generator for every roll: generators made in the same moment share a time seed.
        private static readonly System.Random rand = new System.Random();

        /// <summary>
        /// Picks a key with chance proportional to its weight; returns defaultValue for a null or
        /// empty dictionary.
        /// </summary>
        public static string Grab(Dictionary<string,float> weightDic,string defaultValue)
        {
            if (weightDic==null || weightDic.Count <= 0)
                return defaultValue;
            float total = 0;
            foreach (var kv in weightDic)
            {
                total += kv.Value;
            }
            // A total of zero makes randomValue 0, which then matches the first entry because of the <=
            // test.
            float randomValue = Random.Range(0,total);
            Debug.Log("[CNBHitTarggetByWeightUtil] : total -> "+total+"; random -> "+randomValue);
            var count = 0f;
            // Dictionary order decides which key owns each weight range, so equal inputs can map
            // keys to different ranges between runs.
            foreach (var kv in weightDic)
            {
                count += kv.Value;
            
                if (randomValue <= count)
                {
                    return kv.Key;
                }
            }
            return defaultValue;
        }

        /// <summary>
        /// 如果得到命中 返回true；否则返回false
        /// </summary>
        /// <param name="probability"></param>
        /// <returns></returns>
        public static bool Grab(float probability)
        {
            // Gives 0.00 to 0.99 in steps of 0.01, so a probability of 1 or more always hits and 0
            // never does.
            var randomValue = rand.Next(0, 100) * 0.01f;
            Debug.Log("[CNBHitTarggetByWeightUtil] : total -> " + probability + "; random -> " + randomValue);
            if (randomValue < probability)
            {
                return true;
            }

            return false;
        }
    }
}
