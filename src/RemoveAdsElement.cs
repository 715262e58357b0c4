/*
 * Shows the remove-ads purchase result. On success it sets and saves the ads-removed flag and
 * hides the main menu's RemoveAds button.
 */
using UnityEngine;

public class RemoveAdsElement : MonoBehaviour {

    public GameObject success;
    public GameObject failure;

    public void CallBack(bool isSuccess)
    {
        success.SetActive(isSuccess);
        failure.SetActive(!isSuccess);
        if (isSuccess)
        {
            GameData.Instance.playerData.isRemovedAds = true;
            GameData.Save();
            UIManager.Instance.removeAds.SetActive(false);
        }
    }
}
