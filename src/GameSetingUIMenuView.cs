/*
 * Settings panel that holds the player's options in the shared GameData JSON of PlayerSaveManager.
 * On Start it copies the saved flags into the toggles and the saved integer volumes into the three
 * sliders. Toggle handlers write each change straight back into that JSON, and some also poke the
 * camera or the screen. Slider handlers only forward the value to MusicManager and do not write
 * GameData. The panel pauses the game while it is enabled; quit restores the pause value, writes
 * the data file to disk and hides the panel.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameSetingUIMenuView : MonoBehaviour
{
    private static GameSetingUIMenuView _instance;
    public static GameSetingUIMenuView Instance
    {
        get
        {
            // The panel is spawned from the pool under UICanvas/UInode on first access, and later
            // accesses reuse the cached component.
            if (_instance == null)
                _instance = PoolBeManager.Instance.spawnObj("Prefab/UI", "GameSetingUI", GameObject.Find("UICanvas/UInode").transform, Vector3.one, Vector3.zero).gameObject.GetComponent<GameSetingUIMenuView>();
            return _instance;
        }
    }
    public Toggle isshakeTog;
    public Toggle isatklineTog;
    public Toggle isaimTog;
    public Toggle isfull_screenTog;
    public Toggle isposs;
    public Slider mainMusics;
    public Slider BGMusics;
    public Slider sounds;
    public void Start()
    {
        var data = PlayerSaveManager.Instance.GameData;
        isshakeTog.isOn = (data["shake"].Value<bool>());
        isatklineTog.isOn = (data["atk_line"].Value<bool>());
        isaimTog.isOn = (data["isaim"].Value<bool>());
        isfull_screenTog.isOn = (data["full_screen"].Value<bool>());
        isposs.isOn = (data["ispost"].Value<bool>());
        // The range is set to -80..0 before the saved values are assigned, so Unity's Slider
        // clamps any stored number outside it, for example a stored 10 shows as 0.
        mainMusics.maxValue = 0;
        BGMusics.maxValue = 0;
        sounds.maxValue = 0;
        mainMusics.minValue = -80;
        BGMusics.minValue = -80;
        sounds.minValue = -80;
        mainMusics.value = data["main_music"].Value<int>();
        BGMusics.value = data["bg_music"].Value<int>();
        sounds.value = data["sound"].Value<int>();
        
        Debug.Log(mainMusics.minValue);
        Debug.Log(BGMusics.minValue);
        Debug.Log(sounds.minValue);
        Debug.Log(mainMusics.maxValue);
        Debug.Log(BGMusics.maxValue);
        Debug.Log(sounds.maxValue);
        // The full-screen toggle still gets its saved state above but is hidden from the player.
        isfull_screenTog.gameObject.SetActive(false);
    }
    public void OnEnable()
    {
        // Runs every time the panel is shown, so reopening it pauses again; quit sets the value
        // back to 1.
        GameManager._IsPauseSize = 0.0f;
    }
    public void mainMusic(float volume)
    {
        MusicManager.Instance.SetMasterVolume(volume);
    }
    public void BGMusic(float volume)
    {
        MusicManager.Instance.SetMusicVolume(volume);
    }
    public void sound(float volume)
    {
        MusicManager.Instance.SetSoundEffectVolume(volume);
    }
    public void isshake(bool isOn)
    {
        // This only changes the in-memory JSON; it reaches disk when quit calls saveJSON.
        PlayerSaveManager.Instance.GameData["shake"] = isOn;
        // The camera component may be absent on Camera.main, so it is looked up first, and
        // setShake runs only after the new flag is stored.
        if (Camera.main.GetComponent<CameraSetMenuView>() != null)
            Camera.main.GetComponent<CameraSetMenuView>().setShake();
    }
    public void isatkline(bool isOn)
    {
        PlayerSaveManager.Instance.GameData["atk_line"] = isOn;
    }
    public void quit()
    {
        // Unpause happens before saving and hiding, so the game resumes even though the panel
        // closes last.
        GameManager._IsPauseSize = 1f;
        PlayerSaveManager.Instance.saveJSON(FileType.data);
        gameObject.SetActive(false);
    }
    public void isaim(bool isOn)
    {
        PlayerSaveManager.Instance.GameData["isaim"] = isOn;
    }
    public void ispossOn(bool isOn)
    {
        PlayerSaveManager.Instance.GameData["ispost"] = isOn;
        if (Camera.main.GetComponent<CameraSetMenuView>() != null)
            Camera.main.GetComponent<CameraSetMenuView>().setPost();
    }
    public void isfull_screen(bool isOn)
    {
        PlayerSaveManager.Instance.GameData["full_screen"] = isOn;
        // On switches to 1920x1080 full screen and off to a 1280x720 window; the chosen flag is
        // stored before the resolution changes.
        if (isOn)
        {
            Screen.fullScreen = true;
            Screen.SetResolution(1920, 1080, true);
        }
        else
        {
            Screen.fullScreen = false;
            Screen.SetResolution(1280, 720, false);
        }
    }
}
