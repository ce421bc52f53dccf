using UnityEngine;

/// <summary>
/// Plays this ground's AudioSource for step effects; any other effect type does nothing.
/// </summary>
public class Ground1 : MonoBehaviour
{
    private AudioSource m_step;
    // Start is called before the first frame update
    void Start()
    {
        m_step = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void createEffect(string type)
    {
        if (type == "step")
        {
            m_step.Play();
        }
    }
}
