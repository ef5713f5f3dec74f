using System.Collections.Generic;
using UnityEngine;

namespace ValriZo
{
	/// <summary>
	/// Editor helpers; most bodies are empty and Dialog always returns false.
	/// </summary>
	public class DebugUtils
	{
		public static void DrawString (string text, Vector3 worldPos, Color? colour = null) 
		{ 
		}
		
		
		public static void ClearConsole()
		{
		}


		public static void RepaintSceneView() {
		}

		/// <summary>
		/// Restores the previous Gizmos color after the action; an exception in the action leaves
		/// the new color set.
		/// </summary>
		public static void WithGizmoColor (Color color, System.Action action) {
			var oldColor = Gizmos.color;
			Gizmos.color = color;
			action();
			Gizmos.color = oldColor;
		}


		public static void ProgressBar(string prName, ref int amountDone, int amountMax) {
		}
		
		public static void ClearProgressBar() {
		}


		public static bool Dialog (string title, string message) {
			return false;
		}



	
		#region Array to string methods


		
			/// <summary>
			/// Takes the elements of each item in the array
			/// separated with the separator and one _name
			///  Each element has the separator added after it
			/// (except for the last item)
			/// </summary>
			public static string GetArrayString<T>(string _name, T[] list, string separator = "|")
		{
			// The name prefix is joined to the first element with no separator, e.g. "a" with
			// [1,2] gives "a1|2". An empty array returns just the name.
			string strList = _name;
			for (int i = 0; i < list.Length; i++)
			{

				if (i > 0)
				{
					strList += separator;
				}
				
				strList += list[i].ToString();

			}
			return strList;
		}

		/// <summary>
		/// Takes the elements of each item in the list
		/// separated with the separator and one _name
		///  Each element has the separator added after it
		/// (except for the last item)
		/// </summary>
		public static string GetArrayString<T>(string _name, List<T> list, string separator = "|")
		{
			string strList = _name;
			for (int i = 0; i < list.Count; i++)
			{
				
				if (i > 0)
				{
					strList += separator;
				}
				
				strList += list[i].ToString();
				
			}
			return strList;
		}
	#endregion

		#region String conversion methods




		/// <summary>
		/// Convert a string representation of a vector 3 to a Vector3 value
		/// </summary>
		public static Vector3 StringToVector3(string sVector)
		{
			// Remove the parentheses
			if (sVector.StartsWith("("))
			{
				// new format
				if (sVector.EndsWith(")"))
				{
					// "(1,2,3)" becomes "1,2,3". The other branch strips two trailing characters
					// for strings that open with a parenthesis but end otherwise.
					sVector = sVector.Substring(1, sVector.Length - 2);
				}
				else
				{
					// old vector format
					sVector = sVector.Substring(1, sVector.Length - 3);
				}
			}
			
			// split the items
			string[] sArray = sVector.Split(',');


			// store as a Vector3
			Vector3 result = new Vector3(
				float.Parse(sArray[0]),
				float.Parse(sArray[1]),
				float.Parse(sArray[2]));
			
			// float.Parse uses the current culture, so a comma decimal separator would collide
			// with the comma split. Fewer than three parts throws.
			return result;
		}
		
		public static Vector2 StringToVector2(string sVector)
		{
			// Remove the parentheses
			if (sVector.StartsWith("("))
			{
				// new format
				if (sVector.EndsWith(")"))
				{
					sVector = sVector.Substring(1, sVector.Length - 2);
				}
				else
				{
					// old vector format
					sVector = sVector.Substring(1, sVector.Length - 3);
				}
			}
			
			// split the items
			string[] sArray = sVector.Split(',');
			
			
			// store as a Vector2
			Vector2 result = new Vector2(
				float.Parse(sArray[0]),
				float.Parse(sArray[1]));
			
			// Extra components after the second are ignored.
			return result;
		}
	#endregion
	}
}
