/*
 * Draws one inherent trait option as a bar whose colour follows the option's crafting type and
 * whose fill is the trait value against the last threshold. One marker is placed per threshold. It
 * also shows the trait reached so far and the threshold to aim for next. Thresholds are treated as
 * ascending, with the last as the bar's maximum.
 */
using I2.Loc;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Synthesis.Recipes.UI;
using Synthesis.Recipes;

namespace Synthesis.Recipes.UI
{
    public class SynthesisItemInherentElement : MonoBehaviour
    {
        [SerializeField] private List<Color> BarColors;
        [SerializeField] private Image bar;
        [SerializeField] private Text currentValueField;
        [SerializeField] private Text nextValueField;
        [SerializeField] private Text currentTraitField;
        [SerializeField] private GameObject markerPrefab;

        List<GameObject> markerInstances = new List<GameObject>();
        public void SetUI(Recipe.InherentTraitOption traitOption, int traitValue)
        {

            // Red and any other type use colour 0, Blue 1, Yellow 2 and Purple 3, so BarColors
            // needs four entries for purple options.
            int barAccessor = 0;
            if (traitOption.RequiredCraftingType == Item.CraftingType.Blue)
                barAccessor = 1;
            if (traitOption.RequiredCraftingType == Item.CraftingType.Yellow)
                barAccessor = 2;
            if (traitOption.RequiredCraftingType == Item.CraftingType.Purple)
                barAccessor = 3;

            bar.color = BarColors[barAccessor];
            bar.fillAmount = 0;
            nextValueField.text = "0";
            currentValueField.text =traitValue.ToString();
            int currentIndex = -1;
            int nextIndex = 0;

            float barValue = -1;
            // With no thresholds the bar stays empty, no markers are made and no trait is shown.
            if (traitOption.ValueThresholds.Count != 0)
            {
                barValue = traitOption.ValueThresholds[traitOption.ValueThresholds.Count - 1];
                // The value is capped at the top threshold: thresholds 10, 20 and 40 with value 25
                // fill 0.625, and value 50 fills 1.
                bar.fillAmount = Mathf.Min(traitValue, barValue) / barValue;
            }
            // Markers from the previous call are destroyed so that repeated calls don't stack
            // them.
            for (int i = 0; i < markerInstances.Count; i++)
            {
                Destroy(markerInstances[i]);
            }
            markerInstances.Clear();
           for(int i = 0; i < traitOption.ValueThresholds.Count; i++)
            {
                markerInstances.Add(Instantiate(markerPrefab, bar.transform));
                Vector3 pos = Vector3.zero;
                float width = bar.rectTransform.rect.xMax - bar.rectTransform.rect.xMin;
                // The position is measured from the bar's centre: width 200 and threshold 20 of 40
                // give x = −100 + 100 = 0, the middle.
                pos.x = -width / 2 + traitOption.ValueThresholds[i] / barValue * width;
                markerInstances[i].GetComponent<RectTransform>().localPosition = pos;
            

                // Reached thresholds turn white; currentIndex ends at the last one reached and
                // nextIndex one past it.
                if (traitOption.ValueThresholds[i] <= traitValue)
                {
                    currentIndex = i;
                    nextIndex = i + 1;
                    markerInstances[i].GetComponent<Image>().color = Color.white;
                }
                else
                {
                    markerInstances[i].GetComponent<Image>().color = bar.color;
                }

            }
            if (currentIndex != -1)
            {
                // InherentResults is indexed like ValueThresholds, and a null result blanks the
                // trait name.
                if (traitOption != null && traitOption.InherentResults[currentIndex] != null)
                {
                    currentTraitField.GetComponent<Localize>().Term = traitOption.InherentResults[currentIndex].NameKey;
                    
                }
                else
                {
                    currentTraitField.text = "";
                }
               
                // The reached threshold is shown first and then replaced by the next one if there
                // is one. Value 25 shows 40, value 50 stays at 40, and value 5 shows 10 with no
                // trait.
                nextValueField.text = traitOption.ValueThresholds[currentIndex].ToString();
            }
            if(nextIndex!= traitOption.ValueThresholds.Count)
            {
                nextValueField.text =traitOption.ValueThresholds[nextIndex].ToString();
            }
            if(currentIndex == -1)
            {
                currentTraitField.text = "";
            }
        }
    }




}
