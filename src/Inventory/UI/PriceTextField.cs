/*
 * Every frame, reads the item from the InventoryItemElement on the same object and shows its store
 * price times StorePriceMultiplier. Large prices are shortened with a k, m, b, t or q suffix and
 * rounded up.
 */
using UnityEngine;
using UnityEngine.UI;
using Synthesis;

namespace Inventory.UI
{
    public class PriceTextField : MonoBehaviour
    {
        [SerializeField]
        private Text priceField;
        private float storePriceMultiplier = 1f;




        public float StorePriceMultiplier { get => storePriceMultiplier; set => storePriceMultiplier = value; }

        private void Awake()
        {
        }

        private void Update()
        {
            // Requires an InventoryItemElement on the same GameObject; cells with no item keep
            // their previous text.
            Item item = GetComponent<InventoryItemElement>().TargetInventoryItem;
            if (item != null)
            {
                string extension = "";
                float price = item.StorePrice;
                price *= StorePriceMultiplier;

                // The thresholds are strict, so exactly 1000 stays unscaled and shows as "1,000".
                // For example, 1,234,567 divides by 10^6 to about 1.23 and shows as "2m".
                if (price > Mathf.Pow(10, 15))
                {
                    price = price / Mathf.Pow(10, 15);
                    extension = "q";
                }
                else if (price > Mathf.Pow(10, 12))
                {
                    price = price / Mathf.Pow(10, 12);
                    extension = "t";
                }
                else if (price > Mathf.Pow(10, 9))
                {
                    price = price / Mathf.Pow(10, 9);
                    extension = "b";
                }
                else if (price > Mathf.Pow(10, 6))
                {
                    price = price / Mathf.Pow(10, 6);
                    extension = "m";
                }
                else if (price > Mathf.Pow(10, 3))
                {
                    price = price / Mathf.Pow(10, 3);
                    extension = "k";
                }

                // Rounding up happens after scaling, so 1001 becomes 1.001k and is shown as "2k".
                // The "n0" format adds group separators according to the current culture.
                price = Mathf.Ceil(price);
                priceField.text = price.ToString("n0") + extension;
            }
        }


    }
}
