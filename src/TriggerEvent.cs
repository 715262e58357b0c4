/*
 * Sends eventGame to EventManager when a Player-tagged collider enters this trigger.
 */
using UnityEngine;

public class TriggerEvent : MonoBehaviour
{
    public EventGame eventGame;

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Player")
        {
            EventManager.instance.ChangeState(eventGame);
        }
    }
}
