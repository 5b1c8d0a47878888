// Stand-in for the platform sign-in service (Game Center / Google Play): the player is not signed in unless a test signs in first.
using System;
using UnityEngine;

public static class SignInService
{
    private static bool signInNextStart = false;

    // A test's own call: the next sign-in the game asks for succeeds.
    public static void SignInNextStart()
    {
        signInNextStart = true;
    }

    public static void Authenticate(Action<bool> answered)
    {
        bool signedIn = signInNextStart;
        signInNextStart = false;
        Debug.Log(signedIn ? "Sign-in: signed in" : "Sign-in: not signed in");
        answered(signedIn);
    }
}
