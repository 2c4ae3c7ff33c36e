/*
 * At start, keeps its GameObject across scenes and flags the device as low-performance if its type
 * is in the configured list.
 */
using UnityEngine;
using System.Collections.Generic;

public class AtlassManager : MonoBehaviour {
	public List<PMDeviceType> lowPerformanceDevices;
	bool isLowPerformanceDevice = false;
	
	private void getDevicePerformance(){
		if (lowPerformanceDevices.Contains(PluginManager.GetDeviceType())){
			isLowPerformanceDevice = true;
		}
	}
	
	// Use this for initialization
	void Start () {
		DontDestroyOnLoad(this.gameObject);
		getDevicePerformance();
		
		if (isLowPerformanceDevice){
		} 
	}
}
