/*
 * Stores the app's settings, flags, counters, timestamps and stage records in one save file and
 * reads them back through typed Save and Load pairs. Each scalar is written with ES2 under a path
 * made of FILENAME, TAGCODE and a key name. It is also kept in one of four per-type dictionaries,
 * so after the first load a key is answered from memory, and a key with nothing stored is answered
 * with its default, which is then cached. CacheSaveData fills part of that cache at startup, while
 * arrays and stage records go straight to storage. The whole file can also be copied into
 * PlayerPrefs as Base64, restored from there, or replaced by a download.
 */
using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// Reached through GetInstance. The four caches are separate per type, so one key name used with
/// two value types would get two unrelated cache entries.
/// </summary>
public class CtrlSaveData : MonoBehaviour
{
    /// <summary>
    /// Base name of the save file under Application.persistentDataPath. FILENAME_AND_TAGCODE and
    /// the download coroutine's local path repeat this text literally, so a rename has to change
    /// them as well.
    /// </summary>
    public const string FILENAME = "saveData";
    public const string TAGCODE = "?tag=";
    /// <summary>
    /// Literal join of FILENAME and TAGCODE that prefixes every key. For the key "Notice" the
    /// resulting path is "saveData?tag=Notice".
    /// </summary>
    public const string FILENAME_AND_TAGCODE = "saveData?tag=";
    #region private member
    /// <summary>
    /// Singleton reference, filled lazily by GetInstance from GameSystem.
    /// </summary>
    static private CtrlSaveData _instance = null;
    /// <summary>
    /// Scratch buffer shared by _getCombineStr and _getFullPathFileName. Each call clears it before
    /// appending, so a result never carries text from an earlier call.
    /// </summary>
    private System.Text.StringBuilder _strBuilder = new System.Text.StringBuilder();
    /// <summary>
    /// In-memory copies keyed by the bare key name, without the file prefix. An entry exists once a
    /// key has been saved or loaded, even when the load fell back to its default, and from then on
    /// loads of that key skip storage.
    /// </summary>
    private System.Collections.Generic.Dictionary<string, bool> _cacheDictBool = new System.Collections.Generic.Dictionary<string, bool>();
    /// <summary>
    /// Same role for int keys. The dictionaries do not share entries, so the same name used as an
    /// int and as a string is cached twice, independently.
    /// </summary>
    private System.Collections.Generic.Dictionary<string, int> _cacheDictInt = new System.Collections.Generic.Dictionary<string, int>();
    private System.Collections.Generic.Dictionary<string, string> _cacheDictString = new System.Collections.Generic.Dictionary<string, string>();
    private System.Collections.Generic.Dictionary<string, float> _cacheDictFloat = new System.Collections.Generic.Dictionary<string, float>();
    #endregion

    #region public static method
    /// <summary>
    /// Returns the instance held by GameSystem, fetching it on first use and again whenever the
    /// stored reference is missing.
    /// </summary>
    static public CtrlSaveData GetInstance()
    {
        // Unity's bool conversion is false for a destroyed object as well as for null, so a
        // destroyed instance is looked up again.
        if (!_instance)
        {
            _instance = GameSystem.GetInstance().CtrlSaveData;
            if (null == _instance)
            {
            }
        }
        return _instance;
    }
    #endregion

    #region private method
    /// <summary>
    /// Joins two strings through the shared builder. With FILENAME_AND_TAGCODE and "VolumeSe" it
    /// returns "saveData?tag=VolumeSe".
    /// </summary>
    private string _getCombineStr(string s0, string s1)
    {
        // Setting Length to zero drops the previous text but keeps the buffer's capacity for
        // reuse.
        _strBuilder.Length = 0;
        _strBuilder.Append(s0);
        _strBuilder.Append(s1);
        return _strBuilder.ToString();
    }
    /// <summary>
    /// Builds the absolute path of the save file for the existence check in
    /// CheckExistLocalSaveDataFile. It is the same string GetSaveFileFullPath returns.
    /// </summary>
    private string _getFullPathFileName()
    {
        _strBuilder.Length = 0;
        _strBuilder.Append(Application.persistentDataPath);
        _strBuilder.Append("/");
        _strBuilder.Append(FILENAME);
        return _strBuilder.ToString();
    }

    /// <summary>
    /// Fills the caches by calling a fixed set of loaders, so each of these keys is held in memory,
    /// with its stored value or its default, before other code asks for it.
    /// LoadCheckOtherAppDateTime also writes its default on a first run, so calling this on a fresh
    /// install creates that entry in storage.
    /// </summary>
    public void CacheSaveData()
    {
        LoadPurchaseAdDisable();
        LoadPurchaseAllInPack();
        LoadPurchaseSubscription();
        LoadPurchaseRankingFreePass();
        LoadPurchaseSlowModeFreePass();
        LoadPurchaseUnlockAllStageFreePass();
        LoadViewMsgBoxCheckTts();
        LoadViewMsgBoxMenuPracticeInfo();
        LoadViewMsgBoxMenuCategoryInfo();
        LoadViewMsgBoxExamStageFirstPlay();
        LoadPlayAlphabetVoice();
        LoadWritingModeFirstPlay();
        LoadStageClearCount();
        LoadVolumeAd();
        LoadModelLogIap();
        LoadCheckOtherAppDateTime();
        LoadVisualLevel();
    }

    /// <summary>
    /// Insert or overwrite, which keeps exactly one cached value per key.
    /// </summary>
    private void _updateCacheDictBool(string key, bool value)
    {
        if (_cacheDictBool.ContainsKey(key))
        {
            _cacheDictBool[key] = value;
        }
        else
        {
            _cacheDictBool.Add(key, value);
        }
    }

    private bool _existCacheDictBool(string key)
    {
        return _cacheDictBool.ContainsKey(key);
    }

    /// <summary>
    /// The indexer throws KeyNotFoundException for an absent key, so callers check
    /// _existCacheDictBool first.
    /// </summary>
    private bool getCacheDictBool(string key)
    {
        return _cacheDictBool[key];
    }

    /// <summary>
    /// Writes storage first and then the cache, so the cache matches what was just written and
    /// later loads of this key do not read storage.
    /// </summary>
    private void _saveBool(string dataName, bool value)
    {
        string path = _getCombineStr(FILENAME_AND_TAGCODE, dataName);
        ES2.Save(value, path);
        _updateCacheDictBool(dataName, value);
    }
    /// <summary>
    /// Resolves in three steps: the cached value, else the default when storage has no entry, else
    /// the stored value. Both the default and the stored value are cached, so the first answer
    /// sticks for the session. For example, a missing key loaded once with default true and again
    /// with default false returns true both times.
    /// </summary>
    private bool _loadBool(string dataName, bool defaultValue)
    {
        if (_existCacheDictBool(dataName))
        {
            return getCacheDictBool(dataName);
        }

        string path = _getCombineStr(FILENAME_AND_TAGCODE, dataName);
        // A missing entry is not written to storage here; only the cache receives the default, so
        // the Exists checks on storage still report the key as absent.
        if (!ES2.Exists(path))
        {
            _updateCacheDictBool(dataName, defaultValue);
            return defaultValue;
        }

        bool value = ES2.Load<bool>(path);
        _updateCacheDictBool(dataName, value);
        return value;
    }


    /// <summary>
    /// Insert or overwrite for int keys, one cached value per key.
    /// </summary>
    private void _updateCacheDictInt(string key, int value)
    {
        if (_cacheDictInt.ContainsKey(key))
        {
            _cacheDictInt[key] = value;
        }
        else
        {
            _cacheDictInt.Add(key, value);
        }
    }

    private bool _existCacheDictInt(string key)
    {
        return _cacheDictInt.ContainsKey(key);
    }

    private int getCacheDictInt(string key)
    {
        return _cacheDictInt[key];
    }

    /// <summary>
    /// Same write-then-cache order as _saveBool, for int values.
    /// </summary>
    private void _saveInt(string dataName, int value)
    {
        string path = _getCombineStr(FILENAME_AND_TAGCODE, dataName);
        ES2.Save(value, path);
        _updateCacheDictInt(dataName, value);
    }
    /// <summary>
    /// Same three-step lookup as _loadBool, for int keys.
    /// </summary>
    private int _loadInt(string dataName, int defaultValue)
    {
        if (_existCacheDictInt(dataName))
        {
            return getCacheDictInt(dataName);
        }

        string path = _getCombineStr(FILENAME_AND_TAGCODE, dataName);
        if (!ES2.Exists(path))
        {
            _updateCacheDictInt(dataName, defaultValue);
            return defaultValue;
        }

        int value = ES2.Load<int>(path);
        _updateCacheDictInt(dataName, value);
        return value;
    }

