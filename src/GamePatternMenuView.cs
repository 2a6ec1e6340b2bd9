/*
 * Shows the difficulty number as a sprite from Prefab/Num and cycles it. changeGamePattern steps
 * GameManager.difficultynum, redraws it and saves the data file.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using Cinemachine;


public class GamePatternMenuView : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer num;
    public void Start()
    {
        num.sprite = PoolBeManager.Instance.loadImage("Prefab/Num/" + GameManager.Instance.difficultynum);
    }
    public void changeGamePattern()
    {
        GameManager.Instance.difficultynum++;
        // Values run from 0 to 5, so a press at 5 gives 0.
        if (GameManager.Instance.difficultynum > 5)
        {
            GameManager.Instance.difficultynum = 0;
        }
        num.sprite = PoolBeManager.Instance.loadImage("Prefab/Num/" + GameManager.Instance.difficultynum);
        PlayerSaveManager.Instance.saveJSON(FileType.data);
    }

  
}
