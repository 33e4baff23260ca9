/*
 * Switches a location's lighting between two editor setups, each run once by ticking its flag.
 * Before saving the prefab, the Lights child is deactivated and the sun and moon reach only the
 * Tank, Bullet, Barrier and BarrierShot layers. Before baking lightmaps, Lights is reactivated and
 * both lights reach every layer.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PrepareLocationPrefab : MonoBehaviour {

    public bool m_prepareToSavePrefab;
    public bool m_prepareToBakeLightmaps;
	
	void Update () {

        if (m_prepareToSavePrefab)
        {
            // Each flag is cleared before its action, so it fires once. If both are set in the
            // same frame, the save setup runs first and the bake setup then overrides it.
            m_prepareToSavePrefab = false;
            PrepareToSave();
        }

        if (m_prepareToBakeLightmaps)
        {
            m_prepareToBakeLightmaps = false;
            PrepareToBakeLightmaps();
        }
	
	}

    private void PrepareToSave()
    {
        GameObject lights = Utils.GetChildByName(this.gameObject, "Lights", false, true);
        lights.SetActive(false);

        GameObject sun = Utils.GetChildByName(this.gameObject, "SunLight", true, true);
        // Each layer index sets one bit, and OR-ing the bits builds the mask.
        sun.GetComponent<Light>().cullingMask = 1 << LayerMask.NameToLayer("Tank") |
                                                1 << LayerMask.NameToLayer("Bullet") |
                                                1 << LayerMask.NameToLayer("Barrier") |
                                                1 << LayerMask.NameToLayer("BarrierShot");

        GameObject moon = Utils.GetChildByName(this.gameObject, "MoonLight", true, true);
        moon.GetComponent<Light>().cullingMask = 1 << LayerMask.NameToLayer("Tank") |
                                                 1 << LayerMask.NameToLayer("Bullet") |
                                                 1 << LayerMask.NameToLayer("Barrier") |
                                                 1 << LayerMask.NameToLayer("BarrierShot");
    }

    private void PrepareToBakeLightmaps()
    {
        GameObject lights = Utils.GetChildByName(this.gameObject, "Lights", false, true);
        lights.SetActive(true);

        GameObject sun = Utils.GetChildByName(this.gameObject, "SunLight", true, true);
        // -1 has every bit set, so the light reaches all layers during the bake.
        sun.GetComponent<Light>().cullingMask = -1;

        GameObject moon = Utils.GetChildByName(this.gameObject, "MoonLight", true, true);
        moon.GetComponent<Light>().cullingMask = -1;

    }
}
