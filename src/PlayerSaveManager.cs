using Newtonsoft.Json.Linq;

/// <summary>
/// The player's save: one JSON object, kept encrypted in the data file through FileCtrl.
/// A missing file gives a new save that holds every key the game reads; the save also keeps the
/// GameManager's difficulty.
/// </summary>
public class PlayerSaveManager
{
    private static PlayerSaveManager _instance;
    public static PlayerSaveManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new PlayerSaveManager();
            }
            return _instance;
        }
    }

    public JObject GameData;

    //读档
    public void loadGameData()
    {
        string text = FileCtrl.instance.ReadFileTxt(FileType.data);
        if (text == "")
        {
            GameData = new JObject
            {
                ["main_music"] = 0,
                ["bg_music"] = 0,
                ["sound"] = 0,
                ["money"] = 0,
                ["crystal"] = 0,
                ["shake"] = true,
                ["atk_line"] = true,
                ["isaim"] = false,
                ["full_screen"] = false,
                ["ispost"] = false
            };
        }
        else
        {
            GameData = JObject.Parse(Encryption.OnBtnDecrypt(text));
        }
        // The difficulty chosen in the hub; a new save starts at 1.
        GameManager.Instance.difficultynum = (int?)GameData["difficulty"] ?? 1;
    }

    //存档
    public void saveJSON(FileType type)
    {
        GameData["difficulty"] = GameManager.Instance.difficultynum;
        FileCtrl.instance.WriteFileTxt(Encryption.OnBtnEncryption(GameData.ToString()), type);
    }
}
