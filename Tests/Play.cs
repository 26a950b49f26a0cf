// Test helpers. The tests share one started game, as one run of it: the server stand-in runs
// in-process on a free loopback port (GAME_SERVER), the save folder is fresh (GAME_DATA), scene 0
// loads first, and each case begins from a scene load.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Assets.USecurity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
    public static readonly GameServer.Server Server;
    public static readonly string Data;
    static int count;

    static Play()
    {
        Data = Directory.CreateTempSubdirectory("game-data").FullName;
        Environment.SetEnvironmentVariable("GAME_DATA", Data);
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        Server = new GameServer.Server(port);
        Server.Start();
        Environment.SetEnvironmentVariable("GAME_SERVER", "http://127.0.0.1:" + port);
        Scenes.Register();
        SceneManager.LoadScene(0);
        while (SceneManager.GetActiveScene().name != "MainMenu")
            Frames();
        Frames();
    }

    public static void Frames(int frames = 1, float deltaTime = 0.05f)
    {
        for (int i = 0; i < frames; i++)
            Engine.Frame(deltaTime);
    }

    /// <summary>Loads a scene and runs the frame in which its scripts start.</summary>
    public static void Load(int scene)
    {
        SceneManager.LoadScene(scene);
        Frames();
    }

    public static T Find<T>() where T : UnityEngine.Object
    {
        return (T)UnityEngine.Object.FindObjectOfType(typeof(T));
    }

    public static void Click(Component control)
    {
        control.GetComponent<Button>().OnPointerClick(new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left });
    }

    public static void Click(string name) { Click(GameObject.Find(name).transform); }

    /// <summary>Replaces the field's text by typing it, then leaves the field.</summary>
    public static void Type(InputField field, string text)
    {
        field.text = "";
        field.Append(text);
        field.DeactivateInputField();
    }

    public static string Unique(string prefix) { return prefix + ++count; }

    /// <summary>MainMenu's login form, found also while its panel is hidden.</summary>
    public static Account_Login_Creation Login()
    {
        return Find<UINavigation>().Login.GetComponent<Account_Login_Creation>();
    }

    public static string Hidden(string password) { return AES.Encrypt(password, "ENCRYPTION_KEY_PLACEHOLDER"); }

    /// <summary>Loads MainMenu with a new account signed in; returns its name.</summary>
    public static string SignIn(string password = "secret")
    {
        string user = Unique("player");
        Load(1);
        ProfileQuery.CreateProfile(new AccountInfo { Username = user, Password = Hidden(password), Icon = "Owl" });
        Click("SignIn");
        Login().Username.text = user;
        Login().Password.text = password;
        Click("LogIn");
        return user;
    }

    public static void SignOut()
    {
        Load(1);
        Login().SignOut();
    }
}
