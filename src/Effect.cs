/*
 * Plays a one-shot animation and sound, then removes the object. Start starts both, or hides the
 * sprite when _anim is "null", and Update destroys the object after the animation ends, _lifeSpan
 * seconds pass and the sound stops.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.InputSystem;
using TMPro;
using UnityEngine.UI;

public class Effect : MonoBehaviour
{
    [SerializeField]
    private string _anim;
    [SerializeField]
    private int _lifeSpan = 0;
    private AudioSource _sound;
    private Animator _animator;
    private SpriteRenderer _spriteRenderer;
    float _timer;

    private void Awake()
    {
    }

    private void Start()
    {
        _animator = GetComponent<Animator>();
        _sound = GetComponent<AudioSource>();
        _spriteRenderer = GetComponent<SpriteRenderer>();


        if (_anim != "null")
        {
            _animator.Play(_anim);
        }
        else
        {
            _spriteRenderer.color = Color.clear;
        }
        _sound.Play();
    }

    private void Update()
    {
        _timer += Time.deltaTime;

        // A normalizedTime above 1 means one full pass of the current state is done; the sound may
        // still be playing.
        if (_animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 1.0f && !_animator.IsInTransition(0))
        {
            _spriteRenderer.color = Color.clear;

            if (_timer > _lifeSpan && !_sound.isPlaying)
            {
                Destroy(gameObject);
            }
        }
    }
}
