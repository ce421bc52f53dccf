/*
 * Keeps the first instance in Instance; a later duplicate destroys its own component, not its
 * object.
 */
using UnityEngine;

public class Singleton : MonoBehaviour
{
    public static Singleton Instance { get; private set; }
    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(this);
        }
        else
        {
            Instance = this;
        }
    }
    public static float TurnToMetres(float value)
    {
        // For example, 47 becomes 10.
        return value / 4.7f;
    }
}
