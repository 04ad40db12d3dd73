/*
 * Keeps the per-vehicle data array and the shared wheel materials and textures in a singleton that
 * survives scene loads. At start it gives each entry its array position as id and initializes the
 * entries one at a time, 0.1 seconds apart. Damage always goes to the entry for
 * UserPrefs.currentVehicle.
 */
using UnityEngine;
using System.Collections;
using System.Xml.Serialization;
using System.Collections.Generic;

public class VehicleManager : SingeltonBase<VehicleManager>
{
    public const int TotalRimsTexturesPerVehicle = 6;
    public const int TotalColorsPerVehicle = 5;
    public const int TotalEngineUpgradesPerVehicle = 3;
    public VehicleData[] vehiclesDataArray;

    public Material[] WheelMaterials;
    public Texture[] WheelTextures;
    
    #region Mono Methods

    void Awake()
    {
        DontDestroyOnLoad(this.gameObject);
    }

    void Start()
    {
        StartCoroutine(InitializeVehicles());
    }

    IEnumerator InitializeVehicles() 
    {
        for(int i = 0; i < vehiclesDataArray.Length; i ++)
        {
            // The id equals the array index; the garage's license checks compare against these
            // ids.
            vehiclesDataArray[i].id = i;
            vehiclesDataArray[i].Initialize();
            yield return new WaitForSeconds(0.1f);

        }
     }

    #endregion


    public void DamageHealth(float damage){

        // Damage applies only when health is in (0, 1] and the result stays above 0.3. Otherwise
        // health is unchanged. Example: at health 0.5, damage 0.15 leaves 0.35, but damage 0.25
        // leaves 0.5.
        if (this.vehiclesDataArray [UserPrefs.currentVehicle - 1].health > 0.0f && this.vehiclesDataArray [UserPrefs.currentVehicle - 1].health <= 1) {
				
				if (this.vehiclesDataArray [UserPrefs.currentVehicle - 1].health - damage > 0.3f) {
						this.vehiclesDataArray [UserPrefs.currentVehicle - 1].health -= damage;
        }
				
    }
    }
}
