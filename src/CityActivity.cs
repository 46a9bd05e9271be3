/*
 * Sets up a city driving scene. Initialization resets quality through the game instance, then
 * finds the tagged traffic object, initializes it and starts its simulation, before base
 * initialization. Deinitialization stops and tears down that object, destroys it, and shows the
 * cursor again.
 */
using UnityEngine;

public class CityActivity : Activity
{
    private TrafficService trafficService;

    protected override void OnInitialize()
    {
        InitializeQualitySettings();
        InitializeTrafficSimulation();

        base.OnInitialize();
    }

    protected override void OnDeInitialize()
    {
        // This is null when no tagged object was found, so teardown is skipped.
        if (trafficService != null)
        {
            trafficService.StopSimulation();
            trafficService.DeInitialize();

            // DestroyImmediate removes the object at once rather than at the end of the frame.
            DestroyImmediate(trafficService.gameObject);
        }
        Screen.showCursor = true;
        base.OnDeInitialize();
    }

    private void InitializeQualitySettings()
    {
        ((SimTaxi12)Game.Instance).ResetQuality();
    }

    private void InitializeTrafficSimulation()
    {
        GameObject trafficServiceObject = GameObject.FindWithTag("TrafficService");
        if (trafficServiceObject != null)
        {
            trafficService = trafficServiceObject.GetComponent<TrafficService>();
            trafficService.Initialize();
            trafficService.StartSimulation();
        }
        else
        {
            Debug.LogWarning("You must create an object TrafficService: Create > Freedom > Services > Traffic > Traffic service");
        }
    }
}