    /// <summary>
    /// Insert or overwrite for string keys; a null value is stored in the dictionary as given.
    /// </summary>
    private void _updateCacheDictString(string key, string value)
    {
        if (_cacheDictString.ContainsKey(key))
        {
            _cacheDictString[key] = value;
        }
        else
        {
            _cacheDictString.Add(key, value);
        }
    }

    private bool _existCacheDictString(string key)
    {
        return _cacheDictString.ContainsKey(key);
    }

    private string getCacheDictString(string key)
    {
        return _cacheDictString[key];
    }

    /// <summary>
    /// Same write-then-cache order as _saveBool, for string values.
    /// </summary>
    private void _saveString(string dataName, string value)
    {
        string path = _getCombineStr(FILENAME_AND_TAGCODE, dataName);
        ES2.Save(value, path);
        _updateCacheDictString(dataName, value);
    }
    /// <summary>
    /// Same lookup for string keys. A caller that passes DateTime.Now.ToString() as the default
    /// gets the time of its first call back on every later call in the session, because that string
    /// is cached.
    /// </summary>
    private string _loadString(string dataName, string defaultValue)
    {
        if (_existCacheDictString(dataName))
        {
            return getCacheDictString(dataName);
        }
        
        string path = _getCombineStr(FILENAME_AND_TAGCODE, dataName);
        if (!ES2.Exists(path))
        {
            _updateCacheDictString(dataName, defaultValue);
            return defaultValue;
        }

        string value = ES2.Load<string>(path);
        _updateCacheDictString(dataName, value);
        return value;
    }

    private void _updateCacheDictFloat(string key, float value)
    {
        if (_cacheDictFloat.ContainsKey(key))
        {
            _cacheDictFloat[key] = value;
        }
        else
        {
            _cacheDictFloat.Add(key, value);
        }
    }

    private bool _existCacheDictFloat(string key)
    {
        return _cacheDictFloat.ContainsKey(key);
    }

    private float getCacheDictFloat(string key)
    {
        return _cacheDictFloat[key];
    }

    /// <summary>
    /// Same write-then-cache order as _saveBool, for float values.
    /// </summary>
    private void _saveFloat(string dataName, float value)
    {
        string path = _getCombineStr(FILENAME_AND_TAGCODE, dataName);
        ES2.Save(value, path);
        _updateCacheDictFloat(dataName, value);
    }
    /// <summary>
    /// Same three-step lookup, for float keys.
    /// </summary>
    private float _loadFloat(string dataName, float defaultValue)
    {
        if (_existCacheDictFloat(dataName))
        {
            return getCacheDictFloat(dataName);
        }

        string path = _getCombineStr(FILENAME_AND_TAGCODE, dataName);
        if (!ES2.Exists(path))
        {
            _updateCacheDictFloat(dataName, defaultValue);
            return defaultValue;
        }

        float value = ES2.Load<float>(path);
        _updateCacheDictFloat(dataName, value);
        return value;
    }

    #endregion

    #region public method

    /// <summary>
    /// Same path as _getFullPathFileName, built by string concatenation. The backup helpers use it
    /// as the file to read and to overwrite.
    /// </summary>
    public string GetSaveFileFullPath()
    {
        return Application.persistentDataPath + "/" + FILENAME;
    }

    /// <summary>
    /// Saves the current time before printing it, so the logged value is this launch's start time.
    /// </summary>
    void Start()
    {
        SaveLastRunDateTime();
        PrintLastRunDateTime();
    }

    /// <summary>
    /// DateTime.ToString uses the current culture's general format, which keeps whole seconds only.
    /// The loaders read the text back with DateTime.Parse under the current culture.
    /// </summary>
    public void SaveLastRunDateTime()
    {
        string key = "LastRunDateTime";
        DateTime dt = DateTime.Now;
        _saveString(key, dt.ToString());
    }

    /// <summary>
    /// Falls back to the current time when nothing is stored. DateTime.Parse throws FormatException
    /// if the stored text cannot be read under the current culture.
    /// </summary>
    public DateTime LoadLastRunDateTime()
    {
        string key = "LastRunDateTime";
        string valueDefault = DateTime.Now.ToString();
        string valueStr = _loadString(key, valueDefault);
        DateTime value = DateTime.Parse(valueStr);
        return value;
    }

    public string GetLastRunDateTimeStr()
    {
        // A fixed pattern with a four-digit year and a 24-hour clock, so the logged text does not
        // depend on the culture used for storage.
        return LoadLastRunDateTime().ToString("yyyy/MM/dd HH:mm:ss");
    }

    public void PrintLastRunDateTime()
    {
        Debug.Log("LastRunDateTime: " + GetLastRunDateTimeStr());
    }




    public void SaveDebugStageId(int value)
    {
        string key = "DebugStageId";
        _saveInt(key, value);
    }

    public int LoadDebugStageId()
    {
        string key = "DebugStageId";
        int valueDefault = 0;
        return _loadInt(key, valueDefault);
    }

    /// <summary>
    /// The value is stored exactly as passed; no clamping or range check happens here or in the
    /// loader.
    /// </summary>
    public void SaveVolumeBgm(float value)
    {
        string key = "VolumeBgm";
        _saveFloat(key, value);
    }

    /// <summary>
    /// Defaults when nothing is stored are BGM 0.6, SE 0.8, voice 1, ad 0.3 and voice timing 0.
    /// </summary>
    public float LoadVolumeBgm()
    {
        string key = "VolumeBgm";
        float valueDefault = 0.6f;
        return _loadFloat(key, valueDefault);
    }

    public void SaveVolumeSe(float value)
    {
        string key = "VolumeSe";
        _saveFloat(key, value);
    }

    public float LoadVolumeSe()
    {
        string key = "VolumeSe";
        float valueDefault = 0.8f;
        return _loadFloat(key, valueDefault);
    }



    public void SaveVolumeVoice(float value)
    {
        string key = "VolumeVoice";
        _saveFloat(key, value);
    }

    public float LoadVolumeVoice()
    {
        string key = "VolumeVoice";
        float valueDefault = 1f;
        return _loadFloat(key, valueDefault);
    }

    public void SaveTimingVoice(float value)
    {
        string key = "TimingVoice";
        _saveFloat(key, value);
    }

    public float LoadTimingVoice()
    {
        string key = "TimingVoice";
        float valueDefault = 0f;
        return _loadFloat(key, valueDefault);
    }

    public void SaveDucking(bool value)
    {
        string key = "Ducking";
        _saveBool(key, value);
    }

    /// <summary>
    /// Defaults to true, as do most of the display and sound toggles below, until a value is saved.
    /// </summary>
    public bool LoadDucking()
    {
        string key = "Ducking";
        bool valueDefault = true;
        return _loadBool(key, valueDefault);
    }





    public void SavePlayAlphabetVoice(bool value)
    {
        string key = "PlayAlphabetVoice";
        _saveBool(key, value);
    }

    public bool LoadPlayAlphabetVoice()
    {
        string key = "PlayAlphabetVoice";
        bool valueDefault = true;
        return _loadBool(key, valueDefault);
    }




    public void SaveVolumeAd(float value)
    {
        string key = "VolumeAd";
        _saveFloat(key, value);
    }

    public float LoadVolumeAd()
    {
        string key = "VolumeAd";
        float valueDefault = 0.3f;
        return _loadFloat(key, valueDefault);
    }

    public void SaveBgmId(int value)
    {
        string key = "BgmId";
        _saveInt(key, value);
    }


    /// <summary>
    /// Whenever the stored play count is 0, returns -1 and also saves -1, ignoring any saved BgmId.
    /// The stored BgmId (default 0) is returned only after AddPlayBgmCount has raised the count.
    /// </summary>
    public int LoadBgmId()
    {
        string key = "BgmId";
        int valueDefault = 0;
        // With no PlayBgmCount entry the count defaults to 0, so on a fresh install the first call
        // writes BgmId = -1.
        if (LoadPlayBgmCount() == 0)
        {
            SaveBgmId(-1);
            return -1;
        }
        return _loadInt(key, valueDefault);
    }

    /// <summary>
    /// Read, increment, write on PlayBgmCount. With nothing stored it goes from the default 0 to 1,
    /// after which LoadBgmId stops forcing -1.
    /// </summary>
    public void AddPlayBgmCount()
    {
        int playBgmCount = LoadPlayBgmCount();
        playBgmCount += 1;
        SavePlayBgmCount(playBgmCount);
    }

    public void SavePlayBgmCount(int value)
    {
        string key = "PlayBgmCount";
        _saveInt(key, value);
    }


    public int LoadPlayBgmCount()
    {
        string key = "PlayBgmCount";
        int valueDefault = 0;
        return _loadInt(key, valueDefault);
    }

    public void SaveNotice(bool value)
    {
        string key = "Notice";
        _saveBool(key, value);
    }


