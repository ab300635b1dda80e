/*
 * Plays a dialogue line as one animated object per character. Initialize takes the alignment from
 * the SpeakParam and the mode, parses the text into a TagText and measures it in DispText.
 * StartSendText then runs SendTextCR, which lays out the first line, hides DispText and creates
 * characters one by one with SetSendText. Each character goes on a pooled object and gets an
 * animation component through CreateTextSenderObj. CheckSendTextEnd counts the finished
 * characters; when all are finished, EndTextSend becomes true and SwitchDispText can show DispText
 * again and return the objects to the pool. Layout state (line base, line size, send position) is
 * shared by every step and rebuilt per line.
 */
using System.Collections.Generic;
using System.Linq;
using drama;
using UnityEngine;
using UnityEngine.UI;


public class TextSender : MonoBehaviour {
  public enum eTextAlignH {
	NONE,
	LEFT,
	CENTER,
	RIGHT,
  }

  public enum eTextAlignV {
	NONE,
	UPPER,
	MIDDLE,
	LOWER,
  }

  [SerializeField] Text DispText = null;
  [SerializeField] Shader NewTextShader = null;   // シェーダー

  // ++++++++++++++++++++++++
  // ++ 値が変わる可能性のあるもの
  // ++++++++++++++++++++++++
  bool BreakTextSend = false;                // true:ボタンによる文字送り中断処理フラグ
  /// <summary>
  /// Starts true, is cleared in Start and is set again only at the very end of SendTextCR.
  /// </summary>
  bool EndTextSend = true;                // ボタンによる送り終わったフラグ
  bool StopTextSend = false;                // テキスト出現途中で止める

  eTextAlignH TextAlignH = eTextAlignH.LEFT;   // テキスト水平アライメント
  eTextAlignV TextAlignV = eTextAlignV.UPPER;   // テキスト垂直アライメント

  float LineMaxPreferredWidth = 0f;             // 1行の最大長
  float LineMaxPreferredHeight = 0f;            // 行の高さ
  float LineBaseX;              // 1行の開始座標X
  float LineBaseY;              // 開始座標Y
  int textConfirmCounter = 0;
  int textCounterTmp = 1;
  int textLineNumber = 1;                // テキスト行カウンター
  /// <summary>
  /// Caps the number of character objects in SendTextsList; sending stops while the list holds this
  /// many.
  /// </summary>
  int textSendMax = 999;         // 一度に送る文字数
  Vector3 textSendPosition = new Vector3(0f, 0f, 0f);                // 改行に対応する為テキスト座標を保存しておく

  GameObject ParentTextObject = null;                // 親オブジェクトの参照
  List<GameObject> TextObjectList = new List<GameObject>();           // 文字送りオブジェクトのリスト
  List<GameObject> SendTextsList = new List<GameObject>();            // 表示オブジェクトのリスト

  GameObject SendTextTmpObj = null;
  /// <summary>
  /// Off-screen, transparent Text used only to size single characters; destroyed when SendTextCR
  /// ends and rebuilt by CreateTmpTextArea.
  /// </summary>
  Text SendTextTmp = null;                     // destroy用仮テキスト

  Vector2 textMaxSize = new Vector2(0f, 0f);             // テキスト表示枠サイズ

  /// <summary>
  /// One entry per plain character, indexed like PlainText, and sized in SendTextCR.
  /// </summary>
  eFixedTextState[] textIsFixed = null;
  TagText tagText = null;
  SpeakParam speakParam = null;
  DramaParam.MODE_ID dramaModeID = DramaParam.MODE_ID.TALK;

  /// <summary>
  /// 待機時に使用するオブジェクトを探します.
  /// </summary>
  /// <returns>The text object.</returns>
  public GameObject GetTextObject() {
	// A pooled object still parented to ParentTextObject counts as free. If none is free, a fresh
	// object is made; it is not in TextObjectList, so RemoveTextObject destroys it later instead
	// of pooling it.
	GameObject Obj = TextObjectList.Find((_r) => _r.transform.parent == ParentTextObject.transform);

	if (Obj == null) {
	  Obj = new GameObject();
	}
	return Obj;
  }

