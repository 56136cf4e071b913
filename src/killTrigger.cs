/*
 * Obstacle that switches off nearby objects on the _rayCol layers when enabled and hides itself
 * once off screen. On contact with the Player it is either smashed or kills the player. An
 * invincible player destroys it for 100 points, an effect and a sound; otherwise
 * levelManager.KillPlyr handles the death.
 */
using UnityEngine;

[RequireComponent(typeof(Collider2D))]
public class killTrigger : MonoBehaviour
{
    [SerializeField]private ParticleSystem _destroyFX;
    [SerializeField]private LayerMask _rayCol;
    [SerializeField]private AudioSource _destroySFX;

    private Transform _myTform;
    public GameObject sp;
    private Collider2D[] _hit = new Collider2D[5];

    private void Awake()
    {
        _myTform = transform;
    }

    private void OnEnable()
    {
        if(sp != null)
        {
            // The tut counter in PlayerPrefs rises on each of the first three enables; after that
            // sp stays inactive.
            if (PlayerPrefs.GetInt("tut") < 3)
            {
                PlayerPrefs.SetInt("tut", PlayerPrefs.GetInt("tut") + 1);
                sp.SetActive(true);
            }
            else
            {
                sp.SetActive(false);
            }
        }
        

        // Results go into the five-slot _hit buffer, so at most five overlaps within radius 1.5
        // are switched off.
        int _hitCol = Physics2D.OverlapCircleNonAlloc(_myTform.position, 1.5f, _hit, _rayCol.value);
        if (_hitCol < 1) {return;}
        for(int i = 0; i < _hitCol;i++)
        {
            _hit[i].gameObject.SetActive(false);
        }
    }

    private void OnBecameInvisible()
    {
        gameObject.SetActive(false);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (!other.CompareTag("Player"))
            return;
        
        if (levelManager.instance.plyr.isInvc)
        {
            _destroyFX.transform.position = _myTform.position;
            if (_destroyFX.isPlaying) { _destroyFX.Stop();}
            _destroyFX.Clear();
            _destroyFX.Play();
            _destroySFX.Play();
            gameObject.SetActive(false);
            levelManager.instance.AddBlocks(100, Color.black);
            levelManager.instance.addDstry();
        }
        else
        {
            levelManager.instance.KillPlyr();
        }
    }

}
