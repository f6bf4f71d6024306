/*
 * Fills a save or load panel from SerializationManager's freshly scanned file list, most recently
 * accessed first. Each row calls back to save over or load its slot. In save mode, an extra row
 * saves into a new slot unless the limit is reached. Saving or pressing Escape destroys the panel,
 * and loading switches to TestScene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Serialization.UI
{
    public class SaveLoadGameUI : MonoBehaviour
    {
        [SerializeField] Text saveLoadTextField;

        [SerializeField] SaveFileElement newSaveElement;
        [SerializeField] GameObject saveElementPrefab;
        [SerializeField] Transform contentParent;

        public void SetUI(bool saving)
        {
            List<SaveFile> files = SerializationManager.Instance.GetSaveFileList();


            

            if (!saving || SerializationManager.Instance.AtSaveLimit())
            {
                newSaveElement.gameObject.SetActive(false);
            }
            else
            {
                newSaveElement.SetUI(null, SaveGame);
            }

            saveLoadTextField.GetComponent<I2.Loc.Localize>().Term = saving ? "menu.save" : "menu.load";


            // Sorts by LastAccessTime in descending order, so the most recently accessed file is
            // listed first.
            files.Sort((save1, save2) =>
            {
                if (save1.FileInfo.LastAccessTime > save2.FileInfo.LastAccessTime) return -1;
                else if (save2.FileInfo.LastAccessTime > save1.FileInfo.LastAccessTime) return 1;
                return 0;
            });

            foreach (SaveFile file in files)
            {
                GameObject instance = Instantiate(saveElementPrefab, contentParent);

                if (saving)
                {
                    instance.GetComponent<SaveFileElement>().SetUI(file, SaveGame);
                }
                else
                {
                    instance.GetComponent<SaveFileElement>().SetUI(file, LoadGame);
                }
            }
        }


        void LoadGame(SaveFile file)
        {
            // Load runs before LoadScene, whose scene change takes effect afterward.
            SerializationManager.Instance.Load(file);

            SceneManager.LoadScene("TestScene");
        }

        void SaveGame(SaveFile file)
        {
            // A null file, which comes from the new-save row, makes SerializationManager create a
            // new slot.
            SerializationManager.Instance.Save(file);
            Destroy(gameObject);
        }

        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Destroy(gameObject);
            }
        }
    }
}
