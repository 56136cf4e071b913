using UnityEngine;

/// <summary>
/// A block on a platform; platformClr sets addBlocks to the value of the platform's colour and
/// brings collected blocks back when the platform is recycled.
/// </summary>
public class colorBlock : MonoBehaviour
{
    public int addBlocks;

    private SpriteRenderer _sprt;

    void Awake()
    {
        _sprt = GetComponent<SpriteRenderer>();
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (!other.CompareTag("Player")) return;
        levelManager.instance.AddBlocks(addBlocks, _sprt.color);
        gameObject.SetActive(false);
    }
}