  /// <summary>
  /// 待機用オブジェクトを親から削除する.
  /// </summary>
  /// <param name="textObject">Text object.</param>
  public void RemoveTextObject(GameObject textObject) {
	// Objects that are not in TextObjectList return null here, so they are destroyed instead.
	GameObject temp = TextObjectList.Find((_r) => _r.transform == textObject.transform);
	if (temp == null) {
	  Destroy(textObject);
	  return;
	}
	// Reparenting to ParentTextObject makes the object free again for GetTextObject.
	temp.transform.parent = ParentTextObject.transform;
  }

  /// <summary>
  /// テキストの表示の終了判定.
  /// </summary>
  public bool IsEnd() {
	// Polled by callers to know when the sending coroutine has fully finished.
	return EndTextSend;
  }

  public Vector2 GetTextMaxWH() {
	return textMaxSize;
  }

  // ==================
  // == unity標準関数 ==
  // ==================
  void Start() {
	EndTextSend = false;
	CreateTmpTextArea();
  }

  /// <summary>
  /// マックスサイズ算出用の仮テキストエリアを生成
  /// </summary>
  void CreateTmpTextArea() {
	// The null check keeps Start and SendTextCR from making a second measuring object.
	if (SendTextTmpObj == null) {
	  GameObject obj = new GameObject();
	  // Index -1 marks this object as outside the character index range used by textIsFixed.
	  NewTextSender.Create(-1, "Temporary", DispText, null, obj);
	  SendTextTmpObj = obj;

	  NewTextSender baseComponent = SendTextTmpObj.GetComponent<NewTextSender>();
	  baseComponent.Break();

	  SendTextTmp = SendTextTmpObj.GetComponent<Text>();
	  SendTextTmp.alignment = DispText.alignment;
	  SendTextTmp.supportRichText = false;
	  // Moved far off-screen and made fully transparent, so it can be measured without ever being
	  // seen.
	  SendTextTmp.rectTransform.anchoredPosition = new Vector2(-10000f, -10000f);
	  SendTextTmp.color = new Color(0f, 0f, 0f, 0f);
	}
  }

  /// <summary>
  /// 文字送りのための各参照類を取得
  /// </summary>
  /// <param name="spkParam">セリフ</param>
  public void Initialize(SpeakParam spkParam, GameObject textObject, List<GameObject> textObjectList, DramaParam.MODE_ID modeID = DramaParam.MODE_ID.TALK) {
	// Must run before StartSendText, because SendTextCR reads tagText and speakParam set here.
	dramaModeID = modeID;
	ParentTextObject = textObject;
	TextObjectList = textObjectList;

	// アライメントを設定
	if (dramaModeID == DramaParam.MODE_ID.TALK) {
	  switch (spkParam.TextAlign) {
		case SpeakParam.eTextAlign.LEFT:
		  DispText.alignment = TextAnchor.UpperLeft;
		  break;
		case SpeakParam.eTextAlign.CENTER:
		  DispText.alignment = TextAnchor.UpperCenter;
		  break;
		case SpeakParam.eTextAlign.RIGHT:
		  DispText.alignment = TextAnchor.UpperRight;
		  break;
	  }
	} else {
	  switch (spkParam.TextAlign) {
		case SpeakParam.eTextAlign.LEFT:
		  DispText.alignment = TextAnchor.MiddleLeft;
		  break;
		case SpeakParam.eTextAlign.CENTER:
		  DispText.alignment = TextAnchor.MiddleCenter;
		  break;
		case SpeakParam.eTextAlign.RIGHT:
		  DispText.alignment = TextAnchor.MiddleRight;
		  break;
	  }
	}

	{
	  // リッチテキスト
	  tagText = new TagText(spkParam.SpeakText);
	}

	speakParam = spkParam;

	// The horizontal and vertical enums are derived from the final anchor, so SetLineBaseX and
	// SetLineBaseY see the same alignment DispText uses.
	switch (DispText.alignment) {
	  case TextAnchor.UpperCenter:
	  case TextAnchor.MiddleCenter:
	  case TextAnchor.LowerCenter:
		TextAlignH = eTextAlignH.CENTER;
		break;
	  case TextAnchor.UpperRight:
	  case TextAnchor.MiddleRight:
	  case TextAnchor.LowerRight:
		TextAlignH = eTextAlignH.RIGHT;
		break;
	  default:
		TextAlignH = eTextAlignH.LEFT;
		break;
	}

	switch (DispText.alignment) {
	  case TextAnchor.LowerLeft:
	  case TextAnchor.LowerCenter:
	  case TextAnchor.LowerRight:
		TextAlignV = eTextAlignV.LOWER;
		break;
	  case TextAnchor.MiddleLeft:
	  case TextAnchor.MiddleCenter:
	  case TextAnchor.MiddleRight:
		TextAlignV = eTextAlignV.MIDDLE;
		break;
	  default:
		TextAlignV = eTextAlignV.UPPER;
		break;
	}

	SetFixText(tagText);
	DispText.SetVerticesDirty();
	// SetFixText only measured the text; clearing it keeps the full line from flashing before the
	// characters are sent.
	DispText.text = string.Empty;
	DispText.color = speakParam.TextColor;
  }

