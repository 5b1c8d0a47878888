// Stand-in for the platform sign-in service (Game Center / Google Play): the player is not signed in.
using System;
using UnityEngine;

public static class SignInService
{
    public static void Authenticate(Action<bool> answered)
    {
        Debug.Log("Sign-in: not signed in");
        answered(false);
    }
}
