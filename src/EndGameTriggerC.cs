/*
 * Any collider entering this trigger ends the run through the global game.
 */
using UnityEngine;

public class EndGameTriggerC : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D other)
    {
        Main.Game.EndGame();
    }
}
