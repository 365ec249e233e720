/*
 * On iPad, moves the default target 25 units down and grows its BoxCollider height by 50, so a
 * height of 40 becomes 90. It then runs the inherited click step. This method does not yield, so
 * the change is made as soon as the wizard calls it.
 */
using System.Collections;
using UnityEngine;

public class TutorialAbilitiesDrag : TutorialClickableTarget
{
    protected override IEnumerator TutorialBegin()
    {
        if (Utils.IsIpad())
        {
            if (targetObjects.ContainsKey(tutorKeys[defaultTutorIndex]) && targetObjects[tutorKeys[defaultTutorIndex]] != null)
            {
                TutorialTarget target = targetObjects[tutorKeys[defaultTutorIndex]];
                Vector3 p = target.gameObject.transform.position;
                target.gameObject.transform.position = new Vector3(p.x, p.y - 25, p.z);
                var box = target.GetComponent<BoxCollider>();
                if (box != null) box.size = new Vector3(box.size.x, box.size.y + 50, box.size.z);
            }
        }
        return base.TutorialBegin();
    }
}
