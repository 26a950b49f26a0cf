/*
 * Drives the account screens of a Unity UI: login, sign-out, two-step account creation, settings
 * for password, icon and security questions, and password recovery through security answers. Each
 * public method is a button or page handler that reads InputField and Dropdown values, checks
 * them, calls the static ProfileQuery and Profile.instance, then toggles pages and error Texts.
 * Passwords and answers go through USecurity.AES with one fixed key string before storage, and
 * stored values are compared or decrypted with that same key. Creation needs CreateAccount before
 * FinalizeCreation, since the account built in the first step is held in a field until the second
 * writes it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using USecurity = Assets.USecurity;

/// <summary>
/// Profile record passed between the UI, Profile.instance and ProfileQuery; Password holds the
/// encrypted string, Icon the sprite's name and IconImage the sprite itself.
/// </summary>
[System.Serializable]
public class AccountInfo
{
    public string Username;
    public string Password;
    public string Icon;
    public int Tokens;
    public Color PreferredColor;
    public Sprite IconImage;
}

public class Account_Login_Creation : MonoBehaviour
{
    //---Login pagfe---//
    public InputField Username;
    public InputField Password;
    public Text ErrorMessage;
    public Sprite tempIcon;
    public GameObject ProfileDisplay;
    public GameObject UpdateAccountPage;
    public GameObject UpdateAccountPassword;
    public GameObject UpdateAccountIcon;
    public GameObject UpdateAccountQuestions;
    public GameObject CreateAccountPage;
    public GameObject ForgotPasswordPage;


    //---Create Account page---//
    public InputField CreatedUsername;
    public InputField CreatedPassword;
    public InputField ConfirmPassword;

    public Dropdown SQ1;
    public Dropdown SQ2;
    public Dropdown SQ3;

    public InputField SA1;
    public InputField SA2;
    public InputField SA3;

    //---Updated questions---//
    public Dropdown UpdateSQ1;
    public Dropdown UpdateSQ2;
    public Dropdown UpdateSQ3;

    public InputField UpdateSA1;
    public InputField UpdateSA2;
    public InputField UpdateSA3;

    //---General---//
    public Sprite chosenSprite;

    //---Error messages (creation)---//
    public Text UsernameError;
    public Text PasswordError;
    public Text IconError;

    //---Update questions---//
    public Text UpdatedQuestionError;
    public Text UpdatedQuestionAnswerError;

    //---Update passwords & questions---//
    public Text SecurityQuestionError;
    public Text SecurityAnswerError;

    //---Update passwords---//
    public InputField Oldpw;
    public InputField Newpw;
    public InputField confirmNewpw;

    //---Creation page transitions---//
    public GameObject PwPage;
    public GameObject SQPage;

    //---User settings---//
    public GameObject OldpwError;
    public GameObject OldpwError2;
    public GameObject UpdateIcon;
    public GameObject Icons;
    public GameObject Passwords;
    public GameObject Questions;
    public Button AcceptChanges;
    public GameObject LogOut;

    //---Forgot password menu---//
    public Text RQ1;
    public Text RQ2;
    public Text RQ3;

    public InputField RA1;
    public InputField RA2;
    public InputField RA3;
    public Text RecoveredPassword;

    /// <summary>
    /// Built by CreateAccount and written to the database only by FinalizeCreation; until then
    /// nothing is stored.
    /// </summary>
    AccountInfo createdAccount;

    public GameObject RecoverButton;

    //---Login---//
    public void VerifyAccount()
    {
        // Every outcome shows feedback through ErrorMessage, but only this connection-failure
        // branch changes its text.
        if(ProfileQuery.AbleToConnect())
        {
            ErrorMessage.enabled = false;

            // A login counts as a match when ProfileLogin returns a record with a non-empty
            // Username; the password is sent in encrypted form, so the stored value must have been
            // encrypted the same way.
            if (ProfileQuery.ProfileExist(Username.text))
            { 
                //Check if pw and username match
                if (ProfileQuery.ProfileLogin(Username.text, USecurity.AES.Encrypt(Password.text,"ENCRYPTION_KEY_PLACEHOLDER")).Username != string.Empty)
                {
                    //Update profile info to match database
                    AccountInfo updatedInfo = ProfileQuery.ProfileLogin(Username.text, USecurity.AES.Encrypt(Password.text, "ENCRYPTION_KEY_PLACEHOLDER"));
                    // Copies the database record into the shared Profile, then hides this login
                    // panel and reveals the settings buttons, profile display and log-out button.
                    Profile.instance.UpdateProfile(updatedInfo);

                    ErrorMessage.enabled = false;
                    gameObject.SetActive(false);

                    UpdateAccountPassword.SetActive(true);
                    UpdateAccountIcon.SetActive(true);
                    UpdateAccountQuestions.SetActive(true);
                    ProfileDisplay.SetActive(true);
                    LogOut.SetActive(true);
                }

                //Incorrect password
                else
                {
                    ErrorMessage.enabled = true;
                    // Returns focus to the username field so the user can retype.
                    Username.ActivateInputField();
                }
            }
            else
            {
                //Account doesn't exist
                ErrorMessage.enabled = true;
                Username.ActivateInputField();
            }
        }
        else
        {
            ErrorMessage.enabled = true;
            ErrorMessage.text = "No connection could be established";
        }
    }

    public void SignOut()
    {
        Username.text = string.Empty;
        Password.text = string.Empty;

        // Empty profile with no username, no icon name and zero tokens; Password and the remaining
        // fields keep their defaults.
        AccountInfo tempInfo = new AccountInfo();
        tempInfo.Username = string.Empty;
        tempInfo.Icon = null;
        tempInfo.Tokens = 0;

        // Assigned directly and then passed to UpdateProfile, so both the stored reference and the
        // display are reset.
        Profile.instance.accountInfo = tempInfo;
        Profile.instance.UpdateProfile(tempInfo);

        // Hides the controls that VerifyAccount revealed; ProfileDisplay is left as is.
        UpdateAccountPassword.SetActive(false);
        UpdateAccountIcon.SetActive(false);
        UpdateAccountQuestions.SetActive(false);
        LogOut.SetActive(false);

    }

    //---Create Account---//
    public void CreateAccount()
    {
        // First step of creation: an empty or already registered username stops here and shows
        // only the username error.
        if (ProfileQuery.ProfileExist(CreatedUsername.text) || CreatedUsername.text.Length == 0)
        {
            UsernameError.enabled = true;
        }

        else
        {
            UsernameError.enabled = false;

            // Password must match its confirmation and be 1 to 32 characters long; for example 33
            // characters fail even when both fields agree.
            if (CreatedPassword.text == ConfirmPassword.text && CreatedPassword.text.Length > 0 & CreatedPassword.text.Length < 33)
            {
                PasswordError.enabled = false;
                // An icon must have been chosen through SetIcon(Sprite) before the account can be
                // built.
                if (chosenSprite == null)
                {
                    IconError.enabled = true;
                }

                else
                {
                    IconError.enabled = false;

                    createdAccount = new AccountInfo();

                    createdAccount.Username = CreatedUsername.text;
                    // Only the encrypted password is kept; the icon is stored by its sprite name.
                    createdAccount.Password = USecurity.AES.Encrypt(CreatedPassword.text,"ENCRYPTION_KEY_PLACEHOLDER");
                    createdAccount.Icon = chosenSprite.name;
                    createdAccount.Tokens = 0;

                    // Moves from the password page to the security-question page where
                    // FinalizeCreation runs.
                    PwPage.SetActive(false);
                    SQPage.SetActive(true);
                }
            }

            else
            {
                PasswordError.enabled = true;
            }
        }
    }

    public void FinalizeCreation()
    {
        //Check if the identical question hasn't been selected.
        if (SQ1.value != SQ2.value && SQ1.value != SQ3.value && SQ2.value != SQ3.value)
        {
            if (SA1.text != string.Empty && SA2.text != string.Empty && SA3.text != string.Empty)
            {
                // Convert answers with 'cipher', and store them into db

                string encryptedSA1 = USecurity.AES.Encrypt(SA1.text,"ENCRYPTION_KEY_PLACEHOLDER");
                string encryptedSA2 = USecurity.AES.Encrypt(SA2.text,"ENCRYPTION_KEY_PLACEHOLDER");
                string encryptedSA3 = USecurity.AES.Encrypt(SA3.text,"ENCRYPTION_KEY_PLACEHOLDER");
                // The profile is created before its questions are set, because the questions are
                // keyed by createdAccount.Username.
                ProfileQuery.CreateProfile(createdAccount);
                ProfileQuery.SetSecurityQuestions(createdAccount.Username, SQ1.value, SQ2.value, SQ3.value, encryptedSA1, encryptedSA2, encryptedSA3);

                SecurityAnswerError.enabled = false;
                SecurityQuestionError.enabled = false;
                // Cancel clears all fields and closes the creation page once the account is
                // stored.
                Cancel();
            }

            //Account creation failure
            else
            {
                //Display error msg asking that all answers are filled
                SecurityAnswerError.enabled = true;
                SecurityQuestionError.enabled = false;
            }
        }

        //Account creation failure
        else
        {
            //Display error msg asking user to choose distinct security questions.
            SecurityQuestionError.enabled = true;
            SecurityAnswerError.enabled = false;
        }
    }

    /// <summary>
    /// Shared reset used after creation, password update and question update: it empties creation,
    /// settings and answer fields, sets the update dropdowns to index 0, hides the old-password
    /// errors, restores the first creation page, clears the chosen icon and hides the creation
    /// page.
    /// </summary>
    public void Cancel()
    {
        //Clear login inputs
        CreatedUsername.text = string.Empty;
        CreatedPassword.text = string.Empty;
        ConfirmPassword.text = string.Empty;

        //Clear answers
        SA1.text = string.Empty;
        SA2.text = string.Empty;
        SA3.text = string.Empty;

        //Clear answers
        UpdateSA1.text = string.Empty;
        UpdateSA2.text = string.Empty;
        UpdateSA3.text = string.Empty;

        Oldpw.text = string.Empty;
        Newpw.text = string.Empty;

        UpdateSQ1.value = 0;
        UpdateSQ2.value = 0;
        UpdateSQ3.value = 0;

        confirmNewpw.text = string.Empty;

        // OldpwError and OldpwError2 are GameObjects, so their Text components are looked up for
        // each toggle.
        OldpwError.GetComponent<Text>().enabled = false;
        OldpwError2.GetComponent<Text>().enabled = false;

        ////Reset Transition
        PwPage.SetActive(true);
        SQPage.SetActive(false);

        //Reset image
        chosenSprite = null;

        CreateAccountPage.SetActive(false);
    }

    /// <summary>
    /// Icon picker handler; the stored sprite is read by CreateAccount and ChangeIcon and cleared
    /// by Cancel.
    /// </summary>
    public void SetIcon(Sprite icon)
    {
        chosenSprite = icon;
    }

    //---Updating profile preferences---// 
    //Verify password
    private bool CompareEncryption(string oldpw, string hash)
    {
        if(USecurity.AES.Encrypt(oldpw, "ENCRYPTION_KEY_PLACEHOLDER") == hash)
        {
            return true;
        }

        return false;
    }

    public void UpdatePassword()
    {
        // The stored encrypted password is fetched before the typed old password is checked
        // against it.
        string tempOldPw = ProfileQuery.GetPassword();

        //If proper password
        if (CompareEncryption(Oldpw.text,tempOldPw))
        {
            //If new passwords match and are not empty: update password and close update page.
            if(Newpw.text == confirmNewpw.text && Newpw.text.Length > 0)
            {
                //Store in db

                ProfileQuery.UpdatePassword(USecurity.AES.Encrypt(Newpw.text, "ENCRYPTION_KEY_PLACEHOLDER"), null);

                OldpwError.GetComponent<Text>().enabled = false;
                OldpwError2.GetComponent<Text>().enabled = false;
        
                UpdateAccountPage.SetActive(false);
                Cancel();
            }

            else
            {
                // OldpwError reports a new-password mismatch and OldpwError2 a wrong old password;
                // only one is shown at a time.
                OldpwError.GetComponent<Text>().enabled = true;
                OldpwError2.GetComponent<Text>().enabled = false;
            }
        }

        else
        {
            OldpwError2.GetComponent<Text>().enabled = true;
            OldpwError.GetComponent<Text>().enabled = false;
        }
    }

    public void ChangeIcon()
    {
        // Without a chosen sprite nothing is stored and the icon error is shown instead.
        if (chosenSprite != null)
        {
            //Updating profile display
            GameObject.Find("ProfileContainer").GetComponent<Profile>().Icon.sprite = chosenSprite;

            UpdateIcon.GetComponent<Text>().enabled = false;

            //Update in db
            ProfileQuery.UpdateIcon(chosenSprite.name);

            //Update the profile reference.
            Profile.instance.accountInfo.IconImage = chosenSprite;

            UpdateAccountPage.SetActive(false);
        }

        else
        {
            UpdateIcon.SetActive(true);
            UpdateIcon.GetComponent<Text>().enabled = true;
        }
    }

    public void UpdateQuestions()
    {
        //Check if the identical question hasn't been selected.
        if (UpdateSQ1.value != UpdateSQ2.value && UpdateSQ1.value != UpdateSQ3.value && UpdateSQ2.value != UpdateSQ3.value)
        {
            //New questions were accepted.
            if (UpdateSA1.text != string.Empty && UpdateSA2.text != string.Empty && UpdateSA3.text != string.Empty)
            {
                string tempSA1 = USecurity.AES.Encrypt(UpdateSA1.text, "ENCRYPTION_KEY_PLACEHOLDER");
                string tempSA2 = USecurity.AES.Encrypt(UpdateSA2.text, "ENCRYPTION_KEY_PLACEHOLDER");
                string tempSA3 = USecurity.AES.Encrypt(UpdateSA3.text, "ENCRYPTION_KEY_PLACEHOLDER");

                UpdateAccountPage.SetActive(false);
                // Questions are stored against the logged-in user's name from Profile.instance.
                ProfileQuery.UpdateSecurityQuestions(Profile.instance.accountInfo.Username, UpdateSQ1.value, UpdateSQ2.value, UpdateSQ3.value, tempSA1, tempSA2, tempSA3);
                
                //Close page, reset values, and reset value back to zero

                Cancel();
            }

            //Question update failure
            else
            {
                UpdatedQuestionAnswerError.enabled = true;
                UpdatedQuestionError.enabled = false;
            }
        }

        //Question update failure
        else
        {
            UpdatedQuestionError.enabled = true;
            UpdatedQuestionAnswerError.enabled = false;
        }
    }

    //---Settings tab switching---//
    public void SetPasswords()
    {
        RemoveSettingsErrorMsgs();

        Icons.SetActive(false);
        Passwords.SetActive(true);
        Questions.SetActive(false);

        AcceptChanges.onClick.RemoveAllListeners();
        AcceptChanges.onClick.AddListener(UpdatePassword);
    }
    
    public void SetIcon()
    {

        RemoveSettingsErrorMsgs();

        Icons.SetActive(true);
        Passwords.SetActive(false);
        Questions.SetActive(false);

        AcceptChanges.onClick.RemoveAllListeners();
        AcceptChanges.onClick.AddListener(ChangeIcon);
    }

    public void SetQuestions()
    {
        RemoveSettingsErrorMsgs();

        Questions.SetActive(true);
        Icons.SetActive(false);
        Passwords.SetActive(false);

        // Options are cleared before being added so reopening the tab does not duplicate them; all
        // three dropdowns get the same list, and their indices are what gets stored.
        UpdateSQ1.ClearOptions();
        UpdateSQ2.ClearOptions();
        UpdateSQ3.ClearOptions();

        List<string> options = ProfileQuery.GetsecurityQuestions();

        UpdateSQ1.AddOptions(options);
        UpdateSQ2.AddOptions(options);
        UpdateSQ3.AddOptions(options);

        AcceptChanges.onClick.RemoveAllListeners();
        AcceptChanges.onClick.AddListener(UpdateQuestions);
    }

    /// <summary>
    /// Fills the creation dropdowns; without a connection it closes the creation page and reports
    /// the failure on the login screen instead.
    /// </summary>
    public void LoadSecurityQuestions()
    {
        if (ProfileQuery.AbleToConnect())
        {
            List<string> options = ProfileQuery.GetsecurityQuestions();

            SQ1.ClearOptions();
            SQ2.ClearOptions();
            SQ3.ClearOptions();

            SQ1.AddOptions(options);
            SQ2.AddOptions(options);
            SQ3.AddOptions(options);
        }
        else
        {
            CreateAccountPage.SetActive(false);
            ErrorMessage.enabled = true;
            ErrorMessage.text = "No connection could be established";
        }
    }

    /// <summary>
    /// Opens the recovery page only when the database is reachable.
    /// </summary>
    public void ForgotPassword()
    {
        if (ProfileQuery.AbleToConnect())
        {
            ForgotPasswordPage.SetActive(true);
            ErrorMessage.enabled = false;
        }

        else
        {
            ForgotPasswordPage.SetActive(false);
            ErrorMessage.enabled = true;
            ErrorMessage.text = "No connection could be established";
        }
    }


    /// <summary>
    /// Looks up an existing user's three questions and reveals the answer fields; the list must
    /// hold at least three entries or indexing fails.
    /// </summary>
    public void LoadRecoveryQuestions(InputField username)
    {
        if(ProfileQuery.ProfileExist(username.text))
        {
            List<string> questions = ProfileQuery.GetSecurityQuestionsForRecovery(username.text);

            RQ1.text = questions[0];
            RQ2.text = questions[1];
            RQ3.text = questions[2];

            RA1.gameObject.SetActive(true);
            RA2.gameObject.SetActive(true);
            RA3.gameObject.SetActive(true);

            // Hides the button that started the lookup once the questions are shown.
            RecoverButton.SetActive(false);
        }

        else
        {
            RecoveredPassword.color = Color.red;
            RecoveredPassword.text = "Incorrect username provided.";
        }
    }

    /// <summary>
    /// Decrypts the three stored answers and compares each with the typed text using exact,
    /// case-sensitive string equality; all three must match.
    /// </summary>
    public void CheckRecoveryAnswers(InputField username)
    {
        List<string> answers = ProfileQuery.GetSecurityAnswersForRecovery(username.text);

        string tempPassword = ProfileQuery.RecoverPassword(username.text);

        //If correct, generate a new temporary password and show it to the user.
        if (RA1.text == USecurity.AES.Decrypt(answers[0], "ENCRYPTION_KEY_PLACEHOLDER") && RA2.text == USecurity.AES.Decrypt(answers[1], "ENCRYPTION_KEY_PLACEHOLDER") && RA3.text == USecurity.AES.Decrypt(answers[2], "ENCRYPTION_KEY_PLACEHOLDER"))
        {
            string temporaryPassword = "";
            string characters = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";

            using (System.Security.Cryptography.RandomNumberGenerator rng = new System.Security.Cryptography.RNGCryptoServiceProvider())
            {
                byte[] randomBytes = new byte[4];
                // The loop runs while the length is 0 through 7, so the password has eight
                // characters.
                while (temporaryPassword.Length <= 7)
                {
                    rng.GetBytes(randomBytes);
                    // Four random bytes are read as an unsigned 32-bit number and reduced modulo
                    // 62, the alphabet length; for example 100 % 62 = 38 picks 'M'.
                    char c = characters[(int)(System.BitConverter.ToUInt32(randomBytes, 0) % (uint)characters.Length)];
                    temporaryPassword += c;
                }
            }

            RecoveredPassword.text = "Your password is " + USecurity.AES.Decrypt(tempPassword, "ENCRYPTION_KEY_PLACEHOLDER");

            // This assignment replaces the text set just above, so only the new temporary password
            // is displayed.
            RecoveredPassword.text = "Your new password is \"" + temporaryPassword + "\".";
            RecoveredPassword.color = Color.white;

            // The new password is encrypted and stored for the named user, so it works with
            // VerifyAccount's login check.
            ProfileQuery.UpdatePassword(USecurity.AES.Encrypt(temporaryPassword,"ENCRYPTION_KEY_PLACEHOLDER"), username.text);
        }

        else
        {
            RecoveredPassword.color = Color.red;
            RecoveredPassword.text = "Incorrect answers provided.";
        }
    }

    /// <summary>
    /// Hides all five settings error messages; each settings tab switch calls it first.
    /// </summary>
    public void RemoveSettingsErrorMsgs()
    {
        UpdatedQuestionAnswerError.enabled = false;
        UpdatedQuestionError.enabled = false;
        OldpwError.GetComponent<Text>().enabled = false;
        OldpwError2.GetComponent<Text>().enabled = false;
        UpdateIcon.GetComponent<Text>().enabled = false;
    }
}