  /// <summary>
  /// 固定枠テキスト情報を設定します.
  /// </summary>
  /// <param name="richText">Rich text.</param>
  bool SetFixText(TagText richText) {
	System.Text.StringBuilder fixStr = new System.Text.StringBuilder();
	// The loop runs one step past the last character, so tags starting at the end position (such
	// as closing tags) are still added.
	for (int textCounter = 0; textCounter <= richText.PlainText.Length; textCounter++) {
	  TagText.TagInfo[] tagInfos = richText.TagInfos.Where((_t) => _t.StartPositionInPlain == textCounter).ToArray();
	  foreach (TagText.TagInfo info in tagInfos) {
		// Only rich-text tags go into the string; other tags are control data that Text cannot
		// render.
		if (!info.IsRichTag) {
		  continue;
		}

		fixStr.Append(info.TagTexts);
	  }

	  if (textCounter < richText.PlainText.Length) {
		fixStr.Append(richText.PlainText[textCounter]);
	  }
	}

	DispText.text = fixStr.ToString();

	Vector2 preferredWH = CalcMaxPreferredWH(richText);
	// TALK resizes DispText to the measured block. Other modes keep their rect and record only the
	// height; their width comes later from CalcLineMaxPreferredWH.
	if (dramaModeID == DramaParam.MODE_ID.TALK) {
	  // １行の長さが長かった時の事を想定して, マスの幅に合わせる
	  DispText.rectTransform.sizeDelta = new Vector2(preferredWH.x, preferredWH.y + 10);	// 少し余裕を持たせておく
	  textMaxSize.x = preferredWH.x;
	  textMaxSize.y = preferredWH.y + 10;
	} else {
	  // １行の長さが長かった時の事を想定して, マスの幅に合わせる
	  textMaxSize.y = preferredWH.y + 10;	// 少し余裕を持たせておく
	}
	return true;
  }

  /// <summary>
  /// １行の長さ, １行の高さを計算をする.
  /// </summary>
  /// <param name="richText">Rich text.</param>
  void CalcLineMaxPreferredWH(TagText richText, int lineNumber) {
	// Measures one line, 1-based lineNumber, with each non-newline character taken as fontSize
	// wide and every line as fontSize*1.125 tall. prevLine counts the newlines passed, so only
	// characters where prevLine == lineNumber-1 are counted.
	drama.TagManager tagManager = new drama.TagManager();
	System.Text.StringBuilder fixStr = new System.Text.StringBuilder();
	int prevLine = 0;

	// 基準となる幅と高さ
	float width = 0;
	float height = 0;

	// サイズ調整作業
	for (int textCounter = 0; textCounter <= richText.PlainText.Length; textCounter++) {
	  TagText.TagInfo[] tagInfos = richText.TagInfos.Where((_t) => _t.StartPositionInPlain == textCounter).ToArray();
	  foreach (TagText.TagInfo info in tagInfos) {
		if (!info.IsRichTag) {
		  continue;
		}

		fixStr.Append(info.TagTexts);

		// Only the first size tag at a position changes the running size. An end tag resets it to
		// DispText.fontSize.
		if ((info.StartPositionInPlain == textCounter) && (info.TagKind == drama.TagKinds.Size)) {
		  // 前回の値を保持するために, サイズ設定タグだけ特殊な作りになっている
		  if (info.isEndTag) {
			tagManager.Clear();
		  } else {
			tagManager.SetTagData(info);
		  }
		  break;
		}
	  }

	  if (textCounter < richText.PlainText.Length) {
		string plainText = string.Empty + richText.PlainText[textCounter];

		drama.TextCompData textData = tagManager.CreateTextCompData();
		float fontSize = (textData.size > 0) ? textData.size : DispText.fontSize;

		if (plainText == "\n") {
		  // The newline that closes the target line still raises its height, so an empty line is
		  // not zero tall.
		  if (prevLine == lineNumber - 1) {
			height = (height >= (fontSize * 1.125f)) ? height : (fontSize * 1.125f);
		  }

		  prevLine++;
		  continue;
		}

		if (prevLine == lineNumber - 1) {
		  fixStr.Append(richText.PlainText[textCounter]);
		  width += (plainText == string.Empty) ? 0 : fontSize;

		  height = (height >= (fontSize * 1.125f)) ? height : (fontSize * 1.125f);
		}
	  }
	}

	SendTextTmp.fontSize = DispText.fontSize;
	SendTextTmp.fontStyle = DispText.fontStyle;
	SendTextTmp.text = fixStr.ToString();
	SendTextTmp.rectTransform.sizeDelta = new Vector2(width, height);

	LineMaxPreferredWidth = width;
	LineMaxPreferredHeight = height;

	// textMaxSize.x only grows, so later, wider lines widen the block used by SetLineBaseX.
	if (textMaxSize.x <= width) {
	  textMaxSize.x = width;
	}
  }

