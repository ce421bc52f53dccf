/*
 * Debug keys. Space returns the player to the world origin, T spawns a copy of _object as a child
 * of the player when one is assigned, and Escape quits.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.InputSystem;

public class dev_scripts : MonoBehaviour
{

    [SerializeField]
    private GameObject _player;
    [SerializeField]
    private GameObject _object;

    private void Update()
    {
        // Because of the else, Space wins over T in the same frame.
        if (Input.GetKeyDown(KeyCode.Space))
        {
            _player.transform.position = Vector3.zero;
        }
        else if (Input.GetKeyDown(KeyCode.T))
        {
            if (_object != null)
            {
                SpawnObject();
            }
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }

    private void SpawnObject()
    {
        Instantiate(_object, _player.transform);
    }
}
