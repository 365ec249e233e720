/*
 * Holds one tutorial hint: its locale text key, the name of the object it targets, a hint position
 * and a DIRECTION_4 value, all stored by the constructor.
 */
using UnityEngine;

namespace Model
{
    public class Tutorial
    {
        public string localeKey;
        public string targetName;
        public Vector3 hintPosition;
        public DIRECTION_4 dir;

        public Tutorial(string localeKey, string targetName, Vector3 hintPosition, DIRECTION_4 dir)
        {
            this.localeKey = localeKey;
            this.targetName = targetName;
            this.hintPosition = hintPosition;
            this.dir = dir;
        }
    }

}
