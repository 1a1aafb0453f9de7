using UnityEngine.InputSystem;

/// <summary>
/// The pause menu's input actions from the older local version (Unity generates this class from
/// the project's input asset).
/// </summary>
public class PlayerInput
{
    public UIActions UI { get; } = new UIActions();

    public void Enable() => UI.ESC.Enable();

    public void Disable() => UI.ESC.Disable();

    public class UIActions
    {
        public InputAction ESC { get; } = new InputAction("ESC", InputActionType.Button, "<Keyboard>/escape");
    }
}
