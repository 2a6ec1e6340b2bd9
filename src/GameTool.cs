using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// 工具类
/// </summary>
public static class GameTool
{
    /// <summary>
    /// Full path of a file under StreamingAssets, e.g. "/Config/RoleData.json".
    /// </summary>
    public static string fullResName(string url)
    {
        return Application.streamingAssetsPath + url;
    }

    public static void loadScene(string name)
    {
        SceneManager.LoadScene(name);
    }

    /// <summary>
    /// A new list holding the same items in a random order; the given list is left as it was.
    /// </summary>
    public static List<T> GetRandomList<T>(List<T> list)
    {
        List<T> result = new List<T>(list);
        for (int i = result.Count - 1; i > 0; i--)
        {
            int j = Random.Range(0, i + 1);
            T temp = result[i];
            result[i] = result[j];
            result[j] = temp;
        }
        return result;
    }

    /// <summary>
    /// Seconds as "mm:ss", e.g. 75 gives "01:15".
    /// </summary>
    public static string FormatTwoTime(int time)
    {
        return (time / 60).ToString("00") + ":" + (time % 60).ToString("00");
    }

    /// <summary>
    /// Makes a scroll content tall enough for num cells laid out num_line to a row by its grid.
    /// </summary>
    public static void ContentSizeY(int num, int num_line, GameObject content)
    {
        GridLayoutGroup grid = content.GetComponent<GridLayoutGroup>();
        RectTransform rect = content.GetComponent<RectTransform>();
        int line = (num + num_line - 1) / num_line;
        rect.sizeDelta = new Vector2(rect.sizeDelta.x, line * (grid.cellSize.y + grid.spacing.y));
    }

    /// <summary>
    /// The unit direction of a stick's offset from its centre.
    /// </summary>
    public static Vector2 Calculate_Direction(Vector2 offset, KeypadEnum keypadEnum)
    {
        return offset.normalized;
    }
}
