/*
 * Shows a queue of dialog screens one at a time. SetUI takes the list and a finish action and
 * shows the first screen; the next button or the Return key shows the next, setting portraits,
 * background and speaker name and typing the localized text over time. Each shown screen is
 * removed from the given list, and once it is empty the dialog object is destroyed and the finish
 * action runs.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Dialog
{
	public class DialogUI : MonoBehaviour
	{

		[SerializeField] float charactersPerSecond;

		[SerializeField] Transform nameParent;
		[SerializeField] Text nameField, dialogField;

		[SerializeField] List<Image> characterPortraits;

		[SerializeField] Button nextButton;
		[SerializeField] Image backGroundImage;

		System.Collections.IEnumerator routine;

        List<DialogScreen> dialogScreens;
		Action onDone;

		void Awake()
		{
			nextButton.onClick.AddListener(ProgressUI);
		}

		void OnDestroy()
        {
			
		}

		public void SetUI (List<DialogScreen> dialogScreens, Action onDone)
		{
			this.onDone = onDone;
            // The list is kept by reference and emptied as screens are shown, so the caller's list
            // is consumed.
            this.dialogScreens = dialogScreens;
			ProgressUI();
		}


		void ProgressUI()
		{
            // A press after the last screen has been shown lands here: the UI destroys itself,
            // then onDone is called.
            if (dialogScreens.Count == 0)
            {
                GameObject.Destroy(gameObject);
                if (onDone != null)
                    onDone.Invoke();
                return;
            }

			for(int i = 0; i < characterPortraits.Count; i++)
			{
                // Portrait slots beyond the screen's portrait count get null and are hidden.
                characterPortraits[i].sprite = i < dialogScreens[0].characterPortraits.Length ? dialogScreens[0].characterPortraits[i] : null;
                if(characterPortraits[i].sprite == null)
                {
                    characterPortraits[i].gameObject.SetActive(false);
                }
                else
                {
                    characterPortraits[i].gameObject.SetActive(true);
                }
            }

            backGroundImage.sprite = dialogScreens[0].backGroundImage;
			if(backGroundImage.sprite == null)
            {
                backGroundImage.gameObject.SetActive(false);
            }
            else
            {
                backGroundImage.gameObject.SetActive(true);
            }

            if(dialogScreens[0].characterNameKey != "")
            {
                nameField.GetComponent<I2.Loc.Localize>().Term = dialogScreens[0].characterNameKey;
                nameParent.gameObject.SetActive(true);
            }
            else
            {
                nameParent.gameObject.SetActive(false);
            }

			// Only one typing routine runs; a press while typing moves straight to the next screen
			// instead of finishing the current text.
			if(routine != null)
				StopCoroutine(routine);
			routine = TextOverTimeRoutine.Routine(dialogScreens[0].textKey, dialogField, charactersPerSecond);
			StartCoroutine(routine);

            dialogScreens.RemoveAt(0);
		}

		private void Update()
		{
			if(Input.GetKeyDown(KeyCode.Return))
			{
				ProgressUI();
			}
		}

       
    }

	public static class TextOverTimeRoutine
	{
		public static System.Collections.IEnumerator Routine(string textKey, Text textField, float charactersPerSecond)
		{
            // The translated string is read back from the field right after the term is set, then
            // revealed piece by piece.
            textField.GetComponent<I2.Loc.Localize>().Term = textKey;
            string translatedText = textField.text;

            float timer = 0f;
			do
			{
				timer += Time.deltaTime * charactersPerSecond;
				// Shown characters grow by charactersPerSecond per second of frame time; at 20 per
				// second, 0.5 s shows 10 characters, and the loop ends once timer reaches the
				// length, running once for empty text.
				textField.text = translatedText.Substring(0, (int)Mathf.Min(timer, translatedText.Length));
				yield return null;
			}
			while (timer < translatedText.Length);
		}
	}
}
