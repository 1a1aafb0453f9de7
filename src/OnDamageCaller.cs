/*
 * Logs each enemy hit with its type, then forwards it to the linked health system.
 */
using UnityEngine;

public class OnDamageCaller : MonoBehaviour
{
    [SerializeField] private HealthSystem _healthSystem;
        public void DoDamage(EnemyType.Type type)
    {
        Debug.Log("1"+type);
        this._healthSystem.OnDmgTaken();
    }
}