  Vector2 CalcMaxPreferredWH(TagText richText) {
	int prevLine = 0;

	// 基準となる幅と高さ
	float maxWidth = 0;
	float maxHeight = 0;
	float width = 0;
	float height = 0;

	TagManager tagManager = new TagManager();
	System.Text.StringBuilder fixStr = new System.Text.StringBuilder();

	// サイズ調整作業
	for (int textCounter = 0; textCounter <= richText.PlainText.Length; textCounter++) {
	  TagText.TagInfo[] tagInfos = richText.TagInfos.ToArray();
	  foreach (TagText.TagInfo info in tagInfos) {
		if (!info.IsRichTag) {
		  continue;
		}

		fixStr.Append(info.TagTexts);

		if ((info.StartPositionInPlain == textCounter) && (info.TagKind == TagKinds.Size)) {
		  // 前回の値を保持するために, サイズ設定タグだけ特殊な作りになっている
		  if (info.isEndTag) {
			tagManager.Clear();
		  } else {
			tagManager.SetTagData(info);
		  }
		  break;
		}
	  }

	  if (textCounter < richText.PlainText.Length) {
		string plainText = string.Empty + richText.PlainText[textCounter];

		TextCompData textData = tagManager.CreateTextCompData();
		float fSize = (textData.size > 0) ? textData.size : DispText.fontSize;

		// A newline closes the current line: its height (at least one font line) is added to the
		// total, and width and height restart at zero.
		if (plainText == "\n") {
		  prevLine++;

		  height = (height >= (fSize * 1.125f)) ? height : (fSize * 1.125f);

		  maxWidth = (width >= maxWidth) ? width : maxWidth;
		  maxHeight += height;	// 行の高さを足していく

		  width = 0;
		  height = 0;
		} else {
		  fixStr.Append(richText.PlainText[textCounter]);
		  width += (plainText == string.Empty) ? 0 : fSize;

		  height = (height >= (fSize * 1.125f)) ? height : (fSize * 1.125f);
		}
	  }
	}

	// The last line has no trailing newline, so it is closed here.
	maxWidth = (width >= maxWidth) ? width : maxWidth;
	maxHeight += height;	// 行の高さを足していく

	Vector2 preferredWH = new Vector2(maxWidth, maxHeight);

	return preferredWH;
  }

