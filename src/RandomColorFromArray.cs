using UnityEngine;

// this script assigns a random color to a gameobject from a color array passed into the script.

public class RandomColorFromArray : MonoBehaviour {
	public Color[] colorArray;
	
	private Color color;
	public bool recurse;
	
	public string[] specificMaterialNames;
	
	void Start () {
		color = colorArray[UnityEngine.Random.Range(0,colorArray.Length)];
		AssignColorToGameObject(gameObject);
	}
	
	// Check to see if there are any specific materials requested; if so, check against these names; otherwise, return true;
	bool IsASpecifiedMaterial(string name)
	{
		if (specificMaterialNames==null)
		{
			return true;
		}
		if (specificMaterialNames.Length == 0)
		{
			return true;
		}
		for (int i=0; i<specificMaterialNames.Length; i++)
		{
			if (name.Contains(specificMaterialNames[i]))
			{
				return true;
			}
		}
		return false;
	}
	
	void AssignColorToGameObject(GameObject targetObject)
	{
		if (targetObject)
		{
			if (targetObject.guiTexture)
			{
				targetObject.guiTexture.color = color;
			}
			if (targetObject.guiText)
			{
				targetObject.guiText.color = color;
			}
			if (targetObject.renderer)
			{
				for (int i=0; i<targetObject.renderer.materials.Length; i++)
				{
					if (IsASpecifiedMaterial(targetObject.renderer.materials[i].name))
					{
						targetObject.renderer.materials[i].color = color;
						if (targetObject.renderer.materials[i].HasProperty("_TintColor"))
						{
							targetObject.renderer.materials[i].SetColor("_TintColor", color);
						}
					}
				}
			}
		}
		for (int i=0; i<targetObject.transform.childCount; i++)
		{
			AssignColorToGameObject(targetObject.transform.GetChild(i).gameObject);
		}
	}
}
