/*
 * Spawns a baby-shark prefab at a world position on the game UI canvas with its sound effect and
 * keeps every spawned object in a list, so GetSharkBabyCount equals the sharks spawned since the
 * last clear; Init and ClearSharkBaby destroy them all and empty the list.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The rescued baby sharks shown on the game canvas.
/// </summary>
public class SharkBabyMananger : MonoBehaviour
{
	private static SharkBabyMananger s_Instance = null;
	public static SharkBabyMananger Instance { get { return s_Instance; } }

	List<GameObject> listSharkBaby = new List<GameObject>();

	public void InitInstance()
	{
		s_Instance = this;
	}

	public void Init()
	{
		ClearSharkBaby();
	}

	public void ShowSharkBaby(Vector3 _pos)
	{
		GameObject objShark = (GameObject)Instantiate(Resources.Load("Prefabs/Ingame/shark_baby", typeof(GameObject)), GlobalData.canvasGameUI.transform);
		objShark.transform.position = _pos;
		listSharkBaby.Add(objShark);
		SOLVITIX.Sound.PlayEff(SOLVITIX.Sound.eType.FX_BABYSHARK1);
	}

	public void ClearSharkBaby()
	{
		foreach (GameObject objShark in listSharkBaby)
			Destroy(objShark);
		listSharkBaby.Clear();
	}

	public int GetSharkBabyCount()
	{
		return listSharkBaby.Count;
	}
}
