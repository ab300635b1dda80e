/// <summary>
/// バックアップ（引き継ぎ）設定の案内：タイトルに置かれている（コードからは開かない）
/// </summary>
public class BackupSettingPopup : PopUpBase
{
}
