/*
 * Runs two players from one set of input actions and keeps a shared heart display. Awake finds
 * each player's gun and health components on the two movement objects and connects the fire and
 * take-gun actions to the guns. FixedUpdate moves both players and aims their guns. Update adds up
 * both health values, empties hearts when the total drops, and shows the game-over canvas once it
 * reaches zero.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public class PlayerController : MonoBehaviour
{
    [Header("Movement Settings")]
    [SerializeField] private PlayerMovement playerMovement;
    [SerializeField] private PlayerMovement playerMovement2;
    [SerializeField] private float playerSpeed;

    [Header("Health Settings")]
    [SerializeField] private Image[] healthImage;
    [SerializeField] private Sprite healthHP;
    [SerializeField] private Sprite noHealthHP;

    [Header("Game Over UI")]
    [SerializeField] private GameObject gameOverScreen;

    [Header("Audio")]
    [SerializeField] private AudioClip[] pirateHits;

    /// <summary>
    /// Last combined health of both players that Update has seen; it is counted down one heart at a
    /// time before being set to the new total.
    /// </summary>
    private int actualLife;
    private AudioSource audioSource;
    private GunController gun1;
    private GunController gun2;
    private HealthSystem hp1;
    private HealthSystem hp2;
    

    PlayerInput playerInput;

    private void Awake()
    {
        // The input object must be created here because OnEnable, which Unity calls right after
        // Awake, enables it.
        playerInput = new PlayerInput();

        gun1 = playerMovement.GetComponent<GunController>();
        gun2 = playerMovement2.GetComponent<GunController>();

        hp1= playerMovement.GetComponent<HealthSystem>();
        hp2= playerMovement2.GetComponent<HealthSystem>();

        playerInput.Player1.Fire.performed += gun1.Shot;
        playerInput.Player2.Fire.performed += gun2.Shot;

        playerInput.Player1.TakeGun.performed += gun1.TakeGun;
        playerInput.Player2.TakeGun.performed += gun2.TakeGun;

        // All hearts start full and actualLife starts at zero, so the first Update only copies the
        // total and empties no heart.
        gameOverScreen.GetComponent<Canvas>().enabled = false;
        actualLife = 0;

        audioSource = GetComponent<AudioSource>();

        for (int i = 0; i < healthImage.Length; i++)
        {
            healthImage[i].sprite = healthHP;
        }
    }

    private void FixedUpdate()
    {
        Vector2 tempGunPos = playerMovement.GetComponent<GunController>().GetGunPosition();
        Vector2 tempPlayerPos = playerMovement.transform.position;

        // Player 1 aims at the pointer: the Look value is a screen position, turned into a world
        // point and measured from both the gun and the player's body.
        Vector2 mousePos = Camera.main.ScreenToWorldPoint(playerInput.Player1.Look.ReadValue<Vector2>());

        playerMovement.movePlayer(playerInput.Player1.Move.ReadValue<Vector2>(), playerSpeed);
        playerMovement.GetComponent<GunController>().RotateGun(mousePos - tempGunPos, mousePos - tempPlayerPos);

        playerMovement2.movePlayer(playerInput.Player2.Move.ReadValue<Vector2>(), playerSpeed);
        // Player 2 passes its Look value straight through as a direction, not as a screen point.
        playerMovement2.GetComponent<GunController>().RotateGun(playerInput.Player2.Look.ReadValue<Vector2>());
    }

    private void Update()
    {
        int temp = hp1.GetHp();
        temp += hp2.GetHp();
        // Only a drop in the combined total updates the hearts: each slot from the old total minus
        // one down to the new total is emptied, so with 5 falling to 3, indices 4 and 3 change.
        while (actualLife > temp)
        {
            UpdateHealthUI();
            actualLife--;
        }
        actualLife = temp;

        if (actualLife <= 0)
        {
            GameOver();
        }
    }

    public int GetActualLife()
    {
        return actualLife;
    }

    public void OnEnable()
    {
        playerInput.Enable();
    }

    public void OnDisable()
    {
        playerInput.Disable();
    }

    private void UpdateHealthUI()
    {
        // With actualLife at 3, the heart at index 2 is emptied; at zero, nothing changes.
        if (actualLife > 0)
        {
            healthImage[actualLife - 1].sprite = noHealthHP;
            Debug.Log("Life is: " + (actualLife - 1));
        }
    
    }

    private void GameOver()
    {
        gameOverScreen.GetComponent<Canvas>().enabled = true;

        // A time scale of zero also stops FixedUpdate, so neither player moves after game over.
        Time.timeScale = 0f;

        FindObjectOfType<CloseSpawnersController>().StopAllAIPathFollows();
    }
}
