/// <summary>
/// Which file FileCtrl reads or writes: data is GameData.txt, save is PlayerSave.txt.
/// </summary>
public enum FileType
{
    data,
    save
}
