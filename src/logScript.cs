/*
 * Keeps one persistent log writer that appends every Unity log message to a file, rotating up to
 * three generations. Rotation happens on the first message, or again if the current file has
 * vanished.
 */
using UnityEngine;
using System.IO;

public class logScript : MonoBehaviour
{
    public static logScript s;

    public bool started;

    private void Awake()
    {
        // A second instance destroys its whole game object, so only the first one keeps the
        // handler subscribed.
        if (s != null)
        {
            Destroy(this.gameObject);
            return;
        }
        s = this;
        DontDestroyOnLoad(this.gameObject);
        Application.logMessageReceived += HandleLog;
    }


    public void FStart()
    {
        // If the current file was deleted while running, rotation runs again, which recreates it
        // on the next append.
        if (started == true && !File.Exists(pathscript.logPath1()))
        {
            started = false;
        }
        if (started == false)
        {
            // Rotation order: with all three files present, the oldest is deleted, the second
            // moves to third and the current moves to second. Each move needs its target free
            // first.
            if (File.Exists(pathscript.logPath3()) && File.Exists(pathscript.logPath2()) && File.Exists(pathscript.logPath1()))
            {
                File.Delete(pathscript.logPath3());
            }
            if (File.Exists(pathscript.logPath2()) && File.Exists(pathscript.logPath1()))
            {
                File.Move(pathscript.logPath2(), pathscript.logPath3());
            }
            if (File.Exists(pathscript.logPath1()))
            {
                File.Move(pathscript.logPath1(), pathscript.logPath2());
            }
            started = true;
        }
    }

    private void HandleLog(string logString, string stackTrace, LogType type)
    {
        try
        {
            FStart();
            string logMessage = System.DateTime.Now.ToString() + " [" + type.ToString() + "] " + logString + "\n" + stackTrace + "\n";
            // Only errors, asserts and exceptions are echoed to the console; every message goes to
            // the file.
            if (type != LogType.Warning && type != LogType.Log)
            {
                kaposztaleves.WriteToConsole(logMessage);
            }
            File.AppendAllText(pathscript.logPath1(), logMessage);
        }
        catch {

        }
    }

    private void OnDestroy()
    {
        Application.logMessageReceived -= HandleLog;
    }
}
