/*
 * Shows a level's name, portrait and current loot bonuses in the difficulty picker, and starts the
 * level when the begin button is pressed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using Overworld;

namespace LevelSelect.Difficulty.UI
{
    public class DifficultySelectUI : MonoBehaviour
    {
        [SerializeField] Text levelNameField;
        [SerializeField] List<GameObject> levelPortraits;
        [SerializeField] Button beginLevelButton;
        [SerializeField] Text quantityField;
        [SerializeField] Text qualityField;
        string levelId;
        private void Awake()
        {
            beginLevelButton.onClick.AddListener(BeginLevel);
        }
        void Update()
        {
            // Recomputed every frame so star changes show at once. A quantity multiplier of 1.5
            // displays as %50.
            quantityField.text = "%" + (DifficultyHandler.LootQuantityMultiplier * 100-100).ToString();
            qualityField.text = "%" + (DifficultyHandler.LootQualityModifier * 100-100).ToString();
        }

        public void SetUI(string levelNameId)
        {
            levelId = levelNameId;
            levelNameField.GetComponent<Localize>().Term = levelNameId;
            foreach (GameObject portrait in levelPortraits)
            {
                // Only the portrait whose object name equals the ID is switched on. The others
                // keep whatever active state the prefab gave them.
                if (portrait.name == levelNameId){
                    portrait.SetActive(true);
                }
            }
        }
        void BeginLevel()
        {
            // Drops the first 12 characters, as LevelSelectUI.GoToLevel also does, so both routes
            // pass the same shortened ID to LevelSwitch.
            levelId = levelId.Remove(0, 12);
            LevelSwitch.GoToLevel(levelId, 3);
        }

    }

}
