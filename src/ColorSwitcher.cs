/*
 * Switches a GameObject, and optionally its children, between indexed colour and texture variants.
 * Every ColorSwitchSet holds arrays read at the same index plus material name fragments that pick
 * which materials change. SwitchColor applies entry colorIndex of each set through the hierarchy
 * and records it; Increment cycles and Randomize picks an index based on the first set's array
 * lengths.
 */
using UnityEngine;

public class ColorSwitcher : MonoBehaviour {
	
	[System.Serializable]
	public class ColorSwitchSet{
		public Color[] colorArray;
		public Texture[] textureArray;
		public string[] targetMaterialNames;
		public bool applyToChildren = true;
	}
	
	public ColorSwitchSet[] colorSwitchSets;
	public bool randomizeColorAtStart;
	/// <summary>
	/// A value of -1 means no forced index.
	/// </summary>
	public int forceColorIndexAtStart = -1;
	public int currentColorIndex{ get; private set;}
	
	void Start () {
		if(forceColorIndexAtStart >= 0)
			SwitchColor(forceColorIndexAtStart);
		// If both start options are set, the forced index wins, because SwitchColor has already
		// cleared randomizeColorAtStart.
		if(randomizeColorAtStart)
			Randomize();
	}
	
	public void SwitchColor(int colorIndex){
		// Clearing the start options means a SwitchColor call made before Start is not overwritten
		// by Start.
		forceColorIndexAtStart = -1;
		randomizeColorAtStart = false;
		foreach(ColorSwitchSet set in colorSwitchSets){
			// Sets too short for colorIndex are skipped, so a set with 3 colours keeps its current
			// colour at index 4.
			if(set.colorArray != null && set.colorArray.Length > colorIndex)
				AssignColorToGameObject(gameObject, set.colorArray[colorIndex],	set.targetMaterialNames, set.applyToChildren);
			if(set.textureArray != null && set.textureArray.Length > colorIndex)
				AssignTextureToGameObject(gameObject, set.textureArray[colorIndex], set.targetMaterialNames, set.applyToChildren);
		}
		currentColorIndex = colorIndex;
	}
	
	public void Increment(){
		int index = currentColorIndex +1;

		// With 3 colours and 5 textures maxIndex is 4, so indices run 0 to 4 and then back to 0.
		int maxIndex = Mathf.Max(colorSwitchSets[0].colorArray.Length, colorSwitchSets[0].textureArray.Length) - 1;
		if(index > maxIndex)
			index = 0;
		
		SwitchColor(index);
	}
	
	/// <summary>
	/// A null or empty list matches every material; otherwise a substring match, so one fragment
	/// can select several materials.
	/// </summary>
	bool IsASpecifiedMaterial(string[] targetMaterialNames, string name){
		if(targetMaterialNames == null)
			return true;
		
		if(targetMaterialNames.Length == 0)
			return true;
		
		for(int i = 0; i < targetMaterialNames.Length; i ++){
			if(name.Contains(targetMaterialNames[i]))
				return true;
		}
		
		return false;
	}

	void AssignColorToGameObject(GameObject targetObject, Color color, string[] targetMaterialNames, bool applyToChildren){
		if(targetObject) {
			if(targetObject.guiTexture)
				targetObject.guiTexture.color = color;
			if(targetObject.guiText)
				targetObject.guiText.color = color;
			if(targetObject.renderer)
				for(int i = 0; i < targetObject.renderer.materials.Length; i++) {
					if(IsASpecifiedMaterial(targetMaterialNames, targetObject.renderer.materials[i].name)) {
						targetObject.renderer.materials[i].color = color;
						// Materials exposing _TintColor get the colour there as well as in their
						// main colour.
						if(targetObject.renderer.materials[i].HasProperty("_TintColor"))
							targetObject.renderer.materials[i].SetColor("_TintColor", color);
					}
				}
		}
		// applyToChildren is passed on, so the whole subtree is visited depth-first.
		if(applyToChildren){
			for(int childIndex = 0; childIndex < targetObject.transform.childCount; childIndex ++){
				AssignColorToGameObject(targetObject.transform.GetChild(childIndex).gameObject, color, targetMaterialNames, applyToChildren);
			}
		}
	}
	
	void AssignTextureToGameObject(GameObject targetObject, Texture texture, string[] targetMaterialNames, bool applyToChildren){
		if(targetObject) {
			if(targetObject.guiTexture)
				targetObject.guiTexture.texture = texture;
			if(targetObject.renderer)
				for(int i = 0; i < targetObject.renderer.materials.Length; i++) {
					if(IsASpecifiedMaterial(targetMaterialNames, targetObject.renderer.materials[i].name)) {
						targetObject.renderer.materials[i].mainTexture = texture;
					}
				}
		}
		if(applyToChildren){
			for(int childIndex = 0; childIndex < targetObject.transform.childCount; childIndex ++){
				AssignTextureToGameObject(targetObject.transform.GetChild(childIndex).gameObject, texture, targetMaterialNames, applyToChildren);
			}
		}
	}
	
	public void Randomize(){
		if(colorSwitchSets != null && colorSwitchSets.Length > 0){
			// A missing array counts as length 1; integer Random.Range excludes its upper bound,
			// so 3 colours and 2 textures give indices 0 to 2.
			int colorArrayLength = (colorSwitchSets[0].colorArray == null) ? 1 : colorSwitchSets[0].colorArray.Length;
			int textureArrayLength = (colorSwitchSets[0].textureArray == null) ? 1 : colorSwitchSets[0].textureArray.Length;
			
			SwitchColor(Random.Range(0, Mathf.Max(colorArrayLength, textureArrayLength)));
		} else
			SwitchColor(0);
	}
}
