/*
 * Wraps a UI InputField that limits a nickname to maxChars characters and passes finished edits to
 * a UserNameValidator found on the validator object. value holds the last accepted text: typing
 * past the limit hides the text and shows a caution without updating value, and ending the edit
 * restores value before calling the validator. SetVal is how other code puts a name into the
 * field.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace GameCore.LeaderBoard
{
    public class NickInputField : MonoBehaviour
    {
        public InputField inpField;
        public Text lblCaution;
        public int maxChars = 10;

        public string value;

        public GameObject validator;
        private UserNameValidator _validator;

        private bool tooLongVal = false;

        void Start()
        {
            // validator must be assigned; without a UserNameValidator component on it, EndEdit
            // only logs.
            _validator = validator.GetComponent<UserNameValidator>();

            if (lblCaution)
            {
                lblCaution.text = "Not more than " + maxChars + " chars";
                lblCaution.gameObject.SetActive(false);
            }

            if (inpField)
            {
                inpField.onValidateInput = Validate;
                inpField.onValueChanged.AddListener((string a) =>
                {
                    ValueChanged();
                });
                inpField.onEndEdit.AddListener((string a) =>
                {
                    EndEdit();
                });
                // One extra character is allowed so that typing past the limit reaches Validate
                // with index equal to maxChars and marks the entry too long; with maxChars 10 the
                // 11th character is accepted but hidden.
                inpField.characterLimit = maxChars + 1;
            }
        }

        public void ActivateInput()
        {
            inpField.text = string.Empty;
            inpField.textComponent.text = string.Empty;
            inpField.ActivateInputField();
        }

        public void ValueChanged()
        {
            // Within the limit the text becomes the new value; beyond it value keeps the previous
            // text.
            if (inpField.text.Length <= maxChars)
            {
                inpField.textComponent.gameObject.SetActive(true);
                if (lblCaution)
                {
                    lblCaution.gameObject.SetActive(false);
                }
                tooLongVal = false;
                value = inpField.text;
            }
            else
            {
                inpField.textComponent.gameObject.SetActive(false);
                if (lblCaution)
                {
                    lblCaution.text = "Not more than " + maxChars + " chars";
                    lblCaution.gameObject.SetActive(true);
                }
            }
        }

        private char Validate(string value, int index, char ch)
        {
            //value - string, index - position of the last added char, ch - char
            if (index == maxChars)
            {
				inpField.textComponent.gameObject.SetActive(false);
                if (lblCaution)
                {
                    lblCaution.text = "Not more than " + maxChars + " chars";
                    lblCaution.gameObject.SetActive(true);
                }
                
                tooLongVal = true;
            }
            return ch;
        }

        public void EndEdit()
        {
            if (tooLongVal)
            {
                // An over-long entry reverts to the last accepted value with the caret at its end.
                inpField.text = value;
                inpField.textComponent.text = value;
                inpField.caretPosition = value.Length;
                tooLongVal = false;
            }
            inpField.textComponent.gameObject.SetActive(true);
            if (lblCaution)
            {
                lblCaution.gameObject.SetActive(false);
            }
            if (_validator != null)
            {
                // No completion callback is passed, so nothing waits for the validator to finish.
                _validator.Validate(this, null);
            }
            else
            {
                Debug.Log("There is no validater");
            }
        }

        public void SetVal(string v)
        {
            // Longer input is cut: with maxChars 10, Player12345 becomes Player1234.
            if (v.Length > maxChars)
            {
                value = v.Substring(0, maxChars);
            }
            else
            {
                value = v;
            }
            if (inpField)
            {
                inpField.text = value;
                inpField.textComponent.text = value;
                inpField.caretPosition = value.Length;
                inpField.textComponent.gameObject.SetActive(true);
            }
            tooLongVal = false;
            if (lblCaution)
            {
                lblCaution.gameObject.SetActive(false);
            }
        }
    }
}
