/*
 * Holds the full path of a test file on its button, read by GameControl.SetActiveTest.
 */
using UnityEngine;

public class SettingFilePath : MonoBehaviour {
    public string path;
}
