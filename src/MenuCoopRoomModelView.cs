/*
 * Places and swaps the 3D unit models shown in the coop lobby. Start fits each camera's viewport
 * to the screen aspect and builds one MenberInfo slot per configured position, paired with the
 * effect at the same index. UpdateModelCR keeps the slots in step with room members. It looks
 * slots up by position number and by PhotonID, swaps a member who moved into the new slot, and
 * builds a model only when a slot's unit changes. IsLoad makes calls wait while a load is in
 * progress. SetCharaShow shows or hides a member's model by PhotonID.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 協力プレイのロビーで表示する
/// </summary>
public class MenuCoopRoomModelView : MonoBehaviour {
    /// <summary>
    /// 参加ユーザのリスト
    /// </summary>
    public class MenberInfo
    {
        /// <summary>位置情報</summary>
        public Transform Position { get; set; }
        /// <summary>モデル周りのエフェクト</summary>
        public GameObject Effect { get; set; }
        /// <summary>モデル</summary>
        public CharacterBuilder Character { get; set; }
        /// <summary>ユニット</summary>
        public FFOAPI.Unit Unit { get; set; }
        /// <summary>位置番号</summary>
        public int No { get; set; }
        /// <summary>photonID</summary>
        public int PhotonId { get; set; }
    }
    /// <summary>カメラ</summary>
    [SerializeField]
    private Camera[] CameraList;
    /// <summary>モデルの位置</summary>
	[SerializeField]
    private Transform[] UnitPositions;
    /// <summary>モデル周りのエフェクト</summary>
	[SerializeField]
    private GameObject[] Effects;
    /// <summary>ユニットモデルの読み込み中</summary>
    private bool IsLoad;
    /// <summary>モデルのリスト</summary>
    private List<MenberInfo> MenberList = new List<MenberInfo>();
    /// <summary>
    /// 初期設定
    /// </summary>
    private void Start()
    {
        foreach(Camera cam in CameraList)
        {
            Rect rect = cam.rect;
            // Ratio of the current aspect to 9:16, used to narrow and re-centre the viewport.
            // Example: at 1440x1920 the ratio is 0.75 / 0.5625 = 1.333, so a rect with x 0 and
            // width 1 becomes width 0.75 at x = -0.5 / 1.333 + 0.5 = 0.125, centred. At exactly
            // 9:16 the ratio is 1 and nothing changes.
            float scaleHeight = ((float)Screen.width / (float)Screen.height) / (9f / 16f); // (横基準)現在のアスペクト比 / 本来のアスペクト比
            rect.width *= 1.0f / scaleHeight;
            rect.x = -(0.5f - rect.x) / scaleHeight + 0.5f;
            cam.rect = rect;
        }

        int no = 0;
        foreach(Transform pos in UnitPositions)
        {
            MenberInfo info = new MenberInfo();
            // Positions beyond the end of the effects array get no effect.
            if (no < Effects.Length)
            {
                info.Effect = Effects[no];
            }
            info.Position = pos;
            // No is the array index; UpdateModel's _index is matched against it.
            info.No = no;
            MenberList.Add(info);
            ++no;
        }
    }

    /// <summary>
    /// 表示更新
    /// </summary>
    /// <param name="_unit">ユニット</param>
    /// <param name="_PhotonId">PhotonID</param>
    /// <param name="_index">表示位置番号</param>
    /// <param name="_isShow">表示するか</param>
    /// <returns>コルーチン</returns>
    public Coroutine UpdateModel(FFOAPI.Unit _unit, int _PhotonId, int _index, bool _isShow = true)
    {
        return StartCoroutine(UpdateModelCR(_unit, _PhotonId, _index, _isShow));
    }
    /// <summary>
    /// 表示更新
    /// </summary>
    /// <param name="_unit">ユニット</param>
    /// <param name="_PhotonId">PhotonID</param>
    /// <param name="_index">表示位置番号</param>
    /// <param name="_isShow">表示するか</param>
    /// <returns>コルーチン</returns>
    private IEnumerator UpdateModelCR(FFOAPI.Unit _unit, int _PhotonId, int _index, bool _isShow)
    {
        // Serializes updates: a call waits here while another call is building a model.
        while (IsLoad)
        {
            yield return null;
        }
        // An index with no slot ends the coroutine with nothing changed.
        MenberInfo menberNo = MenberList.Find(_menber => _menber.No == _index);
        if(menberNo == null)
        {
            yield break;
        }

        MenberInfo menberID = MenberList.Find(_menber => _menber.PhotonId == _PhotonId);
        // If this player already occupies another slot, unit, model and PhotonID are swapped
        // between the two slots so the model moves without reloading. Example: player 5 in slot 0
        // updated to index 2 swaps slots 0 and 2; slot 2 then holds the same user_unit_id, so the
        // final branch only sets visibility. If both lookups find the same slot, the swap changes
        // nothing. ID 0 is excluded because every unfilled slot has PhotonId 0.
        if (menberID != null && _PhotonId != 0)
        {
            FFOAPI.Unit tmpUnit = menberNo.Unit;
            menberNo.Unit = menberID.Unit;
            menberID.Unit = tmpUnit;

            CharacterBuilder tmpCharacter = menberNo.Character;
            menberNo.Character = menberID.Character;
            menberID.Character = tmpCharacter;
            // Swapped models are moved under their new slot's position and reset to its origin; a
            // slot's effect is shown only while it holds a model.
            if (menberNo.Character != null)
            {
                menberNo.Character.transform.SetParent(menberNo.Position, false);
                menberNo.Character.transform.localPosition = Vector3.zero;
            }
            if (menberNo != null)
            {
                menberNo.Effect.SetActive(menberNo.Character != null);
            }
            if (menberID.Character != null)
            {
                menberID.Character.transform.SetParent(menberID.Position, false);
                menberID.Character.transform.localPosition = Vector3.zero;
            }
            if (menberID != null)
            {
                menberID.Effect.SetActive(menberID.Character != null);
            }
            int tmpPhotonId = menberNo.PhotonId;
            menberNo.PhotonId = menberID.PhotonId;
            menberID.PhotonId = tmpPhotonId;
        }

        // Assigned even without a swap, which covers a player who held no slot before.
        menberNo.PhotonId = _PhotonId;
        // A null unit empties the slot and destroys its model.
        if (_unit == null)
        {
            if (menberNo.Character != null)
            {
                Destroy(menberNo.Character.gameObject);
                menberNo.Character = null;
                if(menberNo != null)
                {
                    menberNo.Effect.SetActive(false);
                }
            }
            menberNo.Unit = null;
        }
        else if (menberNo.Unit == null || menberNo.Unit.user_unit_id != _unit.user_unit_id)
        {
            // Loads only when the slot is empty or holds a different unit, and blocks other calls
            // until the model is built.
            IsLoad = true;
            menberNo.Unit = _unit;
            CharacterBuilder chara = null;
            // When _isShow is false, the new model is created already hidden.
            yield return MenuModelManager.CreateUnitModel(_unit, null, (_ret) =>
            {
                chara = _ret;
                if (!_isShow)
                {
                    chara.gameObject.SetActive(false);
                }
            }, CharacterBuilder.CharacterBuildModes.Outgame);
            // Waits one extra frame before releasing IsLoad.
            yield return null;
            IsLoad = false;

            // The previous model is destroyed only once a replacement exists.
            if (chara != null)
            {
                if (menberNo.Character != null)
                {
                    Destroy(menberNo.Character.gameObject);
                    menberNo.Character = null;
                }
                menberNo.Character = chara;
                menberNo.Character.transform.SetParent(menberNo.Position, false);
                menberNo.Character.transform.localPosition = Vector3.zero;
                if (menberNo != null)
                {
                    menberNo.Effect.SetActive(true);
                }
            }
        }
        else
        {
            // Same unit: only visibility changes, and animations restart when a hidden model is
            // shown again.
            if(menberNo.Character != null)
            {
                if (!menberNo.Character.gameObject.activeSelf)
                {
                    menberNo.Character.gameObject.SetActive(_isShow);
                    menberNo.Character.InitAnimation();
                }
                else
                {
                    menberNo.Character.gameObject.SetActive(_isShow);
                }
            }
        }
    }

    /// <summary>
    /// キャラクタの表示を更新する
    /// </summary>
    /// <param name="_photonId">PhotonID</param>
    /// <param name="_enable">表示するか</param>
    public void SetCharaShow(int _photonId, bool _enable)
    {
        // An unknown PhotonID or a slot without a model is ignored; showing a model restarts its
        // animation.
        MenberInfo menber = MenberList.Find(_menber => _menber.PhotonId == _photonId);
        if(menber == null)
        {
            return;
        }
        if(menber.Character == null)
        {
            return;
        }
        menber.Character.gameObject.SetActive(_enable);
        if (_enable)
        {
            menber.Character.InitAnimation();
        }
    }
}
