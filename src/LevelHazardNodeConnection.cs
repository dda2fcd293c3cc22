/*
 * A serializable record that ties one hazard exit, by its uid, to a jump count; the count defaults
 * to 1 and can be changed, but the uid cannot.
 */
using System;
using UnityEngine;




[Serializable]
public class LevelHazardNodeConnection
{
    [HideInInspector]
    [SerializeField]
    string _uid;
    [SerializeField]
    int _connectionJump = 1;


    public LevelHazardNodeConnection (string uid)
    {
        this.uid = uid;
    }


    public string uid
    {
        get { return _uid; }
        private set { _uid = value; }
    }

    public int connectionJump
    {
        get { return _connectionJump; }
        set { _connectionJump = value; }
    }
}
