/*
 * Pooled UI text that drifts up at a random sideways slant and turns itself off after _duration
 * seconds, ready to be reused.
 */
using UnityEngine;

public class floatText : MonoBehaviour
{
    [SerializeField]private float _duration;
    [SerializeField]private float _speed;
    private Vector3 _dir;
    private RectTransform _myRect;

    private void OnEnable()
    {
        Invoke("Deactivate",_duration);
    }

    private void Start()
    {
        // Chosen once in Start, so a reused object keeps the same slant.
        _dir = new Vector3(Random.Range(-1.5f,1.5f),1.0f,0f);
        _myRect = GetComponent<RectTransform>();
    }

    void Update ()
    {
        _myRect.Translate(_dir* (Mathf.Sin(_speed * Time.deltaTime)));
    }

    void Deactivate()
    {
        CancelInvoke();
        gameObject.SetActive(false);
    }

    private void OnDisable()
    {
        CancelInvoke();
    }
}
