/*
 * Callbacks a path-requesting agent exposes: its foot position, and notification of request
 * success or failure.
 */
using UnityEngine;

namespace SimpleAI.Navigation 
{
	public interface IPathAgent
	{
        Vector3 GetPathAgentFootPos();
		
		void OnPathAgentRequestSucceeded(IPathRequestQuery request);
		void OnPathAgentRequestFailed();
	}
}
