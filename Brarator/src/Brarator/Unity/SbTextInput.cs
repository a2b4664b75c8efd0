/*
 * Wraps a Unity InputField and ties it to SbKeyInput's active input. ActivateInput focuses the
 * field and registers this object with SbKeyInput. When ForceCaretToEndAfterActivate is set, it
 * also moves the caret to the end of the text, both in that call and in the next Update calls.
 * Submit reads the text, optionally clears it, deactivates or reactivates the field, and then
 * passes the text to OnSubmit.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Brarator.Unity
{
    /// <summary>
    /// Wrapper for text input boxes.
    /// </summary>
    public class SbTextInput : SbBehaviour
    {
        public bool ClearOnSubmit;
        public bool ClearOnDeactivate;
        public bool ClearOnActivate;
        public bool KeepActiveAfterSubmit;
        public bool ForceCaretToEndAfterActivate;
        public InputField Input;
        public Text InputPlaceholder;

        /// <summary>
        /// Remaining caret attempts; ActivateInput sets it to 3, so the caret is placed in that
        /// call and in the next two Updates.
        /// </summary>
        private int _forceCaretToEndFrameCount;

        /// <summary>
        /// Invoked last in Submit, with the text as it was before any clearing.
        /// </summary>
        public Action<string> OnSubmit;

        public bool IsActiveInput
        {
            // Reference comparison with SbKeyInput's current active input.
            get { return this == SbKeyInput.ActiveInput; }
        }

        public string PlaceholderText
        {
            get { return InputPlaceholder.text; }
            set { InputPlaceholder.text = value; }
        }

        public string Text
        {
            get { return Input.text; }
            set { Input.text = value; }
        }

        public void ActivateInput()
        {
            _forceCaretToEndFrameCount = 3;
            Input.ActivateInputField();
            SbKeyInput.SetActiveInput(this);

            // Unfortunately activating the input field doesn't move the caret,
            // but if we force it to the end a few frames later, then it works
            TryForceCaretToEndPosition();
        }

        public void ActivateInput(string text, bool append = false)
        {
            // A space is added only when text already exists: "hi" plus "there" gives "hi there",
            // while an empty field just receives "there".
            if (append && !string.IsNullOrEmpty(Input.text))
            {
                Input.text += " " + text;
            }
            else
            {
                Input.text = text;
            }

            ActivateInput();
        }

        public void DeactivateInput()
        {
            // clear out the text (no autocomplete necessary here)
            // note: must do this BEFORE resetting caret or it won't work
            if (!IsActiveInput)
            {
                if (ClearOnDeactivate)
                {
                    Text = string.Empty;
                }
                Input.DeactivateInputField();
            }
            else
            {
                // As the active input, this branch only tells SbKeyInput to clear it; clearing and
                // InputField deactivation happen only in the other branch.
                SbKeyInput.SetActiveInput(null);
            }
        }


        /// <summary>
        /// Updates the <see cref="SbTextInput"/> instance.
        /// </summary>
        private void Update()
        {
            TryForceCaretToEndPosition();
        }

        private void TryForceCaretToEndPosition()
        {
            // Without the flag the counter is left untouched and the caret never moves.
            if (!ForceCaretToEndAfterActivate) return;
            if (_forceCaretToEndFrameCount <= 0) return;
            --_forceCaretToEndFrameCount;

            int pos = Input.text.Length;
            Input.caretPosition = pos;
            Input.selectionFocusPosition = pos;
            // Putting both the anchor and the focus at the end collapses any selection, so
            // activation does not leave the text selected.
            Input.selectionAnchorPosition = pos;
        }

        public void Submit()
        {
            // Captured before clearing so OnSubmit still receives what was typed.
            var text = Text;

            if (ClearOnSubmit)
            {
                Text = string.Empty;
            }

            // Mobile builds always deactivate after a submit, whatever KeepActiveAfterSubmit says.
            if (SbConfigManager.IS_MOBILE || !KeepActiveAfterSubmit)
            {
                DeactivateInput();
            }
            else
            {
                // Reactivates with the current Text, which is already empty when ClearOnSubmit is
                // set.
                ActivateInput(Text, false);
            }

            if (OnSubmit != null)
            {
                OnSubmit(text);
            }
        }

        public void Set(string hint, int characterLimit, InputField.ContentType content, InputField.CharacterValidation validation, InputField.InputType inputType, TouchScreenKeyboardType keyboardType, InputField.LineType lineType)
        {
            Input.characterLimit = characterLimit;
            Input.contentType = content;
            Input.characterValidation = validation;
            Input.inputType = inputType;
            Input.keyboardType = keyboardType;
            Input.lineType = lineType;
            // Clearing the text lets the placeholder show the hint.
            Text = string.Empty;
            PlaceholderText = hint;
        }
    }
}
