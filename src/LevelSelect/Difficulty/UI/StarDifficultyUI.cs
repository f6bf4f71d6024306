/*
 * Lets the player pick a star level by clicking star images. The choice is shown by enabling that
 * many images from the start of the list.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace LevelSelect.Difficulty.UI
{
    public class StarDifficultyUI : MonoBehaviour
    {
        [SerializeField] List<Image> starImages;
        private void Awake()
        {
            int i = 0;
            foreach (Image image in starImages)
            {
                i++;
                // Copied so each listener keeps its own 1-based position. Capturing i directly
                // would give every button the final count.
                int thisStarNumber = i;
                image.GetComponentInParent<Button>().onClick.AddListener(() => UpdateStars(thisStarNumber));
            }
            // Shows the stored star level when the UI opens; this also writes the same value back.
            UpdateStars(DifficultyHandler.StarLevel);
        }

        private void UpdateStars(int numberOfStars)
        {
            for (int i = 0; i < numberOfStars; i++)
            {
                starImages[i].enabled = true;
            }
            for (int i = numberOfStars; i < starImages.Count; i++)
            {
                starImages[i].enabled = false;
            }
            DifficultyHandler.StarLevel = numberOfStars;
        }
    }

}
