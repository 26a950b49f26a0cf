using UnityEngine;
using UnityEngine.UI;
using System.IO;

namespace Assets.USecurity
{
    /// <summary>
    /// An example class on how to save a serialized C# class
    /// encrypted with our User Security.
    /// </summary>
    public class Example : MonoBehaviour
    {
        //Another example params just for this example
        public Text Text;

        /// <summary>
        /// Hides Object.name, so the file name is this literal rather than the GameObject name.
        /// </summary>
        string name = "Example";

        //TextAsset is on-build Unity's class to open txt files
        TextAsset textFile;

        //Create two stings objects.
        //json for the json string
        //encryptedJson for the encrypted json string.
        string json, encryptedJson;

        byte[] array;

        // This runs at the begin performing the real example code to save a C# script class.
        //To debug and see how it is fronstend using Unity's Inspector, attached this script with
        //the JsonSave.cs script on a GameObject.
        public void Start()
        {
            //Getting our in-build and serialized class saved as a json file with all information. Re-check the JsonSave script!
            json = File.ReadAllText(Application.persistentDataPath + "/" + name + ".json");
            Debug.Log(json);

            //Encrypting the json string with the AES encrypt method our "password" key
            encryptedJson = AES.Encrypt(json, "password");
            Debug.Log(encryptedJson);

            //Decrypting the json string encrypted with the AES method.
            Debug.Log(AES.Decrypt(encryptedJson, "password"));

            //Editing the text visualization with usual plaintext, aes encrypt and decrypt strings.
            Text.text = string.Format("Plain text: {0}\nAES encryption: {1}\nAES decryption: {2}", json, AES.Encrypt(json, "password"), AES.Decrypt(encryptedJson, "password"));
        }
    }
}
