using UnityEngine;

/// <summary>
/// Keeps the main camera _lookAheadX ahead of the player; levelManager.SpeedCo rewrites _lookAheadX
/// while it zooms.
/// </summary>
public class camController : MonoBehaviour
{
    public float _lookAheadX;

    private Transform _myTform;

    void Awake()
    {
        _myTform = transform;
        // The same camera half-width / 1.4 that levelManager.Start places the spawn point with.
        Camera _cam = GetComponent<Camera>();
        _lookAheadX = (_cam.orthographicSize * ((float)Screen.width / Screen.height)) / 1.4f;
    }

    void LateUpdate()
    {
        Vector3 _pos = _myTform.position;
        _pos.x = levelManager.instance.plyr.transform.position.x + _lookAheadX;
        _myTform.position = _pos;
    }
}
