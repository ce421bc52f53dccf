/*
 * A trigger-based weapon that needs a Rigidbody2D, Collider2D and AudioSource; Awake caches the
 * audio source, and trigger entries are filtered for objects tagged Body.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
[RequireComponent(typeof(Collider2D))]
[RequireComponent(typeof(AudioSource))]
public class Weapon : MonoBehaviour
{
    [SerializeField]
    private float _power = 500;
    private AudioSource _sound;

    private void Awake()
    {
        _sound = GetComponent<AudioSource>();
    }

    private void Update()
    {

    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag == "Body")
        {
        }
    }
}
