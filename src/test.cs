/*
 * In edit mode and play mode, each GUI pass assigns physic materials to the MeshColliders under
 * this object by name substring. The materials array needs at least three entries.
 */
using UnityEngine;

[ExecuteInEditMode]
public class test : MonoBehaviour
{
	public PhysicMaterial[] materials;
	
	
	//-----------------------------------------------------------------------------------------------
	void OnGUI ()
	{
		Collider[] c = transform.gameObject.GetComponentsInChildren<MeshCollider> ();
		
		
		foreach (Collider co in c) {
			if ((co.transform.name.Contains ("Road ") == true)
					|| (co.transform.name.Contains ("Wall") == true)
					|| (co.transform.name.Contains ("Cerb") == true)
					|| (co.transform.name.Contains ("RoadGreen") == true)
					|| (co.transform.name.Contains ("RoadTile") == true))
					co.material = materials [0];
			
			// The checks are not exclusive, so a later match overrides an earlier one, and Sand is
			// checked last.
			if ((co.transform.name.Contains ("Grass") == true)
					|| co.transform.name.Contains ("RoadToGrass"))
					co.material = materials [1];
			
			if ((co.transform.name.Contains ("Sand") == true))
					co.material = materials [2];
		}
	}
}
