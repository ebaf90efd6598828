/*
 * The app store this build is published in; AppDataConfig names it by member name ("store" and the
 * keys of "storesURL"/"storesBundleID").
 */
namespace CYDAVIK.Core.V1.AppData
{
    public enum StoreInfo
    {
        AMAZON,
        BAIDU_CN,
        GOOGLE,
        SAMSUNG,
        STORE360_CN,
        TENCENT_CN,
        WANDOUJIA_CN,
        XIAOMI_CN,
        IOS_US,
        IOS_CN
    }
}
