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
            Item recipe = GetComponent<InventoryItemElement>().TargetInventoryItem;
            if (recipe != null)
            {
                string extension = "";
                float outputInt = recipe.StorePrice;
                outputInt *= StorePriceMultiplier;

                if (outputInt > Mathf.Pow(10, 15))
                {
                    outputInt = outputInt / Mathf.Pow(10, 15);
                    extension = "q";
                }
                else if (outputInt > Mathf.Pow(10, 12))
                {
                    outputInt = outputInt / Mathf.Pow(10, 12);
                    extension = "t";
                }
                else if (outputInt > Mathf.Pow(10, 9))
                {
                    outputInt = outputInt / Mathf.Pow(10, 9);
                    extension = "b";
                }
                else if (outputInt > Mathf.Pow(10, 6))
                {
                    outputInt = outputInt / Mathf.Pow(10, 6);
                    extension = "m";
                }
                else if (outputInt > Mathf.Pow(10, 3))
                {
                    outputInt = outputInt / Mathf.Pow(10, 3);
                    extension = "k";
                }

                outputInt = Mathf.Ceil(outputInt);
                priceField.text = outputInt.ToString("n0") + extension;
            }
        }


    }
}
