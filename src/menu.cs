/*
 * Makes its rect match its anchors exactly by zeroing both offsets on Awake, and caches its
 * Animator and CanvasGroup.
 */
using UnityEngine;
using UnityEngine.UI;

public class menu : MonoBehaviour {
    private Animator _anim;
    private CanvasGroup _canvasGroup;
    public void Awake()
    {
        _anim = GetComponent<Animator>();
        _canvasGroup = GetComponent<CanvasGroup>();

        RectTransform rt =
        GetComponent<RectTransform>(); rt.offsetMin = rt.offsetMax = Vector2.zero;
        
    }

    public void Update()
    {
        
    }
}
