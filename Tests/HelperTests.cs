/*
 * Checks the game's helper code outside the scene flow. The USecurity encoders, the MD5 hash and
 * AES either round-trip text or give a fixed digest. The Example component shows a file in three
 * forms, JSON converts the server's dictionary shapes both ways, and a DataColumn extension
 * reports repeated values.
 */
using System.Collections.Generic;
using System.Data;
using System.IO;
using Assets.USecurity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HelperTests
{
    [Fact]
    public void EncodersRoundTripAndMd5GivesTheHexDigest()
    {
        const string text = "Quiz: ∞ bytes/gems?";
        Assert.Equal(text, Base64.Decode(Base64.Encode(text)));
        Assert.Equal(text, B64R.Decode(B64R.Encode(text)));
        // Base64 and B64R each round-trip the same text, but they produce different encoded
        // strings for it.
        Assert.NotEqual(Base64.Encode(text), B64R.Encode(text));
        Assert.Equal(text, B64X.Decrypt(B64X.Encrypt(text, "key"), "key"));
        Assert.Equal("5D41402ABC4B2A76B9719D911017C592", Md5.ComputeHash("hello"));

        string secret = AES.Encrypt(text, "password");
        // AES with a given password is deterministic: encrypting the same text twice gives the
        // same string, and another password gives a different one.
        Assert.Equal(secret, AES.Encrypt(text, "password"));
        Assert.NotEqual(secret, AES.Encrypt(text, "other"));
        Assert.Equal(text, AES.Decrypt(secret, "password"));
    }

    [Fact]
    public void ExampleShowsItsFilePlainEncryptedAndDecrypted()
    {
        Play.Load(1);
        // The file is written before the component is added, so the first frame after that can
        // show this content.
        File.WriteAllText(Play.Data + "/Example.json", "{\"level\":3}");
        Example example = new GameObject("Example").AddComponent<Example>();
        example.Text = example.gameObject.AddComponent<Text>();
        Play.Frames();
        Assert.Equal("Plain text: {\"level\":3}\nAES encryption: " + AES.Encrypt("{\"level\":3}", "password")
            + "\nAES decryption: {\"level\":3}", example.Text.text);
    }

    [Fact]
    public void JsonRoundTripsTheServersAnswers()
    {
        Dictionary<string, string> flat = new Dictionary<string, string> { { "username", "ann" }, { "bytes_current", "5" } };
        Dictionary<string, Dictionary<string, string>> nested = new Dictionary<string, Dictionary<string, string>> { { "0", flat } };
        Assert.Equal(flat, JSON.Deserialize(flat.GetType(), JSON.Serialize(flat.GetType(), flat)));
        // JSON.Deserialize takes the target type and returns an object, so the nested result is
        // cast back before it is indexed.
        var back = (Dictionary<string, Dictionary<string, string>>)JSON.Deserialize(nested.GetType(), JSON.Serialize(nested.GetType(), nested));
        Assert.Equal(flat, back["0"]);
    }

    [Fact]
    public void IsUniqueStopsAtTheFirstRepeatAndTheVersionReadsTwo()
    {
        DataTable table = new DataTable();
        DataColumn code = table.Columns.Add("code", typeof(object));
        Assert.True(code.IsUnique());
        table.Rows.Add(1);
        table.Rows.Add("2");
        Assert.True(code.IsUnique());
        // The values 1 and "2" count as unique, but adding "1" after 1 makes IsUnique false, so an
        // int and a string with the same text count as a repeat.
        table.Rows.Add("1");
        Assert.False(code.IsUnique());
        Assert.Equal("2.0", MySql.Improver.Global.version);
    }
}
