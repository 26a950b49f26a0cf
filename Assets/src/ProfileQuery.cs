using UnityEngine;
using System;
using System.Collections.Generic;

using Assets.USecurity;
using System.IO;
using System.IO.Compression;

public class ProfileQuery : MonoBehaviour
{
    static Profile playerProfile = Profile.profile;

    /// <summary>
    /// Determines if we can connect to the server. 
    /// </summary>
    /// <returns>Whether or not we have a stable connection.</returns>
	public static bool AbleToConnect()
    {
        string url = "http://games.example/queries/common/testConnection.php";

        using (WWW w = new WWW(url))
        {
            /// Wait for the connection to process.
            while (!w.isDone && string.IsNullOrEmpty(w.error))
                continue;
            return WWWUtility.GetBooleanResult(w);
        }
    }

    /// <summary>
    /// Passes in the username to see if someone already has that username. 
    /// </summary>
    /// <param name="username">Username the user is trying to create, check if it exists</param>
    /// <returns>Returns false if the profile does not exist (username is available) and true if the profile already exists.</returns>
    public static bool ProfileExist(string username)
    {
        string url = "http://games.example/queries/common/existsUsername.php";
        Dictionary<DBColumn, string> dictRequest = new Dictionary<DBColumn, string>()
        {
    /* USERNAME */ { DBColumn.username, username }
        };

        WWWForm form = WWWUtility.GenerateWebForm(dictRequest);

        using (WWW w = new WWW(url, form))
        {
            while (!w.isDone && string.IsNullOrEmpty(w.error))
                continue;

            return WWWUtility.GetBooleanResult(w);
        }
    }

    /// <summary>
    /// Attempts to find profile with username and password.
    /// 
    /// PLEASE NOTE:
    /// If the string is empty, login fails, otherwise it will populate the accountInfo struct in the profile singleton.
    /// </summary>
    /// <param name="userName">UserName associated with the profile</param>
    /// <param name="password">Password associated with the profile</param>
    /// <returns></returns>
    public static AccountInfo ProfileLogin(string userName, string password)
    {
        string url = "http://games.example/queries/common/getDatabaseProfile.php";
        Dictionary<DBColumn, string> dictRequest = new Dictionary<DBColumn, string>()
        {
    /* USERNAME */ { DBColumn.username, userName },
    /* PASSWORD */ { DBColumn.password, password } /// NOTE: While this code says password, it seriously had better be a hash otherwise we will be facing serious repurcussions
        };

        WWWForm form = WWWUtility.GenerateWebForm(dictRequest);
        
        using (WWW w = new WWW(url, form))
        {
            while (!w.isDone && string.IsNullOrEmpty(w.error))
                continue;

            if (!string.IsNullOrEmpty(w.error))
            {
                Debug.LogError("The web server returned an error: " + w.error);
                return new AccountInfo()
                {
                    Username = string.Empty
                };
            }
            if (w.text.Equals("[]"))
            {
                Debug.Log("Account does not exist -- was the account information transmitted/parsed correctly?");
                return new AccountInfo()
                {
                    Username = string.Empty
                };
            }
            Dictionary<string, string> results = JSON.Deserialize(typeof(Dictionary<string, string>), w.text) as Dictionary<string, string>;

            if (results == null)
            {
                Debug.LogError("Failed to parse result from web server.");
                return new AccountInfo()
                {
                    Username = string.Empty
                };
            }
            string resultUsername = WWWUtility.GetColumnString(DBColumn.username);
            string resultTokens = WWWUtility.GetColumnString(DBColumn.bytes_current);
            string resultIconName = WWWUtility.GetColumnString(DBColumn.icon_name);
            string resultIconImage = WWWUtility.GetColumnString(DBColumn.icon_image);
            string signedInUser = results[resultUsername];
            int currentTokens = int.Parse(results[resultTokens]);
            string iconName = results[resultIconName];
            byte[] iconImage = Convert.FromBase64String(results[resultIconImage]);
            Sprite image = WWWUtility.SpriteFromBinary(iconImage);

            playerProfile.accountInfo.Username = signedInUser;
            playerProfile.accountInfo.Password = password;
            playerProfile.accountInfo.Tokens = currentTokens;
            playerProfile.accountInfo.Icon = iconName;
            playerProfile.accountInfo.IconImage = image;

            CreateUserDirectoryIfMissing(playerProfile.accountInfo.Username);

            return playerProfile.accountInfo;
        }
    }