  /// <summary>
  /// テキスト情報を設定
  /// </summary>
  /// <param name="richText"> 表示するテキスト </param>
  /// <param name="originTagManager"> タグ情報 </param>
  /// <param name="textCount"> 表示するテキストの位置 </param>
  bool SetSendText(TagText richText, TagManager originTagManager, int textCount) {
	// textCount is 1-based (the character index plus one). Past the end, the tag state is reset
	// and nothing is created.
	if (textCount > richText.PlainText.Length) {
	  originTagManager.Clear();
	  return false;
	}

	bool isChangeLine = false;

	// 直前のテキストの幅をを引いた場所を、送り座標にしておく
	float fOffset = 0f;
	// fOffset is half the font size of the last created object, or zero when that object's Text is
	// empty, as after a newline.
	if (SendTextsList.Count > 0) {
	  Text lastText = SendTextsList[SendTextsList.Count - 1].gameObject.GetComponent<Text>();
	  fOffset = (lastText.text == string.Empty) ? 0 : lastText.fontSize / 2f;
	}

	string plainText = string.Empty;

	// All tags starting at this character go into the shared TagManager, so size, style, wait,
	// interval and spawn settings carry over to later characters until changed.
	int textCounter = textCount - 1;
	{
	  // タグの設定
	  TagText.TagInfo[] tagInfos = richText.TagInfos.Where((_t) => _t.StartPositionInPlain == textCounter).ToArray();
	  foreach (TagText.TagInfo info in tagInfos) {
		originTagManager.SetTagData(info);
	  }
	}

	// 改行の処理
	string text = string.Empty + richText.PlainText[textCounter];
	// A newline moves the base down by the finished line's height, measures the next line and
	// restarts x at that line's start. No visible glyph is added, but an empty object is still
	// created so the index stays counted.
	if (text == "\n") {
	  // 行をすすめる
	  LineBaseY -= LineMaxPreferredHeight;
	  CalcLineMaxPreferredWH(richText, ++textLineNumber);
	  SetLineBaseX();

	  textSendPosition.x = LineBaseX;
	  textSendPosition.y = LineBaseY;
	  isChangeLine = true;
	}
	else {
	  plainText += richText.PlainText[textCounter];
	}

	// 文字送り
	{
	  if (!isChangeLine) {
		// textCounterTmp makes the previous-character offset apply only once per index.
		if (textCounterTmp < textCount) {
		  // 直前のテキストの幅を足した場所を、送り座標にしておく
		  textSendPosition.x += fOffset;

		  textCounterTmp = textCount;
		}
	  }

	  // 一文字だけの送りを作る
	  {
		TextCompData textData = originTagManager.CreateTextCompData();
		SendTextTmp.fontSize = (textData.size > 0) ? textData.size : DispText.fontSize;
		SendTextTmp.fontStyle = (textData.style != FontStyle.Normal) ? textData.style : DispText.fontStyle;
		SendTextTmp.text = plainText;

		// Widths use the same square-glyph rule as the measuring methods, so positions match the
		// measured line width.
		float width = (SendTextTmp.text == string.Empty) ? 0 : SendTextTmp.fontSize;
		float height = SendTextTmp.fontSize * 1.125f;
		SendTextTmp.rectTransform.sizeDelta = new Vector2(width, height);

		GameObject obj = GetTextObject();
		CreateTextSenderObj(textCount - 1, plainText, textData, originTagManager, obj);
		{
		  NewTextSenderBase baseComponent = obj.GetComponent<NewTextSenderBase>();

		  // When skipping, the wait tag and the animation speed are not applied, so the remaining
		  // characters appear with default timing.
		  if (originTagManager.Wait.Count > 0 && !BreakTextSend) {
			baseComponent.SetStartWait(originTagManager.Wait.Peek());
		  }

		  if ((speakParam.TextAnimeSpeed > 0) && !BreakTextSend) {
			baseComponent.SetAnimeSpeed(speakParam.TextAnimeSpeed);
		  }

		  baseComponent.StartSendAnime();
		  SendTextsList.Add(obj);

		  RectTransform rectTransform = obj.GetComponent<RectTransform>();
		  // Together with fOffset this spaces centres by half of each neighbour. Example: a
		  // 20-size character, then a 30-size one: x moves by 10 + 15 = 25.
		  textSendPosition.x += width / 2;

		  // Example: LineBaseY 0, line height 45, character font 20 (height 22.5): y = 0 - 22.5 +
		  // (22.5 - 45) / 4 = -28.125.
		  textSendPosition.y = LineBaseY - LineMaxPreferredHeight / 2f + (height - LineMaxPreferredHeight) / 4f;
		  rectTransform.localPosition = textSendPosition; //(height - 改行毎の高さ) / 4 は上下中央合わせ
		}
	  }
	}
	return true;
  }

