using UnityEngine;

/// <summary>
/// A creature steered by its NavMeshAgent. Each death is counted in PlayerPrefs under
/// "&lt;name&gt; Dead", the counter the zoo reads.
/// </summary>
public class CreatureBase : BaseBehaviour, ICreature
{
    public float health = 100f;

    protected NavMeshAgent mNavMeshAgent;

    public NavMeshAgent navMeshAgent
    {
        get { return mNavMeshAgent; }
    }

    protected override void Start()
    {
        base.Start();

        mNavMeshAgent = GetComponent(typeof(NavMeshAgent)) as NavMeshAgent;
    }

    public virtual void Die()
    {
        string key = name + " Dead";
        PlayerPrefs.SetInt(key, PlayerPrefs.GetInt(key, 0) + 1);
    }

    /// <summary>
    /// Lowers health; the creature dies when its health reaches 0, once.
    /// </summary>
    public virtual void Damage(float damageValue = 100.0f)
    {
        bool alive = health > 0;
        health -= damageValue;
        if (alive && health <= 0)
        {
            Die();
        }
    }

    public virtual void Fear()
    {
    }
}
