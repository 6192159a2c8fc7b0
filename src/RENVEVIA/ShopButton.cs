/*
 * Binds one shop item to a button on the same object: a click asks the IAP manager to buy the
 * item, and Start fills the price label from the IAP manager.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace RENVEVIA
{
    public class ShopButton : MonoBehaviour
    {
        [Space]
        public IAPManager.ShopItems item;
        [Space]
        public TextMeshProUGUI priceText;

        private void Awake()
        {
            Assert.IsAssigned(priceText);

            Button button = GetComponent<Button>();
            button.onClick.AddListener(BuyItem);
        }

        private void Start()
        {
            priceText.text = SingletonPersistent<MainToolbox>.Instance.IAPManager.GetPrice(item);
        }

        private void BuyItem()
        {
            SingletonPersistent<MainToolbox>.Instance.IAPManager.BuyProduct(item);
        }
    }
}
