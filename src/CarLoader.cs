/*
 * Loads the player's car through the base prefab loader, applies the colour index saved in
 * PlayerPrefs, and spawns one opponent car. Awake stores the instance so the static accessors can
 * reach it, which means they need Awake to have run first. LoadOpponent either clones the player's
 * car without its player controller or picks a random prefab from the loader's resources path,
 * replacing any earlier opponent.
 */
using UnityEngine;

public class CarLoader : PrefabLoader
{
    private static CarLoader instance;

    public static GameObject playerGameObject
    {
        get { return instance.prefabInstance; }
    }

    public static GameObject opponentGameObject { get; private set; }

    public static UnitySampleAssets.Vehicles.Car.CarController playerCarComponent
    {
        get { return instance.prefabInstance.GetComponent<UnitySampleAssets.Vehicles.Car.CarController>(); }
    }

    public static UnitySampleAssets.Vehicles.Car.CarController opponentCarComponent
    {
        get { return opponentGameObject.GetComponent<UnitySampleAssets.Vehicles.Car.CarController>(); }
    }

    protected override void Awake()
    {
        instance = this;
        base.Awake();
    }

    public override void Reload(bool transferPosition = false, bool transferEulers = false)
    {
        base.Reload(transferPosition, transferEulers);
        ColorSwitcher colorSwitcher = playerGameObject.GetComponent<ColorSwitcher>();

        if(colorSwitcher)
        {
            int newColor = PlayerPrefs.GetInt("VehicleColor");
            // Only switches when the saved value differs from the current index, but then passes
            // the saved value minus one.
            if(newColor != colorSwitcher.currentColorIndex)
            {
                colorSwitcher.SwitchColor(newColor - 1);
            }
        }
    }

    public static void LoadOpponent(bool matchPlayer = false)
    {
        GameObject go;
        if(matchPlayer)
        {
            go = Instantiate(playerGameObject) as GameObject;
            CarPlayerController player = go.GetComponent<CarPlayerController>();
            if(player)
            {
                // Destroy takes effect at the end of the frame, so disabling stops the controller
                // from running in the meantime.
                player.enabled = false;
                Destroy(player);
            }
        } else
        {
            GameObject[] gameObjects = Resources.LoadAll<GameObject>(instance.resourcesPath);
            go = Instantiate(gameObjects[Random.Range(0, gameObjects.Length)]) as GameObject;
        }
        
        // Position and rotation are copied only when an opponent already exists; the first
        // opponent keeps its spawn position.
        if(opponentGameObject)
        {
            go.transform.position = playerGameObject.transform.position;
            go.transform.eulerAngles = playerGameObject.transform.eulerAngles;
            Destroy(opponentGameObject);
        }

        opponentGameObject = go;
        // This fixed yaw replaces any rotation copied from the player above.
        opponentGameObject.transform.eulerAngles = new Vector3(0f, 90f, 0f);
    }

}
