/*
 * Gives each game scene a fixed integer constant, copied into callers at compile time.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Scenes
{
    public const int kSplash = 0;
    public const int kGarage = 1;
    public const int kRunning = 2;
    public const int kMap = 3;
    public const int kMainMenu = 4;
}
