/*
 * Lookup tables between the Language enum, culture-style tags such as "en-US", and short native
 * codes such as "zhs". Eight languages have tags, but only three of them have native codes.
 */
using System.Collections.Generic;
namespace Core.Localization.LinguaFranca.Runtime
{
    public class LanguageToString
    {
        public static Dictionary<Language, string> languageToString = new Dictionary<Language, string>()
    {
        {Language.en_US , "en-US" },
        {Language.es_ES , "es-ES" },
        {Language.zh_CN , "zh-CN" },
        {Language.zh_TW , "zh-TW" },
        {Language.ru_RU , "ru-RU" },
        {Language.fr_FR , "fr-FR" },
        {Language.ja_JP , "ja-JP" },
        {Language.ko_KR , "ko-KR" },
    };
    }
    
    public class NativeToString
    {
        public static Dictionary<string, string> nativeToString = new Dictionary<string, string>()
    {
        {"en" , "en-US" },
        {"zhs" , "zh-CN" },
        {"zht" , "zh-TW" }
       
    };
    }

    public static class NativeToLanguage
    {
        /// <summary>
        /// NativeToLanguage and LanguageToNative are inverses over the same three entries. An
        /// indexer lookup of any other code or Language value in the native tables throws
        /// KeyNotFoundException.
        /// </summary>
        public static Dictionary<string, Language> mapping = new Dictionary<string, Language>()
    {
        {"en" , Language.en_US },
        {"zhs" ,Language.zh_CN  },
        {"zht" ,Language.zh_TW  }
       
    };
    }
    public static class LanguageToNative
    {
        public static Dictionary<Language, string> mapping = new Dictionary<Language, string>()
    {
        {Language.en_US , "en" },
        {Language.zh_CN ,"zhs"  },
        {Language.zh_TW ,"zht"  }
       
    };
    }
}
