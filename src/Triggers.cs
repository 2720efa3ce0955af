/*
 * Trigger behaviours that react only to colliders on layer 13. Activation hides a master object
 * when it wakes, shows one object on enter, and on exit hides another and turns itself off.
 * Switch_Path_Trigger moves the entering object's RootMotion onto NewPath at node NewNode.
 */
using UnityEngine;
using Drakkar;

public class Activation : DrakkarTrigger
{
    public GameObject MasterDeactivate;
    public GameObject ActivateEnter;
    public GameObject DeactivateExit;

    void Awake()
    {
        if (MasterDeactivate != null)
            MasterDeactivate.SetActiveRecursively(false);
    }

    public override void TriggerEnter(Collider coll)
    {
        if (coll.gameObject.layer == 13)
            if (ActivateEnter != null)
                ActivateEnter.SetActiveRecursively(true);
    }

    public override void TriggerExit(Collider coll)
    {
        if (coll.gameObject.layer == 13)
        {
            if (DeactivateExit != null)
                DeactivateExit.SetActiveRecursively(false);
            // Turning off both the component and its GameObject stops this trigger from responding
            // again until it is reactivated.
            this.enabled = false;
            gameObject.active = false;
        }
    }
}

public class Switch_Path_Trigger : DrakkarTrigger
{
    public Path NewPath;
    public int NewNode;

    private BoxCollider BColl;
    private RootMotion _rootMotion;

    public override void TriggerEnter(Collider coll)
    {
        if (coll.gameObject.layer == 13)
        {
            // The entering layer-13 object needs a RootMotion component; GetComponent returns null
            // without one, and the next assignment then throws.
            _rootMotion = coll.GetComponent<RootMotion>();
            _rootMotion.PathObject = NewPath;
            _rootMotion.PathNodeIndex = NewNode;
        }
    }
}
