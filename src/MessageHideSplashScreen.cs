using UnityEngine;

/// <summary>
/// Posted once the first theme is loaded: the splash screen can go.
/// </summary>
public class MessageHideSplashScreen : IMessage
{
    // Private so it can't be constructed
    private MessageHideSplashScreen()
    {

    }

    private static MessageHideSplashScreen instance = new MessageHideSplashScreen();

    public static MessageHideSplashScreen Create()
    {
        return instance;
    }
}
