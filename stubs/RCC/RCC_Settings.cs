// Stand-in for the RCC package's RCC_Settings (the asset-store package is not here): one shared settings object; written from the game's callers.
public class RCC_Settings
{
    public enum ControllerType { Keyboard, Mobile }
    public enum Units { KMH, MPH }
    public enum UIType { UI, None }

    private static RCC_Settings shared = new RCC_Settings();

    public static RCC_Settings Instance { get { return shared; } }
    public static RCC_Settings instance { get { return shared; } }

    public ControllerType controllerType;
    public Units units = Units.KMH;
    public UIType uiType = UIType.UI;
    public float fixedTimeStep = 0.02f;

    internal static void Reset() => shared = new RCC_Settings();
}
