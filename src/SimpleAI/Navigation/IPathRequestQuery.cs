using System.Collections.Generic;
using UnityEngine;
using SimpleAI.Planning;

namespace SimpleAI.Navigation 
{
    /// <summary>
    /// A PathRequestQuery is a PathRequest which may not yet be be completed
    /// </summary>
    public interface IPathRequestQuery
    {
        /// <summary>
        /// One overload returns nodes, and the other returns positions on the given terrain.
        /// </summary>
        LinkedList<Node> GetSolutionPath();
        Vector3[] GetSolutionPath(IPathTerrain world);

        Vector3 GetStartPos();

        Vector3 GetGoalPos();

        IPathAgent GetPathAgent();
        
        /// <summary>
        /// HasCompleted covers both success and failure.
        /// </summary>
        bool HasCompleted();

        bool HasSuccessfullyCompleted();

        bool HasFailed();
    }
}
