/*
 * Filters each character typed into the sibling InputField by the field's GameObject name, hooking
 * MyValidate into onValidateInput at Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpdateInputField : MonoBehaviour {

	InputField IF;

	// Use this for initialization
	void Start()
	{
		IF = GetComponent<InputField>();
		IF.onValidateInput += delegate (string input, int charIndex, char addedChar) { return MyValidate(addedChar); };
	}

	public char MyValidate(char charToValidate)
	{
		// These fields accept only letters, digits and spaces.
		if(IF.name == "Username" || IF.name == "Password" || IF.name == "TestName" || IF.name == "Subject")
		{
			if (!char.IsLetterOrDigit(charToValidate) && charToValidate != ' ')
				charToValidate = '\0';
			return charToValidate;
		}
		else if (IF.name == "Attempts")
		{
			// Attempts accepts only characters char.IsNumber allows; fields with other names
			// reject just tab.
			if (!char.IsNumber(charToValidate))
				charToValidate = '\0';
		}
		else if (charToValidate == '\t')
			charToValidate = '\0';

		return charToValidate;
	}

}
