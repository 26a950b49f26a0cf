/*
 * Limits an InputField on the same object to digits. A validator that returns '\0' makes the field
 * drop the typed character.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class BuildTimerHandler : MonoBehaviour
{
    private InputField time;
    private InputField IF;
    // Use this for initialization
    void Start()
    {
        IF = GetComponent<InputField>();
        IF.onValidateInput += delegate (string input, int charIndex, char addedChar) { return MyValidate(addedChar); };
    }

    public char MyValidate(char charToValidate)
    {
        if (!Char.IsNumber(charToValidate))
        {
            charToValidate = '\0';
        }
        return charToValidate;
    }
}
