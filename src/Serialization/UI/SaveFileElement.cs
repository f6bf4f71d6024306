/*
 * One row in the save or load list. It shows a slot's number and last access time and passes its
 * SaveFile to the callback when its button is clicked.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace Serialization.UI
{
    public class SaveFileElement : MonoBehaviour
    {
        [SerializeField] Text nameField;
        [SerializeField] Text timeField;

        SaveFile file;
        Action<SaveFile> callback;

        public void SetUI(SaveFile file, Action<SaveFile> callback)
        {
            this.callback = callback;
            this.file = file;

            // A null file marks the new-save row: its text is left as it is, and the callback
            // receives null.
            if (file != null)
            {
                nameField.GetComponent<I2.Loc.Localize>().Term = "button.saveFile";
                nameField.text += file.SaveName.Substring(8, 5);
                timeField.text = file.FileInfo.LastAccessTime.ToLongTimeString() + " " + file.FileInfo.LastAccessTime.ToLongDateString();
            }

            GetComponentInChildren<Button>().onClick.AddListener(OnClick);
        }

        void OnClick()
        {
            callback?.Invoke(file);
        }
    }
}
