/*
 * Global handle to the running game, set in GameC.Start and read by triggers.
 */
using UnityEngine;

public static class Main
{
    public static GameC Game;
}