    private static void CreateUserDirectoryIfMissing(string username)
    {
        if (!Directory.Exists(Application.persistentDataPath + "/" + username))
        {
            Directory.CreateDirectory(Application.persistentDataPath + "/" + username);
        }
    }

    /// <summary>
    /// Passes in all info the user wants to register with
    /// </summary>
    /// <param name="info">All the info the user enters when creating account</param>
    /// <returns></returns>
    public static AccountInfo CreateProfile(AccountInfo info)
    {
        string url = "http://games.example/queries/common/createAccount.php";
        Dictionary<DBColumn, string> dictRequest = new Dictionary<DBColumn, string>()
    {
        { DBColumn.username, info.Username },
        { DBColumn.password, info.Password },
        { DBColumn.bytes_current, info.Tokens.ToString() },
        { DBColumn.icon_name, info.Icon }
    };

        WWWForm form = WWWUtility.GenerateWebForm(dictRequest);

        using (WWW w = new WWW(url, form))
        {
            while (!w.isDone && string.IsNullOrEmpty(w.error))
                continue;

            bool result = WWWUtility.GetBooleanResult(w);

            if (!result)
            {
                Debug.LogError("Error creating account.");
                return null;
            }
            CreateUserDirectoryIfMissing(info.Username);

            return ProfileLogin(info.Username, info.Password);
        }
    }

