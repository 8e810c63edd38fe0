/// <summary>
/// CNBGame
/// </summary>
namespace CNBGame
{
    using UnityEngine;
    using System.Collections;
    using System.Collections.Generic;
    using CNBGameModel;
    using System;

    /// <summary>
    /// Class: CNBCSVModelManager
    /// </summary>
    public class CNBCSVModelManager : Singleton<CNBCSVModelManager>
    {
        /// <summary>
        /// Get BackGroundConditionModel config from the CSV file
        /// </summary>
        public static IEnumerable<CNBBackgroundConditionModel> GetUnlockBackGroundConditionModels(string fileName)
        {
            // Static, so it can be called without the singleton instance. The list is built
            // completely before returning, so the file is read at call time, once per call, and
            // rows keep their CSV order despite the IEnumerable return type.
            List<CNBBackgroundConditionModel> list = new List<CNBBackgroundConditionModel>();

            CSVLoader loader = new CSVLoader();
            // Callers pass a bare name and the CSVTable/ folder prefix is added here, so a name X
            // is loaded as CSVTable/X.
            CSVTable table = loader.LoadCSV("CSVTable/" + fileName);

            // Each record yields exactly one model, and rows are neither filtered nor
            // deduplicated, so two rows sharing an ID both end up in the list.
            foreach (CSVRecord record in table.Records)
            {
                CNBBackgroundConditionModel model = new CNBBackgroundConditionModel();
                // Headers are walked for every record and compared with ordinal, case-sensitive
                // string.Equals. A column named "id" is therefore ignored like any unlisted
                // column, and a listed column absent from the file leaves its field at 0 or null.
                foreach (string header in table.Headers)
                {

                    if (string.Equals(header, "ID"))
                    {
                        // Convert.ToInt32 throws FormatException on an empty cell or a decimal
                        // such as 2.5, which aborts the whole load and returns nothing; a null
                        // field gives 0.
                        model.ID = Convert.ToInt32(record.GetField(header));
                    }

                    else if (string.Equals(header, "Order"))
                    {
                        model.Order = Convert.ToInt32(record.GetField(header));
                    }

                    else if (string.Equals(header, "Name"))
                    {
                        // String columns are stored as GetField returns them, with no trimming or
                        // conversion.
                        model.Name = record.GetField(header);
                    }

                    else if (string.Equals(header, "Type"))
                    {
                        model.Type = Convert.ToInt32(record.GetField(header));
                    }

                    else if (string.Equals(header, "UnlockNumber"))
                    {
                        model.UnlockNumber = Convert.ToInt32(record.GetField(header));
                    }

                    else if (string.Equals(header, "Description"))
                    {
                        model.Description = record.GetField(header);
                    }

                    else if (string.Equals(header, "Color"))
                    {
                        // Color is a plain integer cell, unlike ShadowColor below, which keeps its
                        // text as is.
                        model.Color = Convert.ToInt32(record.GetField(header));
                    }

                    else if (string.Equals(header, "BrickParticle"))
                    {
                        model.BrickParticle = record.GetField(header);
                    }

                    else if (string.Equals(header, "ShadowColor"))
                    {
                        model.ShadowColor = record.GetField(header);
                    }
               
                }

                // The model is added only after all headers are seen, so each record contributes
                // one fully populated model.
                list.Add(model);
            }
            // An empty table returns an empty list, not null.
            return list;
        }
        /// <summary>
        /// Get CannonConditionModel config from the CSV file
        /// </summary>
        public static IEnumerable<CNBCannonConditionModel> GetUnlockCannonConditionModels(string fileName)
        {
            // This uses the same read pattern as the background loader; here Name is the only text
            // column and the twelve others are integers.
            List<CNBCannonConditionModel> list = new List<CNBCannonConditionModel>();

            CSVLoader loader = new CSVLoader();
            CSVTable table = loader.LoadCSV("CSVTable/" + fileName);

            foreach (CSVRecord record in table.Records)
            {
                CNBCannonConditionModel model = new CNBCannonConditionModel();
                foreach (string header in table.Headers)
                {

                    if (string.Equals(header, "ID"))
                    {
                        model.ID = Convert.ToInt32(record.GetField(header));
                    }

                    else if (string.Equals(header, "Order"))
                    {
                        model.Order = Convert.ToInt32(record.GetField(header));
                    }

                    else if (string.Equals(header, "Name"))
                    {
                        model.Name = record.GetField(header);
                    }

                    else if (string.Equals(header, "TypeCoinsNum"))
                    {
                        // Coin and diamond counts come from separate columns, and each defaults to
                        // 0 when its column is missing.
                        model.TypeCoinsNum = Convert.ToInt32(record.GetField(header));
                    }

                    else if (string.Equals(header, "TypeDiamondsNum"))
                    {
                        model.TypeDiamondsNum = Convert.ToInt32(record.GetField(header));
                    }

                    else if (string.Equals(header, "FireSpeed"))
                    {
                        // FireSpeed is integral here, so a cell like 0.5 makes Convert.ToInt32
                        // throw instead of rounding.
                        model.FireSpeed = Convert.ToInt32(record.GetField(header));
                    }

                    else if (string.Equals(header, "FirePower"))
                    {
                        model.FirePower = Convert.ToInt32(record.GetField(header));
                    }

                    else if (string.Equals(header, "BasicPower"))
                    {
                        model.BasicPower = Convert.ToInt32(record.GetField(header));
                    }

                    else if (string.Equals(header, "Coins"))
                    {
                        model.Coins = Convert.ToInt32(record.GetField(header));
                    }

                    else if (string.Equals(header, "NeedUnlockLast"))
                    {
                        model.NeedUnlockLast = Convert.ToInt32(record.GetField(header));
                    }

                    else if (string.Equals(header, "GameDay"))
                    {
                        model.GameDay = Convert.ToInt32(record.GetField(header));
                    }

                    else if (string.Equals(header, "ReachPoints"))
                    {
                        model.ReachPoints = Convert.ToInt32(record.GetField(header));
                    }

                    else if (string.Equals(header, "CompleteLevel"))
                    {
                        model.CompleteLevel = Convert.ToInt32(record.GetField(header));
                    }
                }

                // The model keeps whatever fields matched, so a file lacking GameDay, for example,
                // yields models with GameDay 0.
                list.Add(model);
            }
            return list;
        }
        /// <summary>
        /// Get BulletConditionModel config from the CSV file
        /// </summary>
        public static IEnumerable<CNBBulletConditionModel> GetUnlockBulletConditionModels(string fileName)
        {
            // Bullet rows carry only ID, Order and Name; any other column in the file is read past
            // without effect.
            List<CNBBulletConditionModel> list = new List<CNBBulletConditionModel>();

            CSVLoader loader = new CSVLoader();
            CSVTable table = loader.LoadCSV("CSVTable/" + fileName);

            foreach (CSVRecord record in table.Records)
            {
                CNBBulletConditionModel model = new CNBBulletConditionModel();
                foreach (string header in table.Headers)
                {

                    // Headers compare by exact ordinal match, as in the loaders above.
                    if (string.Equals(header, "ID"))
                    {
                        model.ID = Convert.ToInt32(record.GetField(header));
                    }

                    else if (string.Equals(header, "Order"))
                    {
                        model.Order = Convert.ToInt32(record.GetField(header));
                    }

                    else if (string.Equals(header, "Name"))
                    {
                        model.Name = record.GetField(header);
                    }

                }

                // Rows keep file order and the list is not sorted by Order, so callers needing
                // that order must sort it themselves.
                list.Add(model);
            }
            return list;
        }
    }

}