  void CreateTextSenderObj(int index, string text, TextCompData textData, TagManager tagManager, GameObject textObject) {
	// The most recent send-type tag overrides the speaker's default animation; values not listed
	// fall through to FADE.
	SpeakParam.eTextAnime animeType = (tagManager.SendType.Count > 0) ? tagManager.SendType.Peek() : speakParam.TextSendAnime;

	// テキストオブジェクトにスクリプトを追加する
	switch (animeType) {
	  default:
	  case SpeakParam.eTextAnime.FADE:
		NewTextSenderFade.Create(index, text, DispText, textData, textObject);
		break;
	  case SpeakParam.eTextAnime.SLIDE:
		NewTextSender.Create(index, text, DispText, textData, textObject);
		break;
	  case SpeakParam.eTextAnime.SCALE:
		NewTextSenderScaleIn.Create(index, text, DispText, textData, textObject);
		break;
	  case SpeakParam.eTextAnime.JUMP:
		NewTextSenderJump.Create(index, text, DispText, textData, textObject);
		break;
	  case SpeakParam.eTextAnime.CURTAIN:
		NewTextSenderWipe.Create(index, text, DispText, textData, NewTextShader, textObject);
		break;
	  case SpeakParam.eTextAnime.SHAKE:
		NewTextSenderShake.Create(index, text, DispText, textData, textObject);
		break;
	}
  }

  /// <summary>
  /// テキストエリアの幅を文字数に合わせて更新
  /// </summary>
  /// <param name="target"> 対象テキスト </param>
  void UpdateTextArea(Text target) {
	float width = target.preferredWidth;
	float height = target.preferredHeight;
	target.rectTransform.sizeDelta = new Vector2(width, height);
  }

  // ========================
  // == button用イベント関数 ==
  // ========================  
  /// <summary>
  /// ボタン入力によるテキストの表示を行わせる際の処理
  /// </summary>
  public void SetBreakSendText() {
	// Read by the SendTextCR loop, which then creates every remaining character at once; WaitBreak
	// is also set on DramaSystem.
	BreakTextSend = true;
	DramaSystem.WaitBreak = true;
  }

  /// <summary>
  /// NONE: not yet created; SEND: object created and animating; FIXED: animation reported finished.
  /// </summary>
  enum eFixedTextState {
	NONE,

	SEND,
	FIXED,
  }

  /// <summary>
  /// すべてのテキスト送りが終わっているか
  /// </summary>
  void CheckSendTextEnd() {
	// Index() gives the character index passed at creation, so each character is counted into
	// textConfirmCounter only once, even though it is checked every frame.
	foreach (GameObject sendTextObj in SendTextsList) {
	  NewTextSenderBase textBaseCompo = sendTextObj.gameObject.GetComponent<NewTextSenderBase>();
	  if (textBaseCompo.IsFinished()) {
		if (textIsFixed[textBaseCompo.Index()] == eFixedTextState.FIXED) {
		  continue;
		}

		textIsFixed[textBaseCompo.Index()] = eFixedTextState.FIXED;
		textConfirmCounter++;
	  }
	}
  }

  /// <summary>
  /// テキスト送りの座標計算 開始X座標計算
  /// </summary>
  void SetLineBaseX() {
	if (TextAlignH == eTextAlignH.CENTER) {	//中央
	  if (dramaModeID == DramaParam.MODE_ID.TALK) {
		// Centres the line inside the measured block. Example: textMaxSize.x 200 and line width
		// 120 give localPosition.x + 40 - 1.
		LineBaseX = -1 + DispText.transform.localPosition.x + (textMaxSize.x - LineMaxPreferredWidth) / 2f;	//補正する
	  } else {
		// Outside TALK the line is centred on the local origin.
		LineBaseX = -LineMaxPreferredWidth / 2;
	  }
	} else if (TextAlignH == eTextAlignH.RIGHT) {	//右揃え
	  if (dramaModeID == DramaParam.MODE_ID.TALK) {
		LineBaseX = DispText.transform.localPosition.x + textMaxSize.x - LineMaxPreferredWidth;
	  } else {
		LineBaseX = -DispText.transform.localPosition.x - LineMaxPreferredWidth;
	  }
	} else {	//左揃え
	  if (dramaModeID == DramaParam.MODE_ID.TALK) {
		LineBaseX = DispText.transform.localPosition.x;
	  } else {
		LineBaseX = DispText.transform.localPosition.x;
	  }
	}
  }

