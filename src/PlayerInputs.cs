using UnityEngine;
using UnityEngine.InputSystem;
using Mirror;

/// <summary>
/// Owner-side input router: reads the Input System actions each physics step and forwards them to
/// movement and the gun on this same player object.
/// </summary>
public class PlayerInputs : NetworkBehaviour
{
    [SerializeField] private PlayerMovement playerMovement;
    [SerializeField] private GunController gunController;

    public GameInputs playerInput;

    void Awake() 
    {
        // Bindowanie Inputów
        playerInput = new GameInputs();
        // Bound in Awake so the handlers exist before OnEnable enables the action map.
        playerInput.Player.Shoot.performed += gunController.Shot;
        playerInput.Player.TakeGun.performed += gunController.TakeGun;
    }

    private void FixedUpdate()
    {
        // Without this check every client would drive every player's movement command from its own
        // keyboard.
        if(isOwned)
        {
            // Odczytanie pozycji broni
            Vector2 gunPosition = gunController.GetGunPosition();

            // Odczytanie pozycji gracza
            Vector2 playerPosition = playerMovement.transform.position;

            // Pobranie pozycji myszy i transformacja do pozycji w systemie współrzędnych sceny
            Vector2 mousePosition = Camera.main.ScreenToWorldPoint(playerInput.Player.Look.ReadValue<Vector2>());

            // Przekazanie danych do playerMovement oraz gunController
            playerMovement.Move(playerInput.Player.Movement.ReadValue<Vector2>());
            // Two aim vectors are passed, one measured from the gun and one from the player's
            // centre.
            gunController.RotateGun(mousePosition - gunPosition, mousePosition - playerPosition);
        }
    }

    // Załączanie Inputów
    public void OnEnable() => playerInput.Enable();

    // Wyłączanie Inputów
    public void OnDisable() => playerInput.Disable();
}
