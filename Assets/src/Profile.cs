/*
 * Keeps the signed-in account across scene loads. One Profile survives through DontDestroyOnLoad,
 * later copies destroy themselves in Awake, and instance finds the kept one on demand.
 * UpdateProfile stores an account and shows it. Whenever the MainMenu scene loads with an account
 * set, OnSceneLoaded rebinds the display fields to that scene's objects and then either fills them
 * or hides them for an account without a username.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;




public class Profile : MonoBehaviour {

    public static Profile profile;

    public AccountInfo accountInfo;

    public Text Username;
    public Text Tokens;
    public Image Icon;

    /// <summary>
    /// Falls back to searching the scene when the static field is unset, so callers may use it
    /// before Awake has run.
    /// </summary>
    public static Profile instance {
        get {
            if (!profile) {
                profile = FindObjectOfType(typeof(Profile)) as Profile;
            }
            return profile;
        }
    }

    /// <summary>
    /// The first Profile becomes the shared one; any later copy, such as one in a reloaded scene,
    /// destroys itself.
    /// </summary>
    void Awake() {
        DontDestroyOnLoad(gameObject);
        if (profile == null)
        {
            profile = this;
        }
        else if (profile != this)
        {
            Destroy(gameObject);
        }
    }
    public void UpdateProfile(AccountInfo info) {
        Username.text = info.Username;
        Tokens.text = "Bytes: "+ info.Tokens.ToString();
        Icon.sprite = info.IconImage;
        Icon.enabled = true;

        accountInfo = info;
    }

    void Start() {
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    void OnSceneLoaded(Scene scene, LoadSceneMode mode){
        // The Text and Image references from the previous scene are gone after a load, so they are
        // looked up again by child index: 1 is the icon, 2 the username and 3 the tokens.
        if (SceneManager.GetActiveScene().name == "MainMenu" && profile.accountInfo != null) {
            GameObject profileDisplay = GameObject.Find("ProfileDisplay");

            Username = profileDisplay.transform.GetChild(2).GetComponent<Text>();
            Tokens = profileDisplay.transform.GetChild(3).GetComponent<Text>();
            Icon = profileDisplay.transform.GetChild(1).GetComponent<Image>();

            if (accountInfo.Username != string.Empty) {
                profileDisplay.transform.GetChild(2).GetComponent<Text>().text = accountInfo.Username;
                profileDisplay.transform.GetChild(3).GetComponent<Text>().text = "Bytes: " + accountInfo.Tokens.ToString();
                profileDisplay.transform.GetChild(1).GetComponent<Image>().sprite = accountInfo.IconImage;
                profileDisplay.transform.GetChild(1).GetComponent<Image>().enabled = true;
            }
            else {
                profileDisplay.SetActive(false);
                GameObject.Find("LogOut").SetActive(false);
            }

            // Hides the login panel and turns on its account update panels.
            GameObject logInBackground = GameObject.Find("LogInBackground");
            logInBackground.SetActive(false);
            Account_Login_Creation login = logInBackground.GetComponent<Account_Login_Creation>();
            login.UpdateAccountPassword.SetActive(true);
            login.UpdateAccountIcon.SetActive(true);
            login.UpdateAccountQuestions.SetActive(true);
        }
    }
}
