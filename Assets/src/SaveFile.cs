/*
 * Saves a screenshot to the desktop, named after the input field's text; nothing happens when the
 * field is empty.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class SaveFile : MonoBehaviour {
    public InputField name;
    public Text grade;

    public void Print() {
        if (name.text != string.Empty) {
            string path = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            Application.CaptureScreenshot(path + "/" + name.text + ".png");
        }
    }
}
