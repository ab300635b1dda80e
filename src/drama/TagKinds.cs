namespace drama
{
	/// <summary>
	/// タグの種類.
	/// 1～4 は Text がそのまま描けるリッチテキストのタグ（TagInfo.IsRichTag）、
	/// 5 から後は TextSender が自分で扱うタグ.
	/// </summary>
	public enum TagKinds
	{
		NONE = 0,			// 知らないタグ（<b> もここ）
		Size,				// <size=30>
		Color,				// <color=#RRGGBB>
		Italic,				// <i>
		BigSmallInsert = 5,	// <scalein> 大きい文字から縮んで出る
		FadeInsert,			// <fade> 透明から出る
		JumpInsert,			// <jump> 跳ねて出る
		CurtainInsert,		// <curtain> 幕のように出る
		ShakeInsert,		// <shake> 揺れて出る
		Wait,				// <wait=1.5> 文字を出す前に待つ秒
		Spawn,				// <spawn> 待たずにまとめて出す
		Interval,			// <interval=0.1> <speed=0.1> 文字の間の秒
	}
}
