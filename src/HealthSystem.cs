/*
 * Run on the server, this handles a hit. An enemy spawns two particle effects and is
 * network-destroyed. Any other object plays a random hit sound on all clients and removes one
 * shared heart through GlobalHealth.
 */
using Mirror;
using UnityEngine;

public class HealthSystem : NetworkBehaviour
{

    [SerializeField] private GlobalHealth globalHealth;
    [SerializeField] private GameObject particleObj1;
    [SerializeField] private GameObject particleObj2;
    [SerializeField] private AudioClip[] takeHitClips;
    
    private AudioSource audioSource;

    private void Start()
    {
        audioSource = GetComponent<AudioSource>();
    }

    public void OnDmgTaken()
    {
        if(tag == "Enemy")
        {
            RpcCreateParticleEffect();
            // A host is its own client and already made the particles through the RPC.
            if (!isClient)
            {
                Instantiate(particleObj1, gameObject.transform.position, Quaternion.identity);
                Instantiate(particleObj2, gameObject.transform.position, Quaternion.identity);
            }
            // The return keeps enemy hits from ever reaching the shared hearts.
            NetworkServer.Destroy(gameObject);
            return;
        }
        RpcTakeHitSound(Random.Range(0, 3));
        globalHealth.OnDmgTaken();
    }

    [ClientRpc]
    public void RpcTakeHitSound(int soundIndex)
    {
        // Stopping first restarts the sound even if an earlier hit clip is still playing.
        audioSource.Stop();
        audioSource.clip = takeHitClips[soundIndex];
        audioSource.Play();
    }
    
    [ClientRpc]
    public void RpcCreateParticleEffect()
    {
        Instantiate(particleObj1, gameObject.transform.position, Quaternion.identity);
        Instantiate(particleObj2, gameObject.transform.position, Quaternion.identity);
    }
}
