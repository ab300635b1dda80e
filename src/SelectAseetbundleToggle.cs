/*
 * Per-row handler for a toggle in the asset-bundle and server selection lists. It forwards its row
 * index or its server value to a SelectLoadAssetbundleData.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectAseetbundleToggle : MonoBehaviour {


    public int setID;
    public SelectLoadAssetbundleData selectLoadAssetbundleData;

    public Toggle toggle;

    public AssetBundleSelector.ServerSelect setServer;

    //-----------------------------------------------------------------
    /// <summary>
    /// トグルが選択された時
    /// </summary>
    public void SelectToggle() {

        // Acts only when the toggle is on, so switching a row off changes nothing.
        if (toggle.isOn) {
            //setID番目のバンドルを選択した
            selectLoadAssetbundleData.SelectAssetBundle(setID);
        }
    }

    /// <summary>
    /// サーバーを選択
    /// </summary>
    public void SelectServer() {

        if (toggle.isOn) {
            selectLoadAssetbundleData.SelectServer(setServer);
        }
    }
}