    /// <summary>
    /// Updates the user's currency (tokens) on the server.
    /// </summary>
    /// <param name="userName"></param>
    /// <param name="password"></param>
    /// <param name="tokens"></param>
    public static bool UpdateProfile(string userName, string password, int tokens)
    {
        string url = "http://games.example/queries/common/updateCurrency.php";
        Dictionary<DBColumn, string> dictRequest = new Dictionary<DBColumn, string>()
        {
            { DBColumn.username, userName },
            { DBColumn.password, password },
            { DBColumn.bytes_current, tokens.ToString() }
        };

        WWWForm form = WWWUtility.GenerateWebForm(dictRequest);

        using (WWW w = new WWW(url, form))
        {
            while (!w.isDone && string.IsNullOrEmpty(w.error))
                continue;

            bool result = WWWUtility.GetBooleanResult(w);

            if (!result)
            {
                Debug.LogError("Error updating profile currency.");
                return false;
            }
            return true;
        }
    }
    /// <summary>
    /// Updates the password of the given user, or of the active user if none is given.
    /// </summary>
    /// <param name="pw">New password the user wants</param>
    public static bool UpdatePassword(string pw, string username = null)
    {
        string url = "http://games.example/queries/common/updatePassword.php";
        string userToUpdate = username;
        if (username == null)
        {
            /// If we pass in nothing for username, then we want the current user
            userToUpdate = playerProfile.accountInfo.Username;
        }
        Dictionary<DBColumn, string> dictRequest = new Dictionary<DBColumn, string>()
    {
        { DBColumn.username, userToUpdate },
        { DBColumn.password, pw }
    };

        WWWForm form = WWWUtility.GenerateWebForm(dictRequest);

        using (WWW w = new WWW(url, form))
        {
            while (!w.isDone && string.IsNullOrEmpty(w.error))
                continue;

            bool result = WWWUtility.GetBooleanResult(w);

            if (!result)
            {
                Debug.LogError("Error updating password.");
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Returns the password of the currently logged in user.
    /// </summary>
    /// <returns></returns>
    public static string GetPassword()
    {
        return ProfileQuery.RecoverPassword(ProfileQuery.playerProfile.accountInfo.Username);
    }
    /// <summary>
    /// Updates the user's icon.
    /// </summary>
    /// <param name="icon">Name of the icon the user wants</param>
    public static bool UpdateIcon(string icon)
    {
        string url = "http://games.example/queries/common/updateIcon.php";
        Dictionary<DBColumn, string> dictRequest = new Dictionary<DBColumn, string>()
    {
        { DBColumn.username, playerProfile.accountInfo.Username },
        { DBColumn.icon_name, icon }
    };

        WWWForm form = WWWUtility.GenerateWebForm(dictRequest);

        using (WWW w = new WWW(url, form))
        {
            while (!w.isDone && string.IsNullOrEmpty(w.error))
                continue;

            bool result = WWWUtility.GetBooleanResult(w);

            if (!result)
            {
                Debug.LogError("Error updating icon.");
                return false;
            }
            return true;
        }
    }

    public static List<string> GetsecurityQuestions()
    {
        string url = "http://games.example/queries/common/getSecurityQuestions.php";

        using (WWW w = new WWW(url))
        {
            while (!w.isDone && string.IsNullOrEmpty(w.error))
                continue;

            if (!string.IsNullOrEmpty(w.error))
            {
                Debug.LogError("The web server returned an error: " + w.error);
                return null;
            }
            Dictionary<string, string> results = JSON.Deserialize(typeof(Dictionary<string, string>), w.text) as Dictionary<string, string>;

            if (results == null)
            {
                Debug.LogError("Failed to parse result from web server.");
                return null;
            }

            List<string> toReturn = new List<string>();
            foreach (string key in results.Keys)
            {
                toReturn.Add(results[key]);
            }
            /// Return the list of the <string value> from the result of the query.
            return toReturn;
        }
    }

    /// <summary>
    /// Passes in all the info from the create new account text boxes 
    /// </summary>
    /// <param name="username">Username</param>
    /// <param name="v1">Security question number</param>
    /// <param name="v2">Security question number</param>
    /// <param name="v3">Security question number</param>
    /// <param name="a1">Security question answer</param>
    /// <param name="a2">Security question answer</param>
    /// <param name="a3">Security question answer</param>
    public static void SetSecurityQuestions(string username, int v1, int v2, int v3, string a1, string a2, string a3)
    {
        ///Fixes earlier implementation, where the first question was question 0, changed it to question 1 in the database.
        v1++;
        v2++;
        v3++;

        /// Adds all the security questions and encrypted answers to the database. 
        ProfileQuery.InsertOrUpdateSecurityAnswer(username, v1, a1);
        ProfileQuery.InsertOrUpdateSecurityAnswer(username, v2, a2);
        ProfileQuery.InsertOrUpdateSecurityAnswer(username, v3, a3);
    }

    /// <summary>
    ///  Passes in all the info from the set new account info text boxes 
    /// </summary>
    /// <param name="username">Username</param>
    /// <param name="v1">Security question number</param>
    /// <param name="v2">Security question number</param>
    /// <param name="v3">Security question number</param>
    /// <param name="a1">Security question answer</param>
    /// <param name="a2">Security question answer</param>
    /// <param name="a3">Security question answer</param>
    public static void UpdateSecurityQuestions(string username, int v1, int v2, int v3, string a1, string a2, string a3)
    {
        ///Fixes earlier implementation, where the first question was question 0, changed it to question 1 in the database.
        v1++;
        v2++;
        v3++;

        /// Updates all the security questions and encrypted answers to the database. 
        ProfileQuery.InsertOrUpdateSecurityAnswer(username, v1, a1);
        ProfileQuery.InsertOrUpdateSecurityAnswer(username, v2, a2);
        ProfileQuery.InsertOrUpdateSecurityAnswer(username, v3, a3);
    }

    public static List<string> GetSecurityQuestionsForRecovery(string username)
    {
        string url = "http://games.example/queries/common/getSecurityQuestionsForUser.php";
        Dictionary<DBColumn, string> dictRequest = new Dictionary<DBColumn, string>()
    {
            { DBColumn.username, username }
        };

        WWWForm form = WWWUtility.GenerateWebForm(dictRequest);
        using (WWW w = new WWW(url, form))
        {
            while (!w.isDone && string.IsNullOrEmpty(w.error))
                continue;

            if (!string.IsNullOrEmpty(w.error))
            {
                Debug.LogError("The web server returned an error: " + w.error);
                return null;
            }
            Dictionary<string, string> results = JSON.Deserialize(typeof(Dictionary<string, string>), w.text) as Dictionary<string, string>;

            if (results == null)
            {
                Debug.LogError("Failed to parse result from web server.");
                return null;
            }

            List<string> toReturn = new List<string>();
            foreach (string key in results.Keys)
            {
                toReturn.Add(results[key]);
            }
            /// Return the list of the <string value> from the result of the query.
            return toReturn;
        }
    }


    public static List<string> GetSecurityAnswersForRecovery(string username)
    {
        string url = "http://games.example/queries/common/getSecurityAnswersForUser.php";
        Dictionary<DBColumn, string> dictRequest = new Dictionary<DBColumn, string>()
    {
            { DBColumn.username, username }
        };

        WWWForm form = WWWUtility.GenerateWebForm(dictRequest);
        using (WWW w = new WWW(url, form))
        {
            while (!w.isDone && string.IsNullOrEmpty(w.error))
                continue;

            if (!string.IsNullOrEmpty(w.error))
            {
                Debug.LogError("The web server returned an error: " + w.error);
                return null;
            }
            Dictionary<string, string> results = JSON.Deserialize(typeof(Dictionary<string, string>), w.text) as Dictionary<string, string>;

            if (results == null)
            {
                Debug.LogError("Failed to parse result from web server.");
                return null;
            }

            List<string> toReturn = new List<string>();
            foreach (string key in results.Keys)
            {
                toReturn.Add(results[key]);
            }
            /// Return the list of the <string value> from the result of the query.
            return toReturn;
        }
    }

    public static string RecoverPassword(string username)
    {
        string url = "http://games.example/queries/common/getPassword.php";
        Dictionary<DBColumn, string> dictRequest = new Dictionary<DBColumn, string>()
    {
            { DBColumn.username, username }
        };

        WWWForm form = WWWUtility.GenerateWebForm(dictRequest);
        using (WWW w = new WWW(url, form))
        {
            while (!w.isDone && string.IsNullOrEmpty(w.error))
                continue;

            if (!string.IsNullOrEmpty(w.error))
            {
                Debug.LogError("The web server returned an error: " + w.error);
                return null;
            }
            Dictionary<string, string> results = JSON.Deserialize(typeof(Dictionary<string, string>), w.text) as Dictionary<string, string>;

            if (results == null)
            {
                Debug.LogError("Failed to parse result from web server.");
                return null;
            }

            string valueToReturn = string.Empty;
            foreach (string key in results.Keys)
            {
                valueToReturn = results[key];
                break;
            }
            /// Return the first value from the result of the query.
            return valueToReturn;
        }
    }

    private static bool InsertOrUpdateSecurityAnswer(string username, int questionID, string encryptedAnswer)
    {
        string url = "http://games.example/queries/common/updateSecurityAnswer.php";
        Dictionary<DBColumn, string> dictRequest = new Dictionary<DBColumn, string>()
    {
            { DBColumn.username, username },
            { DBColumn.questionID, questionID.ToString() },
            { DBColumn.securityAnswer, encryptedAnswer }
        };

        WWWForm form = WWWUtility.GenerateWebForm(dictRequest);
        using (WWW w = new WWW(url, form))
        {
            while (!w.isDone && string.IsNullOrEmpty(w.error))
                continue;
            bool result = WWWUtility.GetBooleanResult(w);
            if (!result)
            {
                Debug.LogError("Error creating/updating answer to security question.");
            }
            return result;
        }
    }
}