  /// <summary>
  /// テキスト送りの座標計算 開始Y座標計算
  /// </summary>
  void SetLineBaseY() {
	if (TextAlignV == eTextAlignV.MIDDLE) {	//中央
	  if (dramaModeID == DramaParam.MODE_ID.TALK) {
		LineBaseY = DispText.transform.localPosition.y;
	  } else {
		// Outside TALK a middle alignment starts half the block height above the origin.
		LineBaseY = textMaxSize.y / 2f;
	  }
	} else if (TextAlignV == eTextAlignV.LOWER) {	//下揃え
	  if (dramaModeID == DramaParam.MODE_ID.TALK) {
		LineBaseY = DispText.transform.localPosition.y;
	  } else {
		LineBaseY = (textMaxSize.y) - DispText.transform.localPosition.y;
	  }
	} else {	//上揃え
	  if (dramaModeID == DramaParam.MODE_ID.TALK) {
		LineBaseY = DispText.transform.localPosition.y;
	  } else {
		LineBaseY = DispText.transform.localPosition.y;
	  }
	}
  }

  /// <summary>
  /// 仮置き用のテキストを非表示にして, 作成したテキストをリストから削除
  /// </summary>  
  public void SwitchDispText() {
	// DispText is disabled only by SendTextCR, so this acts once after a send and does nothing
	// otherwise.
	if (DispText.enabled) {
	  return;
	}

	DispText.enabled = true;	//仮テキストを消す

	// Each created character object is handed back to the pool by reparenting (one from outside
	// the pool is destroyed), and the send list is emptied.
	SendTextsList.RemoveAll(elm => {
	  // Each created character object is returned to the pool by RemoveTextObject, and every entry
	  // is then removed from the list.
	  RemoveTextObject(elm);
	  return true;
	});
  }

  /// <summary>
  /// 文字送りを中断する
  /// </summary>
  public void SwitchStopText(bool flag) {
	// Only stops new characters from being created; ones already created keep animating. Sending
	// resumes when called with false.
	StopTextSend = flag;
	DramaSystem.WaitBreak = flag;
  }

  /// <summary>
  /// コルーチンを開始する.
  /// </summary>
  /// <param name="delaySecond">Delay second.</param>
  public Coroutine StartSendText(float delaySecond = 0) {
	// Initialize must have been called first; callers can yield on the returned Coroutine or poll
	// IsEnd.
	return StartCoroutine(SendTextCR(delaySecond));
  }

