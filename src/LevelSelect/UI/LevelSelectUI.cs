/*
 * Receives level choices from LevelSelectButton. It either opens a new difficulty picker for the
 * level, or strips the ID's first 12 characters and loads the level directly.
 */
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;
using UnityEngine.UI;
using LevelSelect.Difficulty.UI;
using Overworld;

namespace LevelSelect.UI
{
    public class LevelSelectUI : MonoBehaviour
    {
        [SerializeField] GameObject difficultySelectPrefab;
        GameObject difficultySelectInstance;

        public void OpenDifficultySelect(string levelId)
        {
            // Each call creates a new picker, and the field keeps only the latest one.
            difficultySelectInstance = Instantiate(difficultySelectPrefab);
            difficultySelectInstance.GetComponent<DifficultySelectUI>().SetUI(levelId);
        }

        public void GoToLevel(string levelId)
        {
            levelId = levelId.Remove(0, 12);
            LevelSwitch.GoToLevel(levelId, 3);
        }
    }


}
