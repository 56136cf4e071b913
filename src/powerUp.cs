using UnityEngine;

/// <summary>
/// Pooled pickup: gives the player invincibility, or with _magnet the block magnet, for _duration
/// seconds.
/// </summary>
public class powerUp : MonoBehaviour
{
    [SerializeField]private bool _magnet;
    [SerializeField]private float _duration;

    void OnTriggerEnter2D(Collider2D other)
    {
        if (!other.CompareTag("Player")) return;
        if (_magnet) levelManager.instance.plyr.AddDsrpt(_duration);
        else levelManager.instance.plyr.AddInvc(_duration);
        gameObject.SetActive(false);
    }

    // Hides off screen so the spawners' pools refill.
    void OnBecameInvisible()
    {
        gameObject.SetActive(false);
    }
}
