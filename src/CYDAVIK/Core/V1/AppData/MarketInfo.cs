/*
 * The market this build serves; AppDataConfig names it by member name ("international.market").
 */
namespace CYDAVIK.Core.V1.AppData
{
    public enum MarketInfo
    {
        US,
        CN,
        JP,
        TW,
        KR,
        None
    }
}
