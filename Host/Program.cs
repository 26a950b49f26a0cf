// The start: registers the scenes, loads scene 0 and runs frames until Application.Quit.
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static void Main()
    {
        Scenes.Register();
        SceneManager.LoadScene(0);
        while (Engine.Running)
        {
            Engine.Frame(1f / 30f);
            Thread.Sleep(33);
        }
    }
}
