/*
 * Loads the game's JSON tables into id-keyed dictionaries and hands out copies of entries.
 * LoadConfigs starts six table loads as coroutines on this component. Each load fetches a file
 * through WWW, decrypts it with Encryption.OnBtnDecrypt, parses a JSON array and adds each element
 * under its "id", then sets its completion flag. The caller's action runs only after all six flags
 * are set. LoadConfig does the same read synchronously from disk for one table, and the Get
 * methods return copies so callers can change values without altering the loaded tables.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class GameConfig : MonoBehaviour
{
    #region 角色配置

    // 玩家配置字典
    public Dictionary<int, EnemyConfig> _EnemyConfigs = new Dictionary<int, EnemyConfig>();

    // 技能配置字典
    public Dictionary<int, SkillCfg> _skillSpellConfigs = new Dictionary<int, SkillCfg>();

    // 同伴字典
    public Dictionary<int, EnemyConfig> _RoleConfigs = new Dictionary<int, EnemyConfig>();

    // 道具配置
    public Dictionary<int, PropConfig> _PropsConfigs = new Dictionary<int, PropConfig>();

    //地图字典
    public Dictionary<int, JObject> sceneDic = new Dictionary<int, JObject>();
    
    // 章节字典
    public Dictionary<int, AreanConfig> _AreanDic = new Dictionary<int, AreanConfig>();
    public JObject playdata;

    #endregion

    #region 异步读取配表json

    /// <summary>
    /// Needs this component active, because the work runs as coroutines; the action fires on a
    /// later frame, not inside this call.
    /// </summary>
    public void LoadConfigs(System.Action action)
    {
        StartCoroutine(LoadANDROIDJson(action));
    }

    /// <summary>
    /// Polls once per frame until every flag is true; if any table never calls back, action never
    /// runs.
    /// </summary>
    private IEnumerator LoadANDROIDJson(System.Action action)
    {
        var isRoleData = false;
        var isEnemyData = false;
        var isSkillData = false;
        var isPropData = false;
        var isMapData = false;
        var isAreanData = false;
        loadAndroidJson(_RoleConfigs, "RoleData", () =>
        {
            isRoleData = true;
            Debug.Log("RoleData" + isRoleData);
        });
        loadAndroidJson(_EnemyConfigs, "EnemyData", () =>
        {
            isEnemyData = true;
            Debug.Log("EnemyData" + isRoleData);
        });
        loadAndroidJson(_skillSpellConfigs, "SkillData", () =>
        {
            isSkillData = true;
            Debug.Log("SkillData" + isRoleData);
        });
        loadAndroidJson(_PropsConfigs, "PropData", () =>
        {
            isPropData = true;
            Debug.Log("PropData" + isRoleData);
        });
        loadAndroidJson(sceneDic, "MapData", () =>
        {
            isMapData = true;
            Debug.Log("MapData" + isRoleData);
        });
        loadAndroidJson(_AreanDic, "AreanData", () =>
        {
            isAreanData = true;
            Debug.Log("AreanData" + isAreanData);
        });
        while (!(isRoleData & isEnemyData & isSkillData & isPropData & isMapData & isAreanData))
        {
            yield return 0;
        }

        action.Invoke();
    }

    /// <summary>
    /// Text of length zero still calls action and leaves the dictionary unchanged, so an empty
    /// table does not block LoadANDROIDJson.
    /// </summary>
    public void loadAndroidJson<T>(Dictionary<int, T> _dic, string tablename, System.Action action)
    {
        var fileName = GameTool.fullResName("/Config/" + tablename + ".json");
        StartCoroutine(LoadJson(fileName, x =>
        {
            if (x.Length == 0)
            {
                action.Invoke();
                return;
            }

            Debug.Log("文件路径" + fileName);
            var cells = JArray.Parse(x);
            foreach (var cell in cells)
            {
                // Each element is re-serialized and deserialized into T, while the key comes from
                // its "id" field whatever T declares.
                var config = JsonConvert.DeserializeObject<T>(cell.ToString());
                var id = cell["id"].Value<int>();
                // Add throws on a repeated id, which ends the callback before action runs and
                // leaves LoadANDROIDJson waiting.
                _dic.Add(id, config);
            }

            action.Invoke();
        }));
    }

    #endregion

    #region 常规读取json解析

    /// <summary>
    /// Synchronous version for one table: it returns a new dictionary, empty when the file is
    /// absent, instead of filling a field.
    /// </summary>
    public Dictionary<int, T> LoadConfig<T>(string tablename)
    {
        Dictionary<int, T> _dic = new Dictionary<int, T>();
        var fileName = GameTool.fullResName("/Config/" + tablename + ".json");
        Debug.Log("文件路径" + fileName);
        if (File.Exists(fileName))
        {
            var text = File.ReadAllText(fileName, Encoding.UTF8);
            text = Encryption.OnBtnDecrypt(text);
            var cells = JArray.Parse(text);
            foreach (var cell in cells)
            {
                var config = JsonConvert.DeserializeObject<T>(cell.ToString());
                var id = cell["id"].Value<int>();
                _dic.Add(id, config);
            }
        }
        else
        {
            Debug.Log("找到不到对应文件路径" + tablename);
        }

        return _dic;
    }

    #endregion

    #region 安卓相关

    /// <summary>
    /// Waits for the request, decodes its bytes as UTF-8 and decrypts them before handing the text
    /// on.
    /// </summary>
    private IEnumerator LoadJson(string path, System.Action<string> action)
    {
        var www = new WWW(path);
        yield return www;
        while (!www.isDone)
        {
            yield return new WaitForEndOfFrame();
        }

        var text = Encoding.UTF8.GetString(www.bytes);
        text = Encryption.OnBtnDecrypt(text);
        action.Invoke(text);
    }
#endregion

    #region 得到配置

    /// <summary>
    /// Returns a memberwise copy, so changing money or num on it leaves the table alone; unknown
    /// ids log and return null.
    /// </summary>
    public PropConfig GetPropData(int ID)
    {
        if (_PropsConfigs.ContainsKey(ID))
        {
            return (PropConfig) _PropsConfigs[ID].Clone();
        }

        Debug.Log("PropsConfig" + ID);
        return null;
    }

    public EnemyConfig GetRoleConfig(int ID)
    {
        if (_RoleConfigs.ContainsKey(ID))
        {
            var data = (EnemyConfig) _RoleConfigs[ID].Clone();
            // Copies start full: a stored hp of 120 gives hpmax 120, whatever hpmax the table
            // held.
            data.hpmax = data.hp;
            data.mpmax = data.mp;
            return data;
        }

        return null;
    }

    public EnemyConfig GetEnemyConfig(int ID)
    {
        if (_EnemyConfigs.ContainsKey(ID))
        {
            var data = (EnemyConfig) _EnemyConfigs[ID].Clone();
            data.hpmax = data.hp;
            data.mpmax = data.mp;
            return data;
        }

        return null;
    }

    /// <summary>
    /// Builds a new SkillCfg from the stored fields, with element_list rebuilt through the
    /// Extensions Clone so its JObjects are separate from the table's; unknown ids return null.
    /// </summary>
    public SkillCfg GetSkillSpell(int skillID)
    {
        if (_skillSpellConfigs.ContainsKey(skillID))
        {
            return new SkillCfg()
            {
                id = _skillSpellConfigs[skillID].id,
                name = _skillSpellConfigs[skillID].name,
                animator_name = _skillSpellConfigs[skillID].animator_name,
                skill_type = _skillSpellConfigs[skillID].skill_type,
                desc = _skillSpellConfigs[skillID].desc,
                cd = _skillSpellConfigs[skillID].cd,
                element_list = _skillSpellConfigs[skillID].element_list.Clone() as List<JObject>,
                affect_side = _skillSpellConfigs[skillID].affect_side,
                area_type = _skillSpellConfigs[skillID].area_type,
                speed_time = _skillSpellConfigs[skillID].speed_time,
                atknum = _skillSpellConfigs[skillID].atknum,
                time = _skillSpellConfigs[skillID].time,
                mp = _skillSpellConfigs[skillID].mp,
                isani = _skillSpellConfigs[skillID].isani
            };
        }

        return null;
    }

    /// <summary>
    /// Deep copy, so edits never reach sceneDic; an unknown mapID throws KeyNotFoundException from
    /// the indexer.
    /// </summary>
    public JObject getsceneDic(int mapID)
    {
        return sceneDic[mapID].DeepClone() as JObject;
    }
  #endregion
}
