using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps one instance across scene loads and resizes the player window to the screen size at
/// start-up.
/// </summary>
public class ApplyFullscreen : MonoBehaviour
{
    //used for fullscreen
    public const int WM_SIZE = 5;
    public const int SIZE_MAXIMIZED = 2;
    //Singleton 
    public static ApplyFullscreen _instance = null;

    //Simple method that call SendMessage

    [DllImport("user32.dll")]
    public static extern int SendMessage(int hWnd, uint Msg,
   long wParam, long lParam);
    [DllImport("user32.dll")] static extern int GetForegroundWindow();

    //Change the window position
    [DllImport("user32.dll")]
    private static extern int MoveWindow(int hwnd, int x, int y, int nWidth, int nHeight, int bRepaint);

    //Set The window 
    [DllImport("user32.dll", EntryPoint = "SetWindowLongA")]
    private static extern int SetWindowLong(int hwnd, int nIndex, int dwNewLong);


    [DllImport("user32.dll")]
    private static extern bool ShowWindowAsync(int hWnd, int nCmdShow);

    // Use this for initialization
    void Awake()
    {
        // The first instance survives scene loads. Later duplicates remove only this component,
        // not their game object.
        if (_instance == null)
        {
            _instance = this;
            // Sets this to not be destroyed when reloading scene
            DontDestroyOnLoad(this);
        }
        else
        {
            // Destroys a duplicate.
            Destroy(this);
        }
    }

    /// <summary>
    /// Takes the foreground window as the player window, so this relies on the player having focus
    /// when Start runs.
    /// </summary>
    void Start()
    {
        //Get the reference of the fenetre
        int hwnd = GetForegroundWindow();

        //Get the resolutin of the screen
        int width = Screen.currentResolution.width;
        // The window is set to windowed mode at the screen size and placed at the origin before
        // being maximised.
        int height = Screen.currentResolution.height;

        //Set the resolution in windowed mode
        Screen.SetResolution(width , height, false);

        //Place the position of the fenetre
        MoveWindow(hwnd, 0, 0, width, height, 1);

        //Maximize the window
        ShowWindowAsync(hwnd, 3);
    }

    //For more information link below 
    //https://stackoverflow.com/questions/23894959/set-unity-player-window-size
}
