/*
 * Tracks the team's shared hearts. A hit lowers the local count and asks the server to broadcast
 * it, and every client then empties that heart's sprite or, at zero, shows game over.
 */
using System.Collections.Generic;
using Mirror;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GlobalHealth : NetworkBehaviour
{

    [SerializeField] private List<GameObject> hearts;
    [SerializeField] private Sprite emptyHeart;
    [SerializeField] private UIManager gameOver;
    [SerializeField] private CloseSpawnersController closeSpawnersController;

    private int numOfHeart;
    
    void Start()
    {
        numOfHeart = hearts.Count;
    }
    
    [Command(requiresAuthority = false)]
    public void CmdTakeDmg(int numOfHeart)
    {
        // The parameter shadows the field. The server rejects counts above its own current value
        // or outside the hearts list.
        if (numOfHeart > this.numOfHeart || numOfHeart >= hearts.Count) return;
        RpcTakeDmg(numOfHeart);
    }

    [ClientRpc]
    public void RpcTakeDmg(int num)
    {
        numOfHeart = num;

        // With three hearts, the hits empty hearts[2] and then hearts[1]. The third hit shows game
        // over and, on the server, pauses spawning and kills all enemies.
        if (numOfHeart == 0)
        {
            gameOver.gameOverHandler.SetActive(true);
            if (isServer)
            {
                closeSpawnersController.Pause = true;
                closeSpawnersController.KillAllEnemies();
            }
        }
        else
            hearts[numOfHeart].GetComponent<Image>().sprite = emptyHeart;
    }

    public void OnDmgTaken()
    {
        if (numOfHeart == 0) return;
        numOfHeart--;
        CmdTakeDmg(numOfHeart);
    }
}
