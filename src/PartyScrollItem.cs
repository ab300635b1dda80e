using UnityEngine;
using System.Collections;

/// <summary>
/// クエスト出撃準備のパーティ一枚（左右のスワイプで切り替える）
/// </summary>
public class PartyScrollItem : MonoBehaviour
{
	[SerializeField]
	SinglePartyLayout Layout;

	int PartyNumber;
	FFOAPI.Party PartyData;

	public int GetPartyNumber { get { return PartyNumber; } }
	public FFOAPI.Party GetPartyData { get { return PartyData; } }

	bool isInitialized;

	IEnumerator Start()
	{
		isInitialized = false;
		isInitialized = true;
		yield break;
	}

	void Update()
	{
		if (!isInitialized)
			return;
	}

	/// <summary>
	/// 初期化：_parent の下に置き、_number 番のパーティのユニットを並べる
	/// </summary>
	public void Init(Transform _parent, int _number, FFOAPI.Party _party, System.Action<FFOAPI.Unit, int> _unitTapCallBack)
	{
		transform.SetParent(_parent, false);
		PartyNumber = _number;
		PartyData = _party;
		Layout.SetPartyInformation(_party, _unitTapCallBack);
	}

	public void IsTapSound(bool _isSound)
	{
		Layout.IsTapSound = _isSound;
	}

	public void PartyShowLevel(bool _isShow)
	{
		Layout.ShowLevel(_isShow);
	}

	public void DestroyItem()
	{
		Destroy(gameObject);
	}
}
