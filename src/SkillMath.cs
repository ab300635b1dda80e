/*
 * Static helpers for skill physics. They compute a gravity-style force, turn a force into a
 * velocity change, and pick the MonoBehaviours within a given horizontal range of a point.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillMath
{
	public static float GetUniversalGravitation(float massA,float massB,float distance)
	{
		float G = 6.67259f;
		
		float force = (G * massA * massB) / 
						(distance * distance);
		
		
		return force;
	}
	
	/// <summary>
	/// The distance is clamped to [distanceMin, distanceMax] and divided by distanceMax, so the
	/// divisor runs from 0.002 to 1 with the defaults. For example, distance 250 gives 0.5, so the
	/// force is 2 × gravityA × massB. Closer objects get a larger force.
	/// </summary>
	public static float GetSimpleGravitation(float gravityA,float massB,float distance,float distanceMin = 1,float distanceMax = 500)
	{
		float dist = Mathf.Clamp(distance,distanceMin,distanceMax)/distanceMax;
		float force = (gravityA * massB) / dist;
		
		
		return force;
	}
	
	public static float GetVelocityByImpulse(float force,float deltaTime,float mass)
	{
		return (force * deltaTime) / mass;
	}
	
	
	public static Vector3 GetVelocityByImpulse(Vector3 force,float deltaTime,float mass)
	{
		return (force * deltaTime) / mass;
	}
	
	public static List<T> GetTansformListByHorizonalDistance<T>(Vector3 centerPos,List<T> objects,float horizonalDistance) where T : MonoBehaviour
	{
		var retObj = new List<T>();
		if(objects == null)return retObj;
		
		
		// Each object's height is set to the center's height, so only the XZ distance counts. An
		// object exactly at horizonalDistance is left out.
		for(int count = 0 ; count < objects.Count ; count++)
		{
			var trans = objects[count].transform;
			
			var pos = trans.position;
			pos.y = centerPos.y;
			
			float dist = (centerPos - pos).magnitude;
			
			if(dist < horizonalDistance)
			{
				retObj.Add(objects[count]);
			}
		}
		
		return retObj;
		
	}
}
