/*
 * Keeps one persistent manager that writes and reads the whole game state in numbered files under
 * streamingAssets/SaveFiles. Awake registers party members and difficulty modifiers and scans the
 * folder into saveFiles. With AutoLoad on, it then loads the last slot, first creating a new game
 * and slot if none exist. Save and Load walk every subsystem over one shared stream in the same
 * fixed order. Slot numbers map to names such as SaveFile00042.fssav and back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Linq;
using Synthesis;

namespace Serialization
{
    public class SerializationManager : MonoBehaviour
    {
        [SerializeField] private bool AutoLoad = true;
        [SerializeField] private bool AutoSave = true;

        [SerializeField] private List<Item> itemsToAdd;

        [SerializeField] private List<Item> randomItems;
        [SerializeField] private List<Synthesis.Traits.Trait> randomTraits;

        Inventory.InventoryObject inv;

        /// <summary>
        /// Maps each slot number to its save; GetSaveFiles rebuilds it from disk and MakeNewSave
        /// adds to it.
        /// </summary>
        Dictionary<int, SaveFile> saveFiles = new Dictionary<int, SaveFile>();

        public static SerializationManager Instance { get => instance; set => instance = value; }
        static SerializationManager instance;

        public Synthesis.Recipes.RecipeList recipeList;
        public Inventory.Serialization.TraitSerializationList traitList;

        [SerializeField] List<AdventureParty.AdventurePartyMember> adventurePartyMembers;
        [SerializeField] Unlocks.UnlockList unlockList;

        [SerializeField] List<LevelSelect.Difficulty.DifficultyModifier> possibleStarModifiers;
        [SerializeField] List<LevelSelect.Difficulty.DifficultyModifier> possibleWorldModifiers;

        private void Awake()
        {
            // Any later manager destroys itself before touching shared state, so the first
            // manager's data stays in place.
            if (Instance != null)
            {
                Destroy(gameObject);
                return;
            }

            AdventureParty.PlayerParty.Instance.InitMembers(adventurePartyMembers);

            GetSaveFiles();

            Instance = this;
            DontDestroyOnLoad(gameObject);

            inv = Inventory.InventoryObject.Instance;

            // Only the surviving manager reaches this line, so it alone appends these modifiers.
            LevelSelect.Difficulty.DifficultyHandler.PossibleStarModifiers.AddRange(possibleStarModifiers);
            LevelSelect.Difficulty.DifficultyHandler.PossibleWorldModifiers.AddRange(possibleWorldModifiers);

            if (AutoLoad)
            {
                // With no files on disk, a new game is set up and written to slot 0, so there is
                // always a file to load.
                if(saveFiles.Count == 0)
                {
                    MakeNewGame();
                    MakeNewSave();
                    Save();
                }
                // Takes the last entry enumerated; GetSaveFiles added the entries in file-name
                // order.
                var saveFile = saveFiles.Values.ToArray();
                currentSaveFile = saveFile[saveFile.Length - 1];
                Load();
            }

            // Starting items are handed out only when the inventory is still empty after loading.
            if (inv.ItemsInInventory.Count != 0) return;
            ///////////////////////////////
            ///STARTING ITEMS FOR PROTOTYPE
            ///////////////////////////////
            foreach (Item item in itemsToAdd)
            {
                // Each template is copied with Instantiate, so ApplyTraits works on the copy and
                // not on the asset.
                Item newItem = Instantiate(item);
                newItem.ApplyTraits();
                inv.ItemsInInventory.Add(newItem);
            }
        }


        void Save()
        {
            // 100000 is the count of five-digit numbers, 00000 to 99999, that MakeSaveString can
            // write.
            if (saveFiles.Count >= 100000)
            {
                Debug.LogError("Handle Too Many Saves");
                return;
            }

            if (currentSaveFile == null)
            {
                MakeNewSave();
            }

            FileStream fileStream = File.Open(Application.streamingAssetsPath + "/SaveFiles/" + currentSaveFile.SaveName, FileMode.OpenOrCreate);
            // OpenOrCreate keeps the old bytes, so the file is truncated first; otherwise a
            // shorter save would leave stale data at its end.
            fileStream.SetLength(0);

            // The section order here must match Load exactly, because each reader continues from
            // the stream position the one before it left.
            inv.Save(fileStream, recipeList, traitList);
            Debug.Log("Inventory Saved, " + inv.ItemsInInventory.Count + " Items Saved");

            Stores.StoreInventorySerialization.Save(fileStream, recipeList, traitList);
            Debug.Log("Stores Saved");

            AdventureParty.Currencies.Save(fileStream);
            Debug.Log("Cash Saved");

            AdventureParty.PlayerParty.Instance.Save(fileStream);
            Debug.Log("Party Saved");

            Unlocks.UnlockManager.Save(fileStream);
            Debug.Log("Unlocks Saved");

            GameTime.GameTimeHandler.Save(fileStream);
            Debug.Log("Date Saved");

            LevelSelect.Difficulty.Serialization.DifficultySerialization.Save(fileStream);

            fileStream.Close();
        }
        /// <summary>
        /// Reads the sections in Save's order from currentSaveFile, which must be set. OpenOrCreate
        /// creates an empty file if it is missing.
        /// </summary>
        void Load()
        {
            using FileStream fileStream = File.Open(Application.streamingAssetsPath + "/SaveFiles/" + currentSaveFile.SaveName, FileMode.OpenOrCreate);
            Debug.Log(Application.streamingAssetsPath + "/SaveFiles/" + currentSaveFile.SaveName);

            inv.Load(fileStream, recipeList, traitList);
            Debug.Log("Inventory Loaded, " + inv.ItemsInInventory.Count + " Items Loaded");

            Stores.StoreInventorySerialization.Load(fileStream, recipeList, traitList);
            Debug.Log("Stores Loaded");

            AdventureParty.Currencies.Load(fileStream);
            Debug.Log("Cash Loaded");

            AdventureParty.PlayerParty.Instance.Load(fileStream);
            Debug.Log("Party Loaded");

            Unlocks.UnlockManager.Load(fileStream,unlockList);
            Debug.Log("Unlocks Loaded");

            GameTime.GameTimeHandler.Load(fileStream);
            Debug.Log("Date Loaded");

            LevelSelect.Difficulty.Serialization.DifficultySerialization.Load(fileStream);

            fileStream.Close();
        }

        public bool AtSaveLimit()
        {
            // Uses the same limit as Save's guard; the save UI uses it to hide the new-save row.
            return saveFiles.Count >= 100000;
        }

        public void Save(SaveFile saveFile)
        {
            // A null file means a fresh slot, numbered by GetNextOpenNumber.
            if (saveFile == null)
            {
                MakeNewSave();
            }
            else
            {
                currentSaveFile = saveFile;
            }
            Save();
        }

        public void Load(SaveFile file)
        {
            currentSaveFile = file;

            Load();
        }


        public List<SaveFile> GetSaveFileList()
        {
            // Rescans the folder first, so the list matches the files on disk and every entry has
            // its FileInfo filled in.
            GetSaveFiles();
            return saveFiles.Values.ToList();
        }

        //Makes sure that we always have an up-to-date list of the current saved games
        void GetSaveFiles()
        {
            // The dictionary is cleared first, so files deleted since the last scan drop out, as
            // do slots made by MakeNewSave that were never written.
            saveFiles.Clear();

            DirectoryInfo directoryInfo = new DirectoryInfo(Application.streamingAssetsPath + "/SaveFiles/");
            // Only .fssav files count. Sorting by name orders them by slot number because the
            // digits are zero-padded.
            List<FileInfo> infos = directoryInfo.GetFiles("*.fssav").OrderBy(info => info.Name).ToList();
            foreach (FileInfo info in infos)
            {
                ConvertInfoToSave(info);
            }
        }

        public void MakeNewGame()
        {
            Debug.Log("NG");
            // Puts the first configured member in party slot 0, empties the inventory and resets
            // unlocks, then unlocks "default", the key ZoneChange uses unless it is set otherwise.
            AdventureParty.PlayerParty.Instance.SetSlot(0, adventurePartyMembers[0]);
            Inventory.InventoryObject.Instance.ItemsInInventory.Clear();

            Unlocks.UnlockManager.NewGame(unlockList);
            Unlocks.UnlockManager.Unlock("default");
        }

        SaveFile currentSaveFile;
        /// <summary>
        /// Registers the slot and makes it current before any file exists, so its FileInfo stays
        /// null until the next scan.
        /// </summary>
        void MakeNewSave()
        {
            SaveFile saveFile = new SaveFile();
            saveFile.Number = GetNextOpenNumber();
            saveFile.SaveName = MakeSaveString(saveFile.Number);

            saveFiles.Add(saveFile.Number, saveFile);

            currentSaveFile = saveFile;
        }
        //Exists to convert a FileInfo instance into a SaveFile instance
        void ConvertInfoToSave(FileInfo info)
        {
            SaveFile saveFile = new SaveFile();
            saveFile.SaveName = info.Name;
            // The eight characters of "SaveFile" come first, so the five digits start at index 8:
            // "SaveFile00042.fssav" gives "00042" and then 42. Names must follow this shape for
            // Substring and int.Parse to succeed.
            string numString = info.Name.Substring(8, 5);
            saveFile.Number = int.Parse(numString);

            saveFile.FileInfo = info;

            // If a number repeats, the first file in name order is kept and later ones are
            // skipped.
            if (saveFiles.ContainsKey(saveFile.Number)) { Debug.LogError("Duplicate Save Number"); return; }
            saveFiles.Add(saveFile.Number, saveFile);
        }

        int GetNextOpenNumber()
        {
            // Returns the smallest non-negative number not in use. Keys {0,1,3} sort to 0,1,3, and
            // the loop stops at i=2. Keys {0,1,2} give 3, and no keys give 0.
            List<int> saveFileKeys = saveFiles.Keys.ToList();
            saveFileKeys.Sort();
            int i;
            for (i = 0; i < saveFileKeys.Count; i++)
            {
                if (saveFileKeys[i] != i) break;
            }
            return i;
        }

        string MakeSaveString(int number)
        {
            // For 42 the digits are 0,0,0,4,2, giving "SaveFile00042.fssav". The save limit keeps
            // numbers below 100000, so the first term stays a single digit.
            string output = "SaveFile";

            //Dissembles the number into 5 digits (0-9), and then adds them to this string
            output += (number / 10000).ToString() + ((number % 10000) / 1000).ToString() + ((number % 1000) / 100).ToString() + ((number % 100) / 10).ToString() + ((number % 10) / 1).ToString();

            output += ".fssav";

            return output;
        }

        private void Update()
        {
        }
        //When the app is quit, say bye-bye have a nice trip
        private void OnApplicationQuit()
        {
            // Writes to the current slot, or to a new slot if none is set.
            if (AutoSave)
            {
                Save();
            }
        }
    }
}
