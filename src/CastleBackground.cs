/*
 * Loads a castle backdrop prefab for a career from Resources, stretches it to the screen when it
 * has a Sprite, and instantiates it under this object; InitNoMusic also turns off the copy's
 * MusicPlayer.
 */
using UnityEngine;

public class CastleBackground : MonoBehaviour
{
    public void InitNoMusic(string career, bool isCrashed)
    {
        GameObject bg = Init(career, isCrashed);
        MusicPlayer player = bg.GetComponent<MusicPlayer>();
        player.enabled = false;
    }

    public GameObject Init(string career, bool isCrashed)
    {
        // Vampire careers never get the _crashed variant; for example, ("vampire", true) loads
        // Prefabs/Castles/vampire.
        string crashed = (isCrashed && career != "vampire" && career != "max_vampire") ? "_crashed" : string.Empty;
        string prefabName = "Prefabs/Castles/" + career + crashed;
        GameObject prefab = (GameObject)Resources.Load(prefabName);
        Sprite sprite = prefab.GetComponent<Sprite>();
        if (sprite != null)
        {
            float nativeAspect = (float)Screen.width / (float)Screen.height;
            // This ratio reduces to 2 * xy_width / uv_height. The scale is set on the loaded
            // prefab before Instantiate, so the copy inherits it. Max keeps the scale from going
            // below 1.
            float aspect = sprite.uv_width / sprite.uv_height / (sprite.uv_width / 2f / sprite.xy_width);
            float scale = nativeAspect / aspect;
            prefab.transform.localScale = new Vector3(Mathf.Max(1.0f,scale), Mathf.Max(1.0f, scale), 1.0f);
        }
        GameObject result = (GameObject)Instantiate(prefab);
        Utils.SetParent(result.transform, transform);
        return result;
    }
}
