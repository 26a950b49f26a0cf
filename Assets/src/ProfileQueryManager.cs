/*
 * Unity component that logs in with its two text fields, AES-encrypting the password text before
 * passing both to ProfileQuery.ProfileLogin.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProfileQueryManager : MonoBehaviour {
    public static ProfileQueryManager instance;
    public Text Username;
    public Text Password;

    void Start() {
        if (instance == null)
            instance = this;
        else
            return;
    }

    public void Login()
    {
        ProfileQuery.ProfileLogin(Username.text, Assets.USecurity.AES.Encrypt(Password.text, "ENCRYPTION_KEY_PLACEHOLDER"));
    }

}
