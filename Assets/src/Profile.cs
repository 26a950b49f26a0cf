using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;




public class Profile : MonoBehaviour {

    public static Profile profile;

    public AccountInfo accountInfo;

    public Text Username;
    public Text Tokens;
    public Image Icon;

    public static Profile instance {
        get {
            if (!profile) {
                profile = FindObjectOfType(typeof(Profile)) as Profile;
                if (!profile) {

                }
            }
            return profile;
        }
    }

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
        if (SceneManager.GetActiveScene().name == "MainMenu" && profile.accountInfo != null) {
            GameObject temp = GameObject.Find("ProfileDisplay");

            Username = temp.transform.GetChild(2).GetComponent<Text>();
            Tokens = temp.transform.GetChild(3).GetComponent<Text>();
            Icon = temp.transform.GetChild(1).GetComponent<Image>();

            if (accountInfo.Username != string.Empty) {
                temp.transform.GetChild(2).GetComponent<Text>().text = accountInfo.Username;
                temp.transform.GetChild(3).GetComponent<Text>().text = "Bytes: " + accountInfo.Tokens.ToString();
                temp.transform.GetChild(1).GetComponent<Image>().sprite = accountInfo.IconImage;
                temp.transform.GetChild(1).GetComponent<Image>().enabled = true;
            }
            else {
                temp.SetActive(false);
                GameObject.Find("LogOut").SetActive(false);
            }

            GameObject temp1 = GameObject.Find("LogInBackground");
            temp1.SetActive(false);
            Account_Login_Creation temp2 = temp1.GetComponent<Account_Login_Creation>();
            temp2.UpdateAccountPassword.SetActive(true);
            temp2.UpdateAccountIcon.SetActive(true);
            temp2.UpdateAccountQuestions.SetActive(true);
        }
    }
}
