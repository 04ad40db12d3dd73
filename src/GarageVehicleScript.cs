/*
 * Dresses the garage display car from VehicleManager data. On enable it shows the current
 * vehicle's registration text, and RefreshStatus applies a vehicle's chosen wheel texture and body
 * colour.
 */
using UnityEngine;

public class GarageVehicleScript : MonoBehaviour 
{
	public TextMesh regNumberText;
	public Material[] bodyColor;
	public MeshRenderer[] tires;

	void Start () 
	{
		
	}

	void OnEnable()
	{
		// UserPrefs.currentVehicle is one-based, so vehicle 1 reads vehiclesDataArray[0].
		regNumberText.text=SingeltonBase<VehicleManager>.Instance.vehiclesDataArray[UserPrefs.currentVehicle-1].registrationText;
	}
	
	void Update () 
	{
		
	}

  public void ChangeRimTexture(Texture _tex)
  {
    for(int i=0;i<tires.Length;i++)
    {
      tires[i].material.mainTexture = _tex;
    }
  }

  public void ChangeBodyColor(Color _col)
  {
    for(int i=0;i<bodyColor.Length;i++)
    {
      // The colour is written under three property names so it takes effect whichever of them the
      // material's shader reads.
      bodyColor[i].SetColor("_BaseColor",_col);
      bodyColor[i].SetColor("_DiffuseColor",_col);
      bodyColor[i].SetColor("_Color",_col);
    }
  }

	public void RefreshStatus(int id)
	{
		// The shared wheel material is picked by the one-based current vehicle, while the wheel
		// and colour choices are read from the zero-based id.
		SingeltonBase<VehicleManager>.Instance.WheelMaterials[UserPrefs.currentVehicle-1].mainTexture=SingeltonBase<VehicleManager>.Instance.WheelTextures[SingeltonBase<VehicleManager>.Instance.vehiclesDataArray[id].upgradesData.currentWheel];
		ChangeRimTexture(SingeltonBase<VehicleManager>.Instance.WheelTextures[SingeltonBase<VehicleManager>.Instance.vehiclesDataArray[id].upgradesData.currentWheel]);
		ChangeBodyColor(SingeltonBase<VehicleManager>.Instance.vehiclesDataArray[id].vehicleBodyColors[SingeltonBase<VehicleManager>.Instance.vehiclesDataArray[id].upgradesData.currentColor]);
	}
}