  /// <summary>
  /// 文字送り開始によるイベント（2D）
  /// </summary>
  private System.Collections.IEnumerator SendTextCR(float delaySecond) {
	// 初期化
	BreakTextSend = false;
	// textCounterTmp is reset to 1 so the first character gets no offset from an earlier run.
	textCounterTmp = 1;

	LineMaxPreferredHeight = 0f;

	// The measuring text was destroyed by the last run, so it is rebuilt before any sizing.
	CreateTmpTextArea();

	if (delaySecond > 0f) {
	  yield return DramaSystem.DramaWaitForSeconds(delaySecond);
	}

	// Waits one frame after capturing the position, so layout changes made by DispText's new
	// content can apply before it is measured again.
	textSendPosition = DispText.transform.localPosition;

	yield return null;

	// フラグオブジェクトを生成
	textIsFixed = Enumerable.Repeat(eFixedTextState.NONE, this.tagText.PlainText.Length).ToArray();

	// 固定テキスト設定
	{
	  SetFixText(tagText);
	  DispText.SetVerticesDirty();

	  // base位置を再設定する
	  textLineNumber = 1;

	  CalcLineMaxPreferredWH(tagText, textLineNumber);
	  SetLineBaseX();
	  SetLineBaseY();
	  textSendPosition = new Vector3(LineBaseX, LineBaseY, 0);
	}

	// From here on only the per-character objects are visible.
	DispText.enabled = false;	//仮置き用テキストを非アクティブ化

	yield return null;

	TagManager originTagManager = new TagManager();
	textConfirmCounter = 0;
	int textSendCounter = 0;
	// Runs until every character has finished animating, not just until every one has been
	// created.
	while (textConfirmCounter < tagText.PlainText.Length) {
	  //ボタンを押した時の挙動
	  if (BreakTextSend) {
		// Skipping marks everything confirmed and creates all uncreated characters in this frame.
		textConfirmCounter = tagText.PlainText.Length;

		if ((textSendMax > SendTextsList.Count) && (textSendCounter < tagText.PlainText.Length)) {
		  // すでに作ってあるものは除外
		  while (textSendCounter < tagText.PlainText.Length) {
			if (SetSendText(tagText, originTagManager, textSendCounter + 1)) {
			  textIsFixed[textSendCounter] = eFixedTextState.SEND;
			}
			textSendCounter++;
		  }
		}

		textSendCounter = tagText.PlainText.Length;

		break;
	  }

	  if ((textSendMax > SendTextsList.Count) && (textSendCounter < tagText.PlainText.Length) && !StopTextSend) {

		// Characters inside a spawn tag are created together in one step; the loop ends once the
		// spawn tag is cleared.
		while (true) {
		  // 差分を送る. 送り終わっていないもの
		  if (SetSendText(tagText, originTagManager, textSendCounter + 1)) {
			textIsFixed[textSendCounter] = eFixedTextState.SEND;
			textSendCounter++;
		  }

		  if (originTagManager.Spawn.Count <= 0) {  // | ユニット登場指定のときは同時表示
			break;
		  }
		}

		// テキスト間待機
		float delay = (originTagManager.Interval.Count > 0) ? originTagManager.Interval.Peek() : speakParam.TextSendInterval;
		yield return StartCoroutine(NextNewTextDelay(delay));
	  }

	  CheckSendTextEnd();

	  // Skipping does not wait a frame, so the skip happens at once.
	  if (!BreakTextSend) {
		yield return null;
	  }
	}

	// Waits until every entry is FIXED, which also covers the skip path where the counter was
	// forced to the full length.
	while (true) {
	  CheckSendTextEnd();

	  bool isAllFixed = textIsFixed.All((f) => f == eFixedTextState.FIXED);
	  if (isAllFixed && textIsFixed.Length == tagText.PlainText.Length) {
		break;
	  }
	  yield return null;
	}

	// Creates any characters still missing if a skip arrived during the final wait.
	if (BreakTextSend) {
	  textConfirmCounter = tagText.PlainText.Length;
	  if ((textSendMax > SendTextsList.Count) && (textSendCounter < tagText.PlainText.Length)) {
		while (textSendCounter < tagText.PlainText.Length) {
		  if (SetSendText(tagText, originTagManager, textSendCounter + 1)) {
			textIsFixed[textSendCounter] = eFixedTextState.SEND;
		  }
		  textSendCounter++;
		}
	  }
	  textSendCounter = tagText.PlainText.Length;
	}

	yield return null;

	// マックスサイズ算出用ダミーテキスト破棄
	SendTextTmp = null;
	// The measuring object is destroyed before EndTextSend is set, so a new StartSendText must
	// rebuild it through CreateTmpTextArea.
	Destroy(SendTextTmpObj);
	SendTextTmpObj = null;

	EndTextSend = true;
  }

  /// <summary>
  /// On a skip, a zero-second wait comes before the normal wait.
  /// </summary>
  System.Collections.IEnumerator NextNewTextDelay(float textPerSecond = 0.025f) {
	if (BreakTextSend) {
	  yield return DramaSystem.DramaWaitForSeconds(0);
	}
	yield return DramaSystem.DramaWaitForSeconds(textPerSecond);
  }

  /// <summary>
  /// コンポーネント消去の下処理
  /// </summary>
  void OnDestroy() {
	// Removes every animation component from the pooled objects and puts them back under
	// ParentTextObject, so the pool can be reused by another sender.
	foreach (GameObject textObj in TextObjectList) {
	  if (textObj != null) {
		if (textObj.GetComponent<NewTextMeshEffect>() != null) {
		  Destroy(textObj.GetComponent<NewTextMeshEffect>());
		}
		if (textObj.GetComponent<NewTextSenderFade>() != null) {
		  Destroy(textObj.GetComponent<NewTextSenderFade>());
		}
		if (textObj.GetComponent<NewTextSender>() != null) {
		  Destroy(textObj.GetComponent<NewTextSender>());
		}
		if (textObj.GetComponent<NewTextSenderJump>() != null) {
		  Destroy(textObj.GetComponent<NewTextSenderJump>());
		}
		if (textObj.GetComponent<NewTextSenderScaleIn>() != null) {
		  Destroy(textObj.GetComponent<NewTextSenderScaleIn>());
		}
		if (textObj.GetComponent<NewTextSenderShake>() != null) {
		  Destroy(textObj.GetComponent<NewTextSenderShake>());
		}
		if (textObj.GetComponent<NewTextSenderWipe>() != null) {
		  Destroy(textObj.GetComponent<NewTextSenderWipe>());
		}

		// 親を戻しておく
		textObj.transform.SetParent(ParentTextObject.transform);
	  }
	}

  }
}
