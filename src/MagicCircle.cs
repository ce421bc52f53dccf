/*
 * Spins the circle counterclockwise at 15 degrees per second times _speed, and each small circle
 * the other way at the same rate.
 */
using System.Collections.Generic;
using UnityEngine;

public class MagicCircle : MonoBehaviour
{
    [SerializeField]
    private List<Transform> smallCircles = null;
    [SerializeField]
    private float _speed = 1;

    private void Start()
    {

    }
    private void Update()
    {
        transform.Rotate((Time.deltaTime * new Vector3(0, 0, 15)) * _speed);
        foreach (Transform c in smallCircles)
        {
            c.Rotate((Time.deltaTime * new Vector3(0, 0, -15)) * _speed);
        }
    }
}
