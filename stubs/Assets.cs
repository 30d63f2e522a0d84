// Stand-ins for the outside assets and services the scripts call, which can't be had here:
// the dialogue asset's actor name, the first-person motor and the ad service.
using System;
using UnityEngine;

namespace PixelCrushers.DialogueSystem
{
    // The dialogue asset's component that holds the player's name in dialogue.
    public class OverrideActorName : MonoBehaviour
    {
        public string overrideName;
    }
}

// The first-person motor asset: it takes the velocity it is given.
public class CharacterMotor : MonoBehaviour
{
    public Vector3 velocity;

    public void SetVelocity(Vector3 velocity)
    {
        this.velocity = velocity;
    }
}

// The ad service: shows no ad.
public static class AdsManager
{
    public static void ShowFullscreenAd()
    {
        Console.WriteLine("AdsManager stand-in: no fullscreen ad shown");
    }
}
