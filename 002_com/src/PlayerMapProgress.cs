/*
 * Tracks the player's place on a linear map as one node id: nodes with smaller ids count as
 * complete, larger ids as locked, and the equal id as current. The id is loaded from and saved to
 * the profile transfer object. CompletedNode advances it by one only when the reported node is the
 * current one.
 */
using UnityEngine;
using com.torvinex.orca.model;
using com.torvinex.orca.config;

public class PlayerMapProgress : PlayerComponent
{
	private int currentNode = 1;
	
	public override void PopulateFromTO(UserProfileTO dataTo)
	{
		if (dataTo != null && dataTo.mapNodes != null)
		{
			currentNode = dataTo.mapNodes.currentNode;
			// A stored 0 is read as the first node, so a load never leaves the id at 0.
			if (currentNode == 0)
			{
				currentNode = 1;
			}
		}
	}
	
	public override void PopulateToTO(UserProfileTO dataTo)
	{
		if (dataTo != null)
		{
			dataTo.mapNodes = new UserMapNodesTO();
			dataTo.mapNodes.currentNode = currentNode;
		}
	}
	
	public MapNodeTemplate GetCurrentNode()
	{
		return Config.Shared.GetMapNodeById((uint)currentNode);
	}
	
	public bool IsNodeComplete(MapNodeTemplate mapNode)
	{
		return mapNode != null && mapNode.id < currentNode;
	}
	
	public bool IsNodeLocked(MapNodeTemplate mapNode)
	{
		return mapNode != null && mapNode.id > currentNode;
	}
	
	public bool IsNodeCurrent(MapNodeTemplate mapNode)
	{
		return mapNode != null && mapNode.id == currentNode;
	}
	
	public void CompletedNode(MapNodeTemplate nodeTemplate)
	{
		if (nodeTemplate != null && nodeTemplate.id == currentNode)
		{
			// Completing node 3 while on node 3 moves to 4. Reporting any other node changes
			// nothing.
			currentNode++;
		}
	}
	
	public int GetCurrentNodeId()
	{
		return currentNode;
	}
	
	// For debug purposes only
	public void DebugForceNode(int amount)
	{
		currentNode = amount;
	}
}