    public bool LoadNotice()
    {
        string key = "Notice";
        bool valueDefault = true;
        return _loadBool(key, valueDefault);
    }



    public void SaveRequestNoticeRegister(bool value)
    {
        string key = "RequestNoticeRegister";
        _saveBool(key, value);
    }

    public bool LoadRequestNoticeRegister()
    {
        string key = "RequestNoticeRegister";
        bool valueDefault = true;
        return _loadBool(key, valueDefault);
    }

    public void SaveVisualLevel(int value)
    {
        string key = "VisualLevel";
        _saveInt(key, value);
    }


    /// <summary>
    /// Defaults to 2 when no level has been saved.
    /// </summary>
    public int LoadVisualLevel()
    {
        string key = "VisualLevel";
        int valueDefault = 2;
        return _loadInt(key, valueDefault);
    }

    public void SaveBloom(bool value)
    {
        string key = "Bloom";
        _saveBool(key, value);
    }

    public bool LoadBloom()
    {
        string key = "Bloom";
        bool valueDefault = true;
        return _loadBool(key, valueDefault);
    }

    public void SaveBlur(bool value)
    {
        string key = "Blur";
        _saveBool(key, value);
    }

    public bool LoadBlur()
    {
        string key = "Blur";
        bool valueDefault = true;
        return _loadBool(key, valueDefault);
    }

    public void SaveParticle(bool value)
    {
        string key = "Particle";
        _saveBool(key, value);
    }

    public bool LoadParticle()
    {
        string key = "Particle";
        bool valueDefault = true;
        return _loadBool(key, valueDefault);
    }

    public void SaveUiEffect(bool value)
    {
        string key = "UiEffect";
        _saveBool(key, value);
    }

    public bool LoadUiEffect()
    {
        string key = "UiEffect";
        bool valueDefault = true;
        return _loadBool(key, valueDefault);
    }

    public void SaveBreakScreen(bool value)
    {
        string key = "BreakScreen";
        _saveBool(key, value);
    }

    public bool LoadBreakScreen()
    {
        string key = "BreakScreen";
        bool valueDefault = true;
        return _loadBool(key, valueDefault);
    }

    public void SaveBreakWord(bool value)
    {
        string key = "BreakWord";
        _saveBool(key, value);
    }

    public bool LoadBreakWord()
    {
        string key = "BreakWord";
        bool valueDefault = true;
        return _loadBool(key, valueDefault);
    }


    public void SaveVisibleMoon(bool value)
    {
        string key = "VisibleMoon";
        _saveBool(key, value);
    }

    public bool LoadVisibleMoon()
    {
        string key = "VisibleMoon";
        bool valueDefault = true;
        return _loadBool(key, valueDefault);
    }


    public void SaveBrightnessLevel(int value)
    {
        string key = "BrightnessLevel";
        _saveInt(key, value);
    }


    /// <summary>
    /// The default is fetched from CtrlScreen on every call, even when the value is already cached,
    /// so CtrlScreen.GetInstance must be usable whenever this runs.
    /// </summary>
    public int LoadBrightnessLevel()
    {
        string key = "BrightnessLevel";
        int valueDefault = CtrlScreen.GetInstance().GetMaxBrightnessLevel();
        return _loadInt(key, valueDefault);
    }



    public void SaveGrayScale(bool value)
    {
        string key = "GrayScale";
        _saveBool(key, value);
    }

    public bool LoadGrayScale()
    {
        string key = "GrayScale";
        bool valueDefault = false;
        return _loadBool(key, valueDefault);
    }



    public void SaveScreenColor(int value)
    {
        string key = "ScreenColor";
        _saveInt(key, value);
    }


    public int LoadScreenColor()
    {
        string key = "ScreenColor";
        // The default is the White member of CtrlScreen.EScreenColor cast to int; saved values are
        // that enum's integer form.
        int valueDefault = (int)CtrlScreen.EScreenColor.White;
        return _loadInt(key, valueDefault);
    }


    public void SaveFirstPlayVersionNo(string versionNoStr)
    {
        string key = "FirstPlayVersionNo";
        _saveString(key, versionNoStr);
    }

    /// <summary>
    /// An empty string comes back when no version number has been saved.
    /// </summary>
    public string LoadFirstPlayVersionNo()
    {
        string key = "FirstPlayVersionNo";
        string valueDefault = string.Empty;
        return _loadString(key, valueDefault);
    }

    public void SaveFirstPlayDateTime()
    {
        string key = "FirstPlayDateTime";
        DateTime dt = DateTime.Now;
        _saveString(key, dt.ToString());
    }

    /// <summary>
    /// When nothing is stored, _loadString returns the default string itself, so the equality holds
    /// and the current time is saved. The first call therefore fixes the first-play time, and later
    /// calls get the cached value.
    /// </summary>
    public string LoadFirstPlayDateTime()
    {
        string key = "FirstPlayDateTime";
        string valueDefault = DateTime.Now.ToString();
        string valueStr = _loadString(key, valueDefault);
        if (valueDefault == valueStr)
        {
            SaveFirstPlayDateTime();
        }
        return valueStr;
    }

    /// <summary>
    /// Overwrites the first-play time with now shifted by addDate days through CtrlDateTime.AddDay.
    /// A negative value moves it into the past.
    /// </summary>
    public void DebugFirstPlayDateTime(int addDate)
    {
        string key = "FirstPlayDateTime";
        string valueStr = CtrlDateTime.GetInstance().AddDay(DateTime.Now, addDate).ToString();
        _saveString(key, valueStr);
    }


    /// <summary>
    /// Moves the next check to 30 days from now.
    /// </summary>
    public void UpdateCheckOtherAppDateTime()
    {
        string key = "CheckOtherAppDateTime";
        _saveString(key, addCheckOtherAppDateTime(30));
    }

    /// <summary>
    /// Moves the next check to 180 days from now.
    /// </summary>
    public void ClearCheckOtherAppDateTime()
    {
        string key = "CheckOtherAppDateTime";
        _saveString(key, addCheckOtherAppDateTime(180));
    }

    /// <summary>
    /// With nothing stored, the default is 7 days from now, and it is written on the first load so
    /// the deadline stays fixed instead of moving with each launch. For example, a first call on
    /// day D stores D+7, and later calls return D+7 from the cache or from storage.
    /// </summary>
    public DateTime LoadCheckOtherAppDateTime()
    {
        string key = "CheckOtherAppDateTime";
        string valueDefault = addCheckOtherAppDateTime(7);
        string valueStr = _loadString(key, valueDefault);
        if (valueDefault == valueStr)
        {
            _saveString(key, valueStr);
        }
        return DateTime.Parse(valueStr);
    }
    /// <summary>
    /// Formats now plus addDate days as a culture-formatted string, the form every
    /// CheckOtherAppDateTime writer stores.
    /// </summary>
    private string addCheckOtherAppDateTime(int addDate)
    {
        return CtrlDateTime.GetInstance().AddDay(DateTime.Now, addDate).ToString();
    }


    /// <summary>
    /// Stores a time one day before now, so the saved deadline is already in the past.
    /// </summary>
    public void DebugSaveCheckOtherAppDateTime()
    {
        string key = "CheckOtherAppDateTime";
        _saveString(key, addCheckOtherAppDateTime(-1));
    }


    public void SaveStageClearCount(int value)
    {
        string key = "StageClearCount";
        _saveInt(key, value);
    }

    /// <summary>
    /// Read, increment, write. Because the default is -1, the first call on a fresh install stores
    /// 0 and the next stores 1.
    /// </summary>
    public void AddSaveStageClearCount()
    {
        int value = LoadStageClearCount();
        SaveStageClearCount(value + 1);
    }


    /// <summary>
    /// Returns -1 until a count has been saved.
    /// </summary>
    public int LoadStageClearCount()
    {
        string key = "StageClearCount";
        int valueDefault = -1;
        return _loadInt(key, valueDefault);
    }



    public void SaveClearTutorial(bool value)
    {
        string key = "ClearTutorial";
        _saveBool(key, value);
    }

    public bool LoadClearTutorial()
    {
        string key = "ClearTutorial";
        bool valueDefault = false;
        return _loadBool(key, valueDefault);
    }





    /// <summary>
    /// The Save and AddSave methods with a V in their names write the ChangeXxx keys read by the
    /// matching LoadChangeXxx methods. Each counter starts at 0, and its AddSave method adds one
    /// per call.
    /// </summary>
    public void SaveVChangeBgmCount(int value)
    {
        string key = "ChangeBgmCount";
        _saveInt(key, value);
    }
    public void AddSaveVChangeBgmCount()
    {
        int value = LoadChangeBgmCount();
        SaveVChangeBgmCount(value + 1);
    }
    public int LoadChangeBgmCount()
    {
        string key = "ChangeBgmCount";
        int valueDefault = 0;
        return _loadInt(key, valueDefault);
    }

