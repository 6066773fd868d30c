/*
 * Builds a form URL that carries device and app diagnostics as query parameters. The OS name and
 * the device model each go into their own entry. The third entry gets a brace-delimited
 * "key":value summary built in Utility's string builder: version and first-play data, clear count,
 * a remote setting, active product names, trial data, volumes, timestamps, the passed upload id
 * and pass, and the visual level. The stored IAP log text follows the summary directly, and the
 * whole is escaped once with Uri.EscapeDataString.
 */
using System.Collections.Generic;
using UnityEngine;

public class ModelSendFormData
{
    //送信先
    private static readonly string _urlPrefix = "https://docs.google.com/forms/d/e/FORM_ID_PLACEHOLDER/viewform?usp=pp_url";
    //Entry
    private static readonly string _urlEntryOsInfoPrefix = "&entry.485428648=";
    private static readonly string _urlEntryHardwareInfoPrefix = "&entry.2136386208=";
    private static readonly string _urlEntrySystemInfoPrefix = "&entry.1605861904=";

    //コンストラクタ
    public ModelSendFormData()
    {
    }

    public static string GetFormUrl(string dataUploadId,string dataUploadPass)
    {
        string result = _urlPrefix;
        // Each value is URL-escaped before it is concatenated, so spaces or symbols in the OS or
        // model text do not break the query.
        result += _urlEntryOsInfoPrefix + WWW.EscapeURL(SystemInfo.operatingSystem);
        result += _urlEntryHardwareInfoPrefix + WWW.EscapeURL(SystemInfo.deviceModel);

        Utility.ResetStringBuilder();
        Utility.AppendStringBuilder("{ ");

        CtrlSaveData saveData = CtrlSaveData.GetInstance();

        Utility.AppendStringBuilder("\"Ve\":");
        Utility.AppendStringBuilder(version.bundleversion);
        Utility.AppendStringBuilder(", ");
        Utility.AppendStringBuilder("\"FiVe\":");
        Utility.AppendStringBuilder(saveData.LoadFirstPlayVersionNo());
        Utility.AppendStringBuilder(", ");
        Utility.AppendStringBuilder("\"FiDa\":");
        Utility.AppendStringBuilder(saveData.LoadFirstPlayDateTime());
        Utility.AppendStringBuilder(", ");

        Utility.AppendStringBuilder("\"SNum\":");
        Utility.AppendStringBuilder(saveData.LoadStageClearCount().ToString());
        Utility.AppendStringBuilder(", ");

        Utility.AppendStringBuilder("\"ExamFree\":");
        Utility.AppendStringBuilder(CtrlRemoteConfig.GetInstance().ExamFreeFirstDateEnable().ToString());
        Utility.AppendStringBuilder(", ");

        Utility.AppendStringBuilder("\"Item\": [");
        List<string> validProductList = CtrlIap.GetInstance().GetActiveProductNames();
        // Every product name is followed by a comma, so names a and b give "Item": [a,b,], and an
        // empty list gives "Item": [], .
        foreach (string item in validProductList)
        {
            Utility.AppendStringBuilder("");
            Utility.AppendStringBuilder(item);
            Utility.AppendStringBuilder(",");
        }
        Utility.AppendStringBuilder("], ");

        Utility.AppendStringBuilder("\"Tri\":");
        Utility.AppendStringBuilder(saveData.LoadTrialSubscription().ToString());
        Utility.AppendStringBuilder(", ");

        Utility.AppendStringBuilder("\"TriDa\":");
        Utility.AppendStringBuilder(saveData.LoadTrialSubscriptionDateTime().ToString());
        Utility.AppendStringBuilder(", ");

        Utility.AppendStringBuilder("\"VolBSV\":");
        Utility.AppendStringBuilder(saveData.LoadVolumeBgm().ToString());
        // The three volumes share one key as slash-separated values; values whose text is 1, 0.5
        // and 0 give "VolBSV":1/0.5/0.
        Utility.AppendStringBuilder("/");
        Utility.AppendStringBuilder(saveData.LoadVolumeSe().ToString());
        Utility.AppendStringBuilder("/");
        Utility.AppendStringBuilder(saveData.LoadVolumeVoice().ToString());
        Utility.AppendStringBuilder(", ");

        Utility.AppendStringBuilder("\"Emopa\":");
        Utility.AppendStringBuilder(saveData.LoadCheckEmoparDateTime().ToString());
        Utility.AppendStringBuilder(", ");
        Utility.AppendStringBuilder("\"ExDa\":");
        Utility.AppendStringBuilder(saveData.LoadLastRunExamStageDateTime().ToString());
        Utility.AppendStringBuilder(", ");

        Utility.AppendStringBuilder("\"Id\":");
        Utility.AppendStringBuilder(dataUploadId);
        Utility.AppendStringBuilder(", ");
        Utility.AppendStringBuilder("\"Pa\":");
        Utility.AppendStringBuilder(dataUploadPass);
        Utility.AppendStringBuilder(", ");

        Utility.AppendStringBuilder("\"ViLv\":");
        Utility.AppendStringBuilder(saveData.LoadVisualLevel().ToString());

        // No separator comes before the closing brace because ViLv is the last key, and the stored
        // IAP log string is appended right after the brace.
        Utility.AppendStringBuilder("} ");

        Utility.AppendStringBuilder(saveData.LoadModelLogIap());

        // The summary and the log are escaped together in one pass, so their braces, quotes,
        // slashes and spaces are percent-encoded inside the entry value.
        result += _urlEntrySystemInfoPrefix + System.Uri.EscapeDataString(Utility.GetStringBuilder());

        return result;
    }
}
