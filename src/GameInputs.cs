using UnityEngine.InputSystem;

/// <summary>
/// The players' input actions (Unity generates this class from the project's input asset).
/// </summary>
public class GameInputs
{
    public PlayerActions Player { get; } = new PlayerActions();

    public void Enable() => Player.Enable();

    public void Disable() => Player.Disable();

    public class PlayerActions
    {
        public InputAction Movement { get; } = new InputAction("Movement", InputActionType.Value);
        public InputAction Look { get; } = new InputAction("Look", InputActionType.Value, "<Mouse>/position");
        public InputAction Shoot { get; } = new InputAction("Shoot", InputActionType.Button, "<Mouse>/leftButton");
        public InputAction TakeGun { get; } = new InputAction("TakeGun", InputActionType.Button, "<Keyboard>/e");

        public PlayerActions()
        {
            Movement.AddCompositeBinding("2DVector")
                .With("Up", "<Keyboard>/w")
                .With("Down", "<Keyboard>/s")
                .With("Left", "<Keyboard>/a")
                .With("Right", "<Keyboard>/d");
        }

        public void Enable()
        {
            Movement.Enable();
            Look.Enable();
            Shoot.Enable();
            TakeGun.Enable();
        }

        public void Disable()
        {
            Movement.Disable();
            Look.Disable();
            Shoot.Disable();
            TakeGun.Disable();
        }
    }
}
