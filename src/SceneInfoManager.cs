/*
 * Singleton that reads scene definitions from a JSON text asset and picks the scene for the
 * player's current level. init must run before either getter, because both walk sceneDataArr,
 * which only init creates. The getters scan entries in file order for the first where UnlockLevel
 * <= Level < ClearLevel, and fall back to entry 0 when none matches.
 */
using UnityEngine;
using LitJson;
using System.Collections;
using System.Collections.Generic;

public class SceneInfoManager
{
    private static SceneInfoManager instance = null;
    /// <summary>
    /// Created on first read; the setter discards its value, so assigning Instance changes nothing.
    /// </summary>
    public static SceneInfoManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new SceneInfoManager();
            }
            return instance;
        }
        set
        {

        }
    }

    
    TextAsset AsTxt;
    public AllSceneData allSceneData;

    //废弃
    public Dictionary<string, SceneData> SceneDataTable = new Dictionary<string, SceneData>();
    public Dictionary<string, JsonData> sceneDataDic = new Dictionary<string, JsonData>();


    //新建
    JsonData sceneJsonData;    //总的数据
    public ArrayList sceneDataArr;


    [System.Serializable]
    public struct AllSceneData
    {
        public SceneData[] SceneData;
    };

    [System.Serializable]
    public struct SceneData {
        public string SceneId;
        public string SceneName;
        public string ShowIconName;
        public string SceneAnchorPath;
        public int UnlockLevel;
        public string ShowName;
        public string CNShowName;
        public int MinLevel;
        public int MaxLevel;
        public string EffectPath;
        public Vector3 MinFireAngles;
        public Vector3 MaxFireAngles;
        public Vector3 CameraOffsetScale;
        public int AvatarRotationFactor;
        public int CameraRotationFactor;
    }

    public void init() {
        // If the asset is missing, the cast yields null and reading .text throws.
        TextAsset sceneTxt = (TextAsset)Resources.Load("datas/SceneData");
        sceneJsonData = JsonMapper.ToObject(sceneTxt.text);
        sceneDataArr = new ArrayList();
        // Each element is later cast to JsonData and indexed by field name, so every entry needs
        // UnlockLevel, ClearLevel and SceneName.
        foreach (object sceneInfo in sceneJsonData) {
            sceneDataArr.Add(sceneInfo);
        }
    }

    //返回当前场景的名字
    public string getCurSceneName() {
        int curSceneIndex = 0;
        for (int i = 0; i < sceneDataArr.Count;i++) {
            JsonData sceneData = (JsonData)sceneDataArr[i];
            // Example: entries (UnlockLevel 1, ClearLevel 6) and (6, 11); Level 6 fails the first
            // because 6 < 6 is false and matches the second, giving index 1. Level 20 matches
            // neither, so index 0 is kept.
            if (GameDataManager.Instance.Level >= int.Parse(sceneData["UnlockLevel"].ToString()) && GameDataManager.Instance.Level < int.Parse(sceneData["ClearLevel"].ToString()))
            {
                curSceneIndex = i;
                break;
            }
        }
        // With an empty sceneDataArr, index 0 is out of range and this throws.
        return ((JsonData)sceneDataArr[curSceneIndex])["SceneName"].ToString();
    }

    //返回当前场景的ID
    public int getCurSceneIndex() {
        int curSceneIndex = 0;
        for (int i = 0; i < sceneDataArr.Count; i++)
        {
            JsonData sceneData = (JsonData)sceneDataArr[i];
            if (GameDataManager.Instance.Level >= int.Parse(sceneData["UnlockLevel"].ToString()) && GameDataManager.Instance.Level < int.Parse(sceneData["ClearLevel"].ToString()))
            {
                curSceneIndex = i;
                break;
            }
        }
        return curSceneIndex;
    }


    void Update()
    {
        
    }

}
