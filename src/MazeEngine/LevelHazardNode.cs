/*
 * Holds one hazard handle with one LevelHazardNodeConnection per exit id of that hazard. Update
 * brings the connection list back in line after the hazard's exits change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MazeEngine
{
[Serializable]
public class LevelHazardNode
{
    [SerializeField]
    public HazardHandle _hazardHandle;
    [SerializeField]
    LevelHazardNodeConnection[] _connections;


    public LevelHazardNode (HazardHandle hazard)
    {
        hazardHandle = hazard;
        var cons = new List<LevelHazardNodeConnection>();
        foreach (var exitID in hazard.GetExitIDs())
        {
            cons.Add(new LevelHazardNodeConnection(exitID));
        }
        connections = cons;
    }
    

    public HazardHandle hazardHandle
    {
        get { return _hazardHandle; }
        private set { _hazardHandle = value; }
    }


    public IEnumerable<LevelHazardNodeConnection> connections
    {
        get { return _connections; }
        // The value is stored as an array copy, so later changes to the passed collection do not
        // affect the node.
        private set { _connections = new List<LevelHazardNodeConnection>(value).ToArray(); }
    }



    public void Update()
    {
        var oldConnections = new List<LevelHazardNodeConnection>();
        var removalQueu = new List<LevelHazardNodeConnection>();
        // Existing connections are kept as the same objects, so their connectionJump values
        // survive; only an exit without a connection gets a new one with the default jump of 1.
        oldConnections.AddRange(_connections);

        //Add new connections
        foreach (var exitIDS in hazardHandle.GetExitIDs())
        {
            bool alreadyExists = false;
            foreach (var c in oldConnections)
            {
                if (c.uid == exitIDS)
                    alreadyExists = true;
            }
            if (!alreadyExists)
                oldConnections.Add(new LevelHazardNodeConnection(exitIDS)); 
        }

        //Check if any connections should be removed from this node
        foreach (var c in oldConnections)
        {
            bool shouldBeThere = false;
            foreach (var exitIDS in hazardHandle.GetExitIDs())
            {
                if (c.uid == exitIDS)
                    shouldBeThere = true;
            }

            // A connection whose uid is no longer an exit of the hazard is dropped; removal
            // happens in a separate loop because oldConnections is being enumerated here.
            if (!shouldBeThere)
                removalQueu.Add(c);
        }

        //Remove old connections
        foreach (var c in removalQueu)
        {
            oldConnections.Remove(c);
        }

        connections = oldConnections;
    }
}
}
