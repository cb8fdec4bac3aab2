using UnityEngine;

public class FogTriggerObject : MonoBehaviour 
{
	public enum FogTriggerType
	{
		InCollider,
		Below, // Camera on the other side of the transform.position.y
		Above  // Camera on the other side of the transform.position.y 
	}
	
	public GameObject volumeFogObject;
	public FogTriggerType fogTriggerType = FogTriggerType.Below;
	
	// Fog settings
	public Color fogColor = Color.gray;
	public FogMode fogMode = FogMode.Linear;
	public float fogDensity = 0.02f;
	public float linearFogStart = 10.0f;
	public float linearFogEnd = 100.0f;
	
	// Prior state
	private bool priorFogEnabled;
	private Color priorFogColor;
	private FogMode priorFogMode;
	private float priorFogDensity;
	private float priorLinearFogStart;
	private float priorLinearFogEnd;
	
	// Track if the provided fog conditions are happening
	private bool isFogTriggerActive = false;
	
	private void AssignFogSettings()
	{
		// Record prior settings
		RecordPriorFogSettings();
		
		// Assign new fog
		RenderSettings.fog = true;
		RenderSettings.fogColor = fogColor;
		RenderSettings.fogMode = fogMode;
		RenderSettings.fogDensity = fogDensity;
		RenderSettings.fogStartDistance = linearFogStart;
		RenderSettings.fogEndDistance = linearFogEnd;
		
		// Disable Volume Fog
		if(volumeFogObject)
		{
			volumeFogObject.SetActive(false);
		}
		
		// Force the gradient background to be a single color
		GradientBackground.UpdateColors(fogColor,fogColor,fogColor);
	}
	
	private void RecordPriorFogSettings()
	{
		// Record prior settings before assigning fog type settings
		priorFogEnabled = RenderSettings.fog;
		priorFogColor = RenderSettings.fogColor;
		priorFogMode = RenderSettings.fogMode;
		priorFogDensity = RenderSettings.fogDensity;
		priorLinearFogStart = RenderSettings.fogStartDistance;
		priorLinearFogEnd = RenderSettings.fogEndDistance;
	}
	
	private void RestorePriorFogSettings()
	{
		RenderSettings.fog = priorFogEnabled;
		RenderSettings.fogColor = priorFogColor;
		RenderSettings.fogMode = priorFogMode;
		RenderSettings.fogDensity = priorFogDensity;
		RenderSettings.fogStartDistance = priorLinearFogStart;
		RenderSettings.fogEndDistance = priorLinearFogEnd;
		
		// Restore volume fog
		if(volumeFogObject)
		{
			volumeFogObject.SetActive(true);
		}
		
		// Restore the gradient background colors
		Camera.main.gameObject.GetComponent<GradientBackground>().RevertToStartColors();
	}
	
	private void Update()
	{
		// Determine current state
		if(fogTriggerType == FogTriggerType.Below)
		{
			if(Camera.main.transform.position.y <= transform.position.y)
			{
				// Inside fog trigger
				if(!isFogTriggerActive)
				{
					isFogTriggerActive = true;
					AssignFogSettings();
				}
			}
			else
			{
				// Outside fog trigger
				if(isFogTriggerActive)
				{
					isFogTriggerActive = false;
					RestorePriorFogSettings();
				}
			}
		}
	}
}
