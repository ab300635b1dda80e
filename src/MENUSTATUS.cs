/// <summary>
/// メニュー画面の状態（MainSubMenuBase.CheckStatus がこの順に進める）
/// </summary>
public enum MENUSTATUS
{
	INIT,	// 初期化
	FADE,	// フェード
	EXEC,	// 実行（終了処理）
	EXIT,	// 終了
}
