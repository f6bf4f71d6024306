/*
 * Button for one level on the select screen. It either loads the level directly or opens the
 * difficulty picker, and it is locked while the world level is too low.
 */
using UnityEngine;
using UnityEngine.UI;
using LevelSelect.Difficulty;
using Overworld;

namespace LevelSelect.UI
{
    public class LevelSelectButton : MonoBehaviour
    {
        Button button;
        [SerializeField] string levelId;
        LevelSelectUI levelSelectUI;

        [SerializeField] bool noDifficulty;
        [SerializeField] int minimumWorldLevel;

        void Awake()
        {
            levelSelectUI = GetComponentInParent<LevelSelectUI>();
            button = GetComponent<Button>();
            button.onClick.AddListener(OnPress);

            // Checked only once, in Awake. A minimum of 2 with world level 1 leaves the button
            // disabled until it is recreated.
            if(minimumWorldLevel > DifficultyHandler.WorldLevel)
            {
                button.interactable = false;
            }
        }

        void OnPress()
        {
            if(noDifficulty)
            {
                levelSelectUI.GoToLevel(levelId);
            }
            else
            {
                levelSelectUI.OpenDifficultySelect(levelId);
            }
        }



    }
}
