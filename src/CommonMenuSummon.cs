/*
 * Menu cell for a single summon entry: a prefab is instantiated under a parent, text fields are
 * filled from master data, and tap and long-tap events call back with the same summon record.
 */
using UnityEngine;
using UnityEngine.UI;

public class CommonMenuSummon : MonoBehaviour
{
    [SerializeField]
    private Text Name;
    [SerializeField]
    private Text Level;
    [SerializeField]
    private Text Text;
    [SerializeField]
    private Text Ability;
    [SerializeField]
    private RawImage Image;

    public bool ShowEquipment
    {
        get
        {
            return this.EquipmentObj.activeSelf;
        }
        set
        {
            this.EquipmentObj.SetActive(value);
        }
    }
    [SerializeField]
    private GameObject EquipmentObj;

    /// <summary>
    /// Create assigns Callback from its argument; LongCallback is never set there and must be
    /// assigned by the caller, otherwise long taps do nothing.
    /// </summary>
    public System.Action<FFOAPI.Summon> Callback;
    public System.Action<FFOAPI.Summon> LongCallback;

    private FFOAPI.Summon SummonData;

    /// <summary>
    /// Parenting with worldPositionStays false and then resetting local position, scale and
    /// rotation makes the cell sit at the parent's origin whatever the prefab's own transform was.
    /// </summary>
    public static CommonMenuSummon Create(Transform _parent, FFOAPI.Summon _summon, System.Action<FFOAPI.Summon> _cbk)
    {
        GameObject obj = FFO.Instantiate<GameObject>(MenuIconManager.GetSummon());
        Transform mytrans = obj.transform;
        mytrans.SetParent(_parent, false);
        mytrans.localPosition = Vector3.zero;
        mytrans.localScale = Vector3.one;
        mytrans.localRotation = Quaternion.identity;

        var ret = obj.GetComponent<CommonMenuSummon>();
        ret.SummonData = _summon;
        ret.Callback = _cbk;

        // Name and description come from master data looked up by summon_id; only the level comes
        // from the passed summon.
        var masterData = LocalMasterDataManager.GetSummonsSummon(_summon.summon_id);

        ret.Name.text = string.Format( "{0}", masterData.name);
        ret.Text.text = string.Format( "{0}", masterData.description);

        // The level text is a localized label followed by the numeric level, with no separator
        // added.
        ret.Level.text = TextManager.GetOutGameTextByLabel("wrd_p_Lv1") + _summon.lv;
        
        return ret;
    }

    /// <summary>
    /// Hands back the record stored by Create; nothing is invoked when no callback is set.
    /// </summary>
    public void OnTapSummon()
    {
        if (Callback != null)
        {
            Callback(SummonData);
        }
    }

    public void OnLongTapSummon()
    {
        if(LongCallback != null)
        {
            LongCallback(SummonData);
        }
    }
}
