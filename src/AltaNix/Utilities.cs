/*
 * Static helpers that store a Vector3 in PlayerPrefs as three float keys, word-wrap a string into
 * lines, and shuffle an array in place.
 */
using System;
using System.Text;
using UnityEngine;

namespace AltaNix
{
	public static class Utilities
	{
		
		public static Vector3 PlayerPrefsGetVector3(string key) {
			Vector3 vector = Vector3.zero;
			// Each axis has its own key: key plus -VectorX, -VectorY or -VectorZ, the same keys
			// PlayerPrefsSetVector3 writes. An axis that was never saved reads back as 0.
			vector.x = PlayerPrefs.GetFloat(key + "-VectorX");
			vector.y = PlayerPrefs.GetFloat(key + "-VectorY");
			vector.z = PlayerPrefs.GetFloat(key + "-VectorZ");
			return vector;
		}
		
		/// <summary>
		/// This is a workaround, because Unity's Vector3 class does not implement ISerializable.
		/// </summary>
		public static void PlayerPrefsSetVector3(string key, Vector3 vector) {
			PlayerPrefs.SetFloat(key + "-VectorX", vector.x);
			PlayerPrefs.SetFloat(key + "-VectorY", vector.y);
			PlayerPrefs.SetFloat(key + "-VectorZ", vector.z);
		}		
		
		public static string WrapText(string stringToSplit, int wrapLimit) 
		{
			var stringArray = stringToSplit.Split(' ');
			var textBlock = new StringBuilder();
			string currentLine = String.Empty;
			
			foreach (var word in stringArray) {
			    // The length check ignores the trailing space added below, so every line ends in a
			    // space and can run one character past wrapLimit.
			    if ((currentLine + word).Length > wrapLimit) {
			        textBlock.AppendLine(currentLine);
			        currentLine = String.Empty;
			    }
			    currentLine += String.Format("{0} ", word);
			}
			
			if (currentLine.Length > 0) {
			    textBlock.AppendLine(currentLine);
			}
			
			return textBlock.ToString();
		}
		
		public static void RandomizeArray<T>(T[] array)
		{
		    var length = array.Length;
		    for (var i = 0; i < length; i++)
		    {
		        // The integer Range excludes its max, so the swap partner is taken from i to
		        // length-1 and an element may stay where it is.
		        var randomIndex = UnityEngine.Random.Range(i, length);
		
		        var swapValue = array[i];
		        array[i] = array[randomIndex];
		        array[randomIndex] = swapValue;
		    }
		}		
	}
}
