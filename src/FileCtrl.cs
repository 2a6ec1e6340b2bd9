/*
 * Reads, writes and deletes text files under Application.persistentDataPath, mapping a FileType to
 * one of two fixed file names. Awake publishes the component as the static instance, so calls
 * through instance work only after Awake has run, and a later Awake replaces it.
 */
using UnityEngine;
using System.IO;
/// <summary>
/// 文件操作
///封装所有操作文件相关方法
///1.写文件
///2.读文件
///3.删除文件
/// </summary>
public class FileCtrl : MonoBehaviour
{
    string dataFileName = "GameData.txt";

    string saveFileName = "PlayerSave.txt";


    public static FileCtrl instance;

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// 写文件
    /// </summary>
    /// <param name="content"></param>
    public void WriteFileTxt(string content, FileType type)
    {
        string filePath = Application.persistentDataPath;
        filePath += "/";
        switch (type)
        {
            case FileType.data:
                filePath += dataFileName;
                break;
            case FileType.save:
                filePath += saveFileName;
                break;
        }
        // WriteAllText creates the file or replaces its whole content.
        File.WriteAllText(filePath, content);
    }

    /// <summary>
    /// 读文件
    /// </summary>
    /// <returns></returns>
    public string ReadFileTxt(FileType type)
    {
        string filePath = Application.persistentDataPath;
        filePath += "/";
        switch (type)
        {
            case FileType.data:
                filePath += dataFileName;

                break;
            case FileType.save:
                filePath += saveFileName;
                break;
        }
        Debug.Log("路径" + filePath);
        // A missing file reads as an empty string instead of throwing, so a missing file and an
        // empty file look the same to the caller.
        if (!System.IO.File.Exists(filePath))
        {
            Debug.Log("路径文件为空" + filePath);
            return "";
        }
        return File.ReadAllText(filePath);
    }
    /// <summary>
    /// 读文件
    /// </summary>
    /// <returns></returns>
    public string ReadFileTxt(string url)
    {
        // Takes the full path as given, without adding persistentDataPath.
        if (!System.IO.File.Exists(url))
        {
            Debug.Log("路径文件为空" + url);
            return "";
        }
        return File.ReadAllText(url);
    }
    //删除文件
    public void Delete()
    {
        // Only the save file is removed; the data file stays in place.
        string savePath = Application.persistentDataPath + "/" + saveFileName;
        if (File.Exists(savePath))
        {
            File.Delete(savePath);
        }
    }
}