    public void SaveVChangeBgmVolumeCount(int value)
    {
        string key = "ChangeBgmVolumeCount";
        _saveInt(key, value);
    }
    public void AddSaveVChangeBgmVolumeCount()
    {
        int value = LoadChangeBgmVolumeCount();
        SaveVChangeBgmVolumeCount(value + 1);
    }
    public int LoadChangeBgmVolumeCount()
    {
        string key = "ChangeBgmVolumeCount";
        int valueDefault = 0;
        return _loadInt(key, valueDefault);
    }



    public void SaveVChangeSeVolumeCount(int value)
    {
        string key = "ChangeSeVolumeCount";
        _saveInt(key, value);
    }
    public void AddSaveVChangeSeVolumeCount()
    {
        int value = LoadChangeSeVolumeCount();
        SaveVChangeSeVolumeCount(value + 1);
    }
    public int LoadChangeSeVolumeCount()
    {
        string key = "ChangeSeVolumeCount";
        int valueDefault = 0;
        return _loadInt(key, valueDefault);
    }


    public void SaveVChangeVoiceVolumeCount(int value)
    {
        string key = "ChangeVoiceVolumeCount";
        _saveInt(key, value);
    }
    public void AddSaveVChangeVoiceVolumeCount()
    {
        int value = LoadChangeVoiceVolumeCount();
        SaveVChangeVoiceVolumeCount(value + 1);
    }
    public int LoadChangeVoiceVolumeCount()
    {
        string key = "ChangeVoiceVolumeCount";
        int valueDefault = 0;
        return _loadInt(key, valueDefault);
    }

    public void SaveVChangeGraphicLevelCount(int value)
    {
        string key = "ChangeGraphicLevelCount";
        _saveInt(key, value);
    }

    public void AddSaveVChangeGraphicLevelCount()
    {
        int value = LoadChangeGraphicLevelCount();
        SaveVChangeGraphicLevelCount(value + 1);
    }

    public int LoadChangeGraphicLevelCount()
    {
        string key = "ChangeGraphicLevelCount";
        int valueDefault = 0;
        return _loadInt(key, valueDefault);
    }

    public void SaveVChangeCustomGraphicViewCount(int value)
    {
        string key = "ChangeCustomGraphicViewCount";
        _saveInt(key, value);
    }

    public void AddSaveVChangeCustomGraphicViewCount()
    {
        int value = LoadChangeCustomGraphicViewCount();
        SaveVChangeCustomGraphicViewCount(value + 1);
    }

    public int LoadChangeCustomGraphicViewCount()
    {
        string key = "ChangeCustomGraphicViewCount";
        int valueDefault = 0;
        return _loadInt(key, valueDefault);
    }





    /// <summary>
    /// Starts at 0; AddSaveViewReviewCount raises it by one per call through a read and a write.
    /// </summary>
    public void SaveViewReviewCount(int value)
    {
        string key = "ViewReviewCount";
        _saveInt(key, value);
    }
    public void AddSaveViewReviewCount()
    {
        int value = LoadViewReviewCount();
        SaveViewReviewCount(value + 1);
    }
    public int LoadViewReviewCount()
    {
        string key = "ViewReviewCount";
        int valueDefault = 0;
        return _loadInt(key, valueDefault);
    }



    public void SaveViewMsgBoxMenuCategoryInfo(bool value)
    {
        string key = "ViewMsgBoxMenuCategoryInfo";
        _saveBool(key, value);
    }

    /// <summary>
    /// The message-box and first-play flags below default to false until saved, and once loaded
    /// they are answered from the cache.
    /// </summary>
    public bool LoadViewMsgBoxMenuCategoryInfo()
    {
        string key = "ViewMsgBoxMenuCategoryInfo";
        bool valueDefault = false;
        return _loadBool(key, valueDefault);
    }





    public void SaveViewMsgBoxMenuPracticeInfo(bool value)
    {
        string key = "ViewMsgBoxMenuPracticeInfo";
        _saveBool(key, value);
    }

    public bool LoadViewMsgBoxMenuPracticeInfo()
    {
        string key = "ViewMsgBoxMenuPracticeInfo";
        bool valueDefault = false;
        return _loadBool(key, valueDefault);
    }




    public void SaveViewMsgBoxExamStageFirstPlay(bool value)
    {
        string key = "ViewMsgBoxExamStageFirstPlay";
        _saveBool(key, value);
    }

    public bool LoadViewMsgBoxExamStageFirstPlay()
    {
        string key = "ViewMsgBoxExamStageFirstPlay";
        bool valueDefault = false;
        return _loadBool(key, valueDefault);
    }




    public void SaveWritingModeFirstPlay(bool value)
    {
        string key = "WritingModeFirstPlay";
        _saveBool(key, value);
    }

    public bool LoadWritingModeFirstPlay()
    {
        string key = "WritingModeFirstPlay";
        bool valueDefault = false;
        return _loadBool(key, valueDefault);
    }




    /// <summary>
    /// Stores now plus addHour hours, so callers can record a time ahead of or behind the present.
    /// For example, addHour 24 stores this time tomorrow.
    /// </summary>
    public void SaveWritingModeFirstPlayDateTime(int addHour)
    {
        string key = "WritingModeFirstPlayDateTime";
        DateTime dt = DateTime.Now;
        dt = dt.AddHours(addHour);
        _saveString(key, dt.ToString());
    }

