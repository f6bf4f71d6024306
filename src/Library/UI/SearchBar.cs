using Library.Localization;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Library.UI {
    /// <summary>
    /// Emulates placeholder text on an input field with a localized default string and reports each
    /// change to the typed text, in lower case, through OnTextChange.
    /// </summary>
    public class SearchBar : MonoBehaviour {

        [SerializeField] private InputField searchBar;
        [SerializeField] private string defaultTextKey = "searchBar.search";
        private string lastFrameSearch;
        private string defaultText;

        private Action<string> onTextChange;

        public Action<string> OnTextChange { get => onTextChange; set => onTextChange = value; }

        public void Awake() {
            // Needs a GlobalLocalize that has already run Awake.
            defaultText = GlobalLocalize.Localize(defaultTextKey);
            searchBar.text = defaultText;
        }

        private void Update() {
            // Focusing the field clears the placeholder so typing starts in an empty box.
            if(searchBar.isFocused && searchBar.text == defaultText) {
                searchBar.text = "";
            }

            // Fires only for real input that changed since the last frame. Erasing typed text
            // reports an empty string, while restoring the placeholder reports nothing.
            if(searchBar.text != defaultText && searchBar.text != lastFrameSearch) {
                OnTextChange?.Invoke(searchBar.text.ToLower());
            }

            if(!searchBar.isFocused && searchBar.text == "") {
                searchBar.text = defaultText;
            }

            lastFrameSearch = searchBar.text;
        }

        public void Clear() {
            searchBar.text = defaultText;
        }
    }

}
