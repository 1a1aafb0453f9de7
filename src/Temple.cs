/*
 * Runs the delivery of the runestone to a pair of temples. When the server sees a runestone enter
 * an active temple, an RPC on every client pauses spawning, calls KillAllEnemies, destroys all
 * bullets, lowers _spawnTimer by descreaseSpawnCDBy and counts the delivery on the stone; reaching
 * two deliveries plays the final dragon scene and the win screen, otherwise the active role passes
 * to the other temple. When the stone then leaves this temple, the server unpauses spawning.
 */
using System.Collections;
using UnityEngine;
using Mirror;


public class Temple : NetworkBehaviour
{
    public CloseSpawnersController _closeSpawnersController;
    public Temple OtherTemple;

    public float descreaseSpawnCDBy = 0.6f;

    public bool Active;
    public bool OnExitActive;

    public Arrow arrow;
    public CameraControler cameraControler;
    public GameObject winScreen;
    public Transform stoneSpot;
    public AudioSource audioSource;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (isServer && Active)
        {
            if (collision.gameObject.tag == "Runestone")
            {
                RpcStartCutscene(collision.gameObject);
            }
        }
    }

    [ClientRpc]
    public void RpcStartCutscene(GameObject stone)
    {
        _closeSpawnersController.Pause = true;
        _closeSpawnersController.KillAllEnemies();
        _closeSpawnersController._spawnTimer -= descreaseSpawnCDBy;
        Bullet[] bullets = FindObjectsOfType<Bullet>();
        foreach (Bullet b in bullets)
        {
            b.DestroyBullet();
        }
        Runestone stonescriptnew = stone.GetComponent<Runestone>();
        stonescriptnew.LevelCounter += 1;
        // Example: starting from 0, the first delivery raises LevelCounter to 1 and takes the else
        // branch; the next, at the other temple, raises it to 2 and ends the game.
        if (stonescriptnew.LevelCounter >= 2)
        {
            cameraControler.Dragon1Scene(1);
            StartCoroutine(WaitForEndScreen());
        }
        else
        {
            cameraControler.Dragon2Scene(1);
            OtherTemple.Active = true;
            Active = false;
            OnExitActive = true;
            arrow.target = OtherTemple.stoneSpot;
        }
    }

    IEnumerator WaitForEndScreen()
    {
        yield return new WaitForSeconds(6.5f);
        winScreen.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        audioSource.Play();
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (isServer && OnExitActive)
        {
            if (collision.gameObject.tag == "Runestone")
            {
                _closeSpawnersController.Pause = false;
                OnExitActive = false;
            }
        }
    }
}
