/*
 * Holds a video zone's id and type, set together by the constructor.
 */
using UnityEngine;


public class ADCVideoZone
{
	public ADCVideoZoneType zoneType;
	public string zoneId = string.Empty;
	
	public ADCVideoZone(string newZoneId, ADCVideoZoneType newVideoZoneType)
	{
		zoneId = newZoneId;
		zoneType = newVideoZoneType;
	}
}
