/*
 * Adds an extension method that turns a store enum value into the store name sent with analytics;
 * a value without a case gets an empty string.
 */
using System;


namespace CYDAVIK.Core.V1.AppData
{
    /// <summary>
    /// Extend the Store Enum with string for Analytics
    /// </summary>
    public static class EnumStoreString
    {
        public static string StringForAnalytics(this StoreInfo storeInfo)
        {
            switch (storeInfo)
            {
                case StoreInfo.AMAZON:
                    return "Amazon App Store";

                case StoreInfo.BAIDU_CN:
                    return "Baidu";

                case StoreInfo.GOOGLE:
                    return "Google Play Store";

                case StoreInfo.SAMSUNG:
                    return "Samsung App Store";

                case StoreInfo.STORE360_CN:
                    return "360";

                case StoreInfo.TENCENT_CN:
                    return "Tencent";

                case StoreInfo.WANDOUJIA_CN:
                    return "Wandoujia";

                case StoreInfo.XIAOMI_CN:
                    return "Xiaomi";

                // Both Apple store values share one label, so analytics cannot tell them apart.
                case StoreInfo.IOS_US:
                case StoreInfo.IOS_CN:
                    return "Apple App Store";
            }

            // Reached for any store without a case above; callers get an empty string, never null.
            return String.Empty;
        }
    }
}
