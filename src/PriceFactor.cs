/*
 * Builds and serves a static table of price factors for each instrument. InitPriceFactor computes
 * regularLot × (priceNum / priceDen) × (buyMargin / sellMargin) / priceBdAttribute for each usable
 * DataTable row. It stores the result under an int key that combines market segment and token.
 * GetPriceFactor looks up a value by the same key, and the table is shared by all callers.
 */
using System.Collections;
using System.Data;
namespace RENBEMEX.OMS.Common
{
    public class PriceFactor
    {
        static Hashtable PriceFactorCollection = new Hashtable();
        /// <summary>
        /// ENCODE gives slot × 10,000,000 + token: segment 4 maps to slot 3, so token 12345 becomes
        /// 30,012,345. Tokens below 10,000,000 keep keys unique, and the largest slot, 18, still
        /// fits in an int.
        /// </summary>
        static int nTokenMultiplier = 10000000;

        static int ENCODE(int nMarketSegment, int nToken)
        {
            return MTMarketSegmentId(nMarketSegment) * nTokenMultiplier + nToken;
        }

        /// <summary>
        /// Maps each listed segment code to a slot from 1 to 18; any other code maps to 0, so its
        /// key is the token alone.
        /// </summary>
        static int MTMarketSegmentId(int nMarketSegment)
        {
            var i = 0;
            switch (nMarketSegment)
            {
                case 1:
                    i = 1;
                    break;
                case 2:
                    i = 2;
                    break;
                case 4:
                    i = 3;
                    break;
                case 8:
                    i = 4;
                    break;
                case 16:
                    i = 5;
                    break;
                case 32:
                    i = 6;
                    break;
                case 64:
                    i = 7;
                    break;
                case 128:
                    i = 8;
                    break;
                case 256:
                    i = 9;
                    break;
                case 257:
                    i = 10;
                    break;
                case 512:
                    i = 11;
                    break;
                case 513:
                    i = 12;
                    break;
                case 1024:
                    i = 13;
                    break;
                case 2048:
                    i = 14;
                    break;
                case 4096:
                    i = 15;
                    break;
                case 4097:
                    i = 16;
                    break;
                case 16384:
                    i = 17;
                    break;
                case 8192:
                    i = 18;
                    break;
            }
            return i;
        }

        /// <summary>
        /// Rows add new entries or overwrite old ones; existing entries are never removed.
        /// </summary>
        public static void InitPriceFactor(DataTable PriceFacTable)
        {
            double nPriceNum = 0;
            double nPriceDen = 0;
            double nAVMBuyMargin = 0;
            double nAVMSellMargin = 0;
            int nRegularLot = 0;
            int nToken = 0;
            int nMarketSegmentId = 0;
            int nPriceBdAttribute = 0;
            double PriceFactor = 0;

            DataRow[] PriceFacTableRows = PriceFacTable.Select();
            foreach (DataRow DataRow in PriceFacTableRows)
            {
                try
                {
                    // Each value is parsed from its string form, so a missing column or a value
                    // that does not parse throws, and the empty catch below skips that row.
                    nPriceNum = System.Convert.ToDouble(DataRow["nPriceNum"].ToString());
                    nPriceDen = System.Convert.ToDouble(DataRow["nPriceDen"].ToString());
                    nAVMBuyMargin = System.Convert.ToDouble(DataRow["nAVMBuyMargin"].ToString());
                    nAVMSellMargin = System.Convert.ToDouble(DataRow["nAVMSellMargin"].ToString());
                    nRegularLot = System.Convert.ToInt32(DataRow["nRegularLot"].ToString());
                    nToken = System.Convert.ToInt32(DataRow["nToken"].ToString());
                    nMarketSegmentId = System.Convert.ToInt32(DataRow["nMarketSegmentId"].ToString());
                    nPriceBdAttribute = System.Convert.ToInt32(DataRow["nPriceBdAttribute"].ToString());

                    // The guard avoids division by zero; rows that fail it are skipped and leave
                    // any earlier value in place. For example, num 1, den 100, buy 1, sell 1, lot
                    // 50 and attribute 1 give 50 × 0.01 / 1 = 0.5.
                    if ((nPriceDen > 0) && (nAVMSellMargin > 0) && (nPriceBdAttribute != 0))
                    {
                        PriceFactor = (nPriceNum / nPriceDen) * (nAVMBuyMargin / nAVMSellMargin);

                        // Adds a new key or overwrites an existing one, so among rows with the
                        // same key the last one wins.
                        if (PriceFactorCollection.Contains(ENCODE(nMarketSegmentId, nToken)) == false)
                            PriceFactorCollection.Add(ENCODE(nMarketSegmentId, nToken), (nRegularLot * PriceFactor / nPriceBdAttribute));
                        else
                            PriceFactorCollection[ENCODE(nMarketSegmentId, nToken)] = (nRegularLot * PriceFactor / nPriceBdAttribute);
                    }
                }
                catch
                {
                }
            }
        }

        public static double GetPriceFactor(int MarketSegmentId, int Token)
        {
            return System.Convert.ToDouble(PriceFactorCollection[ENCODE(MarketSegmentId, Token)]);
        }
    }
}
