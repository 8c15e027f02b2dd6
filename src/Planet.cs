/*
 * Loses one hit point per collision with anything that lacks a PlayerController.
 */
using UnityEngine;

public class Planet : MonoBehaviour
{
    Health health;

    void OnEnable()
    {
        health = GetComponent<Health>();
    }

    private void OnCollisionEnter(Collision other)
    {
        if (!other.gameObject.GetComponent<PlayerController>())
            health.hitPoints--;
    }
}
