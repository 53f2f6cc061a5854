using System.Collections.Generic;
using UnityEngine;
using CyneVik.GameConstructor;

/// <summary>
/// The saved state of one player car: its lock and one StatusDetail per part, wheel set and color.
/// </summary>
public class CarInfo {
    public bool locked;
    public int[] parts;
    public int[] wheels;
    public int[] colors;
}

/// <summary>
/// Saves the customization of the car in the garage and puts it back on car instances. Car i is
/// stored under "car" + i + "_locked", "_parts", "_wheels" and "_colors".
/// </summary>
public class PlayerCarsManager {

    public static PlayerCarsManager Instance = new PlayerCarsManager();

    /// <summary>
    /// Stores the car shown in the garage as the selected car.
    /// </summary>
    public void UpdateSaveData() {
        CarCustomizable car = Object.FindObjectsOfType<CarCustomizable>()[0];
        string key = "car" + PlayerPrefsX.GetInt("playerSelectedCar", 0);

        PlayerPrefsX.SetBool(key + "_locked", car.locked);
        PlayerPrefsX.SetIntArray(key + "_parts", ToArray(car.GetArrayStatusUpgrades()));
        PlayerPrefsX.SetIntArray(key + "_wheels", ToArray(car.GetArrayStatusWheels()));
        PlayerPrefsX.SetIntArray(key + "_colors", ToArray(car.GetArrayStatusColors()));
    }

    private static int[] ToArray(List<StatusDetail> statuses) {
        return statuses.ConvertAll(status => (int)status).ToArray();
    }

    /// <summary>
    /// One entry per player car; null for a car that was never saved.
    /// </summary>
    public List<CarInfo> LoadInfoCar() {
        List<CarInfo> carsInfo = new List<CarInfo>();
        for (int i = 0; i < GameConstructor.Instance.playerCars.Length; i++) {
            string key = "car" + i;
            if (!PlayerPrefsX.HasKey(key + "_locked")) {
                carsInfo.Add(null);
                continue;
            }
            carsInfo.Add(new CarInfo {
                locked = PlayerPrefsX.GetBool(key + "_locked"),
                parts = PlayerPrefsX.GetIntArray(key + "_parts"),
                wheels = PlayerPrefsX.GetIntArray(key + "_wheels"),
                colors = PlayerPrefsX.GetIntArray(key + "_colors")
            });
        }
        return carsInfo;
    }

    /// <summary>
    /// Puts the saved state of car index on the car instance and fits its active wheels and color.
    /// A car with nothing saved keeps its prefab state.
    /// </summary>
    public static void ApplyPartToCar(CarCustomizable car, List<CarInfo> carsInfo, int index) {
        CarInfo info = carsInfo[index];
        if (info == null) {
            return;
        }

        car.locked = info.locked;
        for (int i = 0; i < car.parts.Length; i++) {
            car.parts[i].locked = info.parts[i] == (int)StatusDetail.LOCKED;
            car.parts[i].SetActive(info.parts[i] == (int)StatusDetail.ACTIVE);
        }

        car.wheels = new CarCustomizableWheels[info.wheels.Length];
        for (int i = 0; i < info.wheels.Length; i++) {
            car.wheels[i] = new CarCustomizableWheels(info.wheels[i] == (int)StatusDetail.LOCKED, false);
        }

        car.colors = new CarCustomizableColors[info.colors.Length];
        for (int i = 0; i < info.colors.Length; i++) {
            car.colors[i] = new CarCustomizableColors(info.colors[i] == (int)StatusDetail.LOCKED, false);
        }

        int activeWheels = System.Array.IndexOf(info.wheels, (int)StatusDetail.ACTIVE);
        if (activeWheels >= 0) {
            car.SetupWheels(activeWheels);
        }

        int activeColor = System.Array.IndexOf(info.colors, (int)StatusDetail.ACTIVE);
        if (activeColor >= 0) {
            car.SetupColor(activeColor);
        }
    }
}
