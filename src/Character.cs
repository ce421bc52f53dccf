/*
 * Tracks a fighter's health and shell shield. Resistances and the shield factor scale incoming
 * damage into a running total, HealShell refills the shell up to the current shield cap, and
 * LateUpdate pushes health and shell into the health bar and shield animator.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Character : MonoBehaviour
{
    [SerializeField]
    private float[] wounds = new float[2];
    [SerializeField]
    private float[] resist = new float[4];
    private float _damageTaken;
    private float _maxPowerLevel = 5000;
    [SerializeField]
    private float shell;
    [SerializeField]
    private float health;
    [SerializeField]
    private int _shellCount = 4;
    private bool _shellUp = false;
    public float Shell { get { return shell; } }

    [SerializeField]
    private GameObject healthBar;
    [SerializeField]
    private Animator shieldBar;

    [SerializeField]
    private p_mover body;

    private float GetShield()
    {
        // While the shield is up the factor is 0.5 plus count/8, so 4 shells give 1.0 and 0 shells
        // give 0.5; when it is down the factor is 0.
        if (_shellUp)
        {
            return 0.5f + _shellCount / 8f;
        }
        else
        {
            return 0;
        }
    }

    private void Awake()
    {
        health = 1f;
        _shellUp = true;
    }

    // Start is called before the first frame update
    void Start()
    {
    }

    private void OnEnable()
    {
    }

    private void BreakShield()
    {
        _shellUp = false;
    }

    // Update is called once per frame
    void LateUpdate()
    {
        healthBar.transform.localScale = new Vector3(health, 1f);
        shieldBar.SetFloat("shield", shell);
    }

    public void TakeDamage(float damage, int type)
    {
        if (type < resist.Length && type > -1)
        {
            if (_shellUp)
            {
                // Damage 10 with resist 0.2 and 4 shells adds 1.0 * 8 = 8.
                _damageTaken += GetShield() * (damage * (1f - resist[type]));
            }
        }

    }

    public void ResetWarrior()
    {
        // Turning enabled off and on in one call runs the component's disable and enable
        // callbacks; no field changes here.
        enabled = false;
        Debug.Log("Character: " + gameObject.name + " disabled temporarily.");
        enabled = true;
        Debug.Log("Character: " + gameObject.name + " reset.");
    }

    public void HealShell(float heal)
    {
        var shellHold = heal + shell;
        // A non-negative heal that stays within the cap is added, and any total over the cap snaps
        // to the cap: shell 0.8 plus heal 0.5 with cap 1.0 gives 1.0. A negative heal that stays
        // under the cap leaves shell as it is.
        if (heal >= 0 && shellHold <= GetShield())
        {
            shell += heal;
        }
        else if (shellHold > GetShield())
        {
            shell = GetShield();
        }
    }
}
