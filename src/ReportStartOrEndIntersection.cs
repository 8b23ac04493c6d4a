/*
 * Tracks trigger overlaps between this object and other pieces while building, and otherwise
 * detects reaching the finish. In GameMode 0, each new overlapping collider is recorded once in
 * Intersections, and both this object and a collider-less child of the other collider's parent are
 * passed to Gam as build warning objects. On exit, the warnings are removed unless another tracked
 * collider still shares that parent. In any other mode, a layer 8 object entering a layer 13
 * trigger starts Gam.FinishCourse.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ReportStartOrEndIntersection : MonoBehaviour {
    public Game Gam;
    /// <summary>
    /// Distinct colliders currently overlapping this trigger in GameMode 0; created in Awake.
    /// </summary>
    List <GameObject> Intersections;
    public ReportStartOrEndIntersection() {
    }
    public virtual void Awake() {
                Intersections = new List <GameObject>();
    }
    public virtual void OnTriggerEnter(Collider collider) {
                if(Menus.GameMode == 0) {
            // Pairs of layers 12 and 13 are skipped in either direction, so they never raise
            // warnings.
            if((collider.gameObject.layer == 12 && this.gameObject.layer == 13) || (collider.gameObject.layer == 13 && this.gameObject.layer == 12)) { return; }

            // The linear scan keeps each collider in the list once, so warnings are added only on
            // first contact even though Enter and Stay both run.
            for(int i = 0; i < Intersections.Count ;i ++) {
                 if(Intersections[i] == collider.gameObject) {
                    return;
                 }   
            }
            Intersections.Add(collider.gameObject);
            // Only the first child of the other collider's parent that lacks a Collider is
            // flagged, and break stops after it.
            foreach(Transform t in collider.transform.parent) {
                if(!t.gameObject.GetComponent(typeof(Collider))) {
                    Gam.AddBuildTrackWarningObjects(t.gameObject);
                    break;
                }
            }
            Gam.AddBuildTrackWarningObjects(this.gameObject);
                } else if(!Menus.GameEnded && (this.gameObject.layer == 13 && collider.gameObject.layer == 8)) {
            // GameEnded is checked first so a layer 8 object touching a layer 13 zone starts
            // FinishCourse only once.
            StartCoroutine (Gam.FinishCourse ());
        }
    }

    public virtual void OnTriggerStay(Collider collider) {
                if(Menus.GameMode == 0) {
            if((collider.gameObject.layer == 12 && this.gameObject.layer == 13) || (collider.gameObject.layer == 13 && this.gameObject.layer == 12)) { return; }

            for(int i = 0; i < Intersections.Count ;i ++) {
                 if(Intersections[i] == collider.gameObject) {
                    return;
                 }   
            }
            Intersections.Add(collider.gameObject);
            // Repeats the OnTriggerEnter logic, so an overlap not recorded on enter is still
            // picked up while it persists.
            foreach(Transform t in collider.transform.parent) {
                if(!t.gameObject.GetComponent(typeof(Collider))) {
                    Gam.AddBuildTrackWarningObjects(t.gameObject);
                    break;
                }
            }
            Gam.AddBuildTrackWarningObjects(this.gameObject);
        }
    }

    public virtual void OnTriggerExit(Collider collider) {
                if(Menus.GameMode == 0) {
            if((collider.gameObject.layer == 12 && this.gameObject.layer == 13) || (collider.gameObject.layer == 13 && this.gameObject.layer == 12)) { return; }

            bool ShouldBreak = false;
            int j = -1;

            // j marks the exiting collider. ShouldBreak is set when a different tracked collider
            // has the same parent: if two colliders of one piece overlap and one leaves, the
            // warnings stay.
            for(int i = 0; i < Intersections.Count ;i ++) {
                 if(Intersections[i] == collider.gameObject) {
                    j = i;
                 } else if(Intersections[i].transform.parent.gameObject == collider.transform.parent.gameObject) {
                    ShouldBreak = true;
                 }
            }
            if (j != -1) {
                Intersections.Remove(collider.gameObject);
            }

            // The sibling scan ran before removal but only counted other entries, so its result
            // still holds.
            if(ShouldBreak) { return; }

            foreach(Transform t in collider.transform.parent) {
                if(!t.gameObject.GetComponent(typeof(Collider))) {
                    Gam.RemoveBuildTrackWarningObjects(t.gameObject);
                    break;
                }
            }
            Gam.RemoveBuildTrackWarningObjects(this.gameObject);
        }
    }

    public virtual void Update() {

    }

    public virtual void Main() {
    }
}
