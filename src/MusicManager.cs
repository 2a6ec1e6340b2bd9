/*
 * Persistent audio singleton that loops one background track on BGmusicList and plays short sounds
 * round-robin over SoundList, caching loaded clips by name. Volume setters push levels to exposed
 * AudioMixer parameters and store them in PlayerSaveManager.GameData. Update follows the main
 * camera and resets the per-frame list that playAudio uses to drop repeated requests.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using Newtonsoft.Json;
/// <summary>
/// 音频管理
/// </summary>
public class MusicManager :MonoBehaviour
{
    private static MusicManager _instance;

    public static MusicManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(MusicManager)) as MusicManager;
                _instance.gameObject.name = "MusicManager";
            }
            return _instance;
        }
    }
    private string musicUrl = "Music/";
    public AudioMixer audioMixer;
    private Dictionary<string, UnityEngine.AudioClip> AudioClipDic = new Dictionary<string, UnityEngine.AudioClip>();
    [SerializeField]
    private AudioSource BGmusicList;
    [SerializeField]
    private List<AudioSource> SoundList = new List<AudioSource>();
    private int soundNum;
    public void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
            // The first instance survives scene loads; any later copy destroys itself.
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void SetMasterVolume(float volume)
    {
        Debug.Log("主音量"+volume);
        // The float is truncated toward zero before storing and applying, so -12.7 becomes -12.
        PlayerSaveManager.Instance.GameData["main_music"] = (int)volume;
        audioMixer.SetFloat("MainMusicVolume", (int)volume);
    }
    public void SetMusicVolume(float volume)
    {
        Debug.Log("背景音乐" + volume);
        PlayerSaveManager.Instance.GameData["bg_music"] = (int)volume;
        audioMixer.SetFloat("BGMVolume", (int)volume); 
    }
    public void SetSoundEffectVolume(float volume)
    {
        Debug.Log("音效音量" + volume);
        PlayerSaveManager.Instance.GameData["sound"] = (int)volume;
        audioMixer.SetFloat("SoundVolume", (int)volume);
    }

    //停止播放所有的音频
    public void StopAllMusic()
    {
        Debug.Log("停止播放所有的音频");
        // Clearing bgmName lets a later playBgLoop with the previous name start it again instead
        // of returning early.
        bgmName = "";
        BGmusicList.Stop();
        for (int i = 0; i < SoundList.Count; i++)
        {
            SoundList[i].Stop();
        }
        // This also cancels a BGM start still pending in the coroutine playBgLoop launched on this
        // component.
        StopAllCoroutines();
    }

    string bgmName = "";
    public AudioSource playBgLoop(string musicname)
    {
        // Stopping clears bgmName, so the same track can be asked for again.
        if (musicname == "")
        {
            bgmName = "";
            BGmusicList.Stop();
            return BGmusicList;
        }
        // Asking for the current track returns at once, so it keeps playing without restarting.
        if (bgmName == musicname)
        {
            return BGmusicList;
        }
        bgmName = musicname;
        if (!AudioClipDic.ContainsKey(musicname))
        {
            // Background tracks load from Music/bgm/, not through musicUrl, and the clip is
            // renamed to the requested name.
            AudioClip clip = PoolBeManager.Instance.loadMusic("Music/bgm/" + musicname);
            clip.name = musicname;
            AudioClipDic.Add(musicname, clip);
        }
        StartCoroutine(GameManager.Instance.openTimeCoroutines(0.1f, () => {
            BGmusicList.clip = AudioClipDic[musicname];
            BGmusicList.loop = true;
            BGmusicList.Play();
        }));
        Debug.Log("播放BGM" + musicname);
        return BGmusicList;
    }

    List<string> musicNameList = new List<string>();
    public void Update()
    {
        if (Camera.main != null)
        {
            transform.position = Camera.main.gameObject.transform.position;
        }
        // Cleared each frame, so each sound name is accepted once per frame.
        musicNameList.Clear();

    }
    public AudioSource playAudio(string musicname)
    {
        if (musicNameList.Contains(musicname))
        {
            // A second request in the same frame, e.g. two hits both calling playAudio("hit"),
            // gets null and plays nothing.
            return null;
        }
        musicNameList.Add(musicname);
        if (!AudioClipDic.ContainsKey(musicname))
        {
            AudioClipDic.Add(musicname, PoolBeManager.Instance.loadMusic(musicUrl + "sound/" + musicname));
        }
        SoundList[soundNum].clip = AudioClipDic[musicname];
        SoundList[soundNum].loop = false;

        SoundList[soundNum].Play();
        AudioSource playing = SoundList[soundNum];
        soundNum++;
        // The index wraps at 10, so SoundList needs at least 10 sources; from 9 it plays source 9
        // and resets to 0, so the eleventh sound restarts source 0 even if it is still playing.
        if (soundNum >= 10)
        {
            soundNum = 0;
        }
        return playing;
    }
}
