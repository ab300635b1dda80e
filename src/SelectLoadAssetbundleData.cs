/*
 * Builds a toggle list of the asset-bundle entries held by the AssetBundleSelector singleton and
 * writes the chosen bundle slot and server back into that singleton. When loading starts, it hands
 * the server choice to TitleManager. DispSelector runs once from Start and creates one prefab row
 * per entry; each row's SelectAseetbundleToggle calls back into SelectAssetBundle or SelectServer.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using FFOAPI;
public class SelectLoadAssetbundleData : MonoBehaviour {



    [SerializeField]
    private RectTransform prefab;
    [SerializeField]
    private Transform dispRoot;

    ToggleGroup group;

    [SerializeField]
    private GameObject dummy;

    [SerializeField]
    private TitleManager titleManager;

    private UnityEngine.Events.UnityEvent m_MyEvent;

    void Start() {

        group = GetComponent<ToggleGroup>();

        DispSelector();

    }

    void DispSelector() {


       SelectLoadData selectLoadData = SingletonMonoBehaviourFast<AssetBundleSelector>.Instance.selectLoadData;

        int num = selectLoadData.dataList.Count;
        int i = 0;
        foreach (SelectLoadData.Data data in selectLoadData.dataList) {

            RectTransform obj = RectTransform.Instantiate(prefab) as RectTransform;
            obj.SetParent(dispRoot, false);


            Text text = obj.GetComponentInChildren<Text>();
            Toggle toggle = obj.GetComponent<Toggle>();

            SelectAseetbundleToggle selectToggle = obj.GetComponent<SelectAseetbundleToggle>();
            // A row's setID is its list position, and SelectAssetBundle matches it against
            // data.Id, so selection works only when an entry's Id equals its index.
            selectToggle.setID = i;

            // Every row after the first is turned off, and the shared ToggleGroup keeps at most
            // one row on.
            if (i != 0) {
                toggle.isOn = false;
            }

                toggle.group = group;




            string tex;

            //日付がはいっていたら処理
            if (data.Date != string.Empty) {
                // A non-empty Date must parse with DateTime.Parse, or the exception stops the list
                // build. The label then reads two spaces, month/day, then the title.
                DateTime date = DateTime.Parse(data.Date);
                tex = "  " + date.Month + "/" + date.Day;
            } else {
                tex = "  ";
            }

            text.text = tex + data.Title.ToString();

            i++;


        }
        Destroy(dummy);

    }

    public void StartLoad() {

        Debug.LogWarning("Start LoadAsset:");

        //サーバー選択画面へ

        int id = 0;
        // Each of the three listed server values maps to the number passed to TitleManager; any
        // other value sends 0.
        if (SingletonMonoBehaviourFast<AssetBundleSelector>.Instance.serverSelect == AssetBundleSelector.ServerSelect.DEVC) {
            id = 10;
        } else if (SingletonMonoBehaviourFast<AssetBundleSelector>.Instance.serverSelect == AssetBundleSelector.ServerSelect.NEXT) {
            id = 30;
        } else if (SingletonMonoBehaviourFast<AssetBundleSelector>.Instance.serverSelect == AssetBundleSelector.ServerSelect.PROD) {
            id = 20;
        }


        titleManager.OnTapSelectServer(id);

    }

    public void ReturnPanel() {

        titleManager.ReturnSelectServer();


    }

    /// <summary>
    /// 選択したバンドルのIDによって、AssetBundleのManagerの変数を変更する
    /// </summary>
    /// <param name="_id"></param>
    public void SelectAssetBundle(int _id) {

        SelectLoadData selectLoadData = SingletonMonoBehaviourFast<AssetBundleSelector>.Instance.selectLoadData;

        foreach (SelectLoadData.Data data in selectLoadData.dataList) {

            if (data.Id == _id) {


                // LoadDataSlot must name a SelectBundleSlot member, or Enum.Parse throws. If
                // several entries share the Id, the last match wins; if none match, the slot is
                // left unchanged.
                SingletonMonoBehaviourFast<AssetBundleSelector>.Instance.selectBundleSlot = (AssetBundleSelector.SelectBundleSlot)Enum.Parse(typeof(AssetBundleSelector.SelectBundleSlot), data.LoadDataSlot);


            }

        }

    }

    /// <summary>
    /// サーバー選択
    /// </summary>
    /// <param name="_serverSelect"></param>
    public void SelectServer(AssetBundleSelector.ServerSelect _serverSelect) {

            SingletonMonoBehaviourFast<AssetBundleSelector>.Instance.serverSelect = _serverSelect;
    }

}