    /// <summary>
    /// Checks storage directly, not the cache, so a value that LoadWritingModeFirstPlayDateTime
    /// only defaulted in memory still reports false.
    /// </summary>
    public bool IsExistWritingModeFirstPlayDateTime()
    {
        string key = "WritingModeFirstPlayDateTime";

        if (!ES2.Exists(_getCombineStr(FILENAME_AND_TAGCODE, key)))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// With nothing stored, the default is 240 hours (10 days) before now, and that string is
    /// cached for the session.
    /// </summary>
    public DateTime LoadWritingModeFirstPlayDateTime()
    {
        string key = "WritingModeFirstPlayDateTime";
        DateTime defaultDatetime = DateTime.Now;
        defaultDatetime = defaultDatetime.AddHours(-240);
        string valueDefault = defaultDatetime.ToString();
        string valueStr = _loadString(key, valueDefault);
        DateTime value = DateTime.Parse(valueStr);
        return value;
    }



    public void SaveViewMsgBoxCheckTts(bool value)
    {
        string key = "ViewMsgBoxCheckTts";
        _saveBool(key, value);
    }

    public bool LoadViewMsgBoxCheckTts()
    {
        string key = "ViewMsgBoxCheckTts";
        bool valueDefault = false;
        return _loadBool(key, valueDefault);
    }




    /// <summary>
    /// Same scheme as WritingModeFirstPlayDateTime: now plus addHour hours on save, and 240 hours
    /// before now as the load default.
    /// </summary>
    public void SaveCheckTtsDateTime(int addHour)
    {
        string key = "CheckTtsDateTime";
        DateTime dt = DateTime.Now;
        dt = dt.AddHours(addHour);
        _saveString(key, dt.ToString());
    }

    public DateTime LoadCheckTtsDateTime()
    {
        string key = "CheckTtsDateTime";
        DateTime defaultDatetime = DateTime.Now;
        defaultDatetime = defaultDatetime.AddHours(-240);
        string valueDefault = defaultDatetime.ToString();
        string valueStr = _loadString(key, valueDefault);
        DateTime value = DateTime.Parse(valueStr);
        return value;
    }



    /// <summary>
    /// Same scheme again for CheckEmoparDateTime, with the same 240-hour load default.
    /// </summary>
    public void SaveCheckEmoparDateTime(int addHour)
    {
        string key = "CheckEmoparDateTime";
        DateTime dt = DateTime.Now;
        dt = dt.AddHours(addHour);
        _saveString(key, dt.ToString());
    }

    public DateTime LoadCheckEmoparDateTime()
    {
        string key = "CheckEmoparDateTime";
        DateTime defaultDatetime = DateTime.Now;
        defaultDatetime = defaultDatetime.AddHours(-240);
        string valueDefault = defaultDatetime.ToString();
        string valueStr = _loadString(key, valueDefault);
        DateTime value = DateTime.Parse(valueStr);
        return value;
    }




    /// <summary>
    /// Writes one record through ES2UserType_StagePlayInfo on an ES2Writer created for FILENAME,
    /// which the using block disposes. LoadStagePlayInfos reads records back by position in the
    /// order stages, ranking, brush-up, so the sequence of writes has to follow that order.
    /// </summary>
    public void SaveStagePlayInfo(StagePlayInfo stagePlayInfo)
    {
        ES2UserType_StagePlayInfo info = new ES2UserType_StagePlayInfo();
        using (ES2Writer writer = ES2Writer.Create(FILENAME))
        {
            info.Write(stagePlayInfo, writer);
        }
    }
    /// <summary>
    /// Initializes every stage entry first and only then reads the file, so callers get initialized
    /// entries with their stage ids even when no save file exists. stagePlayInfos needs at least as
    /// many entries as CtrlQuestion's stages, or the indexing throws.
    /// </summary>
    public void LoadStagePlayInfos(StagePlayInfo[] stagePlayInfos, StagePlayInfo rankingStagePlayInfo, StagePlayInfo[] brushUpStagePlayInfos)
    {
        ES2UserType_StagePlayInfo info = new ES2UserType_StagePlayInfo();
        CtrlQuestion.QuestionStages questionStages = CtrlQuestion.GetInstance().Data;

        // Runs before the file check, so each slot gets InitStagePlayInfo and the stage id at the
        // same index in the question data.
        for (int i = 0; i < questionStages.stages.Length; i++)
        {
            StagePlayInfo playInfo = stagePlayInfos[i];
            CtrlQuestion.GetInstance().InitStagePlayInfo(playInfo);
            playInfo._stageId = questionStages.stages[i].stageId;
        }
        // Without the file, the initialized stage entries are the result, and the ranking and
        // brush-up entries are left as passed in.
        if (!CheckExistLocalSaveDataFile())
        {
            return;
        }

        // Each Read advances the reader by one record, so the loop order here is the file layout:
        // all stages, then one ranking record, then the brush-up records.
        using (ES2Reader reader = ES2Reader.Create(FILENAME))
        {
            for (int i = 0; i < questionStages.stages.Length; i++)
            {
                StagePlayInfo playInfo = stagePlayInfos[i];
                info.Read(reader, playInfo);
            }

            // Exactly one ranking record sits between the stage records and the brush-up records.
            info.Read(reader, rankingStagePlayInfo);

            for (int i = 0; i < brushUpStagePlayInfos.Length; i++)
            {
                StagePlayInfo playInfo = brushUpStagePlayInfos[i];
                info.Read(reader, playInfo);
            }
        }
    }

    /// <summary>
    /// Checks the file itself rather than a tagged key, and logs the full path when it is missing.
    /// </summary>
    public bool CheckExistLocalSaveDataFile()
    {
        string fullPath = _getFullPathFileName();
        if (System.IO.File.Exists(fullPath))
        {
            return true;
        }
        else
        {
            Debug.Log("file not found : " + fullPath);
            return false;
        }
    }


    public void SaveLastRunExamStageDateTime()
    {
        string key = "LastRunExamStageDateTime";
        DateTime dt = DateTime.Now;
        _saveString(key, dt.ToString());
    }

    /// <summary>
    /// Defaults to two days before now when nothing is stored, computed with CtrlDateTime.AddDay.
    /// </summary>
    public DateTime LoadLastRunExamStageDateTime()
    {
        string key = "LastRunExamStageDateTime";
        DateTime defaultDatetime = DateTime.Now;
        defaultDatetime = CtrlDateTime.GetInstance().AddDay(defaultDatetime, -2);
        string valueDefault = defaultDatetime.ToString();
        string valueStr = _loadString(key, valueDefault);
        DateTime value = DateTime.Parse(valueStr);
        return value;
    }

    /// <summary>
    /// Writes one day before now, one day later than the loader's two-day default.
    /// </summary>
    public void ResetLastRunExamStageDateTime()
    {
        string key = "LastRunExamStageDateTime";
        DateTime dt = DateTime.Now;
        dt = CtrlDateTime.GetInstance().AddDay(dt, -1);
        _saveString(key, dt.ToString());
    }


    public void SaveLastRunExamStageId(int value)
    {
        string key = "LastRunExamStageId";
        _saveInt(key, value);
    }

    public int LoadLastRunExamStageId()
    {
        string key = "LastRunExamStageId";
        int valueDefault = -1;
        return _loadInt(key, valueDefault);
    }


    public void SaveLastRunRankingStageDateTime()
    {
        string key = "LastRunRankingStageDateTime";
        DateTime dt = DateTime.Now;
        _saveString(key, dt.ToString());
    }

    /// <summary>
    /// Same two-day-back default as the exam stage time.
    /// </summary>
    public DateTime LoadLastRunRankingStageDateTime()
    {
        string key = "LastRunRankingStageDateTime";
        DateTime defaultDatetime = DateTime.Now;
        defaultDatetime = CtrlDateTime.GetInstance().AddDay(defaultDatetime, -2);
        string valueDefault = defaultDatetime.ToString();
        string valueStr = _loadString(key, valueDefault);
        DateTime value = DateTime.Parse(valueStr);
        return value;
    }

    /// <summary>
    /// Goes back two days, which matches this key's load default.
    /// </summary>
    public void ResetLastRunRankingStageDateTime()
    {
        string key = "LastRunRankingStageDateTime";
        DateTime dt = DateTime.Now;
        dt = CtrlDateTime.GetInstance().AddDay(dt, -2);
        _saveString(key, dt.ToString());
    }


    public void SaveLastRunBrushUpStageDateTime()
    {
        string key = "LastRunBrushUpStageDateTime";
        DateTime dt = DateTime.Now;
        _saveString(key, dt.ToString());
    }

    public DateTime LoadLastRunBrushUpStageDateTime()
    {
        string key = "LastRunBrushUpStageDateTime";
        DateTime defaultDatetime = DateTime.Now;
        defaultDatetime = CtrlDateTime.GetInstance().AddDay(defaultDatetime, -2);
        string valueDefault = defaultDatetime.ToString();
        string valueStr = _loadString(key, valueDefault);
        DateTime value = DateTime.Parse(valueStr);
        return value;
    }

    /// <summary>
    /// Goes back one day, like the exam stage reset.
    /// </summary>
    public void ResetLastRunBrushUpStageDateTime()
    {
        string key = "LastRunBrushUpStageDateTime";
        DateTime dt = DateTime.Now;
        dt = CtrlDateTime.GetInstance().AddDay(dt, -1);
        _saveString(key, dt.ToString());
    }

    /// <summary>
    /// Shifts the stored brush-up time by the given number of seconds. For example, a stored
    /// 10:00:00 with 30 becomes 10:00:30, and a negative count moves it back. With nothing stored,
    /// it starts from the two-days-back default.
    /// </summary>
    public void AddSecondLastRunBrushUpStageDateTime(int second)
    {
        string key = "LastRunBrushUpStageDateTime";
        DateTime dt = LoadLastRunBrushUpStageDateTime();
        dt = CtrlDateTime.GetInstance().AddSeconds(dt, second);
        _saveString(key, dt.ToString());
    }






    /// <summary>
    /// Saves the flag first. Only a true value also calls CtrlTTS.Android_OnCloseAD, so saving
    /// false never calls it.
    /// </summary>
    public void SavePurchaseAdDisable(bool value)
    {
        string key = "PurchaseAdDisable";
        _saveBool(key, value);

        if (value)
        {
            CtrlTTS.GetInstance().Android_OnCloseAD();
        }
    }

    public bool LoadPurchaseAdDisable()
    {
        string key = "PurchaseAdDisable";
        bool valueDefault = false;
        return _loadBool(key, valueDefault);
    }


    public void SavePurchaseAdDisableDateTime()
    {
        string key = "PurchaseAdDisableDateTime";
        DateTime dt = DateTime.Now;
        _saveString(key, dt.ToString());
    }

    /// <summary>
    /// Purchase time loaders default to the current time when nothing is stored, and that default
    /// stays cached for the rest of the session.
    /// </summary>
    public DateTime LoadPurchaseAdDisableDateTime()
    {
        string key = "PurchaseAdDisableDateTime";
        string valueDefault = DateTime.Now.ToString();
        string valueStr = _loadString(key, valueDefault);
        DateTime value = DateTime.Parse(valueStr);
        return value;
    }


    /// <summary>
    /// Each purchase has a bool flag (default false) and a separately stored time. Saving the flag
    /// does not save the time, so callers write both.
    /// </summary>
    public void SavePurchaseExamStageFreePass(bool value)
    {
        string key = "PurchaseExamStageFreePass";
        _saveBool(key, value);
    }

    public bool LoadPurchaseExamStageFreePass()
    {
        string key = "PurchaseExamStageFreePass";
        bool valueDefault = false;
        return _loadBool(key, valueDefault);
    }


    public void SavePurchaseExamStageFreePassDateTime()
    {
        string key = "PurchaseExamStageFreePassDateTime";
        DateTime dt = DateTime.Now;
        _saveString(key, dt.ToString());
    }

    public DateTime LoadPurchaseExamStageFreePassDateTime()
    {
        string key = "PurchaseExamStageFreePassDateTime";
        string valueDefault = DateTime.Now.ToString();
        string valueStr = _loadString(key, valueDefault);
        DateTime value = DateTime.Parse(valueStr);
        return value;
    }



    public void SavePurchaseRankingFreePass(bool value)
    {
        string key = "PurchaseRankingFreePass";
        _saveBool(key, value);
    }

    public bool LoadPurchaseRankingFreePass()
    {
        string key = "PurchaseRankingFreePass";
        bool valueDefault = false;
        return _loadBool(key, valueDefault);
    }


    public void SavePurchaseRankingFreePassDateTime()
    {
        string key = "PurchaseRankingFreePassDateTime";
        DateTime dt = DateTime.Now;
        _saveString(key, dt.ToString());
    }

    public DateTime LoadPurchaseRankingFreePassDateTime()
    {
        string key = "PurchaseRankingFreePassDateTime";
        string valueDefault = DateTime.Now.ToString();
        string valueStr = _loadString(key, valueDefault);
        DateTime value = DateTime.Parse(valueStr);
        return value;
    }






    public void SavePurchaseSlowModeFreePass(bool value)
    {
        string key = "PurchaseSlowModeFreePass";
        _saveBool(key, value);
    }

    public bool LoadPurchaseSlowModeFreePass()
    {
        string key = "PurchaseSlowModeFreePass";
        bool valueDefault = false;
        return _loadBool(key, valueDefault);
    }


    public void SavePurchaseSlowModeFreePassDateTime()
    {
        string key = "PurchaseSlowModeFreePassDateTime";
        DateTime dt = DateTime.Now;
        _saveString(key, dt.ToString());
    }

    public DateTime LoadPurchaseSlowModeFreePassDateTime()
    {
        string key = "PurchaseSlowModeFreePassDateTime";
        string valueDefault = DateTime.Now.ToString();
        string valueStr = _loadString(key, valueDefault);
        DateTime value = DateTime.Parse(valueStr);
        return value;
    }







    public void SavePurchaseUnlockAllStageFreePass(bool value)
    {
        string key = "PurchaseUnlockAllStageFreePass";
        _saveBool(key, value);
    }

    public bool LoadPurchaseUnlockAllStageFreePass()
    {
        string key = "PurchaseUnlockAllStageFreePass";
        bool valueDefault = false;
        return _loadBool(key, valueDefault);
    }


    public void SavePurchaseUnlockAllStageFreePassDateTime()
    {
        string key = "PurchaseUnlockAllStageFreePassDateTime";
        DateTime dt = DateTime.Now;
        _saveString(key, dt.ToString());
    }

    public DateTime LoadPurchaseUnlockAllStageFreePassDateTime()
    {
        string key = "PurchaseUnlockAllStageFreePassDateTime";
        string valueDefault = DateTime.Now.ToString();
        string valueStr = _loadString(key, valueDefault);
        DateTime value = DateTime.Parse(valueStr);
        return value;
    }



    public void SavePurchaseBrushUpStageFreePass(bool value)
    {
        string key = "PurchaseBrushUpStageFreePass";
        _saveBool(key, value);
    }

    public bool LoadPurchaseBrushUpStageFreePass()
    {
        string key = "PurchaseBrushUpStageFreePass";
        bool valueDefault = false;
        return _loadBool(key, valueDefault);
    }


    public void SavePurchaseBrushUpStageFreePassDateTime()
    {
        string key = "PurchaseBrushUpStageFreePassDateTime";
        DateTime dt = DateTime.Now;
        _saveString(key, dt.ToString());
    }

    public DateTime LoadPurchaseBrushUpStageFreePassDateTime()
    {
        string key = "PurchaseBrushUpStageFreePassDateTime";
        string valueDefault = DateTime.Now.ToString();
        string valueStr = _loadString(key, valueDefault);
        DateTime value = DateTime.Parse(valueStr);
        return value;
    }




    public void SavePurchaseScreenColorFreePass(bool value)
    {
        string key = "PurchaseScreenColorFreePass";
        _saveBool(key, value);
    }

    public bool LoadPurchaseScreenColorFreePass()
    {
        string key = "PurchaseScreenColorFreePass";
        bool valueDefault = false;
        return _loadBool(key, valueDefault);
    }


    public void SavePurchaseScreenColorFreePassDateTime()
    {
        string key = "PurchaseScreenColorFreePassDateTime";
        DateTime dt = DateTime.Now;
        _saveString(key, dt.ToString());
    }

    public DateTime LoadPurchaseScreenColorFreePassDateTime()
    {
        string key = "PurchaseScreenColorFreePassDateTime";
        string valueDefault = DateTime.Now.ToString();
        string valueStr = _loadString(key, valueDefault);
        DateTime value = DateTime.Parse(valueStr);
        return value;
    }



    public void SavePurchaseAllInPack(bool value)
    {
        string key = "PurchaseAllInPack";
        _saveBool(key, value);
    }

    public bool LoadPurchaseAllInPack()
    {
        string key = "PurchaseAllInPack";
        bool valueDefault = false;
        return _loadBool(key, valueDefault);
    }


    public void SavePurchaseAllInPackDateTime()
    {
        string key = "PurchaseAllInPackDateTime";
        DateTime dt = DateTime.Now;
        _saveString(key, dt.ToString());
    }

    public DateTime LoadPurchaseAllInPackDateTime()
    {
        string key = "PurchaseAllInPackDateTime";
        string valueDefault = DateTime.Now.ToString();
        string valueStr = _loadString(key, valueDefault);
        DateTime value = DateTime.Parse(valueStr);
        return value;
    }




    public void SavePurchaseSubscription(bool value)
    {
        string key = "PurchaseSubscription";
        _saveBool(key, value);
    }

    public bool LoadPurchaseSubscription()
    {
        string key = "PurchaseSubscription";
        bool valueDefault = false;
        return _loadBool(key, valueDefault);
    }


    public void SavePurchaseSubscriptionDateTime()
    {
        string key = "PurchaseSubscriptionDateTime";
        DateTime dt = DateTime.Now;
        _saveString(key, dt.ToString());
    }

    public DateTime LoadPurchaseSubscriptionDateTime()
    {
        string key = "PurchaseSubscriptionDateTime";
        string valueDefault = DateTime.Now.ToString();
        string valueStr = _loadString(key, valueDefault);
        DateTime value = DateTime.Parse(valueStr);
        return value;
    }




    /// <summary>
    /// Same flag-and-time pair as the purchases, with the flag defaulting to false.
    /// </summary>
    public void SaveTrialSubscription(bool value)
    {
        string key = "TrialSubscription";
        _saveBool(key, value);
    }

    public bool LoadTrialSubscription()
    {
        string key = "TrialSubscription";
        bool valueDefault = false;
        return _loadBool(key, valueDefault);
    }


    public void SaveTrialSubscriptionDateTime()
    {
        string key = "TrialSubscriptionDateTime";
        DateTime dt = DateTime.Now;
        _saveString(key, dt.ToString());
    }

    public DateTime LoadTrialSubscriptionDateTime()
    {
        string key = "TrialSubscriptionDateTime";
        string valueDefault = DateTime.Now.ToString();
        string valueStr = _loadString(key, valueDefault);
        DateTime value = DateTime.Parse(valueStr);
        return value;
    }





    /// <summary>
    /// Free-form string, empty until saved.
    /// </summary>
    public void SaveModelLogIap(string value)
    {
        string key = "ModelLogIap";
        _saveString(key, value);
    }

    public string LoadModelLogIap()
    {
        string key = "ModelLogIap";
        string valueDefault = string.Empty;
        return _loadString(key, valueDefault);
    }



    public void SaveAutoResolution(bool value)
    {
        string key = "AutoResolution";
        _saveBool(key, value);
    }

    /// <summary>
    /// Defaults to true until a value is saved.
    /// </summary>
    public bool LoadAutoResolution()
    {
        string key = "AutoResolution";
        bool valueDefault = true;
        return _loadBool(key, valueDefault);
    }






    public void SaveTargetFps(int value)
    {
        string key = "TargetFps";
        _saveInt(key, value);
    }


    /// <summary>
    /// Defaults to 60 when nothing is saved.
    /// </summary>
    public int LoadTargetFps()
    {
        string key = "TargetFps";
        int valueDefault = 60;
        return _loadInt(key, valueDefault);
    }




    public void SaveTipsIndex(int value)
    {
        string key = "TipsIndex";
        _saveInt(key, value);
    }


    public int LoadTipsIndex()
    {
        string key = "TipsIndex";
        int valueDefault = 0;
        return _loadInt(key, valueDefault);
    }




    /// <summary>
    /// Stores now shifted by addHour hours; the loader below defaults to now.
    /// </summary>
    public void SaveReviewRequestDateTime(int addHour)
    {
        string key = "ReviewRequestDateTime";
        DateTime dt = DateTime.Now;
        dt = dt.AddHours(addHour);
        _saveString(key, dt.ToString());
    }

    public DateTime LoadReviewRequestDateTime()
    {
        string key = "ReviewRequestDateTime";
        string valueDefault = DateTime.Now.ToString();
        string valueStr = _loadString(key, valueDefault);
        DateTime value = DateTime.Parse(valueStr);
        return value;
    }




    /// <summary>
    /// Arrays go straight to storage with no cache entry, so each load reads storage again.
    /// </summary>
    public void SaveInformationHistory(bool[] value)
    {
        string key = "InformationHistory";
        ES2.Save(value, _getCombineStr(FILENAME_AND_TAGCODE, key));
    }

    /// <summary>
    /// Returns null, not an empty array, when nothing is stored, unlike the word history loaders
    /// further down.
    /// </summary>
    public bool[] LoadInformationHistory()
    {
        string key = "InformationHistory";
        if (!ES2.Exists(_getCombineStr(FILENAME_AND_TAGCODE, key)))
        {
            return null;
        }
        bool[] value = ES2.LoadArray<bool>(_getCombineStr(FILENAME_AND_TAGCODE, key));
        return value;
    }

    /// <summary>
    /// Saves back a copy without the last element, so [true,false,true] becomes [true,false]. It
    /// does nothing when no history is stored.
    /// </summary>
    public void DebugSaveInformationHistoryLastUnread()
    {
        bool[] boolArray = LoadInformationHistory();
        if (null == boolArray) { return; }
        int newLength = boolArray.Length - 1;
        bool[] newBoolArray = new bool[newLength];

        for (int i = 0; i < newLength; i++)
        {
            newBoolArray[i] = boolArray[i];
        }

        SaveInformationHistory(newBoolArray);
    }

    /// <summary>
    /// The stored key is also the fallback value of LoadLeadersName.
    /// </summary>
    public void SaveLeadersKey(string value)
    {
        string key = "LeadersKey";
        _saveString(key, value);
    }
    public string LoadLeadersKey()
    {
        string key = "LeadersKey";
        string valueDefault = string.Empty;
        return _loadString(key, valueDefault);
    }

    /// <summary>
    /// The entry's key is the player id from CtrlTTS as a string, so each player id gets its own
    /// stored name in the string cache.
    /// </summary>
    public void SaveLeadersName(string value)
    {
        string idStr = CtrlTTS.GetInstance().GetPlayerId.ToString();
        _saveString(idStr, value);
    }
    /// <summary>
    /// Falls back to the stored LeadersKey, or an empty string, when no name is saved under this
    /// player id. That fallback is then cached under the id key.
    /// </summary>
    public string LoadLeadersName()
    {
        string idStr = CtrlTTS.GetInstance().GetPlayerId.ToString();
        string valueDefault = LoadLeadersKey();
        return _loadString(idStr, valueDefault);
    }




    public void SaveWordSpeed(float value)
    {
        string key = "WordSpeed";
        _saveFloat(key, value);
    }

    /// <summary>
    /// Defaults to 1 when nothing is stored.
    /// </summary>
    public float LoadWordSpeed()
    {
        string key = "WordSpeed";
        float valueDefault = 1f;
        return _loadFloat(key, valueDefault);
    }

    public void SaveLastChangeWordSpeedDateTime()
    {
        string key = "LastChangeWordSpeedDateTime";
        DateTime dt = DateTime.Now;
        _saveString(key, dt.ToString());
    }

    /// <summary>
    /// An empty string marks absence. On that path the reset writes two days before now, which also
    /// places that string in the cache, so the recursive call finds a non-empty value and returns
    /// after one extra level.
    /// </summary>
    public DateTime LoadLastChangeWordSpeedDateTime()
    {
        string key = "LastChangeWordSpeedDateTime";
        string valueDefault = string.Empty;
        string valueStr = _loadString(key, valueDefault);
        if (string.Empty == valueStr)
        {
            ResetLastChangeWordSpeedDateTime();
            return LoadLastChangeWordSpeedDateTime();
        }

        DateTime value = DateTime.Parse(valueStr);
        return value;
    }

    /// <summary>
    /// Writes two days before now, which is also the value LoadLastChangeWordSpeedDateTime settles
    /// on the first time.
    /// </summary>
    public void ResetLastChangeWordSpeedDateTime()
    {
        string key = "LastChangeWordSpeedDateTime";

        DateTime defaultDatetime = DateTime.Now;
        defaultDatetime = CtrlDateTime.GetInstance().AddDay(defaultDatetime, -2);
        _saveString(key, defaultDatetime.ToString());
    }

    /// <summary>
    /// Checks storage, not the cache, so it stays false until a time has actually been written.
    /// </summary>
    public bool IsExistsLastChangeWordSpeedDateTime()
    {
        string key = "LastChangeWordSpeedDateTime";

        if (!ES2.Exists(_getCombineStr(FILENAME_AND_TAGCODE, key)))
        {
            return false;
        }
        return true;
    }

    public void SaveEnableMovieAd(bool value)
    {
        string key = "EnableMovieAd";
        _saveBool(key, value);
    }

    public bool LoadEnableMovieAd()
    {
        string key = "EnableMovieAd";
        bool valueDefault = false;
        return _loadBool(key, valueDefault);
    }

    /// <summary>
    /// Lets callers tell a saved false apart from no value, since LoadEnableMovieAd returns false
    /// in both cases.
    /// </summary>
    public bool IsExistsEnableMovieAd()
    {
        string key = "EnableMovieAd";

        if (!ES2.Exists(_getCombineStr(FILENAME_AND_TAGCODE, key)))
        {
            return false;
        }
        return true;
    }

    public void SaveViewUnitsSortOrder(int value)
    {
        string key = "ViewUnitsSortOrder";
        _saveInt(key, value);
    }

    public int LoadViewUnitsSortOrder()
    {
        string key = "ViewUnitsSortOrder";
        int valueDefault = 0;
        return _loadInt(key, valueDefault);
    }

    public void SaveMenuResultViewUnitsSortOrder(int value)
    {
        string key = "MenuResultViewUnitsSortOrder";
        _saveInt(key, value);
    }

    /// <summary>
    /// Defaults to 6 when nothing is stored, where LoadViewUnitsSortOrder defaults to 0.
    /// </summary>
    public int LoadMenuResultViewUnitsSortOrder()
    {
        string key = "MenuResultViewUnitsSortOrder";
        int valueDefault = 6;
        return _loadInt(key, valueDefault);
    }





    public void SaveIconVoice(bool value)
    {
        string key = "IconVoice";
        _saveBool(key, value);
    }

    public bool LoadIconVoice()
    {
        string key = "IconVoice";
        bool valueDefault = true;
        return _loadBool(key, valueDefault);
    }








    public void SaveAutoCheckWordAdd(bool value)
    {
        string key = "AutoCheckWordAdd";
        _saveBool(key, value);
    }

    public bool LoadAutoCheckWordAdd()
    {
        string key = "AutoCheckWordAdd";
        bool valueDefault = true;
        return _loadBool(key, valueDefault);
    }




    public void SaveAutoCheckWordDel(bool value)
    {
        string key = "AutoCheckWordDel";
        _saveBool(key, value);
    }

    public bool LoadAutoCheckWordDel()
    {
        string key = "AutoCheckWordDel";
        bool valueDefault = true;
        return _loadBool(key, valueDefault);
    }


    public void SaveWordSiteDictionary(int value)
    {
        string key = "WordSiteDictionary";
        _saveInt(key, value);
    }

    /// <summary>
    /// Both site selections default to 1.
    /// </summary>
    public int LoadWordSiteDictionary()
    {
        string key = "WordSiteDictionary";
        int valueDefault = 1;
        return _loadInt(key, valueDefault);
    }

    public void SaveWordSiteExample(int value)
    {
        string key = "WordSiteExample";
        _saveInt(key, value);
    }

    public int LoadWordSiteExample()
    {
        string key = "WordSiteExample";
        int valueDefault = 1;
        return _loadInt(key, valueDefault);
    }




    public void SaveFirstSiteDictionary(bool value)
    {
        string key = "FirstSiteDictionary";
        _saveBool(key, value);
    }

    public bool LoadFirstSiteDictionary()
    {
        string key = "FirstSiteDictionary";
        bool valueDefault = false;
        return _loadBool(key, valueDefault);
    }






    /// <summary>
    /// Takes the restore path only when the tutorial flag is not set but PlayerPrefs still holds
    /// the persistentDataPath written by SetBackupSaveData. SetBackupSaveData writes only after the
    /// tutorial is cleared, so that combination means the save file no longer holds the flag.
    /// </summary>
    public void CheckSaveDataEnv()
    {
        Debug.Log("CtrlSaveData CheckSaveDataEnv : Start");
        // With the tutorial flag set, nothing is restored.
        if (LoadClearTutorial())
        {
            return;
        }

        // An empty value means no backup was ever made, as on a fresh install.
        string lastSaveDataBackupPath = PlayerPrefs.GetString("persistentDataPath", string.Empty);
        if (string.Empty == lastSaveDataBackupPath)
        {
            return;
        }

        Debug.LogWarning("CtrlSaveData CheckSaveDataEnv : DataLost!!");

        // LoadBackupSaveData quits the application after writing, so the restore ends the session.
        if (IsExistBackupSaveData())
        {
            LoadBackupSaveData();
        }
        else
        {
            Debug.LogWarning("CtrlSaveData CheckSaveDataEnv : DataLost!! & no backupData");
        }

    }


    /// <summary>
    /// Present only after SetBackupSaveData has run with the tutorial cleared.
    /// </summary>
    public bool IsExistBackupSaveData()
    {
        string backupSaveData = PlayerPrefs.GetString("BackupSaveData", string.Empty);
        if (string.Empty == backupSaveData)
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// Decodes the Base64 text from PlayerPrefs back into bytes and overwrites the save file with
    /// them.
    /// </summary>
    public void LoadBackupSaveData()
    {
        Debug.Log("LoadBackupSaveData");

        string backupSaveData = PlayerPrefs.GetString("BackupSaveData", string.Empty);
        if (string.Empty == backupSaveData)
        {
            Debug.Log("LoadBackupSaveData : Cancel");
            return;
        }

        // Convert.FromBase64String throws FormatException on text that is not valid Base64.
        byte[] bytes = Convert.FromBase64String(backupSaveData);

        string fullPathFileName = GetSaveFileFullPath();
        System.IO.File.WriteAllBytes(fullPathFileName, bytes);

        Debug.Log("LoadBackupSaveData : Ok");

        // The caches still hold the values loaded before the overwrite, so the app quits and the
        // restored file is read on the next launch.
        Application.Quit();
    }

    /// <summary>
    /// Copies the whole save file into PlayerPrefs as Base64, together with the current
    /// persistentDataPath, and does so only once the tutorial is cleared. File.ReadAllBytes throws
    /// if the save file does not exist.
    /// </summary>
    public void SetBackupSaveData()
    {
        if (!LoadClearTutorial())
        {
            return;
        }

        Debug.Log("SetBackupSaveData persistentDataPath : " + Application.persistentDataPath);
        PlayerPrefs.SetString("persistentDataPath", Application.persistentDataPath);

        string fullPathFileName = GetSaveFileFullPath();
        byte[] bytes = System.IO.File.ReadAllBytes(fullPathFileName);
        string backupSaveData = Convert.ToBase64String(bytes);

        PlayerPrefs.SetString("BackupSaveData", backupSaveData);
        // PlayerPrefs.Save writes both keys to disk at once rather than at a later point such as
        // application exit.
        PlayerPrefs.Save();

        Debug.Log("SetBackupSaveData OK : " + backupSaveData);
    }





    /// <summary>
    /// Stored directly with no cache, like the other int history arrays.
    /// </summary>
    public void SaveCheckWordDataHistory(int[] value)
    {
        string key = "CheckWordDataHistory";
        ES2.Save(value, _getCombineStr(FILENAME_AND_TAGCODE, key));
    }

    /// <summary>
    /// Returns an empty array, not null, when nothing is stored, so callers can loop over the
    /// result without a null check.
    /// </summary>
    public int[] LoadCheckWordDataHistory()
    {
        string key = "CheckWordDataHistory";
        if (!ES2.Exists(_getCombineStr(FILENAME_AND_TAGCODE, key)))
        {
            return new int[0];
        }

        int[] value = ES2.LoadArray<int>(_getCombineStr(FILENAME_AND_TAGCODE, key));



        return value;
    }


    public void SaveRecordWordDataHistory(int[] value)
    {
        string key = "RecordWordDataHistory";
        ES2.Save(value, _getCombineStr(FILENAME_AND_TAGCODE, key));
    }

    public int[] LoadRecordWordDataHistory()
    {
        string key = "RecordWordDataHistory";
        if (!ES2.Exists(_getCombineStr(FILENAME_AND_TAGCODE, key)))
        {
            return new int[0];
        }

        int[] value = ES2.LoadArray<int>(_getCombineStr(FILENAME_AND_TAGCODE, key));



        return value;
    }







    /// <summary>
    /// Writing-mode counterpart of the check history, stored and loaded the same way.
    /// </summary>
    public void SaveCheckWordDataHistoryWritingMode(int[] value)
    {
        string key = "CheckWordDataHistoryWritingMode";
        ES2.Save(value, _getCombineStr(FILENAME_AND_TAGCODE, key));
    }

    public int[] LoadCheckWordDataHistoryWritingMode()
    {
        string key = "CheckWordDataHistoryWritingMode";
        if (!ES2.Exists(_getCombineStr(FILENAME_AND_TAGCODE, key)))
        {
            return new int[0];
        }

        int[] value = ES2.LoadArray<int>(_getCombineStr(FILENAME_AND_TAGCODE, key));



        return value;
    }


    /// <summary>
    /// Writing-mode counterpart of the record history; its loader also returns an empty array when
    /// nothing is stored.
    /// </summary>
    public void SaveRecordWordDataHistoryWritingMode(int[] value)
    {
        string key = "RecordWordDataHistoryWritingMode";
        ES2.Save(value, _getCombineStr(FILENAME_AND_TAGCODE, key));
    }

    public int[] LoadRecordWordDataHistoryWritingMode()
    {
        string key = "RecordWordDataHistoryWritingMode";
        if (!ES2.Exists(_getCombineStr(FILENAME_AND_TAGCODE, key)))
        {
            return new int[0];
        }

        int[] value = ES2.LoadArray<int>(_getCombineStr(FILENAME_AND_TAGCODE, key));



        return value;
    }




    /// <summary>
    /// These first-time flags default to false until saved.
    /// </summary>
    public void SaveFirstCheckOn(bool value)
    {
        string key = "FirstCheckOn";
        _saveBool(key, value);
    }

    public bool LoadFirstCheckOn()
    {
        string key = "FirstCheckOn";
        bool valueDefault = false;
        return _loadBool(key, valueDefault);
    }



    public void SaveFirstCheckOff(bool value)
    {
        string key = "FirstCheckOff";
        _saveBool(key, value);
    }

    public bool LoadFirstCheckOff()
    {
        string key = "FirstCheckOff";
        bool valueDefault = false;
        return _loadBool(key, valueDefault);
    }



    public void SaveFirstViewSelectOptionToStageSelect(bool value)
    {
        string key = "FirstViewSelectOptionToStageSelect";
        _saveBool(key, value);
    }

    public bool LoadFirstViewSelectOptionToStageSelect()
    {
        string key = "FirstViewSelectOptionToStageSelect";
        bool valueDefault = false;
        return _loadBool(key, valueDefault);
    }


    public void SaveFirstViewBrushUpCategory(bool value)
    {
        string key = "FirstViewBrushUpCategory";
        _saveBool(key, value);
    }

    public bool LoadFirstViewBrushUpCategory()
    {
        string key = "FirstViewBrushUpCategory";
        bool valueDefault = false;
        return _loadBool(key, valueDefault);
    }

    /// <summary>
    /// Starts the download coroutine and returns at once; the file is replaced later, when the
    /// download finishes.
    /// </summary>
    public void LoadSaveDataFileFromDropBox()
    {
        StartCoroutine(_loadSaveDataFileFromDropBox());
    }

    System.Collections.IEnumerator _loadSaveDataFileFromDropBox()
    {
        string url = @"https://files.example/s/savedata/saveData?dl=1";
        // Adds a t parameter with the current time to the query, joined with & because the address
        // already contains ?, so each call requests a different URL string.
        url += (url.Contains("?") ? "&" : "?") + "t=" + DateTime.Now.ToString("yyyyMMddHHmmss");
        WWW www = new WWW(url);
        Debug.Log("Load SaveData Start: " + url);
        // 終了を待つ。
        while (!www.isDone)
        {
            // progress runs from 0 to 1, so 0.42 logs 42; the loop yields one frame per check.
            Debug.Log("Downloading..." + Mathf.CeilToInt(www.progress * 100));
            yield return null;
        }

        // ローカルパスを用意して保存する。
        string localPath = Application.persistentDataPath + "/saveData";
        // On error the local file is left unchanged.
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogError(www.error);
        }
        else
        {
            // Overwrites the same file GetSaveFileFullPath names. The caches are not cleared, so
            // values already loaded this session keep their old values until restart.
            System.IO.File.WriteAllBytes(localPath, www.bytes);
            Debug.Log("Download Success!");
        }
        // Dispose runs on both the error and the success path.
        www.Dispose();
    }
    #endregion
}
