using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The battle HUD: hearts, energy, coins, bombs, keys, the held one-use item, the arena clock and
/// the on-screen controls. Instance is null in a scene without it.
/// </summary>
public class BattleUIMenuView : MonoBehaviour
{
    private static BattleUIMenuView _instance;
    public static BattleUIMenuView Instance
    {
        get
        {
            return _instance;
        }
    }
    public GameObject playerDataBut;
    public GameObject KeyEBut;
    public GameObject boomBut;
    public GameObject jumpBut;
    public GameObject sprintBut;
    public GameObject Skill2Keypad;
    public GameObject OnePropBut;
    public GameObject Keypad1;
    public GameObject Keypad2;
    public Text time;
    public Text money;
    public Text boom;
    public Text key;
    public Text hptxt;
    public Text bluehptxt;
    public Text mptxt;
    public Text onePorptxt;
    public Text resurgencetxt;

    void Awake()
    {
        _instance = this;
    }

    public void Hp(int hp, int bluehp, int hpmax)
    {
        hptxt.text = hp + "/" + hpmax;
        bluehptxt.text = bluehp.ToString();
    }

    public void Mp(int mp, int mpmax)
    {
        mptxt.text = mp + "/" + mpmax;
    }

    public void updateOneProp(string effect)
    {
        onePorptxt.text = effect;
    }

    public void updateResurgenceNum()
    {
        resurgencetxt.text = BattleManagers.Instance.player.prop1026.ToString();
    }
}
