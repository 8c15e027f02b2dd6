/*
 * Checks hitPoints each frame. At zero or below it raises OnDeath, spawns the explosion sprite
 * scaled by scale, and destroys its GameObject.
 */
using UnityEngine;

public class Health : MonoBehaviour
{
    public SpriteController explosionSprite;
    public int hitPoints = 1;
    public float scale = 1f;

    public delegate void HealthEvent();
    public HealthEvent OnDeath;

    void Update()
    {
        if (hitPoints <= 0)
        {
            if (OnDeath != null)
                OnDeath();

            if (explosionSprite)
                Instantiate(explosionSprite, transform.position, explosionSprite.transform.rotation).transform.localScale *= scale;

            Destroy(gameObject);
        }
    }
}
