/*
 * Lays out the settings buttons. When ads are no longer wanted the no-ads button is hidden, and
 * the remaining visible buttons are packed into fixed X slots; a no_ads purchase reported by the
 * IAP manager triggers the same refresh.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RENVEVIA
{
    public class SettingsPanel : MonoBehaviour
    {
        [Space]
        public GameObject noAdsButton;
        public List<RectTransform> buttons = new List<RectTransform>();
        private int[] positions = new[] {460, 262, 64, -128};
        
        private void Awake()
        {
            Assert.IsAssigned(noAdsButton);
        }

        private void Start()
        {
            SingletonPersistent<MainToolbox>.Instance.IAPManager.OnItemPurchased += OnItemPurchased;
            RefreshButtons();
        }

        private void OnItemPurchased(IAPManager.ShopItems item)
        {
            if(item == IAPManager.ShopItems.no_ads)
            {
                SingletonPersistent<MainToolbox>.Instance.Ads.AdsWanted = false;
                RefreshButtons();
            }
        }

        public void RefreshButtons()
        {
            noAdsButton.gameObject.SetActive(SingletonPersistent<MainToolbox>.Instance.Ads.AdsWanted);
            
            // pos counts only active buttons, so list order picks the slots: with A, an inactive
            // B, then C, A goes to 460 and C to 262. positions holds four slots, so at most four
            // buttons may be active.
            int pos = 0;
            for (int i = 0; i < buttons.Count; i++)
            {
                if(!buttons[i].gameObject.activeSelf)
                    continue;

                buttons[i].SetAnchoredPositionX(positions[pos]);
                pos++;
            }
        }
    }
}
