/*
 * Loads a JSON array of localized entries from Resources in Init and indexes them by each entry's
 * "ID" field. GetStringForId returns the Chinese or English name for an id, chosen by
 * GameDataManager's LanguageSelect.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class LanguageManager
{
    public Dictionary<string, JsonData> languageDic = new Dictionary<string, JsonData>();
    private static LanguageManager instance;
    private JsonData languageData;
    public ArrayList languageArr;

    public static LanguageManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new LanguageManager();
            }
            return instance;
        }
        set
        {
            
        }
    }
    public void Init()
    {
        TextAsset textAsset = Resources.Load("datas/LanguageData") as TextAsset;
        languageData = JsonMapper.ToObject(textAsset.text);
        languageArr = new ArrayList();
        languageDic = new Dictionary<string, JsonData>();
        // Every element needs an "ID" field, and a duplicate ID makes Dictionary.Add throw.
        // Calling Init again rebuilds both collections from scratch.
        foreach (var item in languageData)
        {
            languageArr.Add(item);
            JsonData data = (JsonData)item;
            languageDic.Add(data["ID"].ToString(), data);
        }
    }
    public string GetStringForId(string id)
    {
        string nameKey = GameDataManager.Instance.LanguageSelect == LanguageType.CN ? "CnName" : "EnName";
        // Any LanguageSelect other than CN uses "EnName". An unknown id throws
        // KeyNotFoundException.
        return languageDic[id][nameKey].ToString();
    }
}
