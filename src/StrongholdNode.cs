/*
 * Marks one city location in the scene and drives the Stronghold attached to it. At Start it hides
 * its own mesh so that only the loaded model shows. Each frame it calls the attached Stronghold's
 * OnUpdate. When selected in the editor it draws lines to its linked nodes. OnClick logs the click
 * and passes the attached Stronghold to StoryManager.
 */
using System.Collections.Generic;
using UnityEngine;


[RequireComponent(typeof(BoxCollider))]
public class StrongholdNode : MonoBehaviour
{
    [System.NonSerialized]
    public Stronghold StrongholdRoot;
    /// <summary>
    /// Stronghold.Attach reads this id to find the city's table row.
    /// </summary>
    public int TableID = -1;

    public List<StrongholdNode> LinkNode;

	// Use this for initialization
	void Start () {
        var mr = GetComponent<MeshRenderer>();
        if (mr)
        {
            mr.enabled = false;
        }
    }

    // Update is called once per frame
    void Update () {
        if (StrongholdRoot != null)
        {
            StrongholdRoot.OnUpdate(Time.deltaTime);
        }
    }

    void OnDestroy()
    {
        StrongholdRoot = null;
    }

    void OnDrawGizmosSelected()
    {
        if (LinkNode == null)
        {
            return;
        }

        // Null entries in the link list are skipped, so a partly filled list still draws.
        for (int i = 0; i < LinkNode.Count; i++)
        {
            if (LinkNode[i] == null)
            {
                continue;
            }
            Transform trans = LinkNode[i].transform;
            if (trans != null)
            {
                Gizmos.DrawLine(transform.position, trans.position);
            }
        }
    }
    
    public void OnClick()
    {
        
        SingletonMonoBehavior<Logger>.instance.Log("OnClick {0} {1}\n", TableID, this.name);
        Singleton<StoryManager>.instance.OnClickStronghold(this.StrongholdRoot);
    }

    public void OnPress(bool press)
    {
        
    }
}
