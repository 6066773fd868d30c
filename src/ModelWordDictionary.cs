/*
 * Turns a word into a lookup URL for a chosen reference site. The word's spaces become %20 and the
 * result is appended to a per-site prefix. A site value with no case falls back to the Goo prefix
 * and saves 0 as the chosen site, so the stored setting matches the URL that was returned.
 */
using UnityEngine;

public class ModelWordDictionary
{
    //辞書・用例 URL
    private static readonly string _urlDictPrefixGoo = "http://m.iciba.com/";
    private static readonly string _urlExamplePostfixGoo = string.Empty;

    private static readonly string _urlDictPrefixWeblio = "http://m.youdao.com/dict?le=eng&q=";
    private static readonly string _urlExamplePrefixWeblio = "https://translate.google.cn/#view=home&op=translate&sl=auto&tl=zh-CN&text=";
    private static readonly string _urlDictPrefixAlc = "https://eow.alc.co.jp/sp/search.html?q=";
    private static readonly string _urlDictPrefixOxford =  "https://www.oxfordlearnersdictionaries.com/definition/english/";
    private static readonly string _urlDictPrefixLongman = "https://www.ldoceonline.com/dictionary/";

    /// <summary>
    /// Max has no URL of its own, so passing it, or any cast value outside the listed sites, takes
    /// the default branch.
    /// </summary>
    public enum EDictionarySite
    {
        Goo,
        Weblio,
        alc,
        Oxford, // 英辞郎から変更
        Longman,
        Max
    }


    //コンストラクタ
    public ModelWordDictionary()
    {
    }

    /// <summary>
    /// For example, "take off" with Weblio gives the Weblio dictionary prefix followed by
    /// take%20off.
    /// </summary>
    public static string GetWordDictionaryUrl(string word,EDictionarySite dictionarySite)
    {
        string tmpWord = ModelWordDictionary.EscapeWord(word);

        string result = string.Empty;
        switch (dictionarySite)
        {
            case EDictionarySite.Goo:
                result = _urlDictPrefixGoo + tmpWord;
                break;
            case EDictionarySite.Weblio:
                result = _urlDictPrefixWeblio + tmpWord;
                break;
            case EDictionarySite.alc:
                result = _urlDictPrefixAlc + tmpWord;
                break;
            case EDictionarySite.Oxford:
                result = _urlDictPrefixOxford + tmpWord;
                break;
            case EDictionarySite.Longman:
                result = _urlDictPrefixLongman + tmpWord;
                break;
            default:
                // Saves 0, the value of Goo, as the dictionary choice so that the stored setting
                // agrees with the fallback URL below.
                CtrlSaveData.GetInstance().SaveWordSiteDictionary(0);
                result = _urlDictPrefixGoo + tmpWord;
                break;
        }
        Debug.Log("[ms020] ModelWordDictionary GetWordDictionaryUrl dictionarySite:" + dictionarySite + " url:" + result);
        return result;
    }

    /// <summary>
    /// The int is cast to the enum without a range check. Only Goo and Weblio have example cases,
    /// so alc, Oxford, Longman, Max and out-of-range values all fall back to Goo and save 0 as the
    /// example site.
    /// </summary>
    public static string GetWordExampleUrl(string word,int siteType)
    {
        ModelWordDictionary.EDictionarySite dicSite = (ModelWordDictionary.EDictionarySite)siteType;

        string tmpWord = ModelWordDictionary.EscapeWord(word);

        string result = string.Empty;
        switch (dicSite)
        {
            case EDictionarySite.Goo:
                // _urlExamplePostfixGoo is empty, so the Goo example URL is the same as its
                // dictionary URL.
                result = _urlDictPrefixGoo + tmpWord + _urlExamplePostfixGoo;
                break;
            case EDictionarySite.Weblio:
                result = _urlExamplePrefixWeblio + tmpWord;
                break;
            default:
                CtrlSaveData.GetInstance().SaveWordSiteExample(0);
                result = _urlDictPrefixGoo + tmpWord + _urlExamplePostfixGoo;
                break;
        }
        Debug.Log("[ms020] ModelWordDictionary GetWordExampleUrl siteType:" + siteType+ " url:" + result);
        return result;
    }

    /// <summary>
    /// Only spaces are escaped and all other characters pass through as they are; a null word
    /// throws at Replace.
    /// </summary>
    public static string EscapeWord(string word)
    {
        return word.Replace(" ", "%20");
    }
}
