/*
 * Forwards messages to Unity's console only while Client.instance reports logging on.
 */
using System.Diagnostics;

namespace GardeVio{

	public class DebugLog {
		static public void Log(string msg){
			if (Client.instance.IsLoging()) {
                UnityEngine.Debug.Log (msg);
			}
		}
	}
}
