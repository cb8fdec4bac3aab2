/*
 * Static properties reachable from any code without an instance; IsGirl is true only when
 * characterName is exactly "Girl", so null or other casing gives false.
 */
using UnityEngine;

public class GameProperties
{
	public static string characterName{ get; set;}
	public static string nextProcedure{get;set;}
	public static string currentProcedure{get;set;}
	public static int bandAidsRemoved{ get; set;}
	public static int pickersRemoved{get;set;}
	public static string isLeftBody{get;set;}
	public static bool IsGirl {
		get{
			if(characterName == "Girl")
				return true;
			return false;
		}
	}
	public static Texture body;
	public static Texture eye;
	public static Texture dress;
	public static Texture hair;
	public static Texture color;
}
