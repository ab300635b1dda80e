/*
 * Displays soul items in four fixed slots, one per level. SetSoul sends a soul's count and icon to
 * the slot that matches its lv value.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoulGroup : MonoBehaviour
{
    /// <summary>
    /// Holds one slot's icon and count label; it is serializable so each slot's references can be
    /// assigned in the inspector.
    /// </summary>
    [System.Serializable]
    public class ItemPopSoul
    {
        [SerializeField]
        private Image Icon;
        [SerializeField]
        private Text Num;

        public void SetNum(int _num)
        {
            // The count text comes from the same helper the item rows use for their counts.
            Num.text = MainMenuUtility.HaveCountLimit(_num);
        }

        public void SetIcon(int _id)
        {
            Icon.sprite = MenuIconManager.GetSoulItemIcon(_id);
        }
    }

    [SerializeField]
    private ItemPopSoul Soul_1;
    [SerializeField]
    private ItemPopSoul Soul_2;
    [SerializeField]
    private ItemPopSoul Soul_3;
    [SerializeField]
    private ItemPopSoul Soul_4;

    private bool isInitialized;

    private System.Collections.IEnumerator Start()
    {
        isInitialized = false;

        isInitialized = true;
        yield break;
    }

    private void Update()
    {
        if (!isInitialized)
        {
            return;
        }
    }

    public void SetSoul(FFO_LocalMaster.soulsSoul _localSoul, int _num)
    {
        // Levels 1 to 4 map to Soul_1 through Soul_4; any other level is ignored and no slot
        // changes.
        switch (_localSoul.lv)
        {
            case 1:
                Soul_1.SetNum(_num);
                Soul_1.SetIcon(_localSoul.id);
                break;
            case 2:
                Soul_2.SetNum(_num);
                Soul_2.SetIcon(_localSoul.id);
                break;
            case 3:
                Soul_3.SetNum(_num);
                Soul_3.SetIcon(_localSoul.id);
                break;
            case 4:
                Soul_4.SetNum(_num);
                Soul_4.SetIcon(_localSoul.id);
                break;
        }
    }
}
